/*
 * Decodes a PDF image's compressed samples into a 32-bit ARGB PixelImage, using the soft mask as
 * per-pixel alpha. Decode copies the data, mask and size from the PdfImage and accepts only three
 * colour space names. It decodes into a buffer sized by SampleBufferLength, checks that the buffer
 * covers Width*Height pixels, then fills the image row by row. Image stays null until Decode has
 * finished.
 */
using System;
using System.IO;
using Drawing;
using ImageLoading;
using JpegDecoding;
using Core.BelleTor.Merger;

namespace ImageCodecs
{
	/// <summary>
	/// Image from pdf
	/// </summary>
	internal class ImageElement: ImageDecoderBase
	{
		PixelImage ImgTemp;
		byte[] data;
		byte[] matte;
		int Height, Width;

		internal override void Decode(PdfImage img)
		{
			this.data = img.ImageData;
			this.matte = img.Softmask;
			this.Width = img.Width;
			this.Height = img.Height;

			// Any other colour space is rejected before decoding; the accepted name is kept in
			// ColorSpace, which later picks the bytes-per-pixel stride.
			if(img.Color == clrspace1 || img.Color == clrspace2 || img.Color == clrspace3)
			{
				this.ColorSpace = img.Color;
			}
			else
			{
				throw new Graphics.BelleTor.Imaging.FaxDecodeException("Color Space Not Supported");
			}

			LzwDecoder imageDecoder = new LzwDecoder (new MemoryStream (this.data));
			// The header must be decoded first, because the width, height and component getters
			// below rely on it.
			imageDecoder.decodeHeader();
			byte[] imageSamples = null;
			 
			if(img.Color == clrspace3)
			{
				// Four bytes per sample; for example, a 10x2 image needs a buffer of 80 bytes.
				imageSamples = new byte[ SampleBufferLength( imageDecoder.getImageWidth(),
					imageDecoder.getImageHeight(), 4 ) ];
				imageDecoder.decodeImageCmyk( imageSamples, imageDecoder.getImageWidth() * 4, imageDecoder.getColorTransform() );
			}
			else if(img.Color == clrspace1)
			{
				imageSamples = new byte[ SampleBufferLength( imageDecoder.getImageWidth(),
					imageDecoder.getImageHeight(), 3 ) ];
				imageDecoder.decodeImageRgb( imageSamples, imageDecoder.getImageWidth() * 3, imageDecoder.getColorTransform() );
			}
			else if(img.Color == clrspace2)
			{
				// The grayscale buffer is sized from component 0's minimum required dimensions
				// rather than from the image size, at one byte per sample.
				imageSamples = new byte[ SampleBufferLength( imageDecoder.getComponentInfo( 0 ).MinReqWidth,
					imageDecoder.getComponentInfo( 0 ).MinReqHeight, 1 ) ];
				imageDecoder.decodeImageGrayscale( imageSamples, imageDecoder.getImageWidth(), imageDecoder.getColorTransform() );
			}

			int bytesPerPixel = this.ColorSpace == clrspace1 ? 3 : (this.ColorSpace == clrspace3 ? 4 : 1);
			// Guards the pixel loop. An RGB image of 100x50 needs 15000 bytes; a shorter buffer
			// would be read past its end, so this throws instead. The long product avoids int
			// overflow.
			if(imageSamples == null || this.Width < 0 || this.Height < 0
				|| (long)this.Width * this.Height * bytesPerPixel > imageSamples.Length)
			{
				throw new Graphics.BelleTor.Imaging.FaxDecodeException("Image dimensions do not match the image data");
			}

			ImgTemp = new PixelImage(this.Height, this.Width, FormatCode.Format32bppArgb );

			int k = 0;
			int m=0;
			//convert imagebytearray in bmp
			for (int i = 0; i < this.Height; ++i)
			{
				for (int j = 0; j < this.Width; ++j)
				{
					// Alpha defaults to opaque. With a mask, each pixel takes the next mask byte,
					// and pixels left after the mask runs out stay opaque; maskval/255f maps
					// 0..255 onto 0..1.
					int maskval=255;
					if(matte!=null)
					{
						if(k<matte.Length)
						{
							maskval=matte[k];
							k++;
						}
					}
					if(this.ColorSpace == clrspace1)
					{
						this.ImgTemp.SetPixel(new LuminanceBrush(imageSamples[m], imageSamples[m+1], imageSamples[m+2], maskval/255f ), j, i );
						m=m+3;
					}
					else if(this.ColorSpace == clrspace3)
					{
						// Only the first three of the four bytes are passed; the stride of 4 skips
						// the fourth.
						this.ImgTemp.SetPixel(new LuminanceBrush(imageSamples[m], imageSamples[m + 1], imageSamples[m + 2], maskval / 255f ), j, i );
						m=m+4;
					}
					else
					{
						// The single gray byte fills all three channels.
						this.ImgTemp.SetPixel(new LuminanceBrush(imageSamples[m], imageSamples[m], imageSamples[m], maskval / 255f ), j, i );
						m=m+1;
					}
				}
			}

		}

		private static int SampleBufferLength(int width, int height, int components)
		{
			// The product is taken in long so that values past int.MaxValue are caught before the
			// cast.
			long length = (long)width * height * components;
			if(width < 0 || height < 0 || length > int.MaxValue)
			{
				throw new Graphics.BelleTor.Imaging.FaxDecodeException("Image dimensions do not match the image data");
			}
			return (int)length;
		}

		internal override PixelImage Image
		{
			get
			{
				return this.ImgTemp;
			}
		}

		internal override ImageDataKind Type
		{
			get
			{
				return ImageDataKind.PimgFromAdobePDF;
			}
		}

		private string clrspace1 = "DeviceRGB";
		private string clrspace2 = "DeviceGray";
		private string clrspace3 = "DeviceCMYK";
		private string ColorSpace = "DeviceRGB";
	}
}
