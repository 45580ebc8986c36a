/*
 * Decodes run-length coded CCITT fax data into an RGB image of black and white pixels. Decode
 * reads white and black runs in turn. ReadWhiteRun and ReadBlackRun build a code bit by bit
 * through ReadBit and match it against their tables, then pass the length to AddRun or
 * AddMakeupRun. Those two mark white pixels in a flat bit array and advance a shared pixel index.
 * At row boundaries, end-of-line markers can be skipped and the reader can move to the next whole
 * byte. When the data runs out, the bit array is painted onto a new image, which Image then
 * returns.
 */
using System;
using System.Collections;
using Drawing;
using ImageLoading;
using Core.BelleTor.Merger;

namespace ImageCodecs
{
	/// <summary>
	/// The read position, the code being built and the decoded pixels are all fields, shared by
	/// every helper method, so the helpers depend on the order in which Decode calls them.
	/// </summary>
	internal class CcittFaxDecoder : ImageDecoderBase
	{
		/// <summary>
		/// columns is the row length used to find row boundaries, and a value of zero or less is
		/// replaced by the image width in Decode. encodedByteAlign makes each row start on a byte
		/// boundary. endOfLine expects a marker before the first row and after each row.
		/// </summary>
		internal CcittFaxDecoder(int columns, bool encodedByteAlign, bool endOfLine)
		{
			this.columns = columns;
			this.encodedByteAlign = encodedByteAlign;
			this.endOfLine = endOfLine;
		}

		/// <summary>
		/// Stays null until Decode has run.
		/// </summary>
		internal override PixelImage Image
		{
			get
			{
				return this.image;
			}
		}

		internal override void Decode(PdfImage a)
		{
			this.width = a.Width;
			this.height = a.Height;
			this.data = a.ImageData;
			// The product is widened to long so that the check itself cannot overflow. For
			// example, 100000 by 30000 gives 3,000,000,000, which is over int.MaxValue and throws,
			// because the bit array size must fit in an int.
			if (this.width <= 0 || this.height <= 0 || (long)this.width * this.height > int.MaxValue)
			{
				throw new ArgumentOutOfRangeException(nameof(a));
			}
			if (this.columns <= 0)
			{
				this.columns = this.width;
			}
			this.image = new PixelImage(this.height, this.width, FormatCode.Rgb24);
			// Holds one bit per pixel in row-major order, where true means white. Every bit starts
			// false, so black runs only need to move the index forward.
			this.whitePixels = new BitArray(this.width * this.height);
			if (this.endOfLine)
			{
				this.SkipEndOfLine();
			}
			// No run is begun within the last two bytes. A run that is already being read can
			// still read past them, because CurrentBit gives zero bits beyond the data.
			while (this.bytePosition < this.data.Length - 2)
			{
				// The start is kept so that a zero-length white run landing on a boundary is not
				// taken for the end of a row.
				int runStart = this.pixelIndex;
				this.ReadWhiteRun();
				// A white run that ends exactly on a row boundary means the next row also starts
				// with white, so no black run is read. Only at a boundary may a marker be skipped
				// and the reader moved to the next whole byte. A zero-length white run at the start
				// of a row is followed by that row's black run.
				if (this.pixelIndex % this.columns == 0 && this.pixelIndex != runStart)
				{
					if (this.endOfLine)
					{
						this.SkipEndOfLine();
					}
					// Drops the unread rest of a partial byte. For example, byte 10 at bit 3
					// becomes byte 11 at bit 0.
					if (this.bitPosition != 0 && this.encodedByteAlign)
					{
						this.bytePosition++;
						this.bitPosition = 0;
					}
					this.isWhite = true;
				}
				else
				{
					this.isWhite = false;
				}
				if (!this.isWhite)
				{
					this.ReadBlackRun();
					// A black run that ends a row gets the same marker and alignment handling, so
					// the next pass begins the following row with a white run.
					if (this.pixelIndex % this.columns == 0)
					{
						if (this.endOfLine)
						{
							this.SkipEndOfLine();
						}
						if (this.bitPosition != 0 && this.encodedByteAlign)
						{
							this.bytePosition++;
							this.bitPosition = 0;
						}
					}
				}
				// Every pass of the loop starts with white, because each row begins with a white
				// run that may have zero length.
				this.isWhite = true;
			}
			// A new PixelImage is all black, so only the white pixels are painted.
			this.pixelIndex = 0;
			// The flat index equals i * Width + j, which matches the row-major order in which runs
			// filled whitePixels.
			for (int i = 0; i < this.image.Height; i++)
			{
				for (int j = 0; j < this.image.Width; j++)
				{
					byte white = byte.MaxValue;
					if (this.whitePixels[this.pixelIndex])
					{
						this.image.SetPixel(new ColorBrush(white, white, white), j, i);
					}
					this.pixelIndex++;
				}
			}
		}

