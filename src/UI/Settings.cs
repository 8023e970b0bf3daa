/*
 * Mutable static layout and editing defaults, lengths in 0.01mm; SetValues overwrites four at
 * runtime.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Scribbles.UI
{
	public class Settings
	{
		//layout settings  (in 0.01mm)
		public static int DefaultTopMargin = 1600;//16mm
		public static int DefaultLeftMargin = 1600;
		public static int DefaultLineHeight = 800;
		/// <summary>
		/// Computed once at type initialization: 800/2 = 400 (4mm); later DefaultLineHeight changes
		/// don't update it.
		/// </summary>
		public static int DefaultWordSpacing = DefaultLineHeight/2;
		/// <summary>
		/// 800*3 = 2400, i.e. 24mm.
		/// </summary>
		public static int DefaultParagraphSpacing = DefaultLineHeight*3;	
		
		public static int DefaultTriggerDistance = 150; //1.5mm
		public static Color DefaultEditBackColor = Color.FromArgb(255,250,245);
		public static int DefaultActionTimer = 2000;//2000ms

		public Settings()
		{
		}

		//this for the user 
		public static void SetValues(int triggerDistance,int wordSpac,Color backColor,int actionTimer)
		{
			DefaultTriggerDistance = triggerDistance;
			DefaultWordSpacing = wordSpac;
			DefaultEditBackColor = backColor;
			DefaultActionTimer= actionTimer;
		}
	}//class Settings
}//namespace Scribbles.UI
