// Stand-in for the tablet ink library (Microsoft.Ink), which can't be had here: a small working
// replacement of the ink, strokes and drawing attributes that Scribbles calls, written from its
// callers. A stroke is a list of points in ink space (0.01 mm) with its own drawing attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Microsoft.Ink
{
    public class DrawingAttributes
    {
        Color _color = Color.Black;
        float _width = 53;

        internal DrawingAttributes()
        {
        }

        public DrawingAttributes(Pen pen)
        {
            _color = pen.Color;
            // the pen's width is in pixels at the screen's usual 96 dpi
            _width = InkSpace.FromPixel(pen.Width, 96);
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public float Width
        {
            get { return _width; }
            set { _width = value; }
        }

        internal DrawingAttributes Clone()
        {
            return (DrawingAttributes)MemberwiseClone();
        }
    }

    public class Stroke
    {
        static int _lastId;

        Point[] _points;
        DrawingAttributes _attributes;
        internal readonly int Id = ++_lastId;

        internal Stroke(Point[] points, DrawingAttributes attributes)
        {
            _points = points;
            _attributes = attributes;
        }

        public DrawingAttributes DrawingAttributes
        {
            get { return _attributes; }
            internal set { _attributes = value; }
        }

        public int PacketCount
        {
            get { return _points.Length; }
        }

        public Point[] GetPoints()
        {
            return (Point[])_points.Clone();
        }

        public Point[] GetPoints(int index, int count)
        {
            Point[] points = new Point[count];
            Array.Copy(_points, index, points, 0, count);
            return points;
        }

        /// <summary>
        /// The box around the points, widened by half the pen's width on each side.
        /// </summary>
        public Rectangle GetBoundingBox()
        {
            Rectangle box = PointBox(_points);
            int pad = Math.Max(1, (int)Math.Ceiling(_attributes.Width / 2));
            box.Inflate(pad, pad);
            return box;
        }

        /// <summary>
        /// Indexes of the first and last point and of each point where the line, smoothed of its
        /// small wobbles, turns by more than a right angle.
        /// </summary>
        public int[] PolylineCusps
        {
            get
            {
                List<int> corners = new List<int>();
                Rectangle box = PointBox(_points);
                double tolerance = Math.Max(10, Math.Sqrt(box.Width * box.Width + box.Height * box.Height) / 10);
                corners.Add(0);
                Simplify(0, _points.Length - 1, tolerance, corners);
                List<int> cusps = new List<int>();
                cusps.Add(0);
                for (int k = 1; k < corners.Count - 1; k++)
                {
                    Point a = _points[corners[k - 1]], b = _points[corners[k]], c = _points[corners[k + 1]];
                    if ((b.X - a.X) * (c.X - b.X) + (b.Y - a.Y) * (c.Y - b.Y) < 0)
                    {
                        cusps.Add(corners[k]);
                    }
                }
                if (_points.Length > 1)
                {
                    cusps.Add(_points.Length - 1);
                }
                return cusps.ToArray();
            }
        }

        // Douglas-Peucker: adds, in order, the indexes after first up to last that the line needs
        // to stay within tolerance of every point.
        void Simplify(int first, int last, double tolerance, List<int> corners)
        {
            if (last <= first)
            {
                return;
            }
            int farthest = -1;
            double farDistance = tolerance;
            for (int i = first + 1; i < last; i++)
            {
                double d = InkSpace.DistanceToSegment(_points[i], _points[first], _points[last]);
                if (d > farDistance)
                {
                    farDistance = d;
                    farthest = i;
                }
            }
            if (farthest >= 0)
            {
                Simplify(first, farthest, tolerance, corners);
                Simplify(farthest, last, tolerance, corners);
            }
            else
            {
                corners.Add(last);
            }
        }

        internal void Move(int dx, int dy)
        {
            for (int i = 0; i < _points.Length; i++)
            {
                _points[i].Offset(dx, dy);
            }
        }

        internal static Rectangle PointBox(Point[] points)
        {
            int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
            foreach (Point p in points)
            {
                left = Math.Min(left, p.X);
                top = Math.Min(top, p.Y);
                right = Math.Max(right, p.X);
                bottom = Math.Max(bottom, p.Y);
            }
            return Rectangle.FromLTRB(left, top, right, bottom);
        }
    }

    /// <summary>
    /// A collection of an ink's strokes: the strokes themselves, not copies, so moving them or
    /// changing their attributes changes the ink. It may be changed while it is enumerated.
    /// </summary>
    public class Strokes : IEnumerable
    {
        readonly List<Stroke> _strokes;

        internal Strokes(IEnumerable<Stroke> strokes)
        {
            _strokes = new List<Stroke>(strokes);
        }

        public int Count
        {
            get { return _strokes.Count; }
        }

        public Stroke this[int index]
        {
            get { return _strokes[index]; }
        }

        public void Add(Stroke stroke)
        {
            if (!_strokes.Contains(stroke))
            {
                _strokes.Add(stroke);
            }
        }

        public void Add(Strokes strokes)
        {
            foreach (Stroke stroke in strokes)
            {
                Add(stroke);
            }
        }

        public void Remove(Stroke stroke)
        {
            _strokes.Remove(stroke);
        }

        public void Remove(Strokes strokes)
        {
            foreach (Stroke stroke in strokes)
            {
                Remove(stroke);
            }
        }

        public void Clear()
        {
            _strokes.Clear();
        }

        public Rectangle GetBoundingBox()
        {
            Rectangle box = Rectangle.Empty;
            for (int i = 0; i < _strokes.Count; i++)
            {
                box = i == 0 ? _strokes[i].GetBoundingBox() : Rectangle.Union(box, _strokes[i].GetBoundingBox());
            }
            return box;
        }

        public void Move(int offsetX, int offsetY)
        {
            foreach (Stroke stroke in _strokes)
            {
                stroke.Move(offsetX, offsetY);
            }
        }

        public void ModifyDrawingAttributes(DrawingAttributes attributes)
        {
            foreach (Stroke stroke in _strokes)
            {
                stroke.DrawingAttributes = attributes.Clone();
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _strokes.ToArray().GetEnumerator();
        }
    }

    /// <summary>
    /// Strokes in the order they were added; new ones go at the end.
    /// </summary>
    public class Ink
    {
        readonly List<Stroke> _strokes = new List<Stroke>();

        public Strokes Strokes
        {
            get { return new Strokes(_strokes); }
        }

        public Strokes CreateStrokes()
        {
            return new Strokes(new Stroke[0]);
        }

        /// <summary>
        /// This ink's strokes with the given ids; none for null.
        /// </summary>
        public Strokes CreateStrokes(int[] ids)
        {
            Strokes strokes = CreateStrokes();
            foreach (Stroke stroke in _strokes)
            {
                if (ids != null && Array.IndexOf(ids, stroke.Id) >= 0)
                {
                    strokes.Add(stroke);
                }
            }
            return strokes;
        }

        public Stroke CreateStroke(Point[] points)
        {
            return Add(new Stroke(points, new DrawingAttributes()));
        }

        internal Stroke Add(Stroke stroke)
        {
            _strokes.Add(stroke);
            return stroke;
        }

        /// <summary>
        /// A stroke that is not, or no longer, in this ink is left alone.
        /// </summary>
        public void DeleteStroke(Stroke stroke)
        {
            _strokes.Remove(stroke);
        }

        public void DeleteStrokes(Strokes strokes)
        {
            foreach (Stroke stroke in strokes)
            {
                DeleteStroke(stroke);
            }
        }

        public void DeleteStrokes()
        {
            _strokes.Clear();
        }

        /// <summary>
        /// Adds copies of the strokes, from this or another ink, scaled and moved so that their
        /// bounding box fills the rectangle.
        /// </summary>
        public void AddStrokesAtRectangle(Strokes strokes, Rectangle rect)
        {
            Rectangle from = strokes.GetBoundingBox();
            double scaleX = (double)rect.Width / Math.Max(1, from.Width);
            double scaleY = (double)rect.Height / Math.Max(1, from.Height);
            foreach (Stroke stroke in strokes)
            {
                Point[] points = stroke.GetPoints();
                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = new Point(rect.X + (int)Math.Round((points[i].X - from.X) * scaleX),
                        rect.Y + (int)Math.Round((points[i].Y - from.Y) * scaleY));
                }
                Add(new Stroke(points, stroke.DrawingAttributes.Clone()));
            }
        }

        /// <summary>
        /// Moves all strokes into a new ink, leaving this one empty.
        /// </summary>
        public Ink ExtractStrokes()
        {
            Ink ink = new Ink();
            ink._strokes.AddRange(_strokes);
            _strokes.Clear();
            return ink;
        }

        public Rectangle GetBoundingBox()
        {
            return Strokes.GetBoundingBox();
        }
    }

    /// <summary>
    /// Ink space is 0.01 mm: 2540 units to the inch.
    /// </summary>
    internal static class InkSpace
    {
        public static int ToPixel(int value, float dpi)
        {
            return (int)Math.Round(value * dpi / 2540);
        }

        public static int FromPixel(float value, float dpi)
        {
            return (int)Math.Round(value * 2540 / dpi);
        }

        public static double DistanceToSegment(Point p, Point a, Point b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double t = dx == 0 && dy == 0 ? 0 : ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / (dx * dx + dy * dy);
            t = Math.Max(0, Math.Min(1, t));
            double x = a.X + t * dx - p.X, y = a.Y + t * dy - p.Y;
            return Math.Sqrt(x * x + y * y);
        }
    }
}