		/// <summary>
		/// Reads a 12-bit window and slides it forward one bit at a time until the window holds the
		/// marker. It gives up when it gets near the end of the data, and then the reader is left
		/// wherever the last window ended.
		/// </summary>
		private void SkipEndOfLine()
		{
			this.ResetCode();
			this.ReadBit();
			this.ReadBit();
			this.ReadBit();
			this.ReadBit();
			this.ReadBit();
			this.ReadBit();
			this.ReadBit();
			this.ReadBit();
			this.ReadBit();
			this.ReadBit();
			this.ReadBit();
			this.ReadBit();
			while (this.bytePosition < this.data.Length - 2)
			{
				// Bits are added with weights that start at 1, so 2048 means the first eleven bits
				// read were zero and the twelfth was one.
				if (this.code == 2048)
				{
					return;
				}
				// Reading 12 bits moved the reader forward 12 bits, and this steps back one byte
				// and three bits, which is 11 bits, for a net move of one bit. For example, from
				// byte 5 at bit 1, bit 1 minus 3 is -2, which wraps to bit 6 of byte 3.
				this.bytePosition--;
				this.bitPosition -= 3;
				if (this.bitPosition < 0)
				{
					this.bitPosition += 8;
					this.bytePosition--;
				}
				this.ResetCode();
				this.ReadBit();
				this.ReadBit();
				this.ReadBit();
				this.ReadBit();
				this.ReadBit();
				this.ReadBit();
				this.ReadBit();
				this.ReadBit();
				this.ReadBit();
				this.ReadBit();
				this.ReadBit();
				this.ReadBit();
			}
		}

