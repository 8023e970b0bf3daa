using Microsoft.Ink;
using Agilix.Ink;

namespace Scribbles.Actions
{
  #region OverwriteAction Class
  /// <summary>
  /// Describes an overwrite action in the editor
  /// </summary>
  /// <remarks>
  /// This action only holds the information about the user
  /// action, it is not a holder for the performer of the action
  /// </remarks>
  public class OverwriteAction : ActionBase
  {

    #region Member Fields

    /// <summary>
    /// The overlay ink the word is on
    /// </summary>
    private Ink _myInk;

    /// <summary>
    /// The marks drawn that will overwrite the word
    /// </summary>
    private Strokes _overwriteMarks;

    /// <summary>
    /// These are the strokes that are overwritten
    /// this is used to remove them when a user performs an
    /// undo.  This collection has the reference point to the
    /// strokes in the lines overall strokes collection
    /// </summary>
    private Strokes _oldOverwritedStrokes;

    /// <summary>
    /// The word that is being overwritten
    /// </summary>
    private InkWordElement _overwritedWord;
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor that takes the overwritten word, the overwrite marks,
    /// the overwritten strokes and the overlay ink
    /// </summary>
    public OverwriteAction(InkWordElement overwritedWord,
                           Strokes editMarks,
                           Strokes oldOverwrittenMarks,
                           Ink overlayInk)
    {
      _myInk = overlayInk;

      // Both collections come from the overlay ink so they outlive the recognizer's own
      // collections, which are cleared right after this action is built.
      _overwriteMarks = _myInk.CreateStrokes();
      _oldOverwritedStrokes = _myInk.CreateStrokes();
      _overwritedWord = overwritedWord;

      _overwriteMarks.Add(editMarks);
      EditStrokes = _overwriteMarks;
      // Kept so undo can remove the overwritten strokes again from the line's strokes.
      _oldOverwritedStrokes.Add(oldOverwrittenMarks);
    }

    #endregion

    #region Properties
    /// <summary>
    /// The word under the overwrite marks, as reported by the overwrite recognizer.
    /// </summary>
    public InkWordElement OverwritedWord
    {
      get
      {
        return _overwritedWord;
      }
    }

    public Strokes OldOverwritedStrokes
    {
      get
      {
        return _oldOverwritedStrokes;
      }
    }
    #endregion
  }
  #endregion

}
