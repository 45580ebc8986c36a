using System;
using System.Collections.Generic;
using App.Html.Styling;

namespace HtmlElements
{
    /// <summary>
    /// The content of an HTML element: the nodes parsed from its text, in document order, and the
    /// parser state that fills it. Each subclass reads tokens from Parser until its element ends;
    /// a start tag is handled in two steps, HandleTag (tags without content: line breaks, rules,
    /// images) and AddChildElement (tags with content, which parse their own content at once),
    /// an end tag closes the open inline tag it names (HandleEndTag) and text becomes text nodes
    /// (HandleText). TagList holds the tags open around the text being read.
    /// (Layout.ElementList is the unrelated list of laid-out elements on a line.)
    /// </summary>
    internal class ElementList
    {
        private readonly List<HtmlLayoutNode> nodes = new List<HtmlLayoutNode>();
        private HtmlTokenizer parser;
        private ElementList2 tagList;
        private StyleContext context;

        /// <summary>
        /// Tag names are matched by their hash, made with the tokenizer's scheme.
        /// </summary>
        private static readonly int LineBreakHash = Hash("br");
        private static readonly int RuleHash = Hash("hr");
        private static readonly int ImageHash = Hash("img");
        private static readonly int InputHash = Hash("input");
        private static readonly HashSet<int> SkippedTags = new HashSet<int> { Hash("head"), Hash("script"), Hash("style"), Hash("title") };

        /// <summary>
        /// Start tags that end an open paragraph or inline run: the block-level tags.
        /// </summary>
        private static readonly HashSet<int> BlockTags = new HashSet<int>
        {
            Hash("p"), Hash("div"), Hash("h1"), Hash("h2"), Hash("h3"), Hash("h4"), Hash("h5"), Hash("h6"),
            Hash("ul"), Hash("ol"), Hash("dl"), Hash("li"), Hash("dt"), Hash("dd"), Hash("dir"), Hash("menu"),
            Hash("pre"), Hash("table"), Hash("hr"), Hash("blockquote"), Hash("address"), Hash("center"),
            Hash("form"), Hash("fieldset"), Hash("body")
        };

        private delegate HtmlLayoutNode NodeFactory(ElementList contents);

        /// <summary>
        /// The tags with content built here, by name hash: each reads its tag's attributes and
        /// creates the node, which parses the element's content.
        /// </summary>
        private static readonly Dictionary<int, NodeFactory> ContainerTags = CreateContainerTags();

        internal ElementList()
        {
        }

        /// <summary>
        /// Content that holds only structure (table rows and columns): its text and inline tags
        /// go to the enclosing content, so it has no tag list of its own.
        /// </summary>
        internal ElementList(HtmlTokenizer parser)
        {
            this.parser = parser;
        }

        internal ElementList(HtmlTokenizer parser, ElementList2 tagList, StyleContext context)
        {
            this.parser = parser;
            this.tagList = tagList;
            this.context = context;
        }

        internal static int Hash(string name)
        {
            HashAccumulator accumulator = new HashAccumulator();
            for (int i = 0; i < name.Length; i++)
            {
                accumulator.Append(name[i]);
            }
            return accumulator.GetHash();
        }