		/// <summary>
		/// Tries codes of 4, 5, 6, 7, 8, 9, 11 and then 12 bits, reading one more bit after each
		/// failed table. For example, the bits 1, 0, 1, 1 give 1 + 4 + 8 = 13, which is a run of 4.
		/// If nothing matches after 12 bits, those bits are used up and no pixels are added.
		/// </summary>
		private void ReadWhiteRun()
		{
			this.ResetCode();
			this.ReadBit();
			this.ReadBit();
			this.ReadBit();
			this.ReadBit();
			switch (this.code)
			{
			case 1: this.AddRun(3); return;
			case 3: this.AddRun(5); return;
			case 7: this.AddRun(6); return;
			case 13: this.AddRun(4); return;
			case 14: this.AddRun(2); return;
			case 15: this.AddRun(7); return;
			}
			this.ReadBit();
			switch (this.code)
			{
			case 2: this.AddRun(11); return;
			case 5: this.AddRun(9); return;
			// Makeup codes do not end the run. AddMakeupRun reads another white code and adds it
			// to them.
			case 9: this.AddMakeupRun(128); return;
			case 25: this.AddRun(8); return;
			case 27: this.AddMakeupRun(64); return;
			case 28: this.AddRun(10); return;
			}
			this.ReadBit();
			switch (this.code)
			{
			case 4: this.AddRun(12); return;
			case 6: this.AddMakeupRun(1664); return;
			case 11: this.AddRun(14); return;
			case 21: this.AddRun(16); return;
			case 43: this.AddRun(15); return;
			case 48: this.AddRun(13); return;
			case 53: this.AddRun(17); return;
			case 56: this.AddRun(1); return;
			case 58: this.AddMakeupRun(192); return;
			}
			this.ReadBit();
			switch (this.code)
			{
			case 8: this.AddRun(20); return;
			case 10: this.AddRun(24); return;
			case 12: this.AddRun(28); return;
			case 16: this.AddRun(23); return;
			case 18: this.AddRun(27); return;
			case 24: this.AddRun(19); return;
			case 96: this.AddRun(22); return;
			case 100: this.AddRun(26); return;
			case 106: this.AddRun(25); return;
			case 114: this.AddRun(18); return;
			case 116: this.AddRun(21); return;
			case 118: this.AddMakeupRun(256); return;
			}
			this.ReadBit();
			switch (this.code)
			{
			case 20: this.AddRun(39); return;
			case 22: this.AddMakeupRun(576); return;
			case 26: this.AddRun(55); return;
			case 32: this.AddRun(45); return;
			case 36: this.AddRun(53); return;
			case 38: this.AddMakeupRun(448); return;
			case 40: this.AddRun(35); return;
			case 42: this.AddRun(51); return;
			case 44: this.AddRun(63); return;
			case 52: this.AddRun(43); return;
			case 64: this.AddRun(29); return;
			case 72: this.AddRun(33); return;
			case 74: this.AddRun(49); return;
			case 76: this.AddRun(61); return;
			case 80: this.AddRun(47); return;
			case 82: this.AddRun(59); return;
			case 84: this.AddRun(41); return;
			case 88: this.AddRun(31); return;
			case 90: this.AddRun(57); return;
			case 104: this.AddRun(37); return;
			case 108: this.AddMakeupRun(320); return;
			case 148: this.AddRun(40); return;
			case 154: this.AddRun(56); return;
			case 160: this.AddRun(46); return;
			case 164: this.AddRun(54); return;
			case 166: this.AddMakeupRun(512); return;
			case 168: this.AddRun(36); return;
			case 170: this.AddRun(52); return;
			case 172: this.AddRun(0); return;
			case 180: this.AddRun(44); return;
			case 192: this.AddRun(30); return;
			case 200: this.AddRun(34); return;
			case 202: this.AddRun(50); return;
			case 204: this.AddRun(62); return;
			case 208: this.AddRun(48); return;
			case 210: this.AddRun(60); return;
			case 212: this.AddRun(42); return;
			case 216: this.AddRun(32); return;
			case 218: this.AddRun(58); return;
			case 230: this.AddMakeupRun(640); return;
			case 232: this.AddRun(38); return;
			case 236: this.AddMakeupRun(384); return;
			}
			this.ReadBit();
			switch (this.code)
			{
			case 50: this.AddMakeupRun(1472); return;
			case 54: this.AddMakeupRun(1216); return;
			case 86: this.AddMakeupRun(960); return;
			case 102: this.AddMakeupRun(704); return;
			case 150: this.AddMakeupRun(832); return;
			case 178: this.AddMakeupRun(1600); return;
			case 182: this.AddMakeupRun(1344); return;
			case 214: this.AddMakeupRun(1088); return;
			case 306: this.AddMakeupRun(1536); return;
			case 310: this.AddMakeupRun(1280); return;
			case 342: this.AddMakeupRun(1024); return;
			case 358: this.AddMakeupRun(768); return;
			case 406: this.AddMakeupRun(896); return;
			case 434: this.AddMakeupRun(1728); return;
			case 438: this.AddMakeupRun(1408); return;
			case 470: this.AddMakeupRun(1152); return;
			}
			this.ReadBit();
			this.ReadBit();
			switch (this.code)
			{
			case 128: this.AddMakeupRun(1792); return;
			case 384: this.AddMakeupRun(1856); return;
			case 1408: this.AddMakeupRun(1920); return;
			}
			this.ReadBit();
			switch (this.code)
			{
			case 640: this.AddMakeupRun(2112); return;
			case 896: this.AddMakeupRun(2368); return;
			case 1152: this.AddMakeupRun(1984); return;
			case 1664: this.AddMakeupRun(2240); return;
			case 1920: this.AddMakeupRun(2496); return;
			case 2688: this.AddMakeupRun(2176); return;
			case 2944: this.AddMakeupRun(2432); return;
			case 3200: this.AddMakeupRun(2048); return;
			case 3712: this.AddMakeupRun(2304); return;
			case 3968: this.AddMakeupRun(2560); return;
			}
		}

