#region Using directives

using Agilix.Ink;
using Microsoft.Ink;
using Scribbles.UI;
using System;
using System.Diagnostics;

#endregion Using directives


namespace Scribbles.Editor
{
    /// <summary>
    /// Recognizes a move mark drawn as three strokes in order: an opening '(' then a closing ')'
    /// over lines of handwriting, then an arrow whose two ends give the destination. State carries
    /// across calls to Recognize until ClearAll resets it.
    /// </summary>
    public class MoveRecognizer : EditRecognizer
    {
        /// <summary>
        /// Positions are word gaps in a line, from 0 (before the first word) to WordElements.Count
        /// (after the last). -1 means not found yet.
        /// </summary>
        private int _startPosition;

        private int _endPosition;

        private int _startDestination;

        private int _endDestination;

        /// <summary>
        /// Each position keeps the words on either side of its gap. Prev is null at gap 0 and Next
        /// is null at the end of the line.
        /// </summary>
        private InkWordElement _startPrevWord;

        private InkWordElement _startNextWord;

        private InkWordElement _endPrevWord;

        private InkWordElement _endNextWord;

        private InkWordElement _destStartPrevWord;

        private InkWordElement _destStartNextWord;

        private InkWordElement _destEndPrevWord;

        private InkWordElement _destEndNextWord;

        // These are true if a previous strokes correctly set these values
        private bool _hasStart;

        private bool _hasEnd;


        // Move Marks Over All Strokes of a move mark
        private Strokes _moveMarks;



        /// <summary>
        /// Create a new Recognizer that checks if a stroke is part of a move mark.
        /// </summary>
        /// <param name="aInk"></param>
        public MoveRecognizer(Ink aInk)
        {
            // These values must match what ClearAll sets, since both mean "no mark in progress".
            _startPosition = -1;
            _endPosition = -1;
            _startDestination = -1;
            _endDestination = -1;
            _hasStart = false;
            _hasEnd = false;
            _startPrevWord = null;
            _startNextWord = null;
            _endPrevWord = null;
            _endNextWord = null;
            _destStartPrevWord = null;
            _destStartNextWord = null;
            _destEndPrevWord = null;
            _destEndNextWord = null;


            // The stroke collections are created from the overlay ink, so every stroke added to
            // them must belong to that same Ink.
            _myOverlayInk = aInk;
            _rc = new RecognizerContext();
            _strokesToReco = _myOverlayInk.CreateStrokes();
            _rc.Strokes = _strokesToReco;

            // Holds every stroke accepted as part of this move mark, so that ClearAll can remove
            // them from the overlay ink together.
            _moveMarks = _myOverlayInk.CreateStrokes();
        }




        /// <summary>
        /// Checks if current Stroke, s is recognized as a command, if so, is it valid for 
        /// the current set of lines in the document.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="lines"></param>
        /// <returns></returns>
        public override bool Recognize(Stroke s, NoteLine[] lines)
        {
            return IsMoveMark(s, lines);
        }


