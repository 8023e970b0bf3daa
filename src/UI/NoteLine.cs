using System;
using System.Drawing;
using System.Text;
using Agilix.Ink;
using Agilix.Ink.Note;

namespace Scribbles.UI
{
	public class NoteLine
	{
		public const int DefaultWordSpacing = 10;
		private Note        _parent;             // Parent note
		private InkLineElement	 _lineElement;        // Inkline element that this noteline wraps
		private Elements	 _wordElements;       // All the InkWord Elements for this noteline
		private int         _spacing;
		private int         _lineNum;            // Line number
		private int         _noteWidth;          // Available width for adding new words

		#region Constructors

		/// <summary>
		/// Constructor that takes in an optional line number
		/// </summary>
		/// <param name="lineElem"></param>
		/// <param name="lineNum"></param>
		/// <param name="parent"></param>
		public NoteLine(InkLineElement lineElem, int lineNum, Note parent)
		{
			_lineNum			= lineNum;
			_lineElement		= lineElem;
			_parent				= parent;
			// Word bounding boxes are in ink space, so the note's pixel width is converted once
			// here for comparison with them.
			_noteWidth          = parent.PixelToInkSpaceX(parent.Width);
			extractWordElements();
			_spacing			= calculateAvgSpacing();
		}

		/// <summary>
		/// Constructor that takes in only the linelement and parent param.
		/// </summary>
		/// <param name="lineElem"></param>
		/// <param name="parent"></param>
		public NoteLine(InkLineElement lineElem, Note parent) : this(lineElem, -1, parent)
		{
		}

		#endregion

		/// <summary>
		/// Adds a word to the end of this note line.
		/// </summary>
		/// <param name="word">The word to add.</param>
		public void AddWord(InkWordElement word)
		{
			_lineElement.Elements.Add(word);
			_wordElements.Add(word);
		}

		/// <summary>
		/// Removes a word from the note line
		/// </summary>
		/// <param name="word">the word to remove</param>
		public void RemoveWord(InkWordElement word)
		{
			if (_lineElement.Elements.Contains(word))
				_lineElement.Elements.Remove(word);

			if (_wordElements.Contains(word))
				_wordElements.Remove(word);
		}

		/// <summary>
		/// Helper method for extracting word elements specifically
		/// </summary>
		private void extractWordElements()
		{
			// New notes can have no line elements yet; the null reference is swallowed, and
			// _wordElements stays an empty list.
			_wordElements = new Elements(_parent.Document, typeof(InkWordElement));
			try
			{
				foreach (Element elem in _lineElement.Elements)
				{
					if (elem is InkWordElement)
					{
						_wordElements.Add(elem);
					}
				}
			}
			catch (NullReferenceException)
			{
				// eat this, which happens on new notes.
			}
		}

		private int calculateAvgSpacing()
		{
			Rectangle rect = (_lineElement != null) ? _lineElement.BoundingBox : Rectangle.Empty;
			int spacing = 0;
			for (int i = 0; i < _wordElements.Count - 1; i++)
			{
				// Gaps are summed between neighbours in list order, so with words at 0–100 and
				// 130–200 and 220–300 the gaps are 30 and 20, averaging 25.
				spacing += _wordElements[i + 1].BoundingBox.Left - _wordElements[i].BoundingBox.Right;
			}

			// A line with zero or one word, or whose gaps add up to zero or less through overlap,
			// gets the default spacing.
			if (spacing > 0)
				return spacing / (_wordElements.Count - 1);
			else
				return DefaultWordSpacing;
		}

		public void AddWordElement(InkWordElement wordElement, int index)
		{
			// The shift uses the settings spacing rather than this line's measured spacing.
			int displacement = wordElement.BoundingBox.Width + Settings.DefaultWordSpacing;
			// The word list is read again from the line element, so WordElements and wrapping
			// see the word.
			LineElement.Elements.Insert(index, wordElement);
			extractWordElements();
			shiftWords(index + 1, displacement);
		}

		public void RemoveWordElement(InkWordElement wordElement)
		{
			// The index is taken before removal so the shift starts at the word that moved into
			// the removed slot.
			int index = LineElement.Elements.IndexOf(wordElement);
			int displacement = wordElement.BoundingBox.Width + Settings.DefaultWordSpacing;
			LineElement.Elements.Remove(wordElement);
			extractWordElements();
			shiftWords(index, -1 * displacement);
		}

		private void shiftWords(int startIndex, int xOffset)
		{
			for (int i = startIndex; i < LineElement.Elements.Count; i++)
			{
				InkWordElement inkWord = LineElement.Elements[i] as InkWordElement;
				if (inkWord != null)
				{
					inkWord.GetStrokes().Move(xOffset, 0);
					inkWord.UpdateBoundingBox();
					// The document is told after each word's strokes move so it can track the new
					// positions.
					_parent.Document.StrokesMoved(inkWord.GetStrokes());
				}
			}
		}

		/// <summary>
		/// Returns the words of the noteline as a string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			foreach (InkWordElement word in WordElements)
			{
				// Every word, the last included, is followed by a space.
				sb.Append(word.Text + " ");
			}

			return sb.ToString();
		}

		#region Properties

		/// <summary>
		/// The noteline index.
		/// </summary>
		public int LineNumber
		{
			get { return _lineNum; }
		}

		/// <summary>
		/// Ink word elements for this line.
		/// </summary>
		public Elements WordElements
		{
			get { return _wordElements; }
		}

		/// <summary>
		/// Size of the line
		/// </summary>
		public Size LineSize
		{
			get { return _lineElement.BoundingBox.Size; }
		}

		/// <summary>
		/// Bounding box of this line.
		/// </summary>
		public Rectangle BoundingBox
		{
			get { return _lineElement.BoundingBox; }
		}

		/// <summary>
		/// Reference to the ink line element.
		/// </summary>
		public Agilix.Ink.InkLineElement LineElement
		{
			get { return _lineElement; }
		}

		/// <summary>
		/// the word spacing of the note line. 
		/// </summary>
		public int WordSpacing
		{
			get { return _spacing; }
		}

		/// <summary>
		/// The width of the note.
		/// </summary>
		public int NoteWidth
		{
			get { return _noteWidth; }
		}

		#endregion

		#region Wrapping Methods

		/// <summary>
		/// Returns the horizontal space available at the end of a noteline.
		/// </summary>
		/// <returns>an empty size.</returns>
		public Size CalculateTailSpace(NoteLine curline)
		{
			Size size = new Size();
			return size;
		}

		/// <summary>
		/// Collects the leading words of this line that fit into the available size.
		/// </summary>
		/// <returns></returns>
		public Elements GetWordsToWrap(InkLineElement prevLine, Size availSize)
		{
			// Go through the words on the line, subtracting the space each takes up plus
			// the word spacing. Stop at the first word that no longer fits.
			Elements wrapWords = new Elements(LineElement.SyncRoot, typeof(InkWordElement));
			foreach (InkWordElement word in _wordElements)
			{
				// A word exactly as wide as the space left does not fit; wrapping stops at the
				// first word that does not fit, even if later words would.
				if (word.BoundingBox.Width >= availSize.Width)
				{
					break;
				}

				wrapWords.Add(word);
				// Each accepted word costs its width plus the average spacing, so a 100-unit space
				// holds words of 40 and 30 with spacing 10, leaving 20.
				availSize.Width -= word.BoundingBox.Width + _spacing;
			}

			return wrapWords;
		}

		private void parseWords()
		{
		}

		#endregion
	}
}
