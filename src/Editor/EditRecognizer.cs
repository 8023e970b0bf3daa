using System;
using Microsoft.Ink;
using Agilix.Ink;
using System.Drawing;
using Scribbles.UI;

namespace Scribbles.Editor
{
	/// <summary>
	/// Base class for the edit mark recognizers.
	/// </summary>
    public abstract class EditRecognizer
    {
        #region Member Fields

        /// <summary>
        /// This is the strokes being recognized by the
        /// recoginzer context
        /// </summary>
        protected Strokes _strokesToReco;

        /// <summary>
        /// This is the recognizer context
        /// </summary>
        protected RecognizerContext _rc;


        protected Ink _myOverlayInk;
        #endregion

        #region Protected Methods

        /// <summary>
        /// Find the postion in the line that is given by the rectangle and the given
        /// point
        /// </summary>
        /// <param name="p">This is the point we are going to eveluate</param>
        /// <param name="line">The line the point will be compared to</param>
        /// <returns></returns>
        protected int checkPositionInLine(Point p, NoteLine line)
        {
            int distFromLeft = 0;
            int distFromRight = 0;
            int position = -1;


            Elements lineElements = line.WordElements;

            //go through all elements in the lne and find out if they contain the given point
            for (int i = 0; i < lineElements.Count; i++)
            {
                Rectangle elementRect = lineElements[i].BoundingBox;

                //if the element lies completely after the point
                if (elementRect.Left > p.X && elementRect.Right > p.X)
                {
                    position = i;
                    break;
                }
                //see if the points lies on the word bounding box
                else if (elementRect.Left < p.X && elementRect.Right > p.X)
                {
                    distFromLeft = p.X - elementRect.Left;
                    distFromRight = elementRect.Right - p.X;

                    // A point in the left half of a word goes before it, otherwise after it; e.g.
                    // a word spanning 100 to 300 with x = 250 gives index i + 1.
                    if (distFromLeft < distFromRight)
                    {
                        position = i;
                        break;
                    }
                    else
                    {
                        position = ++i;
                        break;
                    }
                }
                //if this is the last element in the line, then it must be after
                else if (i == lineElements.Count - 1)
                {
                    position = i + 1;
                    break;
                }
            }

            return position;
        }

        /// <summary>
        /// Find the position in the line given by the stroke
        /// </summary>
        /// <param name="s">This is the stroke to be evaluated</param>
        /// <param name="line">The line the stroke will be compared to</param>
        /// <returns>The index position that the position will be at</returns>
        protected int checkPositionInLine(Stroke s, NoteLine line)
        {
            int position = -1;

            int distFromLeft = 0;
            int distFromRight = 0;

            int strokeLeft;
            int elementLeft;
            int elementRight;

            Rectangle elementRect;
            Rectangle strokeRect = s.GetBoundingBox();
            strokeLeft = strokeRect.Left;

            Elements lineElements = line.WordElements;
            for (int i = 0; i < lineElements.Count; i++)
            {
                elementRect = lineElements[i].BoundingBox;

                elementLeft = elementRect.Left;
                elementRight = elementRect.Right;

                if (elementLeft > strokeLeft && elementRight > strokeLeft)
                {
                    position = i;
                    break;
                }
                else if (elementLeft < strokeLeft && elementRight > strokeLeft)
                {
                    distFromLeft = strokeLeft - elementLeft;
                    distFromRight = elementRight - strokeLeft;

                    if (distFromLeft < distFromRight)
                    {
                        position = i;
                        break;
                    }
                    else
                    {
                        position = ++i;
                        break;
                    }
                }
                else if (i == lineElements.Count - 1)
                {
                    position = ++i;
                    break;
                }
            }

            return position;
        }

