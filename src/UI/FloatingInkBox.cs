/*
 * Borderless, topmost window that collects handwriting for a pending insert or delete action and
 * hands it on when the window hides. A timer does the hiding. It starts when the window is shown,
 * stops while the pointer is over the ink panel, and restarts after each stroke. Each visibility
 * change runs OnVisibleChanged. On a hide, it moves the strokes into the action's NewWordInk and
 * passes the action to the IActionPerformer. With no ink and expireAtTimeout set, it passes the
 * action marked as timed out instead. SetAction must be called first, or a hide performs nothing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

using Microsoft.Ink;

using Scribbles.Actions;

namespace Scribbles.UI
{
	/// <summary>
	/// Floating window that collects ink for an insert or delete action.
	/// </summary>
	public class FloatingInkBox : System.Windows.Forms.Form
	{
        private Panel inkPanel;
        protected InkOverlay inkOverlay;

        protected Color backColor;

        private Size defaultSize;
        private IActionPerformer actionPerformer;
        private ActionBase action;

        /// <summary>
        /// Set true on show and on focus loss, and cleared by each stroke. It decides whether a
        /// hide with no ink still reports a timeout.
        /// </summary>
        private bool expireAtTimeout = false;
        private Timer inkTimer;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FloatingInkBox(Size defaultSize, IActionPerformer actionPerformer)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Ink is collected on the panel's window handle. The panel fills the form inside a
            // 2-pixel red border.
            inkOverlay = new InkOverlay(inkPanel.Handle, true);
            inkOverlay.Enabled = true;
            inkOverlay.Stroke += new InkCollectorStrokeEventHandler(inkOverlay_Stroke);

            // thinner ink, needed for the little mag
            inkOverlay.DefaultDrawingAttributes.Width *= 3f / 4;
            
            inkOverlay.DefaultDrawingAttributes.Color = Color.Red;

            // set default location
            this.Location = new Point(400, 400);

            this.defaultSize = defaultSize;
            this.Size = defaultSize;

            this.actionPerformer = actionPerformer;

            inkTimer = new Timer();
            inkTimer.Tick += new EventHandler(inkTimer_Tick);

            // for indicating the baseline
            inkPanel.Paint += new PaintEventHandler(inkPanel_Paint);

            // Focus loss hides the box at once instead of waiting for the timer.
            this.LostFocus += new EventHandler(FloatingInkBox_LostFocus);
		}

        public void Clear()
        {
            inkOverlay.Ink.DeleteStrokes();
        }

        public void SetAction(ActionBase action)
        {
            // Any other action type is ignored, and the previously set action stays.
            if(action is InsertAction || action is DeleteAction)
            {
                this.action = action;
            }
        }

        public Ink ExtractInk()
        {
            // ExtractStrokes moves every stroke into a new Ink and leaves the overlay's Ink empty.
            return inkOverlay.Ink.ExtractStrokes();
        }

        private void resetToLocation(Point location)
        {
            inkOverlay.Ink.DeleteStrokes();
            this.Location = location;
            // Restoring defaultSize undoes the widening done by strokes.
            this.Size = defaultSize;
        }

        private void InkMouseEnter(object sender, System.EventArgs e)
        {
            // disable self-destruct timer
            inkTimer.Stop();

            // The box turns solid and highlighted while the pointer is over the panel.
            this.BackColor = backColor = SystemColors.Info;

            this.Opacity = 1.0;

            Refresh();
        }

        private void InkMouseLeave(object sender, System.EventArgs e)
        {
            // start self-destruct timer
            inkTimer.Start();

            this.BackColor = backColor = Color.FromArgb(255, 255, 255);
            
            this.Opacity = .75;

            Refresh();
        }

        private void inkOverlay_Stroke(object sender, InkCollectorStrokeEventArgs e)
        {
            expireAtTimeout = false;

            inkTimer.Stop();

            Ink ink = inkOverlay.Ink;

            // Window width adjustment, make Floating ink window wider
            // so ink is always visible even at the borders
            Point rightMost;
            // The bounding box is in ink-space units, so its right edge is converted to panel
            // pixels before it is compared with the form width.
            rightMost = new Point(ink.GetBoundingBox().Right, ink.GetBoundingBox().Y);
            using (Graphics g = inkPanel.CreateGraphics())
            {
                inkOverlay.Renderer.InkSpaceToPixel(g, ref rightMost);
            }

            // The box widens by a fixed 25 pixels per stroke. With Width 200 and a stroke ending
            // at pixel 180, 205 > 200 gives Width 225. A stroke far past the edge still gains only
            // 25.
            if (rightMost.X + 25 > this.Width) this.Width += 25;

            // Each stroke restarts the full countdown, so the box hides one DefaultActionTimer
            // interval after the last stroke.
            inkTimer.Interval = Settings.DefaultActionTimer;
            
            inkTimer.Start();
        }

        private void inkTimer_Tick(object sender, EventArgs e)
        {
            // Hiding is what completes the action, through OnVisibleChanged.
            this.Hide();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (this.Visible == false)
            {
                // Ink takes priority. Once any stroke exists, the action is performed with that
                // ink even when expireAtTimeout is set.
                if (action != null && inkOverlay.Ink.Strokes.Count > 0)
                {
                    if (action is InsertAction)
                    {
                        (action as InsertAction).NewWordInk = inkOverlay.Ink.ExtractStrokes();
                    }
                    else if (action is DeleteAction)
                    {
                        (action as DeleteAction).NewWordInk = inkOverlay.Ink.ExtractStrokes();
                    }
                    actionPerformer.PerformAction(this.action);

                    Hide();
                    // Stopping the timer keeps further ticks from arriving while the box is
                    // hidden.
                    this.inkTimer.Stop();
                }
                else if (action != null && expireAtTimeout == true)
                {
                    // With no ink, NewWordInk is null and IsTimedOut is true. If a stroke was
                    // written and later cleared, the flag is false and nothing is performed.
                    if (action is InsertAction)
                    {
                        action.IsTimedOut = true;
                        (action as InsertAction).NewWordInk = null;
                    }
                    else if (action is DeleteAction)
                    {
                        action.IsTimedOut = true;
                        (action as DeleteAction).NewWordInk = null;
                    }
                    actionPerformer.PerformAction(this.action);

                    Trace.WriteLine("Floating Ink Overlay timed out!");

                    Hide();
                    this.inkTimer.Stop();
                }
            }
            else
            {
                // when box is visible, set interval first and start timer
                inkTimer.Interval = Settings.DefaultActionTimer;

                // A box that is shown and never written in will report a timeout when the timer
                // fires.
                expireAtTimeout = true;
                inkTimer.Start();
            }
        }

        private void inkPanel_Paint(object sender, PaintEventArgs e)
        {
            // paint baseline, where writing should go
            // for the .75 aspect ratio...
            int y = (int)(this.Height  * .6896551724137931);
            
            e.Graphics.DrawLine(Pens.Red, new Point(0, y), new Point(this.Width, y));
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
				// The overlay and timer are not held in components, so they are disposed
				// explicitly.
				inkOverlay.Dispose();
				inkTimer.Dispose();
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
            this.inkPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // inkPanel
            // 
            this.inkPanel.BackColor = System.Drawing.SystemColors.Info;
            this.inkPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.inkPanel.Location = new System.Drawing.Point(2, 2);
            this.inkPanel.Name = "inkPanel";
            this.inkPanel.Size = new System.Drawing.Size(196, 46);
            this.inkPanel.TabIndex = 0;
            this.inkPanel.MouseEnter += new System.EventHandler(this.InkMouseEnter);
            this.inkPanel.MouseLeave += new System.EventHandler(this.InkMouseLeave);
            // 
            // FloatingInkBox
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.Red;
            this.ClientSize = new System.Drawing.Size(200, 50);
            this.ControlBox = false;
            this.Controls.Add(this.inkPanel);
            this.DockPadding.All = 2;
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FloatingInkBox";
            this.Opacity = 0.75;
            this.ShowInTaskbar = false;
            this.Text = "FloatingInkBox";
            this.TopMost = true;
            this.ResumeLayout(false);

        }
		#endregion

        private void FloatingInkBox_LostFocus(object sender, EventArgs e)
        {
            // expire on focus lost
            this.expireAtTimeout = true;
            this.Hide();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Pressing on the form's border area pauses the countdown.
            this.inkTimer.Stop();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // The timer restarts only when the release point is on or beyond a left or right edge
            // and also on or beyond a top or bottom edge. With a 200x50 client area, (-3, 60)
            // restarts the timer and (-3, 20) does not.
            if (e.X <= this.ClientRectangle.Left || e.X >= this.ClientRectangle.Right)
            {
                if (e.Y <= this.ClientRectangle.Top || e.Y >= this.ClientRectangle.Bottom)
                {
                    this.inkTimer.Start();
                }
            }
        }
    }
}
