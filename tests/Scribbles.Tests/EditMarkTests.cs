/*
 * Drives the note box in edit mode with simulated mouse drags and checks the text it reads back
 * after each mark: a stroke through a word, a caret under a gap, brackets followed by an arrow,
 * and a letter written over a word. Each test builds a Page with one line of words, switches it to
 * edit mode, draws with Page.Drag or Page.Write, and reads the outcome from Page.Text and the ink.
 * A strike or caret opens the floating ink box, and the action finishes when the box is written in
 * and hidden, or hidden empty. Tests of timed actions shorten Settings.DefaultActionTimer and pump
 * messages past it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Ink;
using Scribbles.Editor;
using Scribbles.UI;
using Xunit;

namespace Scribbles.Tests
{
    /// <summary>
    /// The marks drawn with the mouse in edit mode: the edit overlay hands each stroke to
    /// EditStrokeListener.StrokeVerify with LinedNoteBox.GetLines, and the note box performs the
    /// action.
    /// </summary>
    public class EditMarkTests
    {
        /// <summary>
        /// Clicking the note's private mode button after the words are written puts the note into
        /// edit mode, so later drags are taken as edit marks.
        /// </summary>
        static Page Editing(params string[] words)
        {
            Page page = new Page();
            page.WriteLine(0, words);
            Page.Field<ModeButton>(page.Note, "_modeButton").PerformClick();
            return page;
        }

        static void Strike(Page page, int word)
        {
            // A horizontal drag from 2 left to 2 right of the word's box at half its height; the
            // stub recognizer reads such a straight, wider-than-tall stroke as 't'.
            Rectangle box = page.WordBox(word);
            Page.Drag(page.Note, new Point(box.Left - 2, box.Top + box.Height / 2), new Point(box.Right + 2, box.Top + box.Height / 2));
        }

        static void Caret(Page page, int x, int line)
        {
            // The tip is 6 above the baseline and the arms end 20 lower and 8 to each side. The
            // middle point turns sharply (8·8 − 20·20 < 0), sits at the top, and has both ends 20
            // below it on opposite sides, so the stub recognizer reads the three points as '^'.
            int tip = Page.Baseline(line) - 6;
            Page.Drag(page.Note, new Point(x - 8, tip + 20), new Point(x, tip), new Point(x + 8, tip + 20));
        }

        /// <summary>
        /// ( before the word's box and ) after it.
        /// </summary>
        static void Brackets(Page page, Rectangle word)
        {
            // Each bracket is a three-point vertical curve 4 outside the word's box, reaching 4
            // above and below it, with its middle pushed 6 further out; the stub recognizer reads
            // it as '(' or ')' as long as it is at least twice as tall as its 6-wide bow and the
            // bow is at least a tenth of its height.
            int top = word.Top - 4, bottom = word.Bottom + 4;
            Page.Drag(page.Note, new Point(word.Left - 4, top), new Point(word.Left - 10, (top + bottom) / 2), new Point(word.Left - 4, bottom));
            Page.Drag(page.Note, new Point(word.Right + 4, top), new Point(word.Right + 10, (top + bottom) / 2), new Point(word.Right + 4, bottom));
        }

        static FloatingInkBox Box(Page page)
        {
            return Page.Field<FloatingInkBox>(page.Note, "_floatingInkBox");
        }

        /// <summary>
        /// Writes in the floating ink box and hands the ink over, as its timer does.
        /// </summary>
        static void WriteInBox(Page page, string letters)
        {
            FloatingInkBox box = Box(page);
            Assert.True(box.Visible);
            // The letters go on the box's inkPanel, not on the note, starting 10 in and at two
            // thirds of the box's height.
            Page.Write(Page.Field<Panel>(box, "inkPanel"), 10, box.Height * 2 / 3, letters);
            box.Hide();
        }

        [Fact]
        public void WordStruckThroughIsReplacedByTheWordWrittenInTheBox()
        {
            using (Page page = Editing("ol", "lo", "oc"))
            {
                Strike(page, 1);
                WriteInBox(page, "cc");
                Assert.Equal("ol cc oc", page.Text());
                // The written word's last stroke is green, and six strokes remain in the note's
                // ink, as many as the three two-letter words now shown take at one stroke a
                // letter.
                Assert.Equal(Color.Green, page.Note.Ink.Strokes[page.Note.Ink.Strokes.Count - 1].DrawingAttributes.Color);
                Assert.Equal(6, page.Note.Ink.Strokes.Count);
            }
        }

        [Fact]
        public void WordStruckThroughWithNoInkIsDeleted()
        {
            using (Page page = Editing("ol", "lo", "oc"))
            {
                // The left edge of oc is saved before the strike so its shift can be checked once
                // lo is deleted.
                int oc = page.WordBox(2).Left;
                Strike(page, 1);
                Box(page).Hide();
                Assert.Equal("ol oc", page.Text());
                // The words after the deleted one close up: oc, now word 1, starts left of where
                // it was.
                Assert.True(page.WordBox(1).Left < oc);

                // the mouse moving away from the box is as good as no ink
                Strike(page, 0);
                // The pointer is put 50 beyond Settings.DefaultTriggerDistance to the right of
                // word 0's left edge.
                Page.Mouse(page.Note, "OnMouseMove", new Point(page.WordBox(0).Left + Settings.DefaultTriggerDistance + 50, 400));
                Assert.False(Box(page).Visible);
                Assert.Equal("oc", page.Text());
            }
        }

        [Fact]
        public void CaretUnderAGapInsertsTheWordWrittenInTheBox()
        {
            using (Page page = Editing("ol", "lo"))
            {
                // The caret's tip sits halfway between the right edge of ol and the left edge of
                // lo.
                Caret(page, (page.WordBox(0).Right + page.WordBox(1).Left) / 2, 0);
                WriteInBox(page, "cc");
                Assert.Equal("ol cc lo", page.Text());
                // The caret mark does not stay in the edit overlay's ink once the word is
                // inserted.
                Assert.Equal(0, Page.Field<InkOverlay>(page.Note, "_editOverlay").Ink.Strokes.Count);
            }
        }

        [Fact]
        public void CaretWithNoInkIsDropped()
        {
            using (Page page = Editing("ol", "lo"))
            {
                Caret(page, (page.WordBox(0).Right + page.WordBox(1).Left) / 2, 0);
                Box(page).Hide();
                Assert.Equal("ol lo", page.Text());
                // Nor does it stay when the insert is dropped.
                Assert.Equal(0, Page.Field<InkOverlay>(page.Note, "_editOverlay").Ink.Strokes.Count);
            }
        }

        [Fact]
        public void CaretOverNoLineIsNoInsertMark()
        {
            using (Page page = Editing("ol", "lo"))
            {
                Ink overlay = Page.Field<InkOverlay>(page.Note, "_editOverlay").Ink;
                // Pixel 70 converted to ink space; the caret's points are in ink units, 200 to
                // each side of the tip and 500 below it, and go straight into the edit overlay's
                // ink with no mouse event.
                int x = page.Note.PixelToInkSpaceX(70);
                Stroke caret = overlay.CreateStroke(new Point[] { new Point(x - 200, 9000), new Point(x, 8500), new Point(x + 200, 9000) });
                // InsertRecognizer is asked directly, with the lines GetLines finds for the
                // stroke, and must not take it as an insert mark.
                Assert.False(new InsertRecognizer(overlay).Recognize(caret, page.Note.GetLines(caret)));
            }
        }

        [Fact]
        public void BracketedWordsMoveWhereTheArrowPoints()
        {
            using (Page page = Editing("ol", "lo", "cc"))
            {
                Rectangle lo = page.WordBox(1), cc = page.WordBox(2);
                Brackets(page, lo);
                // The arrow starts in the middle of the bracketed lo, 6 below its top, and ends 20
                // past the right edge of cc, so lo moves after cc.
                Page.Drag(page.Note, new Point(lo.Left + lo.Width / 2, lo.Top + 6), new Point(cc.Right + 20, lo.Top + 6));
                Assert.Equal("ol cc lo", page.Text());
            }
        }

        [Fact]
        public void ArrowEndingInsideTheBracketsIsAnInvalidMove()
        {
            using (Page page = Editing("ol", "lo", "cc"))
            {
                Rectangle lo = page.WordBox(1);
                Brackets(page, lo);
                // Set up before the drag: the next dialog shown is passed to the delegate, which
                // closes it, and is kept in message[0] for the check below.
                Form[] message = Page.CloseNextDialog(delegate(Form form) { form.Close(); });
                Page.Drag(page.Note, new Point(lo.Left + 2, lo.Top + 6), new Point(lo.Right - 2, lo.Top + 6));
                Assert.Equal("MessageBoxForm", message[0].GetType().Name);
                // The invalid move leaves the words where they were.
                Assert.Equal("ol lo cc", page.Text());
            }
        }

        [Fact]
        public void MoveStartedAsAnOverwriteIsCancelledIsKept()
        {
            int timer = Settings.DefaultActionTimer;
            // The timer is a static setting, so it is changed for this test only and restored in
            // finally for the others.
            Settings.DefaultActionTimer = 200;
            try
            {
                using (Page page = Editing("cccc", "ol", "lo"))
                {
                    Rectangle cccc = page.WordBox(0), ol = page.WordBox(1), lo = page.WordBox(2);
                    // a small ")" over a word starts an overwrite that the "(" then cancels
                    int x = cccc.Left + cccc.Width / 2;
                    Page.Drag(page.Note, new Point(x, cccc.Top + 3), new Point(x + 3, cccc.Top + cccc.Height / 2), new Point(x, cccc.Bottom - 3));
                    Brackets(page, ol);
                    // Messages are pumped for 400 ms, twice the timer, so any timed action has
                    // fired before the arrow is drawn.
                    Page.Pump(400);
                    Page.Drag(page.Note, new Point(ol.Left + ol.Width / 2, ol.Top + 6), new Point(lo.Right + 20, ol.Top + 6));
                    Assert.Equal("cccc lo ol", page.Text());
                }
            }
            finally
            {
                Settings.DefaultActionTimer = timer;
            }
        }

        [Fact]
        public void LetterWrittenOverAWordReplacesTheInkUnderIt()
        {
            int timer = Settings.DefaultActionTimer;
            Settings.DefaultActionTimer = 200;
            try
            {
                using (Page page = Editing("cccc"))
                {
                    Page.Write(page.Note, page.WordBox(0).Left + 16, Page.Baseline(0), "o");
                    Assert.Equal("cccc", page.Text());
                    // Right after writing the text is unchanged; only after 600 ms of pumping,
                    // past the 200 ms timer, does the o replace the second letter.
                    Page.Pump(600);
                    Assert.Equal("cocc", page.Text());
                }
            }
            finally
            {
                Settings.DefaultActionTimer = timer;
            }
        }
    }
}