        /// <summary>
        /// Check to see if a stroke is a valid stroke
        /// to make up a MoveMark. We add all strokes that are recognized by
        /// our notemark recognizers.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="lines"></param>
        /// <returns></returns>
        private bool IsMoveMark(Stroke s, NoteLine[] lines)
        {
            // A stroke that mostly crosses no line returns false here without touching any stored
            // state, so a stray stroke does not cancel a half-drawn mark.
            NoteLine majorLine = majorityIntersection(s, lines);
            // if we should break out because not even hitting move mark lines
            // then break
            if (majorLine == null)
                return false;

            Trace.WriteLine("Line number: " + majorLine.LineNumber + " was used for Move");
            if (!_hasStart)
            {
                // This repeats the lookup above with the same inputs, so majorLine is still
                // non-null at this point and the else branch below is never reached.
                majorLine = majorityIntersection(s, lines);
                if (majorLine != null)
                {
                    _startPosition = checkForParan(s, majorLine, '(');

                    // Gap 0 has no word before it, so reading index -1 is skipped here.
                    if (_startPosition == 0)
                    {
                        _startPrevWord = null;
                        _startNextWord = (InkWordElement)majorLine.WordElements[_startPosition];
                        _moveMarks.Add(s);
                        _hasStart = true;
                    }
                    else if (_startPosition != -1 && _startPosition < majorLine.WordElements.Count)
                    {
                        _startPrevWord = (InkWordElement)majorLine.WordElements[_startPosition - 1];
                        _startNextWord = (InkWordElement)majorLine.WordElements[_startPosition];
                        _moveMarks.Add(s);
                        _hasStart = true;
                    }
                    else if (_startPosition == majorLine.WordElements.Count)
                    {
                        _startPrevWord = (InkWordElement)majorLine.WordElements[_startPosition - 1];
                        _startNextWord = null;
                        _moveMarks.Add(s);
                        _hasStart = true;
                    }
                    if (_startPrevWord != null)
                    {
                        Trace.WriteLine("Start Previous word: " + _startPrevWord.Text);
                    }
                    if (_startNextWord != null)
                    {
                        Trace.WriteLine("Start Next word: " + _startNextWord.Text);
                    }
                }
                else
                {
                    ClearAll();
                }

                // Returns true for any recognized '(' even when no branch above matched. In that
                // case _hasStart stays false and the next stroke is tested as a start again.
                return _startPosition > -1;
            }
            else if (!_hasEnd && _hasStart)
            {
                if (majorLine != null)
                {
                    _endPosition = checkForParan(s, majorLine, ')');
                    if (_endPosition == 0)
                    {
                        _endPrevWord = null;
                        _endNextWord = (InkWordElement)majorLine.WordElements[_endPosition];
                        _moveMarks.Add(s);
                        _hasEnd = true;
                    }
                    else if (_endPosition != -1 && _endPosition < majorLine.WordElements.Count)
                    {
                        _endPrevWord = (InkWordElement)majorLine.WordElements[_endPosition - 1];
                        _endNextWord = (InkWordElement)majorLine.WordElements[_endPosition];
                        _moveMarks.Add(s);
                        _hasEnd = true;
                    }
                    else if (_endPosition == majorLine.WordElements.Count)
                    {
                        _endPrevWord = (InkWordElement)majorLine.WordElements[_endPosition - 1];
                        _endNextWord = null;
                        _moveMarks.Add(s);
                        _hasEnd = true;
                    }
                    if (_endPrevWord != null)
                    {
                        // The label says "Start" but these values are the end-parenthesis
                        // neighbours.
                        Trace.WriteLine("Start Previous word: " + _endPrevWord.Text);
                    }
                    if (_endNextWord != null)
                    {
                        Trace.WriteLine("Start Next word: " + _endNextWord.Text);
                    }
                }
                else
                {
                    ClearAll();
                }
                // If no ')' is found, the '(' is kept and the next stroke is tested as an end
                // again.
                return _endPosition > -1;
            }
            else if (_hasStart && _hasEnd)
            {
                // The stroke is added before the arrow check so that a failed arrow is deleted by
                // ClearAll together with the parentheses.
                _moveMarks.Add(s);
                return checkForArrow(s, lines);
            }
            return false;
        }


        /// <summary>
        /// Check to see if the mark is the given parenthesis character and,
        /// if so, return its position in the line.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="line"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        private int checkForParan(Stroke s, NoteLine line, char c)
        {
            int position = -1;
            // Position is computed only when the handwriting recognizer reads the stroke as the
            // requested character.
            if (charReco(s, c))
            {
                position = checkPositionInLine(s, line);
            }
            return position;
        }

        /// <summary>
        /// Check the first and last 2 packets of the stroke to find the destination
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private bool checkForArrow(Stroke s, NoteLine[] lines)
        {
            if (s.PacketCount > 2)
            {
                int pSize = s.PacketCount;
                // get the last 2 packets and see if they make an arrow
                NoteLine lineToDest = null;
                // Two-point strokes built from the first two and last two packets stand in for the
                // arrow's tail and head. For 10 packets these are points 0–1 and 8–9.
                Stroke destinationStrokeStart = _myOverlayInk.CreateStroke(s.GetPoints(0, 2));
                Stroke destinationStrokeEnd = _myOverlayInk.CreateStroke(s.GetPoints(pSize - 2, 2));
                NoteLine startLine = majorityIntersection(destinationStrokeStart, lines);
                NoteLine endLine = majorityIntersection(destinationStrokeEnd, lines);
                // Each end is placed on its own line independently, so the arrow can begin and end
                // on different lines.
                if (startLine != null)
                {
                    lineToDest = startLine;
                    _startDestination = checkPositionInLine(destinationStrokeStart, lineToDest);
                    if (_startDestination == 0)
                    {
                        _destStartPrevWord = null;
                        _destStartNextWord = (InkWordElement)lineToDest.WordElements[_startDestination];
                    }
                    else if (_startDestination != -1 && _startDestination < lineToDest.WordElements.Count)
                    {
                        _destStartPrevWord = (InkWordElement)lineToDest.WordElements[_startDestination - 1];
                        _destStartNextWord = (InkWordElement)lineToDest.WordElements[_startDestination];
                    }
                    else if (_startDestination == lineToDest.WordElements.Count)
                    {
                        _destStartPrevWord = (InkWordElement)lineToDest.WordElements[_startDestination - 1];
                        _destStartNextWord = null;
                    }
                }
                if (endLine != null)
                {
                    lineToDest = endLine;
                    _endDestination = checkPositionInLine(destinationStrokeEnd, lineToDest);
                    if (_endDestination == 0)
                    {
                        _destEndPrevWord = null;
                        _destEndNextWord = (InkWordElement)lineToDest.WordElements[_endDestination];
                    }
                    else if (_endDestination != -1 && _endDestination < lineToDest.WordElements.Count)
                    {
                        _destEndPrevWord = (InkWordElement)lineToDest.WordElements[_endDestination - 1];
                        _destEndNextWord = (InkWordElement)lineToDest.WordElements[_endDestination];
                    }
                    else if (_endDestination == lineToDest.WordElements.Count)
                    {
                        _destEndPrevWord = (InkWordElement)lineToDest.WordElements[_endDestination - 1];
                        _destEndNextWord = null;
                    }
                }
                // The probe strokes are temporary and are removed from the overlay ink so they are
                // never drawn or recognized.
                _myOverlayInk.DeleteStroke(destinationStrokeStart);
                _myOverlayInk.DeleteStroke(destinationStrokeEnd);
            }

            // Both arrow ends must fall on a line. Otherwise the whole mark, including the
            // parentheses, is discarded.
            if ((_startDestination > -1 && _endDestination > -1) )
            {
                return true;
            }
            ClearAll();
            return false;
        }



