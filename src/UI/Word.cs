using System.Drawing;
using System.Windows.Forms;
using Microsoft.Ink;

namespace Scribbles.UI
{
	/// <summary>
	/// Word represents a word within the recognized/unrecognized ink
	/// This is used only for moving word by word
	/// </summary>
	public class Word
	{
		Strokes _strs;//all strokes within the word
		/// <summary>
		/// The strokes collection is kept as given and shared with the caller, not copied.
		/// </summary>
		public Word(Strokes strs)
		{
			_strs = strs;
		}
		/// <summary>
		/// This method calculates the rectangle size at which the word resides.
		/// </summary>
		/// <returns>A Size structure that has the height and width of the bounding rectangle.</returns>
		private Size calculateSize()
		{
			// Always returns an empty size, so Size reports 0 by 0 for every word.
			return new Size(0, 0);
		}
		/// <summary>
		/// A Strokes property for the current Word. 
		/// </summary>
		public Strokes Strokes
		{
			get
			{
				return _strs;
			}
		}
	
		/// <summary>
		/// A Size property for the current Word
		/// </summary>
		public Size Size
		{
			get
			{
				return calculateSize();
			}
		}
	}//class Word
}//namespace Scribbles.UI
