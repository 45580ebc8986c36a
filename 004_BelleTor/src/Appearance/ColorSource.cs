/*
 * Abstract source of a color resolved per layout context, with one shared constant black instance;
 * each subclass decides whether its color is fixed or computed.
 */
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace Appearance
{
    internal abstract class ColorSource
    {
        /// <summary>
        /// One instance is created when the type initializes and is handed to every caller of
        /// Black.
        /// </summary>
        private static ColorSource black = new ConstantColorSource(GrayColor.Black);
        internal abstract Color2 GetColor(BelleTor.LayoutEngine.LayoutContext context);




        /// <summary>
        /// Returns the value of Black. This is a read-only static property.
        /// </summary>
        internal static ColorSource Black
        {
            get
            {
                return black;
            }
        }
        /// <summary>
        /// The base returns null; ConstantColorSource overrides it and IfColorSource does not, so
        /// callers must use GetColor when this is null.
        /// </summary>
        internal virtual Color2 Color
        {
            get
            {
                return null;
            }
        }

        protected ColorSource()
        {
        }
    }
}
