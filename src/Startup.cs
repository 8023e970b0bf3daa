/*
 * Starts the application by showing a splash screen, which a Windows Forms timer closes once 2.5
 * seconds of running message loop pass. It then sets up the shared trace console, routes unhandled
 * UI-thread exceptions to a stack-trace message box, optionally opens the file named by the first
 * argument, and runs the main form. Any startup failure shows the base exception's message plus
 * stack trace.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Security.Policy;
using System.Threading;
using Scribbles.UI;

namespace Scribbles
{
	public class Startup
	{
		static Splash splash = null;
		[STAThread]
		public static void Main(string[] args)
		{
			try
			{
				Application.EnableVisualStyles();
				splash = new Splash();
				splash.Show();
				// Pumps pending messages so the splash paints before the slower setup below runs.
				Application.DoEvents();
				System.Windows.Forms.Timer sleepTimer = new System.Windows.Forms.Timer();
				sleepTimer.Interval = 2500;
				sleepTimer.Tick += new EventHandler(splashTimer_Tick);
				sleepTimer.Start();
				Scribbles.TraceUI.TraceManager traceManager = new Scribbles.TraceUI.TraceManager();
				Scribbles.TraceUI.TraceConsole.SharedInstance =
					new Scribbles.TraceUI.TraceConsole(traceManager);
				Application.ThreadException 
					+= new ThreadExceptionEventHandler(Application_ThreadException);
				ScribblesUI form = new ScribblesUI();
				// A missing or nonexistent path is silently ignored and the editor opens empty.
				if (args.Length > 0 && File.Exists(args[0]))
				{
					form.LoadFile(args[0]);
				}
				Application.Run(form);
			}
			catch (Exception e)
			{
				MessageBox.Show(e.GetBaseException().Message + Environment.NewLine + e.StackTrace);
				return;
			}
		}

		static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			MessageBox.Show(e.Exception.StackTrace);
		}

		/// <summary>
		/// Timer event handler for splash
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void splashTimer_Tick(object sender, System.EventArgs e)
		{
			if (splash != null)
				splash.Close();
		}
	}//class Startup
}//namespace Scribbles