        /// <summary>
        /// Find out if the given stroke intersects with the rectangle by a passed
        /// in percentage
        /// </summary>
        /// <param name="s">The stroke to check</param>
        /// <param name="rect">Rectangle to compare</param>
        /// <param name="percent">Percentage that need to interset</param>
        /// <returns></returns>
        protected bool isStrokeInRect(Stroke s, Rectangle rect, double percent)
        {
            if (s != null)
            {
                Point[] pts = s.GetPoints();

                double ptInRect = 0;

                for (int i = 0; i < pts.Length; i++)
                {
                    if (IsPointInRect(pts[i], rect))
                    {
                        ++ptInRect;
                    }
                }

                // Dividing by the fraction is the same as asking ptInRect >= percent% of the
                // points; e.g. 80 points with percent 50 need at least 40 inside. A stroke with no
                // points passes.
                if ((ptInRect / (percent / 100)) >= pts.Length)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same percentage rule pooled over all points of all strokes, so a long stroke weighs more
        /// than a short one. An empty collection passes because 0 &gt;= 0.
        /// </summary>
        protected bool isStrokesInRect(Strokes s, Rectangle rect, double percent)
        {
            double ptInRect = 0;
            double totalPts = 0;

            foreach (Stroke stroke in s)
            {
                Point[] pts = stroke.GetPoints();
                for (int i = 0; i < pts.Length; i++)
                {
                    totalPts++;
                    if (IsPointInRect(pts[i], rect))
                    {
                        ++ptInRect;
                    }
                }
            }

            if ((ptInRect / (percent / 100)) >= totalPts)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Test if the point is inside the given rectangle
        /// </summary>
        /// <param name="pt">Point</param>
        /// <param name="rect">Point</param>
        /// <returns>True if an intersect, false otherwise</returns>
        protected bool IsPointInRect(Point pt, Rectangle rect)
        {
            // Strict comparisons, so points on the rectangle edge count as outside.
            return (pt.X > rect.Left)
              && (pt.X < rect.Right)
              && (pt.Y > rect.Top)
              && (pt.Y < rect.Bottom);
        }

        /// <summary>
        /// Determine if the strokes given to the method are a 'CHARACTER' by using
        /// the recognition context.
        /// </summary>
        /// <param name="ss">Strokes that were passed in</param>
        /// <returns></returns>
        protected bool isCharacter(Strokes ss)
        {
            // Only the first recognized character matters; digits and punctuation return false.
            char recoedChar = getCharReco(ss);

            if ((recoedChar >= 'A' && recoedChar <= 'Z')
              || (recoedChar >= 'a' && recoedChar <= 'z'))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get the recognized character from the strokes passed in
        /// </summary>
        /// <param name="ss"></param>
        /// <returns></returns>
        protected char getCharReco(Strokes ss)
        {
            // The strokes are added to the recognizer context's collection only for the call and
            // removed after, so one context can test many strokes in turn.
            _strokesToReco.Add(ss);

            RecognitionStatus status;

            RecognitionResult rr = _rc.Recognize(out status);

            _strokesToReco.Remove(ss);

            // An empty top string gives a blank, which is no letter.
            return rr.TopString.Length > 0 ? rr.TopString[0] : ' ';
        }

        /// <summary>
        /// Method to check if a ccharacter is a regular letter
        /// </summary>
        /// <param name="s">This is the stroke we are checking</param>
        /// <param name="c">This is the character we are testing for the stroke</param>
        /// <returns>True if the stroke matches what was passed in, false otherwise</returns>
        protected bool charReco(Stroke s, char c)
        {
            _strokesToReco.Add(s);

            RecognitionStatus status;

            RecognitionResult rr = _rc.Recognize(out status);
            _strokesToReco.Remove(s);

            return rr.TopString.Equals(c.ToString());
        }

        /// <summary>
        /// Method implementation to get the confidence of the strokes currently stored
        /// in the recognizer
        /// </summary>
        /// <returns>The recognition confidence of the strokes currently stored in the recognizer</returns>
        protected RecognitionConfidence getConfidence(Strokes ss)
        {
            // As in the other helpers, the strokes are in the context's collection only for the
            // call.
            _strokesToReco.Add(ss);

            RecognitionStatus status;
            RecognitionResult rr = _rc.Recognize(out status);
            _strokesToReco.Remove(ss);

            return rr.TopConfidence;
        }

        /// <summary>
        /// Find out which is the intersection by majority of the overal bounding
        /// box rectangle.  This is useful for typed edit marks such as INSERT/DELETE
        /// </summary>
        /// <param name="stroke">The ink stroke we are evaluating</param>
        /// <param name="lines">the lines to be compared with</param>
        /// <returns>The line that has the predominant intersection</returns>
        protected NoteLine majorityIntersection(Stroke stroke, NoteLine[] lines)
        {
            NoteLine winner = null;
            double intArea = 0;

            double maxArea = 0;

            //ensure no spurious objects sent in
            if ((stroke != null) && lines != null)
            {

                //go through and determine which of the passed lines are there might be
                //an intersection with
                for (int i = 0; i < lines.Length; i++)
                {
                    //bounding box of the line
                    Rectangle lineRect = lines[i].LineElement.BoundingBox;
                    // The line box is stretched to the full note width so strokes in the margin
                    // still count as on the line.
                    lineRect.X = 0;
                    lineRect.Width = lines[i].NoteWidth;


                    Rectangle intersection = Rectangle.Intersect(stroke.GetBoundingBox(), lineRect);

                    if (intersection.IsEmpty == false)
                    {
                        // Integer division, so the percentage is truncated; long, so a large
                        // stroke does not overflow. A zero-width or zero-height stroke box throws
                        // here.
                        intArea = 100L * intersection.Width * intersection.Height
                          / ((long)(stroke.GetBoundingBox()).Width
                          * (stroke.GetBoundingBox()).Height);
                    }
                    else
                    {
                        intArea = 0;
                    }

                    if (intArea > maxArea)
                    {
                        maxArea = intArea;
                        winner = lines[i];
                    }
                }
            }

            return winner;
        }

        /// <summary>
        /// Find out which elements is the predominant intersection, of a given ink
        /// stroke.
        /// </summary>
        /// <param name="stroke">This is the ink stroke to be comparted with words</param>
        /// <param name="words">These are the elements that will be compared</param>
        /// <returns>The ink word that has the predominant intersection</returns>
        protected InkWordElement majorityIntersectionWord(Stroke stroke, Elements words)
        {
            InkWordElement winner = null;
            double intArea = 0;

            double maxArea = 0;

            foreach (Element el in words)
            {
                if (el is InkWordElement)
                {
                    Rectangle intersection = Rectangle.Intersect(stroke.GetBoundingBox(), el.BoundingBox);

                    if (intersection.IsEmpty == false)
                    {
                        intArea = 100L * intersection.Width * intersection.Height
                          / ((long)(stroke.GetBoundingBox()).Width
                          * (stroke.GetBoundingBox()).Height);
                    }
                    else
                    {
                        intArea = 0;
                    }

                    if (intArea > maxArea)
                    {
                        maxArea = intArea;
                        winner = (InkWordElement)el;
                    }
                }
            }

            return winner;
        }
        #endregion

        #region Public Methods

        public EditRecognizer()
      {
          //Default Constructor
      }

      /// <summary>
      /// Recognize the ink Strokes in order to determine if this is an Edit mark
      /// </summary>
      /// <param name="s">Stroke being tested</param>
      /// <param name="lines">Lines that is being evaluated</param>
      /// <returns>True if we detect, false otherwise</returns>
      public abstract bool Recognize(Stroke s, NoteLine[] lines);

      /// <summary>
      /// This clears the recognizer information
      /// </summary>
      public abstract void ClearAll();
        #endregion
    }
}
