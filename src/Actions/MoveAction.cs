using Microsoft.Ink;
using Agilix.Ink;

namespace Scribbles.Actions
{
  #region MoveArgs Class
  /// <summary>
  /// This describes all the arguments that go into a move action
  /// </summary>
  public class MoveArgs
  {

    #region Member Fields

    /// <summary>
    /// starting point previous word
    /// </summary>
    private InkWordElement _startPrevWord;

    /// <summary>
    /// starting point next word
    /// </summary>
    private InkWordElement _startNextWord;

    /// <summary>
    /// ending point, previous word
    /// </summary>
    private InkWordElement _endPrevWord;

    /// <summary>
    /// ending point next word
    /// </summary>
    private InkWordElement _endNextWord;

    /// <summary>
    /// starting point, prev destination point
    /// </summary>
    private InkWordElement _destStartPrevWord;

    /// <summary>
    /// starting point, next destination point
    /// </summary>
    private InkWordElement _destStartNextWord;


    /// <summary>
    /// ending point, prev destination point
    /// </summary>
    private InkWordElement _destEndPrevWord;

    /// <summary>
    /// ending point, next destination point
    /// </summary>
    private InkWordElement _destEndNextWord;

    #endregion

    #region Constructors
    /// <summary>
    /// Constructor that sets initializes all the members to null
    /// </summary>
    public MoveArgs()
    {
      // Every boundary starts as null; the listener fills each one from the move recognizer, so a
      // null here means that recognizer did not set the boundary.
      _startPrevWord = null;
      _startNextWord = null;
      _endPrevWord = null;
      _endNextWord = null;

      _destStartPrevWord = null;
      _destStartNextWord = null;
      _destEndPrevWord = null;
      _destEndNextWord = null;
    }
    #endregion

    #region Properties
    /// <summary>
    /// The word just before the opening bracket, on the side of the moved range.
    /// </summary>
    public InkWordElement StartPrevWord
    {
      get
      {
        return _startPrevWord;
      }
      set
      {
        _startPrevWord = value;
      }

    }

    /// <summary>
    /// The word just after the opening bracket, the first word of the moved range.
    /// </summary>
    public InkWordElement StartNextWord
    {
      get
      {
        return _startNextWord;
      }
      set
      {
        _startNextWord = value;
      }
    }

    /// <summary>
    /// The word just before the closing bracket, the last word of the moved range.
    /// </summary>
    public InkWordElement EndPrevWord
    {
      get
      {
        return _endPrevWord;
      }
      set
      {
        _endPrevWord = value;
      }
    }

    /// <summary>
    /// The word just after the closing bracket.
    /// </summary>
    public InkWordElement EndNextWord
    {
      get
      {
        return _endNextWord;
      }
      set
      {
        _endNextWord = value;
      }
    }

    /// <summary>
    /// The four Dest properties describe where the range is placed, given as word pairs around the
    /// destination point.
    /// </summary>
    public InkWordElement DestStartPrevWord
    {
      get
      {
        return _destStartPrevWord;
      }
      set
      {
        _destStartPrevWord = value;
      }
    }

    public InkWordElement DestStartNextWord
    {
      get
      {
        return _destStartNextWord;
      }
      set
      {
        _destStartNextWord = value;
      }
    }

    public InkWordElement DestEndPrevWord
    {
      get
      {
        return _destEndPrevWord;
      }
      set
      {
        _destEndPrevWord = value;
      }
    }

    public InkWordElement DestEndNextWord
    {
      get
      {
        return _destEndNextWord;
      }
      set
      {
        _destEndNextWord = value;
      }
    }
    #endregion
  }

  #endregion

  #region MoveAction Class
  /// <summary>
  /// Captures the entire concept of a user move action
  /// </summary>
  /// <remarks>
  /// This action only holds the information about the user
  /// action, it is not a holder for the performer of the action
  /// </remarks>
  public class MoveAction : ActionBase
  {

    #region Member Fields

    /// <summary>
    /// These are the marks the user drew to show a move
    /// </summary>
    private Strokes _moveMarks;

    /// <summary>
    /// This is the overlay ink 
    /// </summary>
    private Ink _myInk;

    /// <summary>
    /// These are the arguments for this action
    /// </summary>
    private MoveArgs _moveArgs;
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor that takes the move arguments, the move marks and the overlay ink
    /// </summary>
    public MoveAction(MoveArgs moveArgs,
                      Strokes editMarks,
                      Ink overlayInk)
    {
      _myInk = overlayInk;
      _moveArgs = moveArgs;

      // Copied into a collection owned by the overlay ink, because the listener calls ClearAll on
      // the move recognizer right after the action is handed on.
      _moveMarks = _myInk.CreateStrokes();
      _moveMarks.Add(editMarks);

      EditStrokes = _moveMarks;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Accessor for the move arguments that will be passed
    /// </summary>
    public MoveArgs MoveArguments
    {
      get
      {
        return _moveArgs;
      }
    }
    #endregion
  }
  #endregion

}
