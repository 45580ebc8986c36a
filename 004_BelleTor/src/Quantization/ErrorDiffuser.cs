/*
 * Spreads quantization error to not-yet-visited neighbours with weights in sixteenths, and finds
 * nearest palette entries, for RGBA and grey grids indexed [row][column]. The caller quantizes
 * pixel (i, j), then passes the chosen colour so the original-minus-quantized difference is added
 * to nearby pixels, clamped to 0..255. The boolean sets the direction: true pushes 7/16 to the
 * right, false mirrors the pattern leftward. Alpha is never diffused.
 */
namespace Quantization
{
    using Drawing;
    using ImageModels;
    using ImageLoading;
    using Graphics;
    using System.Runtime.CompilerServices;

    internal abstract class ErrorDiffuser
    {
        internal ErrorDiffuser()
        {
        }

        /// <summary>
        /// i is the column and j the row; the grid is updated in place.
        /// </summary>
        internal static void DiffuseError(RgbaPixel[][] pixels, RgbaPixel quantized, int i, int j, bool useSerpentine, int width, int height)
        {
            // Errors are signed, and >> 4 rounds toward negative infinity. So -1 times 7 gives -7
            // >> 4 = -1, while +1 times 7 gives 0.
            int error1 = pixels[j][i].RedChannel - quantized.RedChannel;
            int error2 = pixels[j][i].GreenChannel - quantized.GreenChannel;
            int error3 = pixels[j][i].BlueChannel - quantized.BlueChannel;
            // This branch gives 7/16 to the right, 3/16 below-left, 5/16 below and 1/16
            // below-right. An error of 10 adds 70 >> 4 = 4, 30 >> 4 = 1, 50 >> 4 = 3 and 10 >> 4 =
            // 0.
            if (useSerpentine)
            {
                if (i + 1 < width)
                {
                    pixels[j][i + 1].RedChannel = AddClamped(pixels[j][i + 1].RedChannel, (error1 * 7) >> 4);
                    pixels[j][i + 1].GreenChannel = AddClamped(pixels[j][i + 1].GreenChannel, (error2 * 7) >> 4);
                    pixels[j][i + 1].BlueChannel = AddClamped(pixels[j][i + 1].BlueChannel, (error3 * 7) >> 4);
                }
                // On the last row only the same-row neighbour takes error.
                if (j + 1 >= height)
                {
                    return;
                }
                if (i - 1 >= 0)
                {
                    pixels[j + 1][i - 1].RedChannel = AddClamped(pixels[j + 1][i - 1].RedChannel, (error1 * 3) >> 4);
                    pixels[j + 1][i - 1].GreenChannel = AddClamped(pixels[j + 1][i - 1].GreenChannel, (error2 * 3) >> 4);
                    pixels[j + 1][i - 1].BlueChannel = AddClamped(pixels[j + 1][i - 1].BlueChannel, (error3 * 3) >> 4);
                }
                pixels[j + 1][i].RedChannel = AddClamped(pixels[j + 1][i].RedChannel, (error1 * 5) >> 4);
                pixels[j + 1][i].GreenChannel = AddClamped(pixels[j + 1][i].GreenChannel, (error2 * 5) >> 4);
                pixels[j + 1][i].BlueChannel = AddClamped(pixels[j + 1][i].BlueChannel, (error3 * 5) >> 4);
                if (i + 1 >= width)
                {
                    return;
                }
                pixels[j + 1][i + 1].RedChannel = AddClamped(pixels[j + 1][i + 1].RedChannel, error1 >> 4);
                pixels[j + 1][i + 1].GreenChannel = AddClamped(pixels[j + 1][i + 1].GreenChannel, error2 >> 4);
                pixels[j + 1][i + 1].BlueChannel = AddClamped(pixels[j + 1][i + 1].BlueChannel, error3 >> 4);
                return;
            }
            else
            {
                // The mirrored pattern gives 7/16 to the left, 1/16 below-left, 5/16 below and
                // 3/16 below-right.
                if (i - 1 >= 0)
                {
                    pixels[j][i - 1].RedChannel = AddClamped(pixels[j][i - 1].RedChannel, (error1 * 7) >> 4);
                    pixels[j][i - 1].GreenChannel = AddClamped(pixels[j][i - 1].GreenChannel, (error2 * 7) >> 4);
                    pixels[j][i - 1].BlueChannel = AddClamped(pixels[j][i - 1].BlueChannel, (error3 * 7) >> 4);
                }
                if (j + 1 >= height)
                {
                    return;
                }
                if (i - 1 >= 0)
                {
                    pixels[j + 1][i - 1].RedChannel = AddClamped(pixels[j + 1][i - 1].RedChannel, error1 >> 4);
                    pixels[j + 1][i - 1].GreenChannel = AddClamped(pixels[j + 1][i - 1].GreenChannel, error2 >> 4);
                    pixels[j + 1][i - 1].BlueChannel = AddClamped(pixels[j + 1][i - 1].BlueChannel, error3 >> 4);
                }
                pixels[j + 1][i].RedChannel = AddClamped(pixels[j + 1][i].RedChannel, (error1 * 5) >> 4);
                pixels[j + 1][i].GreenChannel = AddClamped(pixels[j + 1][i].GreenChannel, (error2 * 5) >> 4);
                pixels[j + 1][i].BlueChannel = AddClamped(pixels[j + 1][i].BlueChannel, (error3 * 5) >> 4);
                if (i + 1 >= width)
                {
                    return;
                }
                pixels[j + 1][i + 1].RedChannel = AddClamped(pixels[j + 1][i + 1].RedChannel, (error1 * 3) >> 4);
                pixels[j + 1][i + 1].GreenChannel = AddClamped(pixels[j + 1][i + 1].GreenChannel, (error2 * 3) >> 4);
                pixels[j + 1][i + 1].BlueChannel = AddClamped(pixels[j + 1][i + 1].BlueChannel, (error3 * 3) >> 4);
            }
        }

