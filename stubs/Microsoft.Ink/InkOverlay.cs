// Stand-in for the tablet ink library's ink overlay and renderer: the mouse stands in for the pen,
// and ink is drawn with plain GDI+ lines. Written from Scribbles' calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Microsoft.Ink
{
    /// <summary>
    /// Holds only Ink, where the library's editing mode also offers Delete and Select; setting
    /// EditingMode here only stores the value and changes nothing about input.
    /// </summary>
    public enum InkOverlayEditingMode
    {
        Ink
    }

    /// <summary>
    /// Holds only StrokeErase, where the library's eraser mode also offers PointErase.
    /// </summary>
    public enum InkOverlayEraserMode
    {
        StrokeErase
    }

    public class InkCollectorStrokeEventArgs : EventArgs
    {
        readonly Stroke _stroke;

        internal InkCollectorStrokeEventArgs(Stroke stroke)
        {
            _stroke = stroke;
        }

        public Stroke Stroke
        {
            get { return _stroke; }
        }
    }

    public delegate void InkCollectorStrokeEventHandler(object sender, InkCollectorStrokeEventArgs e);

    public class Renderer
    {
        /// <summary>
        /// Only the graphics' DPI is applied here; the library's renderer also applies its view and
        /// object transforms.
        /// </summary>
        public void InkSpaceToPixel(Graphics g, ref Point pt)
        {
            pt = new Point(InkSpace.ToPixel(pt.X, g.DpiX), InkSpace.ToPixel(pt.Y, g.DpiY));
        }

        internal static void Draw(Graphics g, Strokes strokes)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (Stroke stroke in strokes)
            {
                Point[] points = stroke.GetPoints();
                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = new Point(InkSpace.ToPixel(points[i].X, g.DpiX), InkSpace.ToPixel(points[i].Y, g.DpiY));
                }
                using (Pen pen = CreatePen(stroke.DrawingAttributes, g))
                {
                    if (points.Length > 1)
                    {
                        g.DrawLines(pen, points);
                    }
                    else if (points.Length == 1)
                    {
                        g.FillEllipse(pen.Brush, points[0].X - pen.Width / 2, points[0].Y - pen.Width / 2, pen.Width, pen.Width);
                    }
                }
            }
        }

        internal static Pen CreatePen(DrawingAttributes attributes, Graphics g)
        {
            Pen pen = new Pen(attributes.Color, Math.Max(1, InkSpace.ToPixel((int)attributes.Width, g.DpiX)));
            pen.StartCap = pen.EndCap = LineCap.Round;
            pen.LineJoin = LineJoin.Round;
            return pen;
        }
    }

    /// <summary>
    /// Collects ink on the control with the given handle: while enabled, a left-button drag makes
    /// one stroke in its Ink, drawn as it is made and on every repaint of the control, and then
    /// raises Stroke. Where several enabled overlays share a control, the one enabled last takes
    /// the mouse.
    /// </summary>
    public class InkOverlay
    {
        static readonly List<InkOverlay> _enabledOverlays = new List<InkOverlay>();

        readonly Control _control;
        readonly Ink _ink = new Ink();
        readonly Renderer _renderer = new Renderer();
        DrawingAttributes _attributes = new DrawingAttributes();
        InkOverlayEditingMode _editingMode;
        List<Point> _path;

        public event InkCollectorStrokeEventHandler Stroke;

        /// <summary>
        /// useMouseForInput is ignored, so the mouse always draws ink here, whereas the library
        /// inks from the mouse only when it is true.
        /// </summary>
        public InkOverlay(IntPtr windowHandle, bool useMouseForInput)
        {
            _control = Control.FromHandle(windowHandle);
            _control.MouseDown += new MouseEventHandler(control_MouseDown);
            _control.MouseMove += new MouseEventHandler(control_MouseMove);
            _control.MouseUp += new MouseEventHandler(control_MouseUp);
            _control.Paint += new PaintEventHandler(control_Paint);
        }

        /// <summary>
        /// Stops collecting on the control for good.
        /// </summary>
        public void Dispose()
        {
            Enabled = false;
            _control.MouseDown -= new MouseEventHandler(control_MouseDown);
            _control.MouseMove -= new MouseEventHandler(control_MouseMove);
            _control.MouseUp -= new MouseEventHandler(control_MouseUp);
            _control.Paint -= new PaintEventHandler(control_Paint);
        }

        public bool Enabled
        {
            get { return _enabledOverlays.Contains(this); }
            set
            {
                _enabledOverlays.Remove(this);
                if (value)
                {
                    _enabledOverlays.Add(this);
                }
            }
        }

        public InkOverlayEditingMode EditingMode
        {
            get { return _editingMode; }
            set { _editingMode = value; }
        }

        public DrawingAttributes DefaultDrawingAttributes
        {
            get { return _attributes; }
            set { _attributes = value; }
        }

        public Ink Ink
        {
            get { return _ink; }
        }

        public Renderer Renderer
        {
            get { return _renderer; }
        }

        bool TakesMouse()
        {
            for (int i = _enabledOverlays.Count - 1; i >= 0; i--)
            {
                if (_enabledOverlays[i]._control == _control)
                {
                    return _enabledOverlays[i] == this;
                }
            }
            return false;
        }

        void control_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && TakesMouse())
            {
                _path = new List<Point>();
                _path.Add(e.Location);
            }
        }

        void control_MouseMove(object sender, MouseEventArgs e)
        {
            if (_path == null)
            {
                return;
            }
            using (Graphics g = _control.CreateGraphics())
            using (Pen pen = Renderer.CreatePen(_attributes, g))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.DrawLine(pen, _path[_path.Count - 1], e.Location);
            }
            _path.Add(e.Location);
        }

        void control_MouseUp(object sender, MouseEventArgs e)
        {
            if (_path == null)
            {
                return;
            }
            Point[] points = new Point[_path.Count];
            using (Graphics g = _control.CreateGraphics())
            {
                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = new Point(InkSpace.FromPixel(_path[i].X, g.DpiX), InkSpace.FromPixel(_path[i].Y, g.DpiY));
                }
            }
            _path = null;
            Stroke stroke = _ink.CreateStroke(points);
            stroke.DrawingAttributes = _attributes.Clone();
            _control.Invalidate();
            if (Stroke != null)
            {
                Stroke(this, new InkCollectorStrokeEventArgs(stroke));
            }
        }

        void control_Paint(object sender, PaintEventArgs e)
        {
            Renderer.Draw(e.Graphics, _ink.Strokes);
        }
    }
}
