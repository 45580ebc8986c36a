/*
 * Decodes run-length encoded image data into an RGB PixelImage. Decode first expands the byte
 * stream into a buffer of width × height × 3 bytes. It then fills pixels row by row from that
 * buffer, three bytes per pixel.
 */
using Core.BelleTor.Merger;
using Drawing;
using ImageLoading;

namespace ImageCodecs;

internal class RunLengthImage : ImageDecoderBase
{
        private PixelImage decodedImage;

        private byte[] imageData;

        private int imageWidth;

        private int imageHeight;

        internal override void Decode(PdfImage image)
        {
                imageWidth = image.Width;
                imageHeight = image.Height;
                imageData = image.ImageData;
                // PixelImage takes the height before the width.
                decodedImage = new PixelImage(imageHeight, imageWidth, FormatCode.Rgb);
                byte[] array = new byte[imageWidth * imageHeight * 3];
                int num = 0;
                for (int j = 0; j < imageData.Length; j++)
                {
                        int num2;
                        // A length byte n below 128 copies the next n + 1 bytes literally; for
                        // example 2 followed by A B C copies three bytes. Copying stops at the end
                        // of the input, and bytes past the buffer are consumed but dropped.
                        if (imageData[j] < 128 && imageData[j] >= 0)
                        {
                                num2 = imageData[j];
                                for (int k = 0; k < num2 + 1 && j + 1 < imageData.Length; k++)
                                {
                                        j++;
                                        if (num < array.Length)
                                        {
                                                array[num] = imageData[j];
                                                num++;
                                        }
                                }
                                continue;
                        }
                        if (imageData[j] > 128 && imageData[j] <= byte.MaxValue)
                        {
                                // A length byte n above 128 repeats the following byte 257 − n
                                // times; for example 254 then X writes X three times. If no byte
                                // follows, decoding ends.
                                num2 = 257 - imageData[j];
                                j++;
                                if (j >= imageData.Length)
                                {
                                        break;
                                }
                                for (int num3 = 0; num3 < num2 && num < array.Length; num3++)
                                {
                                        array[num] = imageData[j];
                                        num++;
                                }
                                continue;
                        }
                        // The byte 128 ends decoding.
                        break;
                }
                int num4 = 0;
                for (int l = 0; l < decodedImage.Height; l++)
                {
                        for (int m = 0; m < decodedImage.Width; m++)
                        {
                                // Short data leaves the remaining pixels without a SetPixel call
                                // instead of failing, while the index still moves three bytes per
                                // pixel.
                                if (num4 + 2 < array.Length)
                                {
                                        decodedImage.SetPixel(new ColorBrush(array[num4], array[num4 + 1], array[num4 + 2]), m, l);
                                }
                                num4 += 3;
                        }
                }
        }

        internal override PixelImage Image => decodedImage;

        internal override ImageDataKind Type => ImageDataKind.RunLength;
}
