/*
 * Shows trace text in a dark, monospaced, slightly transparent tool window. Text arrives through
 * WriteOutput, and the Pause button turns the given TraceManager's Enabled flag off and on.
 * Closing the window only hides it, so the same instance keeps its text and can be shown again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Scribbles.TraceUI
{
	/// <summary>
	/// Window that shows trace output.
	/// </summary>
	public class TraceConsole : System.Windows.Forms.Form
	{
        private Panel controlsPanel;
        private Panel textPanel;
        private Button hideButton;
        private TextBox outputTextBox;
        private Button clearButton;
        private Button pauseButton;

        public static TraceConsole SharedInstance;
        private TraceManager _manager;

        private System.ComponentModel.Container components = null;
		public TraceConsole(TraceManager manager)
		{
			InitializeComponent();

            this._manager = manager;
            // Manual start position is needed, or the default positioning would override the
            // Location set next.
            this.StartPosition = FormStartPosition.Manual;
            this.Location = new Point(0, 0);

            this.Hide();

            this.Closing += new CancelEventHandler(TraceConsole_Closing);

            // Removes the designer's placeholder text so the console starts empty.
            Clear();
		}

        /// <summary>
        /// Appends without adding a newline, so callers supply their own line breaks. Moving the
        /// caret to the end and scrolling keeps the newest text in view.
        /// </summary>
        public void WriteOutput(string msg)
        {
            outputTextBox.AppendText(msg);
            outputTextBox.SelectionStart = outputTextBox.Text.Length;
            outputTextBox.ScrollToCaret();
        }

        public void Clear()
        {
            outputTextBox.Clear();
        }

        private void hideButton_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.controlsPanel = new System.Windows.Forms.Panel();
            this.pauseButton = new System.Windows.Forms.Button();
            this.clearButton = new System.Windows.Forms.Button();
            this.hideButton = new System.Windows.Forms.Button();
            this.textPanel = new System.Windows.Forms.Panel();
            this.outputTextBox = new System.Windows.Forms.TextBox();
            this.controlsPanel.SuspendLayout();
            this.textPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // controlsPanel
            // 
            this.controlsPanel.Controls.Add(this.pauseButton);
            this.controlsPanel.Controls.Add(this.clearButton);
            this.controlsPanel.Controls.Add(this.hideButton);
            this.controlsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.controlsPanel.Location = new System.Drawing.Point(0, 390);
            this.controlsPanel.Name = "controlsPanel";
            this.controlsPanel.Size = new System.Drawing.Size(576, 40);
            this.controlsPanel.TabIndex = 1;
            // 
            // pauseButton
            // 
            this.pauseButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.pauseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.pauseButton.Location = new System.Drawing.Point(16, 8);
            this.pauseButton.Name = "pauseButton";
            this.pauseButton.TabIndex = 2;
            this.pauseButton.Text = "Pause";
            this.pauseButton.Click += new System.EventHandler(this.pauseButton_Click);
            // 
            // clearButton
            // 
            this.clearButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.clearButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.clearButton.Location = new System.Drawing.Point(488, 8);
            this.clearButton.Name = "clearButton";
            this.clearButton.TabIndex = 1;
            this.clearButton.Text = "Clear";
            this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
            // 
            // hideButton
            // 
            this.hideButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.hideButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.hideButton.Location = new System.Drawing.Point(400, 8);
            this.hideButton.Name = "hideButton";
            this.hideButton.TabIndex = 0;
            this.hideButton.Text = "Hide";
            this.hideButton.Click += new System.EventHandler(this.hideButton_Click);
            // 
            // textPanel
            // 
            this.textPanel.Controls.Add(this.outputTextBox);
            this.textPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textPanel.DockPadding.All = 5;
            this.textPanel.Location = new System.Drawing.Point(0, 0);
            this.textPanel.Name = "textPanel";
            this.textPanel.Size = new System.Drawing.Size(576, 390);
            this.textPanel.TabIndex = 2;
            // 
            // outputTextBox
            // 
            this.outputTextBox.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(32)), ((System.Byte)(32)), ((System.Byte)(32)));
            this.outputTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.outputTextBox.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.outputTextBox.ForeColor = System.Drawing.Color.White;
            this.outputTextBox.Location = new System.Drawing.Point(5, 5);
            this.outputTextBox.Multiline = true;
            this.outputTextBox.Name = "outputTextBox";
            this.outputTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.outputTextBox.Size = new System.Drawing.Size(566, 380);
            this.outputTextBox.TabIndex = 2;
            this.outputTextBox.Text = "output";
            // 
            // TraceConsole
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(576, 430);
            this.Controls.Add(this.textPanel);
            this.Controls.Add(this.controlsPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "TraceConsole";
            this.Opacity = 0.9;
            this.Text = "Trace Console";
            this.controlsPanel.ResumeLayout(false);
            this.textPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        private void clearButton_Click(object sender, EventArgs e)
        {
            Clear();
        }

        private void TraceConsole_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling the close keeps the form alive instead of disposing it.
            e.Cancel = true;
            this.Hide();
        }

        private void pauseButton_Click(object sender, EventArgs e)
        {
            // The button label shows what the next click will do.
            if(_manager.Enabled == true)
            {
                _manager.Enabled = false;
                pauseButton.Text = "Restart";
            }
            else
            {
                _manager.Enabled = true;
                pauseButton.Text = "Pause";
            }
        }
	}
}