        /// <summary>
        /// Uses the same weights and direction rule as the RGBA overload, on the single grey
        /// channel.
        /// </summary>
        internal static void DiffuseError(GrayPixel[][] pixels, GrayPixel quantized, int i, int j, bool useSerpentine, int width, int height)
        {
            int error = pixels[j][i].Gray - quantized.Gray;
            if (useSerpentine)
            {
                if (i + 1 < width)
                {
                    pixels[j][i + 1].Gray = AddClamped(pixels[j][i + 1].Gray, (error * 7) >> 4);
                }
                if (j + 1 >= height)
                {
                    return;
                }
                if (i - 1 >= 0)
                {
                    pixels[j + 1][i - 1].Gray = AddClamped(pixels[j + 1][i - 1].Gray, (error * 3) >> 4);
                }
                pixels[j + 1][i].Gray = AddClamped(pixels[j + 1][i].Gray, (error * 5) >> 4);
                if (i + 1 >= width)
                {
                    return;
                }
                pixels[j + 1][i + 1].Gray = AddClamped(pixels[j + 1][i + 1].Gray, error >> 4);
                return;
            }
            else
            {
                if (i - 1 >= 0)
                {
                    pixels[j][i - 1].Gray = AddClamped(pixels[j][i - 1].Gray, (error * 7) >> 4);
                }
                if (j + 1 >= height)
                {
                    return;
                }
                if (i - 1 >= 0)
                {
                    pixels[j + 1][i - 1].Gray = AddClamped(pixels[j + 1][i - 1].Gray, error >> 4);
                }
                pixels[j + 1][i].Gray = AddClamped(pixels[j + 1][i].Gray, (error * 5) >> 4);
                if (i + 1 >= width)
                {
                    return;
                }
                pixels[j + 1][i + 1].Gray = AddClamped(pixels[j + 1][i + 1].Gray, (error * 3) >> 4);
            }
        }

        /// <summary>
        /// Clamps to 0..255 so diffusion never wraps a byte; 250 plus 10 gives 255.
        /// </summary>
        private static byte AddClamped(byte a, int b)
        {
            int sum = a + b;
            byte result;
            if (sum > 255)
            {
                result = byte.MaxValue;
            }
            else if (sum < 0)
            {
                result = 0;
            }
            else
            {
                result = (byte)sum;
            }
            return result;
        }

        /// <summary>
        /// Returns the palette index with the smallest squared RGB distance. Without useTrnsRgb,
        /// entries at least as opaque as the colour are preferred; a less opaque nearest entry is
        /// only a fallback, with index 0 as the last resort. With useTrnsRgb, alpha is ignored.
        /// </summary>
        internal static byte FindNearestIndex(RgbaPixel color, RgbaPixel[] palette, bool useTrnsRgb)
        {
            int bestIndex = -1;
            int fallbackIndex = -1;
            int bestDistance;
            int fallbackDistance;
            int distance;
            if (!useTrnsRgb)
            {
                // 195076 is 3 × 255² + 1, above any possible squared distance, so the first entry
                // always beats it.
                bestDistance = 195076;
                fallbackDistance = bestDistance;
                for (int n = 0; n < palette.Length; n++)
                {
                    int deltaRed = color.RedChannel - palette[n].RedChannel;
                    int deltaGreen = color.GreenChannel - palette[n].GreenChannel;
                    int deltaBlue = color.BlueChannel - palette[n].BlueChannel;
                    distance = deltaRed * deltaRed + deltaGreen * deltaGreen + deltaBlue * deltaBlue;
                    // A less opaque entry is compared with fallbackDistance only after beating the
                    // current preferred best, so it is kept only if closer than both.
                    if (distance < bestDistance)
                    {
                        if (color.Alpha <= palette[n].Alpha)
                        {
                            bestDistance = distance;
                            bestIndex = n;
                        }
                        else if (distance < fallbackDistance)
                        {
                            fallbackDistance = distance;
                            fallbackIndex = n;
                        }
                    }
                }
                if (bestIndex == -1)
                {
                    if (fallbackIndex != -1)
                    {
                        bestIndex = fallbackIndex;
                    }
                    else
                    {
                        bestIndex = 0;
                    }
                }
            }
            else
            {
                bestDistance = 195076;
                fallbackDistance = bestDistance;
                for (int n = 0; n < palette.Length; n++)
                {
                    int deltaRed = color.RedChannel - palette[n].RedChannel;
                    int deltaGreen = color.GreenChannel - palette[n].GreenChannel;
                    int deltaBlue = color.BlueChannel - palette[n].BlueChannel;
                    distance = deltaRed * deltaRed + deltaGreen * deltaGreen + deltaBlue * deltaBlue;
                    // The strict comparison keeps the earliest index on ties.
                    if (distance < bestDistance)
                    {
                        bestDistance = distance;
                        bestIndex = n;
                    }
                }
            }
            return (byte)bestIndex;
        }

        internal static byte FindNearestIndex(GrayPixel color, GrayPixel[] palette)
        {
            int bestIndex = 0;
            int distance;
            // 65026 is 255² + 1, above any grey squared distance; an empty palette returns 0.
            int bestDistance = 65026;
            for (int i = 0; i < palette.Length; i++)
            {
                int delta = color.Gray - palette[i].Gray;
                distance = delta * delta;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    bestIndex = i;
                }
            }
            return (byte)bestIndex;
        }
    }
}
