using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Scribbles.UI
{
	/// <summary>
	/// Preferences window: edits the values Settings.SetValues takes. It is made once and
	/// reused, so closing it only hides it.
	/// </summary>
	public class Perference : System.Windows.Forms.Form
	{
		private LinedNoteBox _noteBox;
		private Label triggerDistanceLabel;
		private Label wordSpacingLabel;
		private Label editBackColorLabel;
		private Label actionTimerLabel;
		private NumericUpDown triggerDistance;
		private NumericUpDown wordSpacing;
		private Button editBackColor;
		private NumericUpDown actionTimer;
		private Button okButton;
		private Button cancelButton;

		public Perference(LinedNoteBox noteBox)
		{
			InitializeComponent();

			_noteBox = noteBox;
			this.Closing += new CancelEventHandler(Perference_Closing);
		}

		/// <summary>
		/// Fills the controls from the current settings.
		/// </summary>
		public void loadSettings()
		{
			triggerDistance.Value = Settings.DefaultTriggerDistance;
			wordSpacing.Value = Settings.DefaultWordSpacing;
			editBackColor.BackColor = Settings.DefaultEditBackColor;
			actionTimer.Value = Settings.DefaultActionTimer;
		}

		private void editBackColor_Click(object sender, EventArgs e)
		{
			ColorDialog colorDialog = new ColorDialog();
			colorDialog.Color = editBackColor.BackColor;
			if (colorDialog.ShowDialog(this) == DialogResult.OK)
			{
				editBackColor.BackColor = colorDialog.Color;
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			Settings.SetValues((int)triggerDistance.Value, (int)wordSpacing.Value,
				editBackColor.BackColor, (int)actionTimer.Value);

			// the edit background shows at once when the note box is being edited
			if (_noteBox.InputMode == InputModes.EditInputMode)
			{
				_noteBox.BackColor = Settings.DefaultEditBackColor;
			}
			this.Hide();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			this.Hide();
		}

		private void Perference_Closing(object sender, CancelEventArgs e)
		{
			e.Cancel = true;
			this.Hide();
		}

		private void InitializeComponent()
		{
			this.triggerDistanceLabel = new System.Windows.Forms.Label();
			this.wordSpacingLabel = new System.Windows.Forms.Label();
			this.editBackColorLabel = new System.Windows.Forms.Label();
			this.actionTimerLabel = new System.Windows.Forms.Label();
			this.triggerDistance = new System.Windows.Forms.NumericUpDown();
			this.wordSpacing = new System.Windows.Forms.NumericUpDown();
			this.editBackColor = new System.Windows.Forms.Button();
			this.actionTimer = new System.Windows.Forms.NumericUpDown();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.triggerDistance)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.wordSpacing)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.actionTimer)).BeginInit();
			this.SuspendLayout();
			// 
			// triggerDistanceLabel
			// 
			this.triggerDistanceLabel.Location = new System.Drawing.Point(8, 12);
			this.triggerDistanceLabel.Name = "triggerDistanceLabel";
			this.triggerDistanceLabel.Size = new System.Drawing.Size(160, 20);
			this.triggerDistanceLabel.Text = "Trigger distance (pixels)";
			// 
			// triggerDistance
			// 
			this.triggerDistance.Location = new System.Drawing.Point(176, 10);
			this.triggerDistance.Maximum = 10000;
			this.triggerDistance.Name = "triggerDistance";
			this.triggerDistance.Size = new System.Drawing.Size(96, 20);
			this.triggerDistance.TabIndex = 0;
			// 
			// wordSpacingLabel
			// 
			this.wordSpacingLabel.Location = new System.Drawing.Point(8, 44);
			this.wordSpacingLabel.Name = "wordSpacingLabel";
			this.wordSpacingLabel.Size = new System.Drawing.Size(160, 20);
			this.wordSpacingLabel.Text = "Word spacing (0.01 mm)";
			// 
			// wordSpacing
			// 
			this.wordSpacing.Location = new System.Drawing.Point(176, 42);
			this.wordSpacing.Maximum = 10000;
			this.wordSpacing.Name = "wordSpacing";
			this.wordSpacing.Size = new System.Drawing.Size(96, 20);
			this.wordSpacing.TabIndex = 1;
			// 
			// editBackColorLabel
			// 
			this.editBackColorLabel.Location = new System.Drawing.Point(8, 76);
			this.editBackColorLabel.Name = "editBackColorLabel";
			this.editBackColorLabel.Size = new System.Drawing.Size(160, 20);
			this.editBackColorLabel.Text = "Edit background colour";
			// 
			// editBackColor
			// 
			this.editBackColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.editBackColor.Location = new System.Drawing.Point(176, 74);
			this.editBackColor.Name = "editBackColor";
			this.editBackColor.Size = new System.Drawing.Size(96, 22);
			this.editBackColor.TabIndex = 2;
			this.editBackColor.Click += new System.EventHandler(this.editBackColor_Click);
			// 
			// actionTimerLabel
			// 
			this.actionTimerLabel.Location = new System.Drawing.Point(8, 108);
			this.actionTimerLabel.Name = "actionTimerLabel";
			this.actionTimerLabel.Size = new System.Drawing.Size(160, 20);
			this.actionTimerLabel.Text = "Action timer (ms)";
			// 
			// actionTimer
			// 
			this.actionTimer.Increment = 100;
			this.actionTimer.Location = new System.Drawing.Point(176, 106);
			this.actionTimer.Maximum = 60000;
			this.actionTimer.Minimum = 100;
			this.actionTimer.Name = "actionTimer";
			this.actionTimer.Size = new System.Drawing.Size(96, 20);
			this.actionTimer.TabIndex = 3;
			this.actionTimer.Value = 100;
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(112, 144);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 24);
			this.okButton.TabIndex = 4;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(197, 144);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 24);
			this.cancelButton.TabIndex = 5;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// Perference
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(284, 180);
			this.Controls.Add(this.triggerDistanceLabel);
			this.Controls.Add(this.triggerDistance);
			this.Controls.Add(this.wordSpacingLabel);
			this.Controls.Add(this.wordSpacing);
			this.Controls.Add(this.editBackColorLabel);
			this.Controls.Add(this.editBackColor);
			this.Controls.Add(this.actionTimerLabel);
			this.Controls.Add(this.actionTimer);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "Perference";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Preferences";
			((System.ComponentModel.ISupportInitialize)(this.triggerDistance)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.wordSpacing)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.actionTimer)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
