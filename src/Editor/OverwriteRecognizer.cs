#region Using directives

using Agilix.Ink;
using Microsoft.Ink;
using Scribbles.UI;
using System;
using System.Diagnostics;
using System.Drawing;

#endregion Using directives


namespace Scribbles.Editor
{
    /// <summary>
    /// Recognizes one or more small strokes written over a single word as a replacement character
    /// for that word. The word being overwritten is remembered between strokes until ClearAll.
    /// </summary>
    public class OverwriteRecognizer : EditRecognizer
    {

        // strokes considered the overwrite mark
        private Strokes _overwriteMarks;

        // The strokes to overwrite if asked to undo or redo
        private Strokes _oldOverwritedStrokes;

        private InkWordElement _overwritedWord;

        /// <summary>
        /// True when the latest stroke was accepted as part of the overwrite. It is reset on every
        /// stroke.
        /// </summary>
        private bool _isPartChar;

        private Strokes _tempStrokes;


        /// <summary>
        /// Create a recognizer that will recognize a overwrite stroke
        /// usually meaning the user want to overwrite hand written text
        /// </summary>
        /// <param name="aInk"></param>
        public OverwriteRecognizer(Ink aInk)
        {
            _myOverlayInk = aInk;
            _rc = new RecognizerContext();
            _strokesToReco = _myOverlayInk.CreateStrokes();
            _rc.Strokes = _strokesToReco;

            _overwriteMarks = _myOverlayInk.CreateStrokes();
            _oldOverwritedStrokes = _myOverlayInk.CreateStrokes();
            _tempStrokes = _myOverlayInk.CreateStrokes();
            _overwritedWord = null;
            _isPartChar = false;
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
            return IsOverwriteMark(s, lines);
        }


        /// <summary>
        /// Check to see if a stroke is a valid stroke
        /// to make up an Overwrite mark. The stroke must
        /// be valid with the other overwrite strokes to make it valid
        /// and then a chaeck is made to see if it matches one of the
        /// ohter notemarks.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private bool IsOverwriteMark(Stroke s, NoteLine[] lines)
        {
            // Check to see if this stroke is part of
            // an overwrite
            // Note: This also adds the stroke to the overwrite 
            // marks to handle overwrites that have more than 1 stroke.
            isPartOfOverwrite(s, lines);
            //	if not part of overwrite then return
            if (_isPartChar == false && _overwritedWord == null)
            {
                return false;
            }
            // if part, check
            // all strokes togegher to see if valid
            else if (_isPartChar)
            {
                return true;
            }
            // if(we have all required strokes) then overwrite strokes
            else if (_isPartChar == false && _overwritedWord != null)
            {
                Trace.WriteLine("Confidence = " + getConfidence(_overwriteMarks));
                Trace.WriteLine("The char = " + getCharReco(_overwriteMarks));
                // The character test runs on all collected strokes together, so multi-stroke
                // characters are judged as a whole.
                if (isCharacter(_overwriteMarks))
                {
                    _oldOverwritedStrokes = this.GetStrokesToOverwrite(_overwriteMarks);
                    return true;
                }

                return false;
            }
            return false;
        }



        /// <summary>
        /// Returns true if the stroke is small and lies over a word of the
        /// line it mostly intersects, and that word is the one being overwritten.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="lines"></param>
        /// <returns></returns>
        private bool isPartOfOverwrite(Stroke s, NoteLine[] lines)
        {
            _isPartChar = false;
            NoteLine majorLine = majorityIntersection(s, lines);
            if (majorLine != null)
            {

                Elements words = majorLine.WordElements;


                for (int j = 0; j < words.Count; j++)
                {
                    Rectangle charRect = words[j].BoundingBox;
                    // The stroke must lie within the word's box by the threshold 65, and its width
                    // must be under half the word's width. For a word 200 wide, the stroke must be
                    // narrower than 100.
                    if (isStrokeInRect(s, charRect, 65d))
                    {
                        Rectangle strokeRect = s.GetBoundingBox();
                        if (strokeRect.Width < words[j].BoundingBox.Width / 2)
                        {
                            // The first accepted stroke fixes the target word. Later strokes must
                            // land on that same word.
                            if (_overwritedWord == null)
                            {
                                _overwriteMarks.Add(s);
                                _overwritedWord = (InkWordElement)words[j];
                                _isPartChar = true;
                                break;
                            }
                            else if (_overwritedWord != null &&
                                _overwritedWord.Equals(words[j]))
                            {
                                _overwriteMarks.Add(s);
                                _isPartChar = true;
                                break;
                            }
                            else
                            {
                                // cannot have overwrite on 2 differetn words
                                return false;
                            }

                        }
                    }
                }
            }
            return _isPartChar;
        }