        private static Dictionary<int, NodeFactory> CreateContainerTags()
        {
            Dictionary<int, NodeFactory> tags = new Dictionary<int, NodeFactory>();
            tags[Hash("div")] = c => new DivContainer(new DivElement(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("p")] = c => new ParagraphBlock(new ParagraphTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("h1")] = c => new HeadingElement(new HeadingOneTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("h2")] = c => new HeadingElement(new HeadingTwoTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("h3")] = c => new HeadingElement(new HeadingThreeTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("h4")] = c => new HeadingElement(new HeadingFourTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("h5")] = c => new HeadingElement(new HeadingFiveTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("h6")] = c => new HeadingElement(new HeadingSixTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("ul")] = c => new ListElement2(new UlTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("ol")] = c => new ListElement2(new OlTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("dir")] = c => new ListElement2(new DirTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("menu")] = c => new ListElement2(new MenuTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("dl")] = c => new ListElement2(new DlElement(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("pre")] = c => new PreBlock(new PreTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("blockquote")] = c => new BlockquoteBlock(new BlockquoteTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("q")] = c => new QuoteBlock(c.Open(new QuoteTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("center")] = c => new CenterElement(new CenterTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("fieldset")] = c => new FieldsetContainer(new FieldsetElement(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("marquee")] = c => new MarqueeElement(new MarqueeTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("table")] = c => new TableElement(new TableAttributes(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("button")] = c => new ButtonBlock(new ButtonTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("b")] = c => new BoldBlock(c.Open(new BoldTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("big")] = c => new BigBlock(c.Open(new BigTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("i")] = c => new ItalicElement(c.Open(new ItalicTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("u")] = c => new UnderlineElementBox(c.Open(new UnderlineElement(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("s")] = c => new StrikeElement(c.Open(new SStrikeTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("strike")] = c => new StrikeElement(c.Open(new StrikeTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("strong")] = c => new StrongElement(c.Open(new StrongTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("em")] = c => new EmphasisContainer(c.Open(new EmphasisElement(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("sub")] = c => new SubElement(c.Open(new SubTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("sup")] = c => new SupElement(c.Open(new SupTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("small")] = c => new SmallElement(c.Open(new SmallTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("samp")] = c => new SampElement(c.Open(new SampTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("kbd")] = c => new KbdElement(c.Open(new KbdTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("var")] = c => new VariableElementBox(c.Open(new VariableElement(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("cite")] = c => new CiteElement(c.Open(new CiteTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("code")] = c => new CodeElement(c.Open(new CodeTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("dfn")] = c => new DfnElement(c.Open(new DfnTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("del")] = c => new DelElement(c.Open(new DelTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("abbr")] = c => new HtmlContainer(c.Open(new AbbrElement(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("font")] = c => new FontElement(c.Open(new FontTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("span")] = c => new SpanElement(c.Open(new SpanTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("tt")] = c => new TableRowElement(c.Open(new TeletypeElement(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("body")] = c => new BodyBlock(new BodyTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("form")] = c => new FormElement(new FormTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("select")] = c => new SelectElement(new SelectTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("textarea")] = c => new TextAreaElement(new TextAreaTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("label")] = c => new LabelElement(new LabelTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("legend")] = c => new LegendElement(new LegendTag(c.Parser, c.Context), c.TagList, c.Parser, c.Context);
            tags[Hash("a")] = c => new AnchorElement(c.Open(new AnchorTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            tags[Hash("ins")] = c => new InputElement(c.Open(new InsTag(c.Parser, c.Context)), c.TagList, c.Parser, c.Context);
            return tags;
        }

        /// <summary>
        /// Puts an inline tag on TagList, so that the text read inside it is known to be in it.
        /// </summary>
        private T Open<T>(T tag) where T : HtmlTagBase
        {
            if (TagList != null)
            {
                TagList.Add(tag);
            }
            return tag;
        }

        internal HtmlTokenizer Parser
        {
            get { return parser; }
        }

        internal ElementList2 TagList
        {
            get { return tagList; }
        }

        internal StyleContext Context
        {
            get { return context; }
        }

        /// <summary>
        /// The nodes of this content (the list itself).
        /// </summary>
        internal ElementList Contents
        {
            get { return this; }
        }

        internal int Count
        {
            get { return nodes.Count; }
        }

        internal HtmlLayoutNode this[int index]
        {
            get { return nodes[index]; }
        }

        internal void Add(HtmlLayoutNode node)
        {
            if (node != null)
            {
                nodes.Add(node);
            }
        }

        /// <summary>
        /// Inserts a node before the one at index.
        /// </summary>
        internal void AddBefore(HtmlLayoutNode node, int index)
        {
            nodes.Insert(index, node);
        }

        internal void RemoveAt(int index)
        {
            nodes.RemoveAt(index);
        }

        /// <summary>
        /// Entry point of the element classes: parses this content.
        /// </summary>
        protected internal virtual void ParseTagContent()
        {
            ParseContents();
        }

        protected internal virtual void ParseContents()
        {
            Parse();
        }

        /// <summary>
        /// Reads until the end of the text or an end tag of an element that is not open inside
        /// this content; that end tag is left for the enclosing content.
        /// </summary>
        protected internal virtual void Parse()
        {
            while (!Parser.IsEmpty)
            {
                int position = Parser.Position;
                Parser.ReadNextToken();
                if (Parser.StartTag)
                {
                    HandleStartTag(Parser.TagName);
                }
                else if (Parser.TagClosed)
                {
                    if (Parser.TagName == LineBreakHash)
                    {
                        HandleTag(Parser.TagName);
                        continue;
                    }
                    if (TagList == null || !TagList.ContainsHash(Parser.TagName))
                    {
                        Parser.SetPosition(position);
                        return;
                    }
                    HandleEndTag(Parser.TagName);
                }
                else if (Parser.TextContent)
                {
                    HandleText();
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// A start tag: tags without content, then tags with content.
        /// </summary>
        protected internal virtual void HandleStartTag(int tagName)
        {
            HandleTag(tagName);
            AddChildElement(tagName);
        }

        /// <summary>
        /// Adds the node of a tag without content: a line break (its start or end tag), a
        /// horizontal rule, an image or an input. Other tags are left to AddChildElement.
        /// </summary>
        internal void HandleTag(int tagName)
        {
            if (tagName == LineBreakHash)
            {
                LineBreakTag tag = Parser.StartTag ? new LineBreakTag(Parser, Context) : new LineBreakTag(tagName);
                Add(new LineBreakBlock(tag));
            }
            else if (!Parser.StartTag)
            {
                return;
            }
            else if (tagName == RuleHash)
            {
                Add(new HorizontalRuleElement(new HorizontalRule(Parser, Context)));
            }
            else if (tagName == ImageHash)
            {
                Add(new ImgTagWrapper(new ImgTag(Parser, Context), TagList));
            }
            else if (tagName == InputHash)
            {
                Add(new InputTagWrapper(new InputTag(Parser, Context), TagList));
            }
        }

        /// <summary>
        /// Adds the node of a tag with content. An inline tag is open (on TagList) while its
        /// content is read. Head, script, style and title are skipped with their content; other tags not
        /// built here are skipped, their content going on in this list.
        /// </summary>
        internal void AddChildElement(int tagName)
        {
            if (!Parser.StartTag || tagName == LineBreakHash || tagName == RuleHash || tagName == ImageHash || tagName == InputHash)
            {
                return;
            }
            NodeFactory factory;
            if (ContainerTags.TryGetValue(tagName, out factory))
            {
                int openTags = TagList != null ? TagList.Count : 0;
                Add(factory(this));
                // An inline tag left open by its content (no end tag) is closed with it.
                while (TagList != null && TagList.Count > openTags)
                {
                    TagList.RemoveNode(TagList.NodeAt(TagList.Count - 1));
                }
            }
            else if (SkippedTags.Contains(tagName))
            {
                Parser.SkipToTagClose();
                Parser.SkipTagContents(tagName);
                Parser.SkipToTagClose();
            }
            else
            {
                Parser.SkipToTagClose();
            }
        }

        /// <summary>
        /// An end tag closes the open tag it names.
        /// </summary>
        internal void HandleEndTag(int tagName)
        {
            if (TagList != null && TagList.ContainsHash(tagName))
            {
                TagList.RemoveByHash(tagName);
            }
            Parser.SkipToTagClose();
        }

        /// <summary>
        /// Text becomes text nodes: line by line in preformatted text, else as one run with
        /// white space collapsed.
        /// </summary>
        internal void HandleText()
        {
            if (Parser.IsPreText)
            {
                Parser.ReadParagraph(this);
            }
            else
            {
                Parser.ReadTextRun(this);
            }
        }

        /// <summary>
        /// Whether a tag ends this content without being part of it: a block-level start tag ends
        /// a paragraph, as does the end tag of an element not open here. The parser is moved back
        /// so that the enclosing content reads the tag again.
        /// </summary>
        internal bool IsEndingTag(int tagName, int position)
        {
            bool ends = Parser.StartTag ? BlockTags.Contains(tagName) : (TagList == null || !TagList.ContainsHash(tagName));
            if (ends)
            {
                Parser.SetPosition(position);
            }
            return ends;
        }
    }
}
