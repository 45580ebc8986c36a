using BelleTor.PageElements;

namespace Core.BelleTor.IO
{
    internal partial class ContentCanvas
    {
        /// <summary>The anchor the elements drawn next are placed by (SetRelativeToState).</summary>
        internal RelativeAnchor CurrentRelativeTo => relativeTo;

        /// <summary>The margin rule the elements drawn next are placed by (SetRelativeToState).</summary>
        internal bool CurrentIgnoreMargins => ignoreMargins;
    }
}
