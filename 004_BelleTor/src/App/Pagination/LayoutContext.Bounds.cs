using Units;

namespace App.Pagination
{
    /// <summary>
    /// The vertical extent of the elements laid out in this context: each element reports its
    /// top and bottom while it is formatted, and the highest top and lowest bottom are kept.
    /// </summary>
    partial class LayoutContext
    {
        private bool hasBounds;
        private Length2 boundsTop;
        private Length2 boundsBottom;

        internal void ReportVerticalBounds(Length2 top, Length2 bottom)
        {
            if (!hasBounds || top < boundsTop)
            {
                boundsTop = top;
            }
            if (!hasBounds || bottom > boundsBottom)
            {
                boundsBottom = bottom;
            }
            hasBounds = true;
        }

        /// <summary>
        /// An element that may be divided between two of its lines: it reaches from top down to
        /// lastBottom, and can be cut anywhere from firstBottom to lastBottom.
        /// </summary>
        internal void AddBreakRange(Length2 top, Length2 firstBottom, Length2 lastBottom)
        {
            ReportVerticalBounds(top, lastBottom);
        }
    }
}
