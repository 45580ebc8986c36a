/*
 * A color source that yields the color it was built with, whatever layout context is passed in.
 */
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace Appearance
{
    internal class ConstantColorSource:ColorSource
    {
        /// <summary>
        /// The color to be used.
        /// </summary>
        private Color2 fixedColor;



        

        internal ConstantColorSource (Color2 color)
            
        {
            fixedColor = color;

        }

        /// <summary>
        /// The context is ignored, so this returns the same value as the Color property.
        /// </summary>
        internal override Color2 GetColor(LayoutContext context)
        {
            return fixedColor;
        }

        internal override Color2 Color
        {
            get
            {
                return fixedColor;
            }
        }
    }
}
