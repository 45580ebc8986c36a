using Styling = App.Html.Styling;

namespace HtmlElements
{


/// <summary>
/// Slice of a shared char buffer; only start and length mark the text, and the buffer is never
/// copied.
/// </summary>
internal class TextFragment:HtmlLayoutNode
{
    /// <summary>
    /// content char array
    /// </summary>
    private char[] chars;
    /// <summary>
    /// content begin offset
    /// </summary>
    private int start;
    /// <summary>
    /// content length
    /// </summary>
    private int length;
    /// <summary>
    /// is form text content
    /// </summary>
    private bool isFormTextContent;
    /// <summary>
    /// has dejavu fond entity
    /// </summary>
    private bool hasDejaVuFontEntity;
    /// <summary>
    /// init
    /// </summary>
    /// <param name="chars">content char array</param>
    /// <param name="start">content begin offset</param>
    /// <param name="length">content length</param>
    /// <param name="factory">element factory</param>
    internal TextFragment(char[] chars, int start, int length, ElementList2 factory):base(factory)
    {
        this.chars = chars;
        this.start = start;
        this.length = length;
    }

    /// <summary>
    /// whether space before content
    /// </summary>
    internal bool SpaceBefore
    {
        get
        {
            // A space just before the slice in the shared buffer counts, even if it belongs to
            // earlier text.
            return start - 1 >= 0 && chars[start - 1] == ' ';
        }
    }

    /// <summary>
    /// get or set is form text content
    /// </summary>
    internal bool IsFormTextContent
    {
        set
        {
            isFormTextContent = value;
        }
    }
    
    /// <summary>
    /// get or set is has dejavu fond entity
    /// </summary>
    internal bool HasDejaVuFontEntity
    {
        set
        {
            hasDejaVuFontEntity = value;
        }
    }

    /// <summary>
    /// make line element from text content
    /// </summary>
    /// <param name="styles">layout styles</param>
    /// <param name="parent">parent element</param>
    /// <returns>line element</returns>
    internal override Layout.LayoutElement BuildLayoutElement( Styling.StyleContext styles, Layout.LayoutElement parent)
    {
        int offset = start;
        int count = length;
        // If the parent already ends with a space, a leading space is dropped so two spaces don't
        // show.
        if (parent.EndWithSpace)
        {
            // Assumes length is at least 1, since chars[start] is read without a check.
            if (chars[start] == ' ')
            {
                offset++;
                count--;
            }
        }
        else if (SpaceBefore)
        {
            offset--;
            count++;
        }
        Layout.HtmlTextElement textElement = new Layout.HtmlTextElement(chars, offset, count, styles);
        textElement.HasDejaVuFontEntity = hasDejaVuFontEntity;
        textElement.IsFormText = isFormTextContent;
        textElement.ParentLayoutElement = parent;
        // Text shares its parent's style object rather than building its own.
        textElement.Styles = parent.Styles;
        return textElement;
    }
}
}
