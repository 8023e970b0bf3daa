/*
 * Turns each finished pen stroke on the overlay ink into an edit action by running a small state
 * machine over successive strokes. In the start state a stroke is tried against the delete,
 * insert, move and overwrite recognizers in that order, and the first match wins. Delete and
 * insert finish in one stroke and go straight to the action performer. A move needs three
 * recognized strokes, passing through states 1 and 2. An overwrite collects strokes in state 3
 * until a stroke that is not part of the character, or the timer, ends it. A stroke that breaks a
 * partial move or overwrite is run again from the start state, so it still counts as a new mark.
 */
using System;
using System.Diagnostics;
using Microsoft.Ink;
using System.Windows.Forms;
using Scribbles.Actions;
using Scribbles.UI;


namespace Scribbles.Editor
{
    /// <summary>
    /// This class is responsible for listening to the StrokesAddedEvent from the
    /// Ink object on the editor window
    /// </summary>
    public class EditStrokeListener
    {
        /// <summary>
        /// Kind of mark the last stroke produced, which StrokeVerify returns. The unknown-mark path
        /// in state 0 and the default case leave it unchanged, so the caller then gets the value
        /// from an earlier stroke.
        /// </summary>
        private EditMarkRecoed editMarkRecoed;

        #region Member Fields
        /// <summary>
        /// state number, used for keeping track of how mant pen up actions that order
        /// this is a 3 stage recognizer
        /// </summary>
        private int _stateNum;

        /// <summary>
        /// Message block for status messages
        /// </summary>
        private IStatusDisplay _display;

        /// <summary>
        /// Performer of execution instructions - this is basically the ink document
        /// </summary>
        private IActionPerformer _actionPerformer;

        /// <summary>
        /// The overlay ink object
        /// </summary>
        private Ink _myInk;

        /// <summary>
        /// Delete Recognizer
        /// </summary>
        private EditRecognizer _deleteReco;

        /// <summary>
        /// Insert Recognizer
        /// </summary>
        private EditRecognizer _insertReco;

        /// <summary>
        /// Move Recognizer
        /// </summary>
        private EditRecognizer _moveReco;

        /// <summary>
        /// Overwrite Recognizer
        /// </summary>
        private EditRecognizer _overwriteReco;

        /// <summary>
        /// this timer is used to combine multiple characters
        /// for overwrite recogntion
        /// </summary>
        private System.Windows.Forms.Timer inkTimer;

        #endregion
        #region Constructors

