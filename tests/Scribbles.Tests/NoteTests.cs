/*
 * These tests check how the note box turns written strokes into words, lines and paragraphs. Each
 * test writes strokes with Page.WriteLine, which waits for background analysis, and then reads the
 * result back through Page.Text and the counts in Page.Status. Erasing, clearing, saving and
 * loading, a failed load, a failed save, and reflow after a resize are each exercised against that
 * same text view.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Ink;
using Scribbles.UI;
using Xunit;

namespace Scribbles.Tests
{
    public class NoteTests
    {
        [Fact]
        public void InkOnTwoLinesIsCounted()
        {
            using (Page page = new Page())
            {
                page.WriteLine(0, "ol", "lo", "oc");
                page.WriteLine(1, "co");
                page.WriteLine(3, "l");

                Assert.Equal("ol lo oc|co||l", page.Text());
                Assert.Equal("Paragraphs: 2   Lines: 3   Words: 5", page.Status);
            }
        }

        [Fact]
        public void EraserRemovesEachStrokeItTouches()
        {
            using (Page page = new Page())
            {
                page.WriteLine(0, "ol", "lo");
                page.Click("eraseMode_Click");
                // The erase toggle marks itself active by turning LightPink.
                Assert.Equal(Color.LightPink, page.Window.Controls.Find("eraseMode", true)[0].BackColor);

                Rectangle lo = page.WordBox(1);
                // The drag crosses the second word, "lo", at mid-height, starting 5 px before it
                // and ending 5 px after it.
                Page.Drag(page.Note, new Point(lo.Left - 5, lo.Top + lo.Height / 2), new Point(lo.Right + 5, lo.Top + lo.Height / 2));
                page.Note.Document.WaitForBackgroundAnalysis();
                Assert.Equal("ol", page.Text());
                // Both strokes of "lo" are gone, leaving the loop and upright of "ol".
                Assert.Equal(2, page.Note.Ink.Strokes.Count);

                // A second click toggles erasing off, so the next drag writes ink again.
                page.Click("eraseMode_Click");
                Assert.False(page.Note.IsEraserEnabled);
                page.WriteLine(1, "c");
                Assert.Equal("ol|c", page.Text());
            }
        }

        [Fact]
        public void NewNoteClearsThePage()
        {
            using (Page page = new Page())
            {
                page.WriteLine(0, "ol", "lo");
                page.Click("newNote_Click");
                page.Note.Document.WaitForBackgroundAnalysis();
                Assert.Equal(0, page.Note.Ink.Strokes.Count);
                Assert.Equal("Paragraphs: 0   Lines: 0   Words: 0", page.Status);
            }
        }

        [Fact]
        public void SavedNoteLoadsBackTheSame()
        {
            string file = Path.GetTempFileName();
            try
            {
                using (Page page = new Page())
                {
                    page.WriteLine(0, "ol", "lo");
                    page.WriteLine(2, "oc");
                    // The points of the first stroke are kept so the test can check that the
                    // coordinates survive the save and the reload exactly.
                    Point[] first = page.Note.Ink.Strokes[0].GetPoints();
                    page.Note.SaveNote(file);
                    page.Click("newNote_Click");

                    page.Window.LoadFile(file);
                    Assert.Equal("ol lo||oc", page.Text());
                    Assert.Equal("Paragraphs: 2   Lines: 2   Words: 3", page.Status);
                    Assert.Equal(first, page.Note.Ink.Strokes[0].GetPoints());
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void FileThatIsNotANoteLeavesTheNoteAsItWas()
        {
            string file = Path.GetTempFileName();
            // The file holds plain text, so it cannot be read as a note.
            File.WriteAllText(file, "not a note");
            try
            {
                using (Page page = new Page())
                {
                    page.WriteLine(0, "ol");
                    page.Window.LoadFile(file);
                    Assert.Equal("ol", page.Text());

                    // the shown note still reports its changes
                    page.WriteLine(1, "lo");
                    // The one paragraph now has 2 lines and 2 words.
                    Assert.Equal("Paragraphs: 1   Lines: 2   Words: 2", page.Status);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SaveToAMissingFolderReportsTheError()
        {
            using (Page page = new Page())
            {
                // The folder does not exist, so the save fails, and the failure must show in
                // msgLabel rather than escape as an exception.
                page.Note.SaveNote(Path.Combine(Path.GetTempPath(), "no such folder", "note"));
                Assert.Contains("no such folder", page.Window.Controls.Find("msgLabel", true)[0].Text);
            }
        }

        [Fact]
        public void NarrowerWindowReflowsTheWords()
        {
            using (Page page = new Page())
            {
                page.WriteLine(0, "ooo", "lll", "ccc", "olo", "coc", "lol");
                Assert.Equal("ooo lll ccc olo coc lol", page.Text());

                // At 300 px the six words no longer fit on one line.
                page.Window.Width = 300;
                page.Note.Document.WaitForBackgroundAnalysis();
                int right = page.Note.PixelToInkSpaceX(page.Note.Width);
                Assert.Contains("|", page.Text());
                // The words wrap onto more lines, but their order is unchanged.
                Assert.Equal("ooo lll ccc olo coc lol", page.Text().Replace('|', ' '));
                foreach (Stroke stroke in page.Note.Ink.Strokes)
                {
                    // Every stroke is moved within the note's width, which is converted to ink
                    // space for the comparison.
                    Assert.True(stroke.GetBoundingBox().Right <= right);
                }
            }
        }
    }
}
