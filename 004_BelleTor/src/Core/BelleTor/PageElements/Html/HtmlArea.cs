using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using App.Html.Styling;
using BelleTor.PageElements;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using HtmlElements;
using Layout;
using Units;

namespace Core.BelleTor.PageElements.Html
{
    /// <summary>
    /// A page element that lays HTML (text, a file or web address, or a stream) with its CSS out in
    /// a rectangle of the page. What does not fit is kept for GetOverflowHtmlArea, which places the
    /// rest on another page.
    /// </summary>
    internal class HtmlArea : PageElementBase, FlowableElement
    {
        /// <summary>
        /// Numbers for made-up alternate texts, one sequence per kind of element (the argument of
        /// GetNextId).
        /// </summary>
        private static readonly int[] nextIds = new int[16];

        private static readonly int HtmlHash = HtmlElements.ElementList.Hash("html");
        private static readonly int HeadHash = HtmlElements.ElementList.Hash("head");
        private static readonly int BodyHash = HtmlElements.ElementList.Hash("body");
        private static readonly int StyleHash = HtmlElements.ElementList.Hash("style");
        private static readonly int TitleHash = HtmlElements.ElementList.Hash("title");
        private static readonly int ScriptHash = HtmlElements.ElementList.Hash("script");
        private static readonly HashSet<int> HeadTags = new HashSet<int>
        {
            HtmlElements.ElementList.Hash("meta"), HtmlElements.ElementList.Hash("link"), HtmlElements.ElementList.Hash("base"), HtmlElements.ElementList.Hash("!doctype")
        };

        private readonly char[] html;
        private Uri baseRef;
        private float width;
        private Hashtable anchorNameList = new Hashtable();
        private BodyLayoutElement bodyLayoutElement;
        private BodyLayoutElement overflow;
        private bool laidOut;

        public HtmlArea(string html, float x, float y, float width, float height)
            : this(html, x, y, null, width, height)
        {
        }

        public HtmlArea(string html, float x, float y, Uri baseHref, float width, float height)
            : base(x, y, height)
        {
            this.html = (html ?? string.Empty).ToCharArray();
            this.width = width;
            baseRef = baseHref ?? new Uri(Path.Combine(Directory.GetCurrentDirectory(), "."));
        }

        public HtmlArea(Uri uri, float x, float y, float width, float height)
            : this(uri, x, y, null, width, height)
        {
        }

        /// <summary>
        /// Reads the page at uri; its relative references resolve against baseHref, or against
        /// uri itself when none is given.
        /// </summary>
        public HtmlArea(Uri uri, float x, float y, Uri baseHref, float width, float height)
            : base(x, y, height)
        {
            html = ReadText(new MemoryStream(ResourceUriHelper.DownloadBytes(uri)));
            this.width = width;
            baseRef = baseHref ?? uri;
        }

        public HtmlArea(Stream stream, float x, float y, float width, float height)
            : this(stream, x, y, null, width, height)
        {
        }

        public HtmlArea(Stream stream, float x, float y, Uri baseHref, float width, float height)
            : base(x, y, height)
        {
            html = ReadText(stream);
            this.width = width;
            baseRef = baseHref ?? new Uri(Path.Combine(Directory.GetCurrentDirectory(), "."));
        }

        /// <summary>
        /// The rest of a laid out area: the body's continuation, drawn at x, y in the given size.
        /// </summary>
        private HtmlArea(HtmlArea area, BodyLayoutElement rest, float x, float y, float width, float height)
            : base(x, y, height)
        {
            html = area.html;
            baseRef = area.baseRef;
            anchorNameList = area.anchorNameList;
            this.width = width;
            bodyLayoutElement = rest;
            rest.HtmlAreaRef = this;
        }

