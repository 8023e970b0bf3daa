using System.Reflection;
using System.Windows.Forms;
using Scribbles.TraceUI;
using Scribbles.UI;
using Xunit;

namespace Scribbles.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowComesUpWithItsNoteBox()
        {
            TraceConsole.SharedInstance = new TraceConsole(new TraceManager());
            ScribblesUI ui = new ScribblesUI();
            LinedNoteBox noteBox = (LinedNoteBox)typeof(ScribblesUI).GetField("noteBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui);
            Assert.Equal(InputModes.TextInputMode, noteBox.InputMode);
            ui.Dispose();
        }
    }
}
