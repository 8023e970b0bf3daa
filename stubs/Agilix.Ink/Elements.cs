// Stand-in for the note library's ink elements (Agilix.Ink), which can't be had here: a small
// working replacement written from Scribbles' calls. A document's Elements hold paragraphs, a
// paragraph's hold lines and a line's hold words; a word keeps the ids of its strokes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.Ink;
using Agilix.Ink.Note;

namespace Agilix.Ink
{
    public class Element
    {
        readonly Document _document;
        readonly Elements _elements;
        Rectangle _boundingBox;

        internal Element(Document document, Rectangle boundingBox, Elements elements)
        {
            _document = document;
            _boundingBox = boundingBox;
            _elements = elements ?? new Elements(document, typeof(Element));
        }

        public Rectangle BoundingBox
        {
            get { return _boundingBox; }
            set { _boundingBox = value; }
        }

        public Elements Elements
        {
            get { return _elements; }
        }

        /// <summary>
        /// The document the element belongs to.
        /// </summary>
        public Document SyncRoot
        {
            get { return _document; }
        }
    }

    public class InkElement : Element
    {
        internal InkElement(Document document, Rectangle boundingBox, Elements elements)
            : base(document, boundingBox, elements)
        {
        }
    }

    public class InkParagraphElement : InkElement
    {
        public InkParagraphElement(Document document, Rectangle boundingBox, InkIds inkIds, Matrix transform, Elements lines)
            : base(document, boundingBox, lines)
        {
        }
    }

    public class InkLineElement : InkElement
    {
        public InkLineElement(Document document, Rectangle boundingBox, InkIds inkIds, Elements words)
            : base(document, boundingBox, words)
        {
        }
    }

    public class InkWordElement : InkElement
    {
        readonly int[] _strokeIds;
        readonly Alternates _alternates;

        public InkWordElement(Document document, Rectangle boundingBox, int[] strokeIds, Alternates alternates)
            : base(document, boundingBox, null)
        {
            _strokeIds = strokeIds;
            _alternates = alternates;
        }

        /// <summary>
        /// The top alternate's text.
        /// </summary>
        public string Text
        {
            get { return _alternates.Count > 0 ? _alternates[0].Text : ""; }
        }

        public Alternates Alternates
        {
            get { return _alternates; }
        }

        internal int[] StrokeIds
        {
            get { return _strokeIds; }
        }

        /// <summary>
        /// The document ink's own strokes of this word.
        /// </summary>
        public Strokes GetStrokes()
        {
            return SyncRoot.Ink.CreateStrokes(_strokeIds);
        }

        public void UpdateBoundingBox()
        {
            BoundingBox = GetStrokes().GetBoundingBox();
        }
    }

    public class Elements : IEnumerable
    {
        readonly List<Element> _elements = new List<Element>();

        public Elements(Document document, Type elementType)
        {
        }

        public int Count
        {
            get { return _elements.Count; }
        }

        public Element this[int index]
        {
            get { return _elements[index]; }
        }

        public void Add(Element element)
        {
            _elements.Add(element);
        }

        public void AddRange(Elements elements)
        {
            _elements.AddRange(elements._elements);
        }

        public void Insert(int index, Element element)
        {
            _elements.Insert(index, element);
        }

        public void Remove(Element element)
        {
            _elements.Remove(element);
        }

        public bool Contains(Element element)
        {
            return _elements.Contains(element);
        }

        public int IndexOf(Element element)
        {
            return _elements.IndexOf(element);
        }

        public void Clear()
        {
            _elements.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return _elements.ToArray().GetEnumerator();
        }
    }

    public class Alternate
    {
        readonly string _text;
        readonly RecognitionConfidence _confidence;

        public Alternate(Document document, string text, RecognitionConfidence confidence)
        {
            _text = text;
            _confidence = confidence;
        }

        public string Text
        {
            get { return _text; }
        }

        internal RecognitionConfidence Confidence
        {
            get { return _confidence; }
        }
    }

    public class Alternates
    {
        readonly List<Alternate> _alternates = new List<Alternate>();

        public Alternates(Document document)
        {
        }

        public void Add(Alternate alternate)
        {
            _alternates.Add(alternate);
        }

        public Alternate this[int index]
        {
            get { return _alternates[index]; }
        }

        internal int Count
        {
            get { return _alternates.Count; }
        }
    }

    public class InkIds
    {
        public int[] CreateStrokeIds(Strokes strokes)
        {
            int[] ids = new int[strokes.Count];
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = strokes[i].Id;
            }
            return ids;
        }
    }
}
