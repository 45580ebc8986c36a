/*
 * Groups text-related state in mutable fields with no initializers, so references start null and
 * numbers at zero or null until outside code sets them.
 */
using System.Collections.Generic;
using System.Collections;

namespace ImageCodecs
{
    class TextState
    {

        internal float? textRise;
        internal string fontName;
        internal float characterSpacing;
        internal ArrayList operands;

        internal float[,] textMatrix;
        internal Stack fontStack;
        internal Stack graphicsStack;
        internal Stack clipStack;
        internal float horizontalScaling;
    }
}
