/*
 * Holds an immutable x and y LengthValue2 pair, set once by the constructor and read back through
 * getters.
 */
namespace App.Html.Styling
{
    internal struct StylePair
    {
        private LengthValue2 xValue;
        private LengthValue2 yValue;
        /// <summary>
        /// A default StylePair skips this constructor, leaving both fields at LengthValue2's
        /// default.
        /// </summary>
        internal StylePair(LengthValue2 x, LengthValue2 y)
        {
            this.xValue = x;
            this.yValue = y;
        }
        internal LengthValue2 Xvalue
        {
            get
            {
                return this.xValue;
            }
        }
        internal LengthValue2 Yvalue
        {
            get
            {
                return this.yValue;
            }
        }
    }
}
