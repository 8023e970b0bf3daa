// Stand-in for the note library's ink document (Agilix.Ink.Note.Document): a small working
// replacement written from Scribbles' calls. It analyses its ink into paragraphs, lines and words
// on the ruled lines of its note's stationery, and saves and loads itself in a plain text format
// of its own.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Ink;

namespace Agilix.Ink.Note
{
    public class Document
    {
        const string Header = "Agilix.Ink.Note 1";

        readonly Microsoft.Ink.Ink _ink = new Microsoft.Ink.Ink();
        readonly Elements _elements;
        readonly InkIds _inkIds = new InkIds();
        readonly RecognizerContext _recognizerContext = new RecognizerContext();
        // ticks on the UI thread once the call that changed the ink has returned
        readonly Timer _analysisTimer = new Timer();
        bool _analysing = true;
        bool _changed;
        Stationery _stationery = new Stationery();

        public event EventHandler RecognitionChanged;
        public event EventHandler BackgroundAnalysisStarted;
        public event EventHandler BackgroundAnalysisStopped;

        public Document()
        {
            _elements = new Elements(this, typeof(InkParagraphElement));
            _analysisTimer.Interval = 10;
            _analysisTimer.Tick += new EventHandler(analysisTimer_Tick);
        }

        public Microsoft.Ink.Ink Ink
        {
            get { return _ink; }
        }

        /// <summary>
        /// The paragraphs.
        /// </summary>
        public Elements Elements
        {
            get { return _elements; }
        }

        public InkIds InkIds
        {
            get { return _inkIds; }
        }

        public RecognizerContext RecognizerContext
        {
            get { return _recognizerContext; }
        }

        /// <summary>
        /// The ruled lines the ink is analysed on; the note showing the document sets it.
        /// </summary>
        internal Stationery Stationery
        {
            set { _stationery = value; }
        }

        public void StrokesAdded(Strokes strokes)
        {
            InkChanged();
        }

        public void StrokesDeleting(Strokes strokes)
        {
            InkChanged();
        }

        public void StrokesMoved(Strokes strokes)
        {
            InkChanged();
        }

        void InkChanged()
        {
            if (_analysing)
            {
                _changed = true;
                _analysisTimer.Start();
            }
        }

