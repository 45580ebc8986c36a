/*
 * Holds the four border lines of a table cell; they are set only through the constructor and read
 * through getter-only properties, and default(CellBorders) leaves all four at the BorderLine
 * default.
 */
namespace App.Tables
{
    /// <summary>
    /// use to point information arong right, left, top bottom lines
    /// </summary>
    internal struct CellBorders
    {
        private BorderLine leftLine;
        private BorderLine rightLine;
        private BorderLine topLine;
        private BorderLine bottomLine;

        /// <summary>
        /// Arguments are stored unchecked, and all four share one type, so a call that swaps left,
        /// right, top or bottom still compiles.
        /// </summary>
        internal CellBorders(BorderLine leftLine, BorderLine rightLine, BorderLine topLine, BorderLine bottomLine)
        {
            this.leftLine = leftLine;
            this.rightLine = rightLine;
            this.topLine = topLine;
            this.bottomLine = bottomLine;
        }

        internal BorderLine LeftLine
        {
            get
            {
                return this.leftLine;
            }
        }

        internal BorderLine RightLine
        {
            get
            {
                return this.rightLine;
            }
        }

        internal BorderLine TopLine
        {
            get
            {
                return this.topLine;
            }
        }

        internal BorderLine BottomLine
        {
            get
            {
                return this.bottomLine;
            }
        }
    }
}
