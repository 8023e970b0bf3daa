using Microsoft.Ink;
using Agilix.Ink;

namespace Scribbles.Actions
{
  #region DeleteAction Class
  /// <summary>
  /// Class the describes the Delete user action
  /// </summary>
  /// <remarks>
  /// This action only holds the information about the user
  /// action, it is not holder for the performer of the action
  /// </remarks>
  public class DeleteAction : ActionBase
  {

    #region Member Fields

    /// <summary>
    /// This contains the word element the represents the word that will be deleted
    /// </summary>
    private InkWordElement _wordToDelete;

    /// <summary>
    /// This is the ink that the word is contained in
    /// </summary>
    private Ink _myInk;

    /// <summary>
    /// These are the strokes that are considered to be delete marks
    /// </summary>
    private Strokes _deleteMarks;

    /// <summary>
    /// This ink chunk will be apart of the "Undo" aspect of the edit
    /// </summary>
    private Ink _newWordStrs;
    #endregion


    #region Constructors
    /// <summary>
    /// Constructor that takes the word to delete, the delete marks and the overlay ink
    /// </summary>
    public DeleteAction(InkWordElement wordElemToDelete,
                        Strokes editMarks,
                        Ink overlayInk)
    {
      _myInk = overlayInk;
      _wordToDelete = wordElemToDelete;

      // The marks are copied into a collection created from the overlay ink, so clearing the
      // recognizer's collection afterwards leaves this action's marks intact.
      _deleteMarks = _myInk.CreateStrokes();
      _deleteMarks.Add(editMarks);
      EditStrokes = _deleteMarks;
    }

    #endregion

    #region Properties

    /// <summary>
    /// The ink contents of the word
    /// </summary>
    public InkWordElement WordToDelete
    {
      get
      {
        return _wordToDelete;
      }
    }

    /// <summary>
    /// Starts as null; filled in by whoever performs the delete, so undo has the removed ink to put
    /// back.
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
    #endregion
  }
  #endregion




}