		/// <summary>
		/// Works like ReadWhiteRun with black codes, starting at 2 bits and going up to 13. The
		/// longest makeup codes are checked again here, with the same values as in the white
		/// tables.
		/// </summary>
		private void ReadBlackRun()
		{
			this.ResetCode();
			this.ReadBit();
			this.ReadBit();
			switch (this.code)
			{
			case 1: this.AddRun(3); return;
			case 3: this.AddRun(2); return;
			}
			this.ReadBit();
			switch (this.code)
			{
			case 2: this.AddRun(1); return;
			case 6: this.AddRun(4); return;
			}
			this.ReadBit();
			switch (this.code)
			{
			case 4: this.AddRun(6); return;
			case 12: this.AddRun(5); return;
			}
			this.ReadBit();
			if (this.code == 24)
			{
				this.AddRun(7);
				return;
			}
			this.ReadBit();
			switch (this.code)
			{
			case 8: this.AddRun(9); return;
			case 40: this.AddRun(8); return;
			}
			this.ReadBit();
			switch (this.code)
			{
			case 16: this.AddRun(10); return;
			case 80: this.AddRun(11); return;
			case 112: this.AddRun(12); return;
			}
			this.ReadBit();
			switch (this.code)
			{
			case 32: this.AddRun(13); return;
			case 224: this.AddRun(14); return;
			}
			this.ReadBit();
			if (this.code == 48)
			{
				this.AddRun(15);
				return;
			}
			this.ReadBit();
			switch (this.code)
			{
			case 64: this.AddRun(18); return;
			case 96: this.AddRun(17); return;
			case 928: this.AddRun(16); return;
			case 944: this.AddRun(0); return;
			case 960: this.AddMakeupRun(64); return;
			}
			this.ReadBit();
			switch (this.code)
			{
			case 128: this.AddMakeupRun(1792); return;
			case 160: this.AddRun(23); return;
			case 176: this.AddRun(20); return;
			case 192: this.AddRun(25); return;
			case 384: this.AddMakeupRun(1856); return;
			case 432: this.AddRun(21); return;
			case 1408: this.AddMakeupRun(1920); return;
			case 1840: this.AddRun(19); return;
			case 1856: this.AddRun(24); return;
			case 1888: this.AddRun(22); return;
			}
			this.ReadBit();
			switch (this.code)
			{
			case 304: this.AddMakeupRun(128); return;
			case 320: this.AddRun(56); return;
			case 352: this.AddRun(30); return;
			case 416: this.AddRun(57); return;
			case 448: this.AddRun(54); return;
			case 576: this.AddRun(52); return;
			case 608: this.AddRun(48); return;
			case 640: this.AddMakeupRun(2112); return;
			case 672: this.AddRun(44); return;
			case 688: this.AddRun(36); return;
			case 704: this.AddMakeupRun(384); return;
			case 816: this.AddRun(28); return;
			case 832: this.AddRun(60); return;
			case 864: this.AddRun(40); return;
			case 896: this.AddMakeupRun(2368); return;
			case 1152: this.AddMakeupRun(1984); return;
			case 1184: this.AddRun(50); return;
			case 1200: this.AddRun(34); return;
			case 1328: this.AddRun(26); return;
			case 1376: this.AddRun(32); return;
			case 1440: this.AddRun(61); return;
			case 1456: this.AddRun(42); return;
			case 1632: this.AddRun(62); return;
			case 1664: this.AddMakeupRun(2240); return;
			case 1696: this.AddRun(46); return;
			case 1712: this.AddRun(38); return;
			case 1920: this.AddMakeupRun(2496); return;
			case 2352: this.AddMakeupRun(192); return;
			case 2400: this.AddRun(31); return;
			case 2464: this.AddRun(58); return;
			case 2656: this.AddRun(49); return;
			case 2688: this.AddMakeupRun(2176); return;
			case 2720: this.AddRun(45); return;
			case 2736: this.AddRun(37); return;
			case 2752: this.AddMakeupRun(448); return;
			case 2864: this.AddRun(29); return;
			case 2912: this.AddRun(41); return;
			case 2944: this.AddMakeupRun(2432); return;
			case 3200: this.AddMakeupRun(2048); return;
			case 3232: this.AddRun(51); return;
			case 3248: this.AddRun(35); return;
			case 3264: this.AddMakeupRun(320); return;
			case 3376: this.AddRun(27); return;
			case 3392: this.AddRun(59); return;
			case 3424: this.AddRun(33); return;
			case 3488: this.AddMakeupRun(256); return;
			case 3504: this.AddRun(43); return;
			case 3648: this.AddRun(55); return;
			case 3680: this.AddRun(63); return;
			case 3712: this.AddMakeupRun(2304); return;
			case 3744: this.AddRun(47); return;
			case 3760: this.AddRun(39); return;
			case 3776: this.AddRun(53); return;
			case 3968: this.AddMakeupRun(2560); return;
			}
			this.ReadBit();
			switch (this.code)
			{
			case 1216: this.AddMakeupRun(1664); return;
			case 1344: this.AddMakeupRun(1408); return;
			case 1472: this.AddMakeupRun(1024); return;
			case 1600: this.AddMakeupRun(768); return;
			case 1728: this.AddMakeupRun(512); return;
			case 2368: this.AddMakeupRun(1280); return;
			case 2496: this.AddMakeupRun(896); return;
			case 2624: this.AddMakeupRun(640); return;
			case 2880: this.AddMakeupRun(1536); return;
			case 3520: this.AddMakeupRun(1152); return;
			case 5312: this.AddMakeupRun(1728); return;
			case 5440: this.AddMakeupRun(1472); return;
			case 5568: this.AddMakeupRun(1088); return;
			case 5696: this.AddMakeupRun(832); return;
			case 5824: this.AddMakeupRun(576); return;
			case 6464: this.AddMakeupRun(1344); return;
			case 6592: this.AddMakeupRun(960); return;
			case 6720: this.AddMakeupRun(704); return;
			case 6976: this.AddMakeupRun(1600); return;
			case 7616: this.AddMakeupRun(1216); return;
			}
		}