        /// <summary>
        /// Get a list of strokes containing the mark to be overwritten. 
        /// When this is returned it is cleaned from the ink and the strokes in
        /// the ichompase must be added back in if they wish to be recognized
        /// as Ink Element to be overwritten
        /// </summary>
        /// <param name="replacingStrokes"></param>
        /// <returns></returns>
        private Strokes GetStrokesToOverwrite(Strokes replacingStrokes)
        {
            // Copies the word's strokes into the overlay ink. The copies are found as the strokes
            // appended after the original stroke count.
            Strokes actStrokes = _overwritedWord.GetStrokes();
            Strokes oldStrokes = _myOverlayInk.CreateStrokes();
            int strokeCount = _myOverlayInk.Strokes.Count;
            _myOverlayInk.AddStrokesAtRectangle(actStrokes, actStrokes.GetBoundingBox());
            for (int i = strokeCount; i < _myOverlayInk.Strokes.Count; i++)
            {
                oldStrokes.Add(_myOverlayInk.Strokes[i]);
            }

            Trace.WriteLine("Old Overwrite strokes Bofore, Total #: " + oldStrokes.Count);

            // Copies lying under the new mark by threshold 20 are deleted from the ink. The loop
            // runs from the end, so removing a stroke skips none of the others.
            for (int i = oldStrokes.Count - 1; i >= 0; i--)
            {
                Stroke s = oldStrokes[i];
                if (isStrokeInRect(s, replacingStrokes.GetBoundingBox(), 20d))
                {
                    oldStrokes.Remove(s);
                    _myOverlayInk.DeleteStroke(s);
                }
            }

            Trace.WriteLine("Old Overwrite strokes after, Total #: " + oldStrokes.Count);

            return oldStrokes;
        }



        /// <summary>
        /// Remove all stored strokes and object params making up this overwrite mark
        /// </summary>
        public override void ClearAll()
        {
            _myOverlayInk.DeleteStrokes(_overwriteMarks);
            _overwriteMarks.Clear();
            _oldOverwritedStrokes.Clear();
            _overwritedWord = null;
            // Sets true, unlike the false used in the constructor. The next isPartOfOverwrite call
            // resets it to false anyway.
            _isPartChar = true;
        }






        /// <summary>
        /// Gets the _overwritedWord.
        /// </summary>
        /// <value>The _overwritedWord.</value>
        public InkWordElement OverwritedWord
        {
            get
            {
                return _overwritedWord;
            }
        }

        /// <summary>
        /// Gets the _isPartChar.
        /// </summary>
        /// <value>The _isPartChar.</value>
        public bool IsPartChar
        {
            get
            {
                return _isPartChar;
            }
        }




        /// <summary>
        /// Gets the _oldOverwritedStrokes.
        /// </summary>
        /// <value>The _oldOverwritedStrokes.</value>
        public Strokes OldOverwritedStrokes
        {
            get
            {
                return _oldOverwritedStrokes;
            }
        }


        /// <summary>
        /// Gets the _overwriteMarks.
        /// </summary>
        /// <value>The _overwriteMarks.</value>
        public Strokes OverwriteMarks
        {
            get
            {
                return _overwriteMarks;
            }
        }
    }
}
