using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Agilix.Ink;
using Scribbles.TraceUI;
using Scribbles.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Scribbles.Tests
{
    /// <summary>
    /// The main window made the way Startup makes it, with the mouse driven on its controls.
    /// Pixels are at 96 dpi: ruled line n of the page spans y = 60 + 30n to 90 + 30n.
    /// </summary>
    class Page : IDisposable
    {
        public readonly ScribblesUI Window;
        public readonly LinedNoteBox Note;

        public Page()
        {
            TraceConsole.SharedInstance = new TraceConsole(new TraceManager());
            Window = new ScribblesUI();
            Note = Field<LinedNoteBox>(Window, "noteBox");
            Window.Show();
            Pump(50);
            Collect();
        }

        /// <summary>
        /// Mono's forms leave the Graphics they measure text with to the finalizer thread, whose
        /// GDI+ and X calls would otherwise run beside this thread's: they are finalized here,
        /// while this thread waits.
        /// </summary>
        static void Collect()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Calls a private method, as a menu item, button or timer does with its handler.
        /// </summary>
        public static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        public void Click(string handler)
        {
            Call(Window, handler, Window, EventArgs.Empty);
        }

        public static void Mouse(Control control, string what, Point at)
        {
            Call(control, what, new MouseEventArgs(what == "OnMouseMove" ? MouseButtons.None : MouseButtons.Left, 1, at.X, at.Y, 0));
        }

        /// <summary>
        /// A left-button drag through the points, filled in every 2 pixels.
        /// </summary>
        public static void Drag(Control control, params Point[] points)
        {
            Mouse(control, "OnMouseDown", points[0]);
            for (int i = 1; i < points.Length; i++)
            {
                int steps = Math.Max(1, (int)(Math.Sqrt(Math.Pow(points[i].X - points[i - 1].X, 2) + Math.Pow(points[i].Y - points[i - 1].Y, 2)) / 2));
                for (int k = 1; k <= steps; k++)
                {
                    Mouse(control, "OnMouseMove", new Point(points[i - 1].X + (points[i].X - points[i - 1].X) * k / steps,
                        points[i - 1].Y + (points[i].Y - points[i - 1].Y) * k / steps));
                }
            }
            Mouse(control, "OnMouseUp", points[points.Length - 1]);
        }

        public static int Baseline(int line)
        {
            return 60 + 30 * line + 25;
        }

        /// <summary>
        /// Writes letters from x on a baseline, 3 pixels apart: o a loop, l an upright line,
        /// c an open curve. Returns where the next word may start.
        /// </summary>
        public static int Write(Control control, int x, int baseline, string letters)
        {
            foreach (char letter in letters)
            {
                switch (letter)
                {
                    case 'o':
                        Point[] loop = new Point[18];
                        for (int i = 0; i < loop.Length; i++)
                        {
                            double a = Math.PI / 2 + Math.PI * i / 8;
                            loop[i] = new Point(x + 6 + (int)Math.Round(6 * Math.Cos(a)), baseline - 7 - (int)Math.Round(6 * Math.Sin(a)));
                        }
                        Drag(control, loop);
                        x += 15;
                        break;
                    case 'l':
                        Drag(control, new Point(x + 2, baseline - 20), new Point(x + 2, baseline));
                        x += 7;
                        break;
                    default:
                        Drag(control, new Point(x + 11, baseline - 12), new Point(x + 4, baseline - 13), new Point(x, baseline - 7),
                            new Point(x + 4, baseline - 1), new Point(x + 11, baseline - 1));
                        x += 15;
                        break;
                }
            }
            return x + 30;
        }

        /// <summary>
        /// Writes the words on ruled line n of the page, from the left margin on.
        /// </summary>
        public void WriteLine(int line, params string[] words)
        {
            int x = 100;
            foreach (string word in words)
            {
                x = Write(Note, x, Baseline(line), word);
            }
            Note.Document.WaitForBackgroundAnalysis();
        }

        /// <summary>
        /// The words of the page as the note box holds them: lines apart by |, paragraphs by ||.
        /// </summary>
        public string Text()
        {
            StringBuilder text = new StringBuilder();
            foreach (Element paragraph in Note.Document.Elements)
            {
                foreach (Element line in paragraph.Elements)
                {
                    foreach (InkWordElement word in line.Elements)
                    {
                        text.Append(word.Text).Append(' ');
                    }
                    text.Length--;
                    text.Append('|');
                }
                text.Append('|');
            }
            return text.ToString().TrimEnd('|');
        }

        /// <summary>
        /// The pixel box of the n-th word of the page.
        /// </summary>
        public Rectangle WordBox(int n)
        {
            foreach (Element paragraph in Note.Document.Elements)
            {
                foreach (Element line in paragraph.Elements)
                {
                    foreach (Element word in line.Elements)
                    {
                        if (n-- == 0)
                        {
                            return Note.InkSpaceToPixel(word.BoundingBox);
                        }
                    }
                }
            }
            throw new ArgumentOutOfRangeException("n");
        }

        public string Status
        {
            get { return Field<StatusBar>(Window, "statusBar").Panels[1].Text; }
        }

        /// <summary>
        /// Once the dialog about to open is up, the user closes it: the form opened last is handed
        /// to close, and then back through the array.
        /// </summary>
        public static Form[] CloseNextDialog(Action<Form> close)
        {
            Form[] dialog = new Form[1];
            System.Windows.Forms.Timer user = new System.Windows.Forms.Timer();
            user.Interval = 200;
            user.Tick += delegate
            {
                user.Stop();
                foreach (Form form in Application.OpenForms)
                {
                    dialog[0] = form;
                }
                close(dialog[0]);
            };
            user.Start();
            return dialog;
        }

        public static void Pump(int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            while (watch.ElapsedMilliseconds < milliseconds);
        }

        public void Dispose()
        {
            Window.Dispose();
            Collect();
        }
    }
}
