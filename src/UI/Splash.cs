using System;
using System.Drawing;
using System.Windows.Forms;

namespace Scribbles.UI
{
	/// <summary>
	/// Splash window shown while the main window is made, and again as the About box.
	/// A click on it, or its close box, closes it.
	/// </summary>
	public class Splash : System.Windows.Forms.Form
	{
		private Label titleLabel;

		public Splash()
		{
			InitializeComponent();
			Application.Idle += new EventHandler(Application_Idle);
		}

		private void InitializeComponent()
		{
			this.titleLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// titleLabel
			// 
			this.titleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.titleLabel.Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 20.0f);
			this.titleLabel.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Text = "Scribbles - Winter 2005";
			this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.titleLabel.Click += new System.EventHandler(this.Splash_Click);
			// 
			// Splash
			// 
			this.BackColor = System.Drawing.Color.LightSteelBlue;
			this.ClientSize = new System.Drawing.Size(400, 200);
			this.Controls.Add(this.titleLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Splash";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Scribbles";
			this.TopMost = true;
			this.Click += new System.EventHandler(this.Splash_Click);
			this.ResumeLayout(false);
		}

		private void Application_Idle(object sender, EventArgs e)
		{
			// Kept in front of the main window once that shows, as a top-most window is.
			foreach (Form form in Application.OpenForms)
			{
				if (form != this && form.Visible)
				{
					Application.Idle -= new EventHandler(Application_Idle);
					BringToFront();
					return;
				}
			}
		}

		private void Splash_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
