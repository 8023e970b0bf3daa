// Stand-in for the tablet ink library's handwriting recognizer, since no served package reads
// handwriting: it reads one character a stroke, left to right, from simple measures of each
// stroke's shape. "(", ")" and "^" are read as such; every other stroke becomes a lower-case letter.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace Microsoft.Ink
{
    /// <summary>
    /// The library's status enum has further failure values; this stub gives only these two.
    /// </summary>
    public enum RecognitionStatus
    {
        NoError,
        ProcessFailed
    }

    public enum RecognitionConfidence
    {
        Strong,
        Intermediate,
        Poor
    }

    public class RecognitionAlternate
    {
        readonly string _text;
        readonly RecognitionConfidence _confidence;

        internal RecognitionAlternate(string text, RecognitionConfidence confidence)
        {
            _text = text;
            _confidence = confidence;
        }

        public RecognitionConfidence Confidence
        {
            get { return _confidence; }
        }

        public override string ToString()
        {
            return _text;
        }
    }

    public class RecognitionResult
    {
        readonly RecognitionAlternate _top;

        internal RecognitionResult(RecognitionAlternate top)
        {
            _top = top;
        }

        public string TopString
        {
            get { return _top.ToString(); }
        }

        public RecognitionConfidence TopConfidence
        {
            get { return _top.Confidence; }
        }

        /// <summary>
        /// The alternates, the top text first.
        /// </summary>
        public RecognitionAlternate[] GetAlternatesFromSelection()
        {
            // Only the top alternate comes back, in a plain array, where the library returns an
            // alternates collection that can hold several candidates.
            return new RecognitionAlternate[] { _top };
        }
    }

    public class RecognizerContext
    {
        Strokes _strokes;

        public Strokes Strokes
        {
            get { return _strokes; }
            set { _strokes = value; }
        }

        /// <summary>
        /// Reads the strokes left to right; no strokes give ProcessFailed and no result.
        /// </summary>
        public RecognitionResult Recognize(out RecognitionStatus status)
        {
            if (_strokes == null || _strokes.Count == 0)
            {
                status = RecognitionStatus.ProcessFailed;
                return null;
            }
            List<Stroke> strokes = new List<Stroke>();
            foreach (Stroke stroke in _strokes)
            {
                strokes.Add(stroke);
            }
            strokes.Sort(delegate(Stroke a, Stroke b) { return a.GetBoundingBox().Left.CompareTo(b.GetBoundingBox().Left); });

            StringBuilder text = new StringBuilder();
            RecognitionConfidence confidence = RecognitionConfidence.Strong;
            foreach (Stroke stroke in strokes)
            {
                RecognitionConfidence strokeConfidence;
                text.Append(Read(stroke, out strokeConfidence));
                confidence = (RecognitionConfidence)Math.Max((int)confidence, (int)strokeConfidence);
            }
            status = RecognitionStatus.NoError;
            return new RecognitionResult(new RecognitionAlternate(text.ToString(), confidence));
        }

        static char Read(Stroke stroke, out RecognitionConfidence confidence)
        {
            Point[] p = stroke.GetPoints();
            Rectangle box = Stroke.PointBox(p);
            int w = Math.Max(1, box.Width), h = Math.Max(1, box.Height);
            int[] cusps = stroke.PolylineCusps;
            Point first = p[0], last = p[p.Length - 1];
            confidence = RecognitionConfidence.Strong;

            // "^": one sharp turn at the top, both ends well below it and on either side of it
            if (cusps.Length == 3)
            {
                Point tip = p[cusps[1]];
                if (tip.Y - box.Top <= h / 5 && first.Y - tip.Y >= h / 2 && last.Y - tip.Y >= h / 2
                    && (first.X - tip.X) * (last.X - tip.X) < 0)
                {
                    return '^';
                }
            }

            // "(" and ")": a tall, thin curve from top to bottom with no sharp turn, bowing to a side
            if (cusps.Length == 2 && h >= 2 * w && Math.Abs(last.Y - first.Y) >= h * 2 / 3)
            {
                double bow = 0;
                foreach (Point q in p)
                {
                    double chordX = first.X + (double)(last.X - first.X) * (q.Y - first.Y) / (last.Y - first.Y);
                    if (Math.Abs(q.X - chordX) > Math.Abs(bow))
                    {
                        bow = q.X - chordX;
                    }
                }
                if (bow <= -h / 10)
                {
                    return '(';
                }
                if (bow >= h / 10)
                {
                    return ')';
                }
            }

            double length = 0;
            for (int i = 1; i < p.Length; i++)
            {
                length += Distance(p[i - 1], p[i]);
            }
            double chord = Distance(first, last);
            bool lowEnd = last.Y > box.Top + h / 2;
            int turns = cusps.Length - 2;

            confidence = RecognitionConfidence.Intermediate;
            if (chord < Math.Max(w, h) / 4 && length > 2 * Math.Max(w, h))
            {
                // a closed loop
                return h > 2 * w ? 'l' : w > 2 * h ? 'e' : 'o';
            }
            if (length < chord * 1.1)
            {
                // a straight line
                return h >= w ? 'l' : 't';
            }
            confidence = RecognitionConfidence.Poor;
            if (turns >= 3)
            {
                return lowEnd ? 'm' : 'w';
            }
            if (turns == 2)
            {
                return lowEnd ? 'n' : 'u';
            }
            if (turns == 1)
            {
                return p[cusps[1]].Y > box.Top + h / 2 ? 'v' : 'r';
            }
            return Math.Abs(last.X - first.X) < w / 3 ? 'c' : 's';
        }

        static double Distance(Point a, Point b)
        {
            return Math.Sqrt((double)(a.X - b.X) * (a.X - b.X) + (double)(a.Y - b.Y) * (a.Y - b.Y));
        }
    }
}
