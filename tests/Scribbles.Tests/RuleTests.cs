/*
 * These tests exercise the rules that place ink on ruled lines and words. They check how a word's
 * box is adjusted for tall and hanging letters, which gap in a line a point falls into, when a
 * stroke counts as a delete mark, which line a large stroke belongs to, and how words are added to
 * and removed from a line. Probe subclasses EditRecognizer only to reach its protected helpers.
 * Most tests write real strokes through Page and take their boxes from the note's document, which
 * are in ink space.
 */
using System.Drawing;
using Agilix.Ink;
using Microsoft.Ink;
using Scribbles.Editor;
using Scribbles.UI;
using Xunit;

namespace Scribbles.Tests
{
    public class RuleTests
    {
        [Fact]
        public void WordBoxFollowsTallAndHangingLetters()
        {
            Rectangle both = new Rectangle(0, 100, 50, 100), head = both, tail = both, neither = both;
            InkUtils.AdjustRectangleToWord(ref both, "dog");
            InkUtils.AdjustRectangleToWord(ref head, "Ok");
            InkUtils.AdjustRectangleToWord(ref tail, "ape");
            InkUtils.AdjustRectangleToWord(ref neither, "aeu");

            // All four words start from the same box, top 100 and bottom 200. "dog" keeps both
            // extensions (110 to 240), "Ok" only the upper one (110 to 200), "ape" only the lower
            // one (150 to 240), and "aeu" neither (139 to 200).
            Assert.Equal(new Rectangle(0, 110, 50, 130), both);
            Assert.Equal(new Rectangle(0, 110, 50, 90), head);
            Assert.Equal(new Rectangle(0, 150, 50, 90), tail);
            Assert.Equal(new Rectangle(0, 139, 50, 61), neither);
        }

        /// <summary>
        /// Probe exposes the protected gap and line helpers; its Recognize always returns false and
        /// its ClearAll does nothing.
        /// </summary>
        class Probe : EditRecognizer
        {
            public int Gap(Point p, NoteLine line) { return checkPositionInLine(p, line); }
            public NoteLine Line(Stroke s, NoteLine[] lines) { return majorityIntersection(s, lines); }
            public override bool Recognize(Stroke s, NoteLine[] lines) { return false; }
            public override void ClearAll() { }
        }

        [Fact]
        public void PointFallsInTheGapNearestToIt()
        {
            using (Page page = new Page())
            {
                page.WriteLine(0, "ol", "lo");
                Rectangle ol = page.Note.Document.Elements[0].Elements[0].Elements[0].BoundingBox;
                Rectangle lo = page.Note.Document.Elements[0].Elements[0].Elements[1].BoundingBox;
                NoteLine line = page.Note.GetLine(page.Note.Ink.Strokes);
                Probe probe = new Probe();

                // Gaps are numbered from the left: a point before "ol" or in its left quarter is
                // in gap 0, a point in its right quarter or between the words is in gap 1, and a
                // point after "lo" is in gap 2.
                Assert.Equal(0, probe.Gap(new Point(ol.Left - 10, ol.Top), line));
                Assert.Equal(0, probe.Gap(new Point(ol.Left + ol.Width / 4, ol.Top), line));
                Assert.Equal(1, probe.Gap(new Point(ol.Right - ol.Width / 4, ol.Top), line));
                Assert.Equal(1, probe.Gap(new Point((ol.Right + lo.Left) / 2, ol.Top), line));
                Assert.Equal(2, probe.Gap(new Point(lo.Right + 10, ol.Top), line));
            }
        }

        [Fact]
        public void DeleteMarkCrossesHalfAWordWithinItsHeight()
        {
            using (Page page = new Page())
            {
                page.WriteLine(0, "olol");
                Rectangle word = page.Note.Document.Elements[0].Elements[0].Elements[0].BoundingBox;
                Ink overlay = new Ink();
                int y = word.Top + word.Height / 2;
                // The strokes go into their own Ink, so they are not added to the note's strokes.
                Stroke across = overlay.CreateStroke(new Point[] { new Point(word.Left, y), new Point(word.Right, y) });
                // This stroke covers only the first third of the word's width.
                Stroke tooShort = overlay.CreateStroke(new Point[] { new Point(word.Left, y), new Point(word.Left + word.Width / 3, y) });
                // This stroke crosses the word but ends 100 units below its box.
                Stroke tooLow = overlay.CreateStroke(new Point[] { new Point(word.Left, y), new Point(word.Right, word.Bottom + 100) });
                Point[] zigzag = new Point[7];
                for (int i = 0; i < zigzag.Length; i++)
                {
                    // The zigzag alternates between 100 below the top and 100 above the bottom in
                    // seven points.
                    zigzag[i] = new Point(word.Left + i * word.Width / 6, i % 2 == 0 ? word.Top + 100 : word.Bottom - 100);
                }
                Stroke scribble = overlay.CreateStroke(zigzag);
                DeleteRecognizer delete = new DeleteRecognizer(overlay);

                Assert.False(delete.Recognize(tooShort, page.Note.GetLines(tooShort)));
                Assert.False(delete.Recognize(tooLow, page.Note.GetLines(tooLow)));
                Assert.False(delete.Recognize(scribble, page.Note.GetLines(scribble)));
                // Only the full-width stroke at mid-height is a delete mark, and it names the word
                // it crosses.
                Assert.True(delete.Recognize(across, page.Note.GetLines(across)));
                Assert.Same(page.Note.Document.Elements[0].Elements[0].Elements[0], delete.DeletedWord);
            }
        }

        [Fact]
        public void StrokeAcrossTheWholePageIsOnTheLineItCovers()
        {
            using (Page page = new Page())
            {
                page.Window.Width = 1200;
                Page.Drag(page.Note, new Point(100, 91), new Point(100, 119));
                page.Note.Document.WaitForBackgroundAnalysis();
                Rectangle line = page.Note.Document.Elements[0].Elements[0].BoundingBox;
                // The diagonal runs from x = 0 to 1150 px and spans exactly the line's height, so
                // most of it lies outside any word.
                Stroke across = new Ink().CreateStroke(new Point[] { new Point(0, line.Top), new Point(page.Note.PixelToInkSpaceX(1150), line.Bottom) });
                NoteLine[] lines = page.Note.GetLines(across);
                Assert.Same(lines[0], new Probe().Line(across, lines));
            }
        }

        [Fact]
        public void WordsAddedToOrRemovedFromALineAreAmongItsWords()
        {
            using (Page page = new Page())
            {
                page.WriteLine(0, "ol", "lo");
                NoteLine line = page.Note.GetLine(page.Note.Ink.Strokes);
                InkWordElement ol = (InkWordElement)line.WordElements[0];
                line.RemoveWordElement(ol);
                // ToString puts a space after each word, so one remaining word still ends with a
                // space.
                Assert.Equal("lo ", line.ToString());
                // Inserting at index 1 puts "ol" after "lo".
                line.AddWordElement(ol, 1);
                Assert.Equal("lo ol ", line.ToString());
                // The wait lets any analysis started by these edits finish before the page is
                // disposed.
                page.Note.Document.WaitForBackgroundAnalysis();
            }
        }
    }
}