		/// <summary>
		/// Adds to the pending length and reads the next code of the same color. This repeats until
		/// a terminating code calls AddRun. For example, 64 followed by 5 gives a run of 69.
		/// </summary>
		private void AddMakeupRun(int a)
		{
			this.makeupRun += a;
			// The code must be cleared here, because the next read starts a new code.
			this.ResetCode();
			if (this.isWhite)
			{
				this.ReadWhiteRun();
				return;
			}
			this.ReadBlackRun();
		}

		/// <summary>
		/// Adds any pending makeup length and clears it, so a makeup total is used once only.
		/// </summary>
		private void AddRun(int a)
		{
			a += this.makeupRun;
			this.makeupRun = 0;
			if (this.isWhite)
			{
				// A white run that would go past the bit array is dropped whole, and pixelIndex
				// stays where it was.
				if (this.pixelIndex + a > this.whitePixels.Length)
				{
					return;
				}
				for (int i = 0; i < a; i++)
				{
					this.whitePixels[this.pixelIndex] = true;
					this.pixelIndex++;
				}
				return;
			}
			else
			{
				// Black pixels are already false, so only the position moves, and nothing checks
				// it against the end of the bit array here.
				this.pixelIndex += a;
			}
		}

		/// <summary>
		/// Builds the code with the first bit read as the lowest: each set bit adds bitWeight,
		/// which then doubles. When 8 bits of a byte are used, reading moves on to the next byte.
		/// </summary>
		private void ReadBit()
		{
			if (this.CurrentBit())
			{
				this.code += this.bitWeight;
			}
			this.bitPosition++;
			if (this.bitPosition == 8)
			{
				this.bitPosition = 0;
				this.bytePosition++;
			}
			this.bitWeight *= 2;
		}

		/// <summary>
		/// Must run before each new code, or bits from the previous attempt would stay in the
		/// total.
		/// </summary>
		private void ResetCode()
		{
			this.code = 0;
			this.bitWeight = 1;
		}

		/// <summary>
		/// Reads the bits of a byte from the highest to the lowest. Casting to uint turns a
		/// negative position into a large one, so both ends of the range give false.
		/// </summary>
		private bool CurrentBit()
		{
			if ((uint)this.bytePosition >= (uint)this.data.Length)
			{
				return false;
			}
			switch (this.bitPosition)
			{
			case 0:
				return (this.data[this.bytePosition] & 128) == 128;
			case 1:
				return (this.data[this.bytePosition] & 64) == 64;
			case 2:
				return (this.data[this.bytePosition] & 32) == 32;
			case 3:
				return (this.data[this.bytePosition] & 16) == 16;
			case 4:
				return (this.data[this.bytePosition] & 8) == 8;
			case 5:
				return (this.data[this.bytePosition] & 4) == 4;
			case 6:
				return (this.data[this.bytePosition] & 2) == 2;
			default:
				return (this.data[this.bytePosition] & 1) == 1;
			}
		}

		internal override ImageDataKind Type
		{
			get
			{
				return ImageDataKind.CcittFax;
			}
		}

		private PixelImage image;

		private byte[] data;

		private int bytePosition;

		private int bitPosition;

		/// <summary>
		/// The value built from the bits read since the last ResetCode, which is compared against
		/// the code tables.
		/// </summary>
		private int code;

		/// <summary>
		/// The weight the next bit adds to code. It doubles with each bit read.
		/// </summary>
		private int bitWeight = 1;

		private int columns = 1728;

		/// <summary>
		/// The makeup lengths added so far and not yet given to AddRun.
		/// </summary>
		private int makeupRun;

		private BitArray whitePixels;

		/// <summary>
		/// The flat position of the next pixel in whitePixels. The painting loop in Decode reuses
		/// it as a counter.
		/// </summary>
		private int pixelIndex;

		/// <summary>
		/// Chooses which table AddMakeupRun reads next and whether AddRun marks pixels white.
		/// </summary>
		private bool isWhite = true;

		private int width;

		private int height;

		private bool encodedByteAlign;

		private bool endOfLine;
	}
}