        public EditStrokeListener(Ink aInk, IActionPerformer actionPerformer,
            IStatusDisplay display)
        {
            // State 0 is the start state, 1 follows a '(' stroke, 2 follows a ')' stroke, and 3
            // means overwrite strokes are being gathered. Any other value only reaches the default
            // case.
            _stateNum = 0;
            _myInk = aInk;
            _actionPerformer = actionPerformer;
            _display = display;

            // Every recognizer shares the overlay ink, so the stroke collections they create and
            // the strokes they hold all live in the same Ink object.
            _deleteReco = new DeleteRecognizer(_myInk);
            _insertReco = new InsertRecognizer(_myInk);
            _moveReco = new MoveRecognizer(_myInk);
            _overwriteReco = new OverwriteRecognizer(_myInk);

            // A new Windows Forms timer is disabled until it is started, and it ticks on the UI
            // thread. Here it runs only while an overwrite is partly drawn.
            inkTimer = new System.Windows.Forms.Timer();
            inkTimer.Stop();

            inkTimer.Tick += new EventHandler(inkTimer_Tick);

        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Runs the state machine on the stroke, then reads back the mark kind the helper stored.
        /// Because the result goes through a field and is not returned by the helper, a recursive
        /// re-run leaves the value from its last pass.
        /// </summary>
        public EditMarkRecoed StrokeVerify(Stroke s, NoteLine[] lines)
        {
            StrokeVerifyHelper(s, lines);
            return editMarkRecoed;
        }

        /// <summary>
        /// verify the edit mark
        /// </summary>
        /// <param name="s">Stroke just finished</param>
        /// <param name="lines">Lines to use when recognizer edit marks</param>
        public void StrokeVerifyHelper(Stroke s, NoteLine[] lines)
        {
            // Recognizers keep their own state between strokes, so the order of Recognize calls
            // matters. A failed match in one state can reset that state and re-enter this switch
            // at state 0.
            switch (_stateNum)
            {
                //START STATE
                case 0:
                    {
                        Trace.WriteLine("Current State is 0");
                        //
                        //DELETE RECOGNITION
                        //
                        if (_deleteReco.Recognize(s, lines) == true)
                        {
                            Trace.WriteLine("Detecting Delete Sucessful");
                            _stateNum = 0;
                            _display.DisplayMessage("Delete Mark Detected");
                            _display.SetStatusMessage("Delete");
                            // The action copies the recognizer's marks into a new Strokes
                            // collection. The delete recognizer's ClearAll, run by its next
                            // Recognize call, only clears the recognizer's own collection.
                            DeleteAction deleteAction =
                              new DeleteAction(((DeleteRecognizer)_deleteReco).DeletedWord,
                              ((DeleteRecognizer)_deleteReco).DeleteMarks, _myInk);
                            // The action is performed synchronously, before the mark kind is
                            // recorded and before any further stroke is handled.
                            _actionPerformer.PerformAction(deleteAction);
                            editMarkRecoed = EditMarkRecoed.DeleteMark;
                        }//DELETE REOCGNITION
                        else
                        {
                            Trace.WriteLine("Detecting Delete Failed");

                            if (_insertReco.Recognize(s, lines) == true)
                            {
                                Trace.WriteLine("Detect Insert Successful");
                                _stateNum = 0;
                                // The position is the index of the gap between words. It is 0
                                // before the first word and equal to the word count after the
                                // last. Example: on a three-word line, a caret tip inside the
                                // second word, nearer its right edge, gives 2. PrevWord is then
                                // the element at index 1 and NextWord the element at index 2.
                                _display.DisplayMessage("Insert Mark Detected at: " +
                                ((InsertRecognizer)_insertReco).InsertPosition);
                                _display.SetStatusMessage("Insert");
                                InsertAction insertAction =
                                  new InsertAction(((InsertRecognizer)_insertReco).PrevWord,
                                  ((InsertRecognizer)_insertReco).NextWord,
                                  ((InsertRecognizer)_insertReco).InsertMarks, _myInk);
                                _actionPerformer.PerformAction(insertAction);
                                editMarkRecoed = EditMarkRecoed.InsertMark;

                            }//if Insert
                            else
                            {
                                Trace.WriteLine("Detect Insert Failed");
                                // Reached only when both delete and insert have refused the
                                // stroke. An insert refusal has already run
                                // InsertRecognizer.ClearAll, which deletes its previously kept
                                // marks from the overlay ink.
                                if (_moveReco.Recognize(s, lines) == true)
                                {
                                    Trace.WriteLine("Detect Move ( ...not complete");
                                    // Nothing is performed yet. The move recognizer keeps the '('
                                    // it just matched, and the next stroke is tested against it in
                                    // state 1.
                                    _stateNum = 1;
                                    _display.DisplayMessage("'(' detected at position: " +
                                    ((MoveRecognizer)_moveReco).StartPosition);
                                    _display.SetStatusMessage("Left Parenthesis");
                                    editMarkRecoed = EditMarkRecoed.MoveLeftMark;

                                }//if move
                                else
                                {
                                    Trace.WriteLine("Detect move Failed");
                                    //check to see if we are doing an overwrite mark
                                    if (_overwriteReco.Recognize(s, lines) == true)
                                    {
                                        Trace.WriteLine("Detect Overwrite...not complete");
                                        // The interval is in milliseconds. If no further stroke
                                        // arrives before the tick, inkTimer_Tick finishes or
                                        // cancels the overwrite.
                                        _stateNum = 3;
                                        _display.DisplayMessage("Overwrite mark detected, not complete");
                                        _display.SetStatusMessage("Overwrite");

                                        editMarkRecoed = EditMarkRecoed.charOverwritePartial;

                                        inkTimer.Interval = Settings.DefaultActionTimer;
                                        inkTimer.Start();
                                    }//if overwirte
                                    else
                                    {
                                        Trace.WriteLine("Detect Overwrite Failed");
                                        _display.DisplayMessage("Undetectable Edit Mark");
                                        _display.SetStatusMessage("Unknown Mark");
                                        // A stroke that no recognizer accepts is removed from the
                                        // overlay ink, so stray pen marks do not stay on the page.
                                        _myInk.DeleteStroke(s);
                                    }
                                }//else test move
                            }//else insert
                        }//else test delete	 

                        break;

                    }//case 0

                //LEFT PARENTHESIS RECOGNIZED
                case 1:
                    {
                        // Only the move recognizer is consulted here. A stroke that is a delete or
                        // insert mark is therefore first rejected as ')' and then handled by the
                        // re-run below.
                        if (_moveReco.Recognize(s, lines) == true)
                        {
                            Trace.WriteLine("Detect Move ) ...not complete");
                            _stateNum = 2;
                            _display.DisplayMessage("')' detected at position: " +
                            ((MoveRecognizer)_moveReco).EndPosition);
                            _display.SetStatusMessage("Right Parenthesis");

                            editMarkRecoed = EditMarkRecoed.MoveRightMark;
                        }
                        else
                        {
                            // The move recognizer is cleared before the re-run so the failed '('
                            // does not carry into the new attempt. The re-run uses state 0, which
                            // never recurses, so the recursion is at most one level deep.
                            _stateNum = 0;
                            _moveReco.ClearAll();
                            StrokeVerifyHelper(s, lines);
                        }

                        break;
                    }//case 1

                //RIGHT PARENTHESIS RECOGNIZED
                case 2:
                    {

                        //recongize the rest of the stroke
                        if (_moveReco.Recognize(s, lines) == true)
                        {
                            // Third stroke of a move: after '(' and ')', this one gives the
                            // destination that the recognizer's Dest properties describe.
                            Trace.WriteLine("Detect Move Successful");
                            _stateNum = 0;
                            _display.DisplayMessage("Move to position: " +
                            ((MoveRecognizer)_moveReco).EndDestination);
                            _display.SetStatusMessage("Move");

                            // The eight boundary words are copied into MoveArgs before ClearAll
                            // runs, so the action keeps them after the recognizer is reset.
                            MoveArgs moveArgs = new MoveArgs();
                            moveArgs.StartPrevWord = ((MoveRecognizer)_moveReco).StartPrevWord;
                            moveArgs.StartNextWord = ((MoveRecognizer)_moveReco).StartNextWord;
                            moveArgs.EndPrevWord = ((MoveRecognizer)_moveReco).EndPrevWord;
                            moveArgs.EndNextWord = ((MoveRecognizer)_moveReco).EndNextWord;
                            moveArgs.DestStartPrevWord = ((MoveRecognizer)_moveReco).DestStartPrevWord;
                            moveArgs.DestStartNextWord = ((MoveRecognizer)_moveReco).DestStartNextWord;
                            moveArgs.DestEndPrevWord = ((MoveRecognizer)_moveReco).DestEndPrevWord;
                            moveArgs.DestEndNextWord = ((MoveRecognizer)_moveReco).DestEndNextWord;

                            MoveAction moveAction =
                              new MoveAction(moveArgs,
                              ((MoveRecognizer)_moveReco).MoveMarks, _myInk);
                            _actionPerformer.PerformAction(moveAction);

                            // A completed move reports the same MoveRightMark value as the ')'
                            // stroke, so the returned value alone does not tell the second and
                            // third strokes apart.
                            editMarkRecoed = EditMarkRecoed.MoveRightMark;
                            _moveReco.ClearAll();
                        }
                        else
                        {
                            _stateNum = 0;
                            _moveReco.ClearAll();
                            StrokeVerifyHelper(s, lines);
                        }
                        break;
                    }//case 2

                //OVERWRITE CHARACTER RECOGNIZE
                case 3:
                    {
                        // The && short-circuits, so IsPartChar is read only after a successful
                        // Recognize on this stroke.
                        if (_overwriteReco.Recognize(s, lines) == true &&
                          ((OverwriteRecognizer)_overwriteReco).IsPartChar == true)
                        {
                            // Stopping and restarting begins a full new interval, so each added
                            // character stroke extends the wait before the tick.
                            inkTimer.Stop();
                            Trace.WriteLine("Detected Overwrite ...not complete");
                            _stateNum = 3;
                            _display.DisplayMessage("More replace stroke detected...");
                            _display.SetStatusMessage("Replace");

                            editMarkRecoed = EditMarkRecoed.charOverwritePartial;

                            inkTimer.Interval = Settings.DefaultActionTimer;
                            inkTimer.Start();
                        }
                        else
                        {

                            // The overwrite is committed only if the recognizer gathered old
                            // strokes to replace. An empty collection means the gathered ink was
                            // not taken as a character, and the overwrite is dropped.
                            if (((OverwriteRecognizer)_overwriteReco).OldOverwritedStrokes.Count > 0)
                            {
                                inkTimer.Stop();
                                //Overwrite is successful
                                Trace.WriteLine("Detect Overwrite Successful");
                                _display.DisplayMessage("Overwrite Mark Successful");
                                _stateNum = 0;
                                OverwriteAction overwriteAction =
                                  new OverwriteAction(((OverwriteRecognizer)_overwriteReco).OverwritedWord,
                                  ((OverwriteRecognizer)_overwriteReco).OverwriteMarks,
                                  ((OverwriteRecognizer)_overwriteReco).OldOverwritedStrokes, _myInk);
                                _actionPerformer.PerformAction(overwriteAction);

                                editMarkRecoed = EditMarkRecoed.charOverwriteDone;
                                _overwriteReco.ClearAll();
                            }
                            else
                            {
                                inkTimer.Stop();
                                Trace.WriteLine("Old Overwrite mark not a character, canceling...");
                                _display.DisplayMessage("Old Overwrite mark not a character, canceling...");
                                _display.SetStatusMessage("Overwrite not a character");
                                _stateNum = 0;
                                _overwriteReco.ClearAll();
                            }
                            // In both branches the state is already 0 and the overwrite recognizer
                            // is cleared. The stroke that ended the overwrite is then judged as a
                            // fresh mark of its own.
                            StrokeVerifyHelper(s, lines);
                        }
                        break;
                    }//case 3
                // Only states 0 to 3 are ever assigned, so this case is reached only if that rule
                // is broken.
                default:
                    {
                        _display.DisplayMessage("Unknown State");
                        break;
                    }
            }//switch
        }
        #endregion

        #region Resetter Methods

        /// <summary>
        /// reset the state number
        /// </summary>
        public void ResetListener()
        {
            // New recognizers drop any half-done move or overwrite along with state, and the
            // overwrite's timer with it.
            inkTimer.Stop();
            // Replacing the recognizers skips their ClearAll. The insert recognizer's deletion of
            // its kept marks from the overlay ink does not run here.
            _deleteReco = new DeleteRecognizer(_myInk);
            _insertReco = new InsertRecognizer(_myInk);
            _moveReco = new MoveRecognizer(_myInk);
            _overwriteReco = new OverwriteRecognizer(_myInk);

            _stateNum = 0;
            // A forced collection lets the dropped recognizers, including the insert recognizer's
            // RecognizerContext, be reclaimed at once.
            GC.Collect();

        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Fires only when no stroke extended a partial overwrite within the interval. The handler
        /// does the same commit-or-cancel as case 3, but it does not re-run the helper, because
        /// there is no new stroke.
        /// </summary>
        private void inkTimer_Tick(object sender, EventArgs e)
        {
            Trace.WriteLine("stopping timer");
            // Stopping first makes the timer one-shot. A partial overwrite restarts it if needed.
            inkTimer.Stop();
            // The recognizer is called with no stroke and no lines before its OldOverwritedStrokes
            // is read below.
            _overwriteReco.Recognize(null, null);

            // This tick path never changes the status line. Only DisplayMessage reports the
            // result, unlike case 3, which also sets the status message on a cancel.
            if (((OverwriteRecognizer)_overwriteReco).OldOverwritedStrokes.Count > 0)
            {
                //Overwrite is successful
                Trace.WriteLine("Detect Overwrite Successful");
                _display.DisplayMessage("Overwrite Mark Successful");
                _stateNum = 0;
                OverwriteAction overwriteAction =
                    new OverwriteAction(((OverwriteRecognizer)_overwriteReco).OverwritedWord,
                    ((OverwriteRecognizer)_overwriteReco).OverwriteMarks,
                    ((OverwriteRecognizer)_overwriteReco).OldOverwritedStrokes, _myInk);
                _actionPerformer.PerformAction(overwriteAction);

                editMarkRecoed = EditMarkRecoed.charOverwriteDone;
                _overwriteReco.ClearAll();
            }
            else
            {
                Trace.WriteLine("Old Overwrite mark not a character, canceling...");
                _display.DisplayMessage("Old Overwrite mark not a character, canceling...");
                _stateNum = 0;
                _overwriteReco.ClearAll();
            }
        }
        #endregion

    }

}
