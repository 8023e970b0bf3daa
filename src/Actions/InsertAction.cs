using Microsoft.Ink;
using Agilix.Ink;

namespace Scribbles.Actions
{
  #region InsertAction Class
  /// <summary>
  /// Describes out how an insert action behaves
  /// </summary>
  /// <remarks>
  /// This action only holds the information about the user
  /// action, it is not a holder for the performer of the action
  /// </remarks>
  public class InsertAction : ActionBase
  {

    #region Member Fields

    /// <summary>
    /// The previous word the insert will go after
    /// </summary>
    private InkWordElement _prevWord;

    /// <summary>
    /// The next word the insert will go before
    /// </summary>
    private InkWordElement _nextWord;

    /// <summary>
    /// The marks that perform the insert
    /// </summary>
    private Strokes _insertMarks;

    /// <summary>
    /// The words inserted
    /// </summary>
    private Ink _newWordStrs;

    /// <summary>
    /// The overlay ink that owns the mark collection created in the constructor.
    /// </summary>
    private Ink _myInk;
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor that takes the surrounding words, the insert marks and the overlay ink
    /// </summary>
    public InsertAction(InkWordElement prevWord,
                        InkWordElement nextWord,
                        Strokes editMarks,
                        Ink overlayInk)
    {
      _myInk = overlayInk;

      _prevWord = prevWord;
      _nextWord = nextWord;

      // Copying into a new collection keeps the marks when the insert recognizer clears its own
      // collection.
      _insertMarks = _myInk.CreateStrokes();
      _insertMarks.Add(editMarks);

      EditStrokes = _insertMarks;
      _newWordStrs = null;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Stays null until the performer of the insert supplies the new word ink.
    /// </summary>
    public Ink NewWordInk
    {
      get
      {
        return _newWordStrs;
      }
      set
      {
        _newWordStrs = value;
      }
    }

    /// <summary>
    /// Either neighbour may be null when the insert is at the start or end of a line, depending on
    /// the recognizer.
    /// </summary>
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
    #endregion
  }

  #endregion
}
