/*
 * Classifies a word's text by whether it has letters rising above or dropping below the main line,
 * then reshapes a rectangle's vertical span to match. AdjustRectangleToWord feeds
 * GetWordVerticalSpacing's result into AdjustRectangleToVerticalSpacing, and a separate helper
 * returns the startup folder with a trailing backslash.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Ink;
using Agilix;
using Agilix.Ink;

namespace Scribbles.UI
{
	public class InkUtils
	{
		public InkUtils()
		{
		}

		public static WordVerticalSpacing GetWordVerticalSpacing(string wordText) 
		{
			bool bHasHead = false; bool bHasTail = false;
			// Matching is case sensitive and any uppercase letter counts as a head, so "Gap" gives
			// HeadAndTail; null text throws.
			if(wordText.IndexOfAny(HeadChars) > -1 || wordText.IndexOfAny(UpperCaseChars) > -1) // Has Head
				bHasHead = true;
			if(wordText.IndexOfAny(TailChars) > -1) // Has Tail
				bHasTail = true;
			if(bHasHead &&  bHasTail)
				return WordVerticalSpacing.HeadAndTail;
			else if(bHasHead)
				return WordVerticalSpacing.HeadOnly;
			else if(bHasTail)
				return WordVerticalSpacing.TailOnly;
			else
				return WordVerticalSpacing.Neither;
		}

		public static void AdjustRectangleToWord(ref System.Drawing.Rectangle rect, string wordText) 
		{
			AdjustRectangleToVerticalSpacing(ref rect, GetWordVerticalSpacing(wordText));
		}

		public static void AdjustRectangleToVerticalSpacing(ref System.Drawing.Rectangle rect, WordVerticalSpacing vs) 
		{
			// Make real y value
			rect.Y += (int)(rect.Height * 0.1);
			// Both lines trim ten percent: height 100 gives Y plus 10 and height 90.
			rect.Height -= (int)(rect.Height * 0.1);
			switch (vs) 
			{
				case WordVerticalSpacing.HeadAndTail:
					// Height 90 grows by 40, from 90 times 0.45 truncated, to 130.
					rect.Height += (int)(rect.Height * 0.45);
					break;
				case WordVerticalSpacing.HeadOnly:
					break;
				case WordVerticalSpacing.TailOnly:
					// Push Y down on word to align with base chars
					rect.Y += (int)(rect.Height * 0.45);
					break;
				case WordVerticalSpacing.Neither:
					// Height 90 moves Y down 29 and leaves height 61.
					rect.Y += (int)(rect.Height * 0.33);
					rect.Height -= (int)(rect.Height * 0.33);
					break;
			}
		}

		public static string GetApplicationPath() 
		{
			string strPath = Application.StartupPath;

			// Add trailing slash to path
			if (!strPath.Equals("") && strPath[strPath.Length-1] != '\\')
				strPath += '\\';

			// Return path
			return strPath;
		}

		public static char[] UpperCaseChars = new char[] 
				{'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 
				 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 
				 'U', 'V', 'W', 'X', 'Y', 'Z'};
		public static char[] HeadChars = new char[] 
				{'b', 'd', 'f', 'h', 'k', 'l', 't'};
		public static char[] TailChars = new char[] 
				{'g', 'j', 'p', 'q', 'y'};
	}
}
