using System.Drawing;
using System.Diagnostics;

using Microsoft.Ink;
using Agilix.Ink;

using Scribbles.UI;

namespace Scribbles.Editor
{
	/// <summary>
	/// Recognizer for delete edit marks drawn across a word.
	/// </summary>
  public class DeleteRecognizer : EditRecognizer
	{

    #region Member Fields

    /// <summary>
    /// This describes the executed delete
    /// </summary>
    private InkWordElement _deletedWord;

    /// <summary>
    /// This is the delete mark itself
    /// </summary>
    private Strokes _deleteMarks;

    #endregion

    #region Constructors
    /// <summary>
    /// Constructor that takes the overlay ink
    /// </summary>
    public DeleteRecognizer(Ink aInk)
		{
      _myOverlayInk = aInk;
      _deleteMarks = _myOverlayInk.CreateStrokes();
		}
		#endregion 

    #region Private Methods

    /// <summary>
    /// Determine if the passed in stroke is considered to
    /// be an delete mark
    /// </summary>
    /// <param name="s"> The ink stroke to check out</param>
    /// <returns> True if the stroke is a delete mark, false otherwise</returns>
    private bool IsDeleteMark(Stroke s, Scribbles.UI.NoteLine[] lines)
    {
      NoteLine referenceLine = null;

      // A polyline cusp count is used as a rough test that the stroke is a line rather than a
      // letter: a straight line has its two ends, a letter or scribble turns many times.
      int [] cusps = s.PolylineCusps;
      Trace.WriteLine("Number of Cusp Detected: " + cusps.Length);

      //Let's first check the shape of the stroke by its number of cusps
      if((cusps.Length >= 2) && (cusps.Length < 6))
      {
        Rectangle strokeBox = s.GetBoundingBox();
        //Now check the dimensions, do not care if it is too long, horizontally
        //just as long as it isn't a total pen layout (darn pen)
        if(strokeBox.Height < 800)
        {
          //first find out which line this delete might have been done on
          // we need to find out which line elements this intersects with
          referenceLine = majorityIntersection(s, lines);
          if(referenceLine == null)
          {
            return false;
          }

          //check to see if it is hitting any ink
          Elements wordElements = referenceLine.WordElements;
          InkWordElement testWord = majorityIntersectionWord(s, wordElements);

          if(testWord!=null)
          {
            Trace.WriteLine("Test word is: " + testWord.Text);

            Rectangle wordBox = testWord.BoundingBox;

            //if this line is within the bounding box of the
            //testWord, then mark this as a potential delte mark
            if(strokeBox.IntersectsWith(wordBox)
              && (strokeBox.Width >= (wordBox.Width / 2))
              && (strokeBox.Top >= wordBox.Top)
              && (strokeBox.Bottom <= wordBox.Bottom)
              && _deletedWord == null)
            {
                _deletedWord = testWord;
                _deleteMarks.Add(s);
                return true;
              }
          }
        }
      }
      // Because Recognize clears state first, _deletedWord is still null here whenever the checks
      // above failed.
      if (_deletedWord != null)
      {
          return true;
      }
      return false;
    }
    #endregion

    #region Public Methods (overriden from abstract)

    public override bool Recognize(Stroke s, NoteLine[] lines)
    {
        // Each stroke is judged alone; any earlier word or marks are dropped first.
        ClearAll();
        return IsDeleteMark(s, lines);
    }
    public override void ClearAll()
		{
      _deletedWord = null;
      _deleteMarks.Clear();
		}

    #endregion

    #region Properties
    /// <summary>
		/// Access to the InkWord element that is to be deleted
		/// </summary>
    public InkWordElement DeletedWord
    {
      get
      {
        return _deletedWord;
      }
    }

    /// <summary>
    /// Access to the delete marks strokes
    /// </summary>
    public Strokes DeleteMarks
    {
      get
      {
        return _deleteMarks;
      }
    }
    #endregion
  }
}
