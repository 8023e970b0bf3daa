/*
 * These tests drive the main window through Page: private click handlers are invoked by
 * reflection, strokes are written with synthetic mouse drags, and private fields such as the
 * status bar, mode button and dialogs are read back to check the window's state. Each test builds
 * its own Page in a using block, so the window is disposed when the test ends. Tests that change
 * shared state restore it in finally blocks; that state includes the static Settings, the current
 * directory, and temporary files.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Agilix.Ink.Note;
using Scribbles.TraceUI;
using Scribbles.UI;
using Xunit;

namespace Scribbles.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void StartsWithTheRuledPageInInkInput()
        {
            using (Page page = new Page())
            {
                // Find with true searches nested controls, so the note box must be the first child
                // of the panel named notePanel.
                Assert.Same(page.Note, page.Window.Controls.Find("notePanel", true)[0].Controls[0]);
                Assert.Equal(InputModes.TextInputMode, page.Note.InputMode);
                // Panel 0 holds the Started or Stopped state; panel 1, read through Page.Status,
                // holds the counts.
                Assert.Equal("Started", Page.Field<StatusBar>(page.Window, "statusBar").Panels[0].Text);
                Assert.Equal(Settings.DefaultLineHeight, page.Note.Stationery.HorizontalLineSpaceBetween);
            }
        }

        [Fact]
        public void PenSwatchesColourTheNextStrokes()
        {
            using (Page page = new Page())
            {
                page.Click("bluePen_Click");
                page.WriteLine(0, "l");
                page.Click("greenPen_Click");
                page.WriteLine(1, "l");
                // Each "l" is a single stroke, so strokes 0 and 1 are the two lines in the order
                // written; the blue swatch yields Navy.
                Assert.Equal(Color.Navy, page.Note.Ink.Strokes[0].DrawingAttributes.Color);
                Assert.Equal(Color.Green, page.Note.Ink.Strokes[1].DrawingAttributes.Color);
            }
        }

        [Fact]
        public void ModeButtonSwitchesToEditingAndBack()
        {
            using (Page page = new Page())
            {
                page.Click("greenPen_Click");
                // "ol" gives two strokes, the loop and the upright, both drawn in green.
                page.WriteLine(0, "ol");
                Button mode = Page.Field<ModeButton>(page.Note, "_modeButton");
                StatusBar status = Page.Field<StatusBar>(page.Window, "statusBar");

                mode.PerformClick();
                Assert.Equal(InputModes.EditInputMode, page.Note.InputMode);
                Assert.Equal(Settings.DefaultEditBackColor, page.Note.BackColor);
                Assert.Equal("Current Mode: Editing", Page.Field<Label>(page.Note, "_modeLabel").Text);
                // Entering edit mode stops input, and panel 0 reports it.
                Assert.Equal("Stopped", status.Panels[0].Text);

                mode.PerformClick();
                Assert.Equal(InputModes.TextInputMode, page.Note.InputMode);
                Assert.Equal(Color.White, page.Note.BackColor);
                Assert.Equal("Started", status.Panels[0].Text);
                // Colors are compared by ToArgb because Color equality also compares whether the
                // color is named, and a stroke color read back may be unnamed.
                Assert.Equal(Color.Black.ToArgb(), page.Note.Ink.Strokes[0].DrawingAttributes.Color.ToArgb());
            }
        }

        [Fact]
        public void AboutBoxClosesWhenTheUserClicksIt()
        {
            using (Page page = new Page())
            {
                // The returned array is filled by a timer tick 200 ms later, which takes the last
                // open form and raises OnClick on it as a user's click would.
                Form[] about = Page.CloseNextDialog(delegate(Form form) { Page.Call(form, "OnClick", EventArgs.Empty); });
                // The asserts rely on the tick having run before this handler returns, which needs
                // the handler to pump messages while its box is up.
                page.Click("aboutScribbles_Click");
                Assert.IsType<Splash>(about[0]);
                Assert.False(about[0].Visible);
            }
        }

        [Fact]
        public void OpenFloatingInkBoxFollowsTheWindow()
        {
            using (Page page = new Page())
            {
                Form box = Page.Field<FloatingInkBox>(page.Note, "_floatingInkBox");
                box.Show();
                box.Location = new Point(300, 300);
                // The window moves by (40, 30), so a box following it goes from (300, 300) to
                // (340, 330).
                page.Window.Location = new Point(page.Window.Left + 40, page.Window.Top + 30);
                // Pumping lets the move events reach the box before its location is read.
                Page.Pump(100);
                Assert.Equal(new Point(340, 330), box.Location);
                box.Hide();
            }
        }

        [Fact]
        public void TraceConsoleShowsTracedLines()
        {
            using (Page page = new Page())
            {
                // The Page constructor set a fresh shared console, so its output starts empty.
                page.Click("showTrace_Click");
                Trace.WriteLine("traced for the console");
                TextBox output = Page.Field<TextBox>(TraceConsole.SharedInstance, "outputTextBox");
                Assert.True(TraceConsole.SharedInstance.Visible);
                Assert.Contains("traced for the console", output.Text);

                Button pause = Page.Field<Button>(TraceConsole.SharedInstance, "pauseButton");
                // The first click pauses the console, and lines traced while it is paused are not
                // added.
                pause.PerformClick();
                Trace.WriteLine("traced while paused");
                Assert.DoesNotContain("traced while paused", output.Text);
                pause.PerformClick();
                Assert.Equal("Pause", pause.Text);
                Page.Field<Button>(TraceConsole.SharedInstance, "clearButton").PerformClick();
                Assert.Equal("", output.Text);

                // Closing the shared console hides it without disposing it, so it can be shown
                // again later.
                TraceConsole.SharedInstance.Close();
                Assert.False(TraceConsole.SharedInstance.IsDisposed);
            }
        }

        [Fact]
        public void PreferencesApplyOnOkAndNotOnCancel()
        {
            // The current values are captured so the finally block can put the static settings
            // back for the other tests.
            int timer = Settings.DefaultActionTimer, spacing = Settings.DefaultWordSpacing;
            using (Page page = new Page())
            {
                Perference preferences = Page.Field<Perference>(page.Window, "perference");
                try
                {
                    page.Click("prefButton_Click");
                    Assert.Equal(page.Window.Location, preferences.Location);
                    Page.Field<NumericUpDown>(preferences, "actionTimer").Value = 3500;
                    Page.Field<NumericUpDown>(preferences, "wordSpacing").Value = 250;
                    Page.Field<Button>(preferences, "cancelButton").PerformClick();
                    Assert.Equal(timer, Settings.DefaultActionTimer);

                    // Reopening through the menu shows the stored timer again, so the cancelled
                    // edits were discarded.
                    page.Click("menuItem10_Click");
                    Assert.Equal(timer, Page.Field<NumericUpDown>(preferences, "actionTimer").Value);
                    Page.Field<NumericUpDown>(preferences, "actionTimer").Value = 3500;
                    Page.Field<NumericUpDown>(preferences, "wordSpacing").Value = 250;
                    Page.Field<Button>(preferences, "okButton").PerformClick();
                    Assert.Equal(3500, Settings.DefaultActionTimer);
                    Assert.Equal(250, Settings.DefaultWordSpacing);
                    Assert.False(preferences.Visible);
                }
                finally
                {
                    // The argument order is trigger distance, word spacing, edit back color,
                    // action timer; the trigger distance and color are passed back unchanged.
                    Settings.SetValues(Settings.DefaultTriggerDistance, spacing, Settings.DefaultEditBackColor, timer);
                }
            }
        }

        [Fact]
        public void ExitClosesTheWindow()
        {
            using (Page page = new Page())
            {
                page.Click("exit_Click");
                Assert.True(page.Window.IsDisposed);
            }
        }

        [Fact]
        public void HelpOpensTheHelpFileInTheViewer()
        {
            string folder = Directory.GetCurrentDirectory();
            // The fake viewer is a shell script that writes the arguments it is started with into
            // the .given file.
            string viewer = Path.GetTempFileName(), given = viewer + ".given";
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$@\" > " + given + "\n");
            Process.Start("chmod", "+x " + viewer).WaitForExit();
            // The window's help handler is expected to start whatever program this variable names.
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
            try
            {
                // The test runs from the test assembly's folder, and the previous directory is
                // restored in finally.
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                using (Page page = new Page())
                {
                    page.Click("menuItem5_Click");
                    // The viewer runs as a separate process, so the file is polled for up to 100
                    // rounds of at least 50 ms each.
                    for (int i = 0; i < 100 && !File.Exists(given); i++)
                    {
                        Page.Pump(50);
                    }
                    // The viewer must have been given the relative help path, trimmed of the
                    // newline that echo adds.
                    Assert.Equal(Path.Combine("help", "scribbles.hlp"), File.ReadAllText(given).Trim());
                }
            }
            finally
            {
                Directory.SetCurrentDirectory(folder);
                File.Delete(viewer);
                File.Delete(given);
            }
        }
    }
}