        public void StartBackgroundAnalysis()
        {
            _analysing = true;
            if (BackgroundAnalysisStarted != null)
            {
                BackgroundAnalysisStarted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Brings the tree up to date first; after this only the program changes it.
        /// </summary>
        public void StopBackgroundAnalysis()
        {
            WaitForBackgroundAnalysis();
            _analysing = false;
            if (BackgroundAnalysisStopped != null)
            {
                BackgroundAnalysisStopped(this, EventArgs.Empty);
            }
        }

        public void WaitForBackgroundAnalysis()
        {
            _analysisTimer.Stop();
            if (_changed)
            {
                _changed = false;
                Analyse();
            }
        }

        void analysisTimer_Tick(object sender, EventArgs e)
        {
            WaitForBackgroundAnalysis();
        }

        /// <summary>
        /// Builds the tree again from the ink: each stroke goes on the ruled line its vertical
        /// centre is on; neighbouring lines make a paragraph, which an empty line ends.
        /// </summary>
        void Analyse()
        {
            int top = _stationery.HorizontalLineSpaceBefore;
            int lineHeight = _stationery.HorizontalLineSpaceBetween;
            SortedDictionary<int, List<Stroke>> lines = new SortedDictionary<int, List<Stroke>>();
            foreach (Stroke stroke in _ink.Strokes)
            {
                Rectangle box = stroke.GetBoundingBox();
                int lineNumber = ((box.Bottom - box.Height / 2) - top) / lineHeight;
                if (!lines.ContainsKey(lineNumber))
                {
                    lines[lineNumber] = new List<Stroke>();
                }
                lines[lineNumber].Add(stroke);
            }

            _elements.Clear();
            Elements paragraphLines = null;
            int lastLine = 0;
            foreach (KeyValuePair<int, List<Stroke>> line in lines)
            {
                if (paragraphLines != null && line.Key != lastLine + 1)
                {
                    _elements.Add(new InkParagraphElement(this, Union(paragraphLines), _inkIds, new Matrix(), paragraphLines));
                    paragraphLines = null;
                }
                if (paragraphLines == null)
                {
                    paragraphLines = new Elements(this, typeof(InkLineElement));
                }
                Elements words = AnalyseLine(line.Value, lineHeight / 4);
                paragraphLines.Add(new InkLineElement(this, Union(words), _inkIds, words));
                lastLine = line.Key;
            }
            if (paragraphLines != null)
            {
                _elements.Add(new InkParagraphElement(this, Union(paragraphLines), _inkIds, new Matrix(), paragraphLines));
            }

            if (RecognitionChanged != null)
            {
                RecognitionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Words left to right: a gap of wordGap or more between strokes starts a new word.
        /// </summary>
        Elements AnalyseLine(List<Stroke> strokes, int wordGap)
        {
            strokes.Sort(delegate(Stroke a, Stroke b) { return a.GetBoundingBox().Left.CompareTo(b.GetBoundingBox().Left); });
            Elements words = new Elements(this, typeof(InkWordElement));
            Strokes wordStrokes = _ink.CreateStrokes();
            int right = 0;
            foreach (Stroke stroke in strokes)
            {
                Rectangle box = stroke.GetBoundingBox();
                if (wordStrokes.Count > 0 && box.Left - right >= wordGap)
                {
                    words.Add(RecognizeWord(wordStrokes));
                    wordStrokes = _ink.CreateStrokes();
                }
                right = wordStrokes.Count == 0 ? box.Right : Math.Max(right, box.Right);
                wordStrokes.Add(stroke);
            }
            if (wordStrokes.Count > 0)
            {
                words.Add(RecognizeWord(wordStrokes));
            }
            return words;
        }

        InkWordElement RecognizeWord(Strokes strokes)
        {
            _recognizerContext.Strokes = strokes;
            RecognitionStatus status;
            RecognitionResult result = _recognizerContext.Recognize(out status);
            Alternates alternates = new Alternates(this);
            foreach (RecognitionAlternate alternate in result.GetAlternatesFromSelection())
            {
                alternates.Add(new Alternate(this, alternate.ToString(), alternate.Confidence));
            }
            return new InkWordElement(this, strokes.GetBoundingBox(), _inkIds.CreateStrokeIds(strokes), alternates);
        }

        static Rectangle Union(Elements elements)
        {
            Rectangle box = Rectangle.Empty;
            for (int i = 0; i < elements.Count; i++)
            {
                box = i == 0 ? elements[i].BoundingBox : Rectangle.Union(box, elements[i].BoundingBox);
            }
            return box;
        }

        /// <summary>
        /// Writes the ink and the tree: a line a stroke (S colour width x y x y ...), then a line
        /// an element (P, L or W with its box; W with the indexes of its strokes, followed by a
        /// line A confidence text for each alternate).
        /// </summary>
        public void Save(Stream stream)
        {
            StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
            writer.WriteLine(Header);
            Strokes strokes = _ink.Strokes;
            List<int> ids = new List<int>();
            for (int i = 0; i < strokes.Count; i++)
            {
                Stroke stroke = strokes[i];
                ids.Add(stroke.Id);
                StringBuilder line = new StringBuilder();
                line.AppendFormat(CultureInfo.InvariantCulture, "S {0:X8} {1}", stroke.DrawingAttributes.Color.ToArgb(), stroke.DrawingAttributes.Width);
                foreach (Point p in stroke.GetPoints())
                {
                    line.AppendFormat(CultureInfo.InvariantCulture, " {0} {1}", p.X, p.Y);
                }
                writer.WriteLine(line);
            }
            foreach (Element paragraph in _elements)
            {
                WriteBox(writer, "P", paragraph);
                writer.WriteLine();
                foreach (Element line in paragraph.Elements)
                {
                    WriteBox(writer, "L", line);
                    writer.WriteLine();
                    foreach (InkWordElement word in line.Elements)
                    {
                        WriteBox(writer, "W", word);
                        foreach (int id in word.StrokeIds)
                        {
                            int index = ids.IndexOf(id);
                            if (index >= 0)
                            {
                                writer.Write(" " + index);
                            }
                        }
                        writer.WriteLine();
                        for (int i = 0; i < word.Alternates.Count; i++)
                        {
                            writer.WriteLine("A " + (int)word.Alternates[i].Confidence + " " + word.Alternates[i].Text);
                        }
                    }
                }
            }
            writer.Flush();
        }

        static void WriteBox(StreamWriter writer, string kind, Element element)
        {
            Rectangle box = element.BoundingBox;
            writer.Write(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4}", kind, box.X, box.Y, box.Width, box.Height));
        }

        /// <summary>
        /// Replaces the ink and the tree with a saved note's; a stream that is not a saved note
        /// throws an IOException and leaves the document as it was.
        /// </summary>
        public void Load(Stream stream)
        {
            List<Stroke> strokes = new List<Stroke>();
            Elements paragraphs = new Elements(this, typeof(InkParagraphElement));
            Microsoft.Ink.Ink ink = new Microsoft.Ink.Ink();
            StreamReader reader = new StreamReader(stream);
            if (reader.ReadLine() != Header)
            {
                throw new IOException("Not a saved note");
            }
            try
            {
                Elements lines = null, words = null;
                Alternates alternates = null;
                string text;
                while ((text = reader.ReadLine()) != null)
                {
                    string[] f = text.Split(' ');
                    if (f[0] == "A")
                    {
                        alternates.Add(new Alternate(this, text.Substring(f[0].Length + f[1].Length + 2), (RecognitionConfidence)int.Parse(f[1])));
                        continue;
                    }
                    int[] v = new int[f.Length - 1];
                    for (int i = f[0] == "S" ? 3 : 1; i < f.Length; i++)
                    {
                        v[i - 1] = int.Parse(f[i], CultureInfo.InvariantCulture);
                    }
                    Rectangle box = new Rectangle(v[0], v[1], v[2], v[3]);
                    switch (f[0])
                    {
                        case "S":
                            Point[] points = new Point[(v.Length - 2) / 2];
                            for (int i = 0; i < points.Length; i++)
                            {
                                points[i] = new Point(v[2 + 2 * i], v[3 + 2 * i]);
                            }
                            Stroke stroke = ink.CreateStroke(points);
                            stroke.DrawingAttributes.Color = Color.FromArgb(int.Parse(f[1], NumberStyles.HexNumber));
                            stroke.DrawingAttributes.Width = float.Parse(f[2], CultureInfo.InvariantCulture);
                            strokes.Add(stroke);
                            break;
                        case "P":
                            lines = new Elements(this, typeof(InkLineElement));
                            paragraphs.Add(new InkParagraphElement(this, box, _inkIds, new Matrix(), lines));
                            break;
                        case "L":
                            words = new Elements(this, typeof(InkWordElement));
                            lines.Add(new InkLineElement(this, box, _inkIds, words));
                            break;
                        case "W":
                            int[] ids = new int[v.Length - 4];
                            for (int i = 0; i < ids.Length; i++)
                            {
                                ids[i] = strokes[v[4 + i]].Id;
                            }
                            alternates = new Alternates(this);
                            words.Add(new InkWordElement(this, box, ids, alternates));
                            break;
                        default:
                            throw new FormatException(f[0]);
                    }
                }
            }
            catch (Exception e)
            {
                if (e is IOException)
                {
                    throw;
                }
                throw new IOException("Not a saved note: " + e.Message, e);
            }
            _ink.DeleteStrokes();
            foreach (Stroke stroke in strokes)
            {
                _ink.Add(stroke);
            }
            _elements.Clear();
            _elements.AddRange(paragraphs);
            _changed = false;
        }
    }
}