        private static char[] ReadText(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true))
            {
                return reader.ReadToEnd().ToCharArray();
            }
        }

        public float Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// Base address that relative links, images and style sheets resolve against.
        /// </summary>
        internal Uri BaseRef
        {
            get { return baseRef; }
        }

        /// <summary>
        /// Named anchors of the document (name to AnchorTarget), filled while the links are laid out.
        /// </summary>
        internal Hashtable AnchorNameList
        {
            get { return anchorNameList; }
        }

        internal BodyLayoutElement BodyLayoutElement
        {
            get { return bodyLayoutElement; }
        }

        internal override byte PageElementType
        {
            get { return (byte)PageElementKind.Html; }
        }

        /// <summary>
        /// The next number in the sequence of the given kind of element, starting at 1.
        /// </summary>
        internal static int GetNextId(int kind)
        {
            return Interlocked.Increment(ref nextIds[kind]);
        }

        /// <summary>
        /// Whether content is left over after this area's page, once it has been laid out.
        /// </summary>
        public bool HasOverflowText()
        {
            EnsureLayout();
            return overflow != null;
        }

        /// <summary>
        /// The content that did not fit, as an area at x, y of the given size on another page;
        /// null when everything fitted.
        /// </summary>
        public HtmlArea GetOverflowHtmlArea(float x, float y, float width, float height)
        {
            EnsureLayout();
            if (overflow == null)
            {
                return null;
            }
            return new HtmlArea(this, overflow, x, y, width, height);
        }

        public HtmlArea GetOverflowHtmlArea(float x, float y)
        {
            return GetOverflowHtmlArea(x, y, width, Height);
        }

        /// <summary>
        /// Reads the document once: the root tag, style sheets of the head (with their imports),
        /// then the body. Content outside a body tag is read as the body.
        /// </summary>
        private BodyBlock Parse(StyleContext context)
        {
            HtmlTokenizer parser = new HtmlTokenizer(html, this);
            ElementList2 tagList = new ElementList2();
            HtmlRootTag root = null;
            BodyBlock body = null;
            while (body == null && !parser.IsEmpty)
            {
                int position = parser.Position;
                parser.ReadNextToken();
                if (parser.StartTag)
                {
                    int tag = parser.TagName;
                    if (tag == HtmlHash)
                    {
                        root = new HtmlRootTag(parser, context);
                    }
                    else if (tag == HeadHash || HeadTags.Contains(tag))
                    {
                        parser.SkipToTagClose();
                    }
                    else if (tag == StyleHash)
                    {
                        ReadStyleSheet(parser, context);
                    }
                    else if (tag == TitleHash || tag == ScriptHash)
                    {
                        parser.SkipToTagClose();
                        parser.SkipTagContents(tag);
                        parser.SkipToTagClose();
                    }
                    else if (tag == BodyHash)
                    {
                        body = new BodyBlock(new BodyTag(parser, context), tagList, parser, context);
                    }
                    else
                    {
                        parser.SetPosition(position);
                        body = new BodyBlock(new BodyTag(), tagList, parser, context);
                    }
                }
                else if (parser.TagClosed)
                {
                    parser.SkipToTagClose();
                }
                else if (parser.TextContent)
                {
                    parser.SetPosition(position);
                    body = new BodyBlock(new BodyTag(), tagList, parser, context);
                }
                else
                {
                    break;
                }
            }
            if (body == null)
            {
                body = new BodyBlock(new BodyTag(), tagList, parser, context);
            }
            if (root != null)
            {
                body.TopLevelHtmlTag = root;
            }
            return body;
        }

        /// <summary>
        /// A style element: its rules, after those of the style sheets it imports.
        /// </summary>
        private void ReadStyleSheet(HtmlTokenizer parser, StyleContext context)
        {
            List<string> imports = new List<string>();
            StyleBlock block = parser.ReadCssBlock(ref imports);
            foreach (string import in imports)
            {
                char[] css = ReadText(new MemoryStream(ResourceUriHelper.DownloadBytes(ResourceUriHelper.CombineUri(baseRef.AbsoluteUri, import))));
                context.ParseStyleSheet(new StyleBlock(css, 0, css.Length));
            }
            if (block != null)
            {
                context.ParseStyleSheet(block);
            }
            parser.SkipToTagClose();
        }

        /// <summary>
        /// Builds and lays out the body in this area's size, once; the part that does not fit is
        /// kept as the overflow.
        /// </summary>
        private void EnsureLayout()
        {
            if (laidOut)
            {
                return;
            }
            laidOut = true;
            if (bodyLayoutElement == null)
            {
                StyleContext context = new StyleContext(this);
                context.HtmlFilePath = baseRef;
                BodyBlock body = Parse(context);
                // The style sheets are read with the document; the matching starts after them.
                context.Initialize();
                bodyLayoutElement = (BodyLayoutElement)body.BuildLayoutElement(context, null);
                if (bodyLayoutElement == null)
                {
                    return;
                }
                bodyLayoutElement.HtmlAreaRef = this;
            }
            overflow = (BodyLayoutElement)bodyLayoutElement.Split(width, Height);
        }

        /// <summary>
        /// The height the laid-out content takes (the whole area when it overflows).
        /// </summary>
        public float GetRequiredHeight()
        {
            EnsureLayout();
            return bodyLayoutElement != null ? (float)bodyLayoutElement.Height : 0f;
        }

        /// <summary>
        /// The size applies when the area is laid out, at its first draw or overflow query.
        /// </summary>
        void FlowableElement.Resize(float height, float width)
        {
            Height = height;
            this.width = width;
        }

        void FlowableElement.SetY(float y)
        {
            Y = y;
        }

        DocumentElement FlowableElement.GetElement()
        {
            return this;
        }

        FlowableElement FlowableElement.GetOverflow()
        {
            return GetOverflowHtmlArea(0f, 0f);
        }

        FlowableElement FlowableElement.GetOverflow(float height)
        {
            // A flow overflow starts at 0,0; the caller places it with SetY.
            return GetOverflowHtmlArea(0f, 0f, width, height);
        }

        /// <summary>
        /// True when not even the first line of the content fits the height given.
        /// </summary>
        bool FlowableElement.LeadingExceeds(float height)
        {
            EnsureLayout();
            LineList lines = bodyLayoutElement != null ? bodyLayoutElement.Lines : null;
            return lines != null && lines.Head != null && lines.Head.Line != null && (float)lines.Head.Line.Height > height;
        }

        protected override void DrawRotated(ContentWriter writer)
        {
            EnsureLayout();
            if (bodyLayoutElement == null)
            {
                return;
            }
            writer.DocumentWriter.HtmlAreaToPageNumber[this] = writer.PageNumber;
            // Tagged only where the page carries structure (as the other tagged elements check).
            if (writer.Document.Tag != null && writer.Page.IsPageTaggable)
            {
                StructureElement section = new StructureElement(StructureTagType.Section, true);
                section.Order = TagOrder;
                if (writer.ContainerTag != null)
                {
                    section.Parent = writer.ContainerTag;
                }
                bodyLayoutElement.Render(writer, X, Y, section);
            }
            else
            {
                bodyLayoutElement.Draw2(writer, X, Y);
            }
        }
    }
}
