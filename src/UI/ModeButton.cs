/*
 * Provides a button that toggles a LinedNoteBox between text input mode and edit input mode. Each
 * click flips the stored mode and calls the note box's InputModeSwitch; setting InputMode goes the
 * same way. Painting draws a red fill with the edit image in edit mode, otherwise a white fill
 * with the ink image, then a black border. Both images are loaded from the application path and
 * disposed with the button.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;


namespace Scribbles.UI
{
	/// <summary>
	/// Button for working with selection mode
	/// </summary>
	public class ModeButton : System.Windows.Forms.Button
	{
		//Member Vars
		private LinedNoteBox _noteBox;
		private InputModes	 _currentMode;
		private System.Drawing.Image		inkImage;
		private System.Drawing.Image		editImage;
		
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Creates the mode button for the given note box.
		/// </summary>
		/// <param name="noteBox"></param>
		/// <param name="startLocation"></param>
		/// <param name="size"></param>
		public ModeButton(LinedNoteBox noteBox, Point startLocation, Size size)
		{

			InitializeComponent();

			_noteBox		= noteBox;
			this.Location	= startLocation;
			this.Size		= size;
			this.Text		= "Edit";
			this.FlatStyle	= System.Windows.Forms.FlatStyle.Standard;

			this.Click += new EventHandler(ModeButton_Click);

			String path		= InkUtils.GetApplicationPath();
			// The caption is cleared so only the painted fill, image and border show.
			this.Text		= "";
			this.ImageAlign	= ContentAlignment.MiddleCenter;
			this.Paint		+= new PaintEventHandler(ModeButton_Paint);

			// A missing image file leaves its field null, and the paint handler then skips that
			// image's branch.
			if(File.Exists(path + @"editPen.png"))
				editImage	= Image.FromFile(path + @"editPen.png");
			if(File.Exists(path + @"inkPen.png"))
				inkImage	= Image.FromFile(path + @"inkPen.png");

		}

		/// <summary>
		/// The current input mode.
		/// </summary>
		public InputModes InputMode
		{
			
			get 
			{ 
				return _currentMode; 
			}
			
			set 
			{ 
				// Each assignment of a known mode notifies the note box, even when the mode is
				// unchanged. Any other value is ignored.
				switch(value)
				{
					case InputModes.TextInputMode:
						SwitchToTextInputMode();
						break;

					case InputModes.EditInputMode:
						SwitchToEditInputMode();
						break;
				}
			}	
		}
		
		private void SwitchToTextInputMode()
		{
			_currentMode = InputModes.TextInputMode;
			_noteBox.InputModeSwitch();
		}
		
		private void SwitchToEditInputMode()
		{
			_currentMode = InputModes.EditInputMode;
			_noteBox.InputModeSwitch();
		}

		private void ModeButton_Click(object sender, EventArgs e)
		{
			
			switch(this.InputMode )
			{
				
				case InputModes.EditInputMode:
					this.SwitchToTextInputMode();
					break;

				case InputModes.TextInputMode:
					this.SwitchToEditInputMode();
					break;

				default:
					break;

			}

		}

		private void ModeButton_Paint(object sender,PaintEventArgs e)
		{
				
			Rectangle	rect = new Rectangle(0, 0, 
				Width, Height);
			// Shrinking by one keeps the border's right and bottom edges inside the control. A
			// 30×30 button gets a border spanning pixels 0 to 29.
			rect.Width	-= 1;
			rect.Height	-= 1;

			// In edit mode with no edit image, painting falls through to the white branch and
			// shows the ink image.
			if(this.InputMode == InputModes.EditInputMode && editImage != null)
			{
				e.Graphics.FillRectangle(Brushes.Red, rect);
				Image img		=  editImage;
				e.Graphics.DrawImage(img, 4, 4, img.Width, img.Height);
			}
			else if (inkImage != null)
			{
				e.Graphics.FillRectangle(Brushes.White, rect);
				Image img		= inkImage;
				e.Graphics.DrawImage(img, 4, 4, img.Width, img.Height);
			}

			e.Graphics.DrawRectangle(Pens.Black, rect);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
				// Image.FromFile keeps the file locked until the image is disposed.
				if(inkImage != null)
					inkImage.Dispose();
				if(editImage != null)
					editImage.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			//
			// ModeButton
			// 
			this.components = new System.ComponentModel.Container();
		}
		#endregion

	}
}