        /// <summary>
        /// Get rid of all marks created by this recognizer and clear
        /// all variables for starting over,
        /// </summary>
        public override void ClearAll()
        {
            _startPosition = -1;
            _endPosition = -1;
            _startDestination = -1;
            _endDestination = -1;
            _hasStart = false;
            _hasEnd = false;
            _startPrevWord = null;
            _startNextWord = null;
            _endPrevWord = null;
            _endNextWord = null;
            _destStartPrevWord = null;
            _destStartNextWord = null;
            _destEndPrevWord = null;
            _destEndNextWord = null;

            // Deleting the strokes from the ink does not empty the collection, so it is also
            // cleared to avoid keeping stale references.
            _myOverlayInk.DeleteStrokes(_moveMarks);
            _moveMarks.Clear();

        }






        /// <summary>
        /// Gets the _moveMarks.
        /// </summary>
        /// <value>The _moveMarks.</value>
        public Strokes MoveMarks
        {
            get
            {
                return _moveMarks;
            }
        }

        /// <summary>
        /// Gets the _startPrevWord.
        /// </summary>
        /// <value>The _startPrevWord.</value>
        public InkWordElement StartPrevWord
        {
            get
            {
                return _startPrevWord;
            }
        }

        /// <summary>
        /// Gets the _startNextWord.
        /// </summary>
        /// <value>The _startNextWord.</value>
        public InkWordElement StartNextWord
        {
            get
            {
                return _startNextWord;
            }
        }

        /// <summary>
        /// Gets the start location in the text lines making up this line
        /// </summary>
        /// <value>The _startPosition.</value>
        public int StartPosition
        {
            get
            {
                return _startPosition;
            }
        }


        /// <summary>
        /// Gets the _endPrevWord.
        /// </summary>
        /// <value>The _endPrevWord.</value>
        public InkWordElement EndPrevWord
        {
            get
            {
                return _endPrevWord;
            }
        }

        /// <summary>
        /// Gets the _endNextWord.
        /// </summary>
        /// <value>The _endNextWord.</value>
        public InkWordElement EndNextWord
        {
            get
            {
                return _endNextWord;
            }
        }

        /// <summary>
        /// Gets the end location in the text lines making up this line
        /// </summary>
        /// <value>The _endPosition.</value>
        public int EndPosition
        {
            get
            {
                return _endPosition;
            }
        }



        /// <summary>
        /// Word to the left of the arrow's first end. It is null when that end sits at the start of
        /// the line.
        /// </summary>
        public InkWordElement DestStartPrevWord
        {
            get
            {
                return _destStartPrevWord;
            }
        }

        public InkWordElement DestStartNextWord
        {
            get
            {
                return _destStartNextWord;
            }
        }

        /// <summary>
        /// Gap index of the arrow's first end, or -1 when that end is on no line.
        /// </summary>
        public int StartDestination
        {
            get
            {
                return _startDestination;
            }
        }



        /// <summary>
        /// Gets the _destEndPrevWord.
        /// </summary>
        /// <value>The _destEndPrevWord.</value>
        public InkWordElement DestEndPrevWord
        {
            get
            {
                return _destEndPrevWord;
            }
        }

        /// <summary>
        /// Gets the _destEndNextWord.
        /// </summary>
        /// <value>The _destEndNextWord.</value>
        public InkWordElement DestEndNextWord
        {
            get
            {
                return _destEndNextWord;
            }
        }

        /// <summary>
        /// Gap index of the arrow's last end, or -1 when that end is on no line.
        /// </summary>
        public int EndDestination
        {
            get
            {
                return _endDestination;
            }
        }







    }
}
