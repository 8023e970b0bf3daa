using System.Drawing;
using Microsoft.Ink;
using Agilix.Ink;
using Scribbles.UI;

namespace Scribbles.Editor
{
  #region InsertRecognizer Class
  /// <summary>
  /// Recognizer class that is able to parse between a character and an insert gesture
  /// </summary>
  public partial class InsertRecognizer : EditRecognizer
  {

    #region Member Fields

    /// <summary>
    /// The previous word in the line that the recognized strokes will be inserted after
    /// </summary>
    private InkWordElement _prevWord;

    /// <summary>
    /// The next word in the line that the recognized strokes will be inserted before
    /// </summary>
    private InkWordElement _nextWord;

    /// <summary>
    /// These are the marks that are inserted
    /// </summary>
    private Strokes _insertMarks;

    /// <summary>
    /// Index of the word gap for the insert; -1 while nothing is recognized.
    /// </summary>
    private int _insertPosition;
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor that takes the overlay ink
    /// </summary>
    public InsertRecognizer(Ink aInk)
    {
      _myOverlayInk = aInk;
      _insertMarks = _myOverlayInk.CreateStrokes();
      _prevWord = null;
      _nextWord = null;
      _insertPosition = -1;
      // This recognizer owns its recognizer context, bound to a stroke collection that the base
      // helpers fill and empty around each call.
      _rc = new RecognizerContext();
      _strokesToReco = _myOverlayInk.CreateStrokes();
      _rc.Strokes = _strokesToReco;
    }

    #endregion

    #region Public Methods
    /// <summary>
    /// Public method to clear all environments
    /// </summary>
    public override void ClearAll()
    {
      _prevWord = null;
      _nextWord = null;

      // Clearing also deletes the held marks from the overlay ink, not just from this collection.
      _myOverlayInk.DeleteStrokes(_insertMarks);
      _insertMarks.Clear();
      _insertPosition = -1;
    }

    /// <summary>
    /// Recognize method implemenation for insert recongition
    /// </summary>
    /// <param name="s"> Ink Stroke to be evaluated</param>
    /// <param name="lines"> The lines of the notebook</param>
    /// <returns>True if a successful gesture recognition, false otherwise</returns>
    public override bool Recognize(Stroke s, NoteLine[] lines)
    {
      // Each stroke is judged alone, so the state of any earlier insert is dropped first.
      ClearAll();

      return IsInsertMark(s, lines);

    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Determine if the passed in stroke is a caret drawn under a gap between words
    /// </summary>
    /// <param name="s">The ink stroke to check out</param>
    /// <param name="lines">The lines of the notebook</param>
    /// <returns>True if the stroke is an insert mark, false otherwise</returns>
    private bool IsInsertMark(Stroke s, NoteLine[] lines)
    {
      NoteLine majorLine = majorityIntersection(s, lines);
      if (majorLine == null || !charReco(s, '^'))
      {
        return false;
      }

      //the caret's tip is its highest point
      Point[] pts = s.GetPoints();
      Point tip = pts[0];
      foreach (Point pt in pts)
      {
        if (pt.Y < tip.Y)
        {
          tip = pt;
        }
      }

      _insertPosition = checkPositionInLine(tip, majorLine);
      if (_insertPosition == -1)
      {
        return false;
      }

      // Gap 0 has no word before it, and the gap after the last word has none after it.
      _prevWord = (_insertPosition > 0) ?
        (InkWordElement)majorLine.WordElements[_insertPosition - 1] : null;
      _nextWord = (_insertPosition < majorLine.WordElements.Count) ?
        (InkWordElement)majorLine.WordElements[_insertPosition] : null;
      _insertMarks.Add(s);
      return true;
    }
    #endregion

    #region Properties

    public InkWordElement PrevWord
    {
      get
      {
        return _prevWord;
      }
    }

    public InkWordElement NextWord
    {
      get
      {
        return _nextWord;
      }
    }

    public Strokes InsertMarks
    {
      get
      {
        return _insertMarks;
      }
    }

    public int InsertPosition
    {
      get
      {
        return _insertPosition;
      }
    }
    #endregion
  }
  #endregion
}
