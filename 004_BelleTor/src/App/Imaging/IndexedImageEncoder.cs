/*
 * Encodes an image as a 4-bit palette PNG. The constructor copies the RGBA pixels, uses a custom
 * palette or quantizes one of at most 16 colors, and maps each pixel to a palette index with
 * optional serpentine error diffusion. That step fills indexedPixels, the RGB palette bytes and
 * the per-entry alpha table Trns. GetScanlineCount must run before GetScanline, because it sets
 * passPixels to either the full index grid or the sub-grid of one Adam7 interlace pass.
 * GetScanline packs a row of passPixels two indices per byte, and WriteImageData emits Trns as a
 * tRNS chunk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using App.Imaging;


namespace App.Imaging
{
	/// <summary>
	/// Encoder for 4-bit indexed images; the base class receives the header fields and the idat
	/// buffer unchanged.
	/// </summary>
	internal class IndexedImageEncoder : PngEncoding.PngEncoder
	{
		/// <summary>
		/// Rows served by GetScanline, either indexedPixels itself or an interlace pass extracted
		/// from it; null until GetScanlineCount has run.
		/// </summary>
		private byte[][] passPixels;
		/// <summary>
		/// Full-resolution palette indices, Height rows of Width bytes, filled once by
		/// BuildPalette.
		/// </summary>
		private byte[][] indexedPixels;
		/// <summary>
		/// Save options read by BuildPalette: custom palette, AlphaMask, PaletteCount and
		/// DitheringPercentage.
		/// </summary>
		private PngEncoding.IndexedSaveOptions options;

		/// <summary>
		/// Options must be stored before BuildPalette runs because it reads them. The RGB palette
		/// bytes it returns go to PalteIndex, and it also fills indexedPixels and Trns as side
		/// effects.
		/// </summary>
		internal IndexedImageEncoder(int pWidth,int pHeight, byte pBitDepth,byte pColorType,byte pCompression, byte pFilter, byte pinterlace, Graphics.RgbaPixel[][] pAllPixels,byte[] idat,PngEncoding.IndexedSaveOptions pInfo)
			: base(pWidth,  pHeight,  pBitDepth,  pColorType,  pCompression,   pFilter,   pinterlace, idat)
		{
			options=pInfo;
			PalteIndex = BuildPalette(ClonePixels(pAllPixels));
		}

		/// <summary>
		/// Builds fresh outer and row arrays holding the same elements, so the error diffusion in
		/// BuildPalette writes into these arrays and not into the caller's.
		/// </summary>
		private Graphics.RgbaPixel[][] ClonePixels(Graphics.RgbaPixel[][] source)
		  {
			 Graphics.RgbaPixel[][] copy=new Graphics.RgbaPixel[source.Length][];
			 for (int i=source.Length-1;i>=0;i--)
			 {
				copy[i]=new Graphics.RgbaPixel[source[i].Length];
				for (int j=source[i].Length-1;j>=0;j--)
				{
					copy[i][j]=source[i][j];
				}
			 }
			 return copy;
		  }

		
		/// <summary>
		/// Packs pass row pos at two indices per byte, first pixel in the high nibble. An odd count
		/// adds a byte whose low nibble stays zero: 5 indices give 3 bytes. This relies on every
		/// index being below 16, since a larger second index is ORed in unmasked.
		/// </summary>
		internal override byte[] GetScanline(int pos)
		{
			  byte[] packed = new byte[passPixels[pos].Length / 2 + ((passPixels[pos].Length % 2) > 0 ? 1 : 0)];
			  int length = passPixels[pos].Length;
			  int byteIndex = 0;
			  int pixelIndex = 0;
			  while (pixelIndex < length)
			  {
				  if (pixelIndex < length) packed[byteIndex] = (byte)((packed[byteIndex] & 0x0f) | (passPixels[pos][pixelIndex++] << 4));
				  if (pixelIndex < length) packed[byteIndex] = (byte)((packed[byteIndex] & 0xf0) | passPixels[pos][pixelIndex++]);
				  byteIndex++;
			  }
			  return packed;
		}

		/// <summary>
		/// Writes only the transparency chunk. Trns is always set by BuildPalette in the
		/// constructor, so the chunk carries one alpha byte per palette entry.
		/// </summary>
		internal override void WriteImageData(MemoryStream ms)
		{
			// write Transparency chunk
			if (this.Trns != null)
			 {
				byte[] trnsBuf = Trns;
				byte[] _header = new byte[4 + trnsBuf.Length];
				// The chunk type and data share one buffer because the PNG CRC is computed over
				// both together. The 4-byte length written before it counts only the data.
				Quantization.ByteConverter.ToBytes("tRNS".ToCharArray()).CopyTo(_header, 0);
				trnsBuf.CopyTo(_header, 4);

				// data length
				ms.Write(Quantization.ByteConverter.ToBytes((uint)trnsBuf.Length), 0, 4);

				// chunk type and data
				ms.Write(_header, 0, _header.Length);

				// checksum
				ms.Write(Quantization.Crc32.Compute(_header, _header.Length),  0, 4);
			 }
		}

		/// <summary>
		/// Despite its name, pBitDepth is used as the interlace pass number 1 to 7 for ExtractPass.
		/// A pass with no pixels for this image size yields null and therefore a count of 0.
		/// </summary>
		internal override int GetScanlineCount(int pBitDepth, bool ReduceDepth)
		 {
			 if (ReduceDepth) passPixels=ExtractPass(pBitDepth);
			 else passPixels=indexedPixels;
			 if (passPixels==null) return 0;
			 else return passPixels.Length;
		 }


		 /// <summary>
		 /// Returns the palette as packed RGB triples and, as side effects, fills indexedPixels and
		 /// sets Trns with one alpha byte per palette entry.
		 /// </summary>
		 private byte[] BuildPalette(Graphics.RgbaPixel[][] allpixels)
		 {
			indexedPixels=new byte[this.Height][];
			for (int i=0;i<this.Height;i++) indexedPixels[i]=new byte[this.Width];

			Graphics.RgbaPixel[] defPalette ;
			ImageLoading.PaletteStore customPalette=this.options.CustomPalette;

			 if (customPalette==null)
			 {
				if (!this.options.AlphaMask)
				{
					 Quantization.PaletteQuantizer _quantizer = new Quantization.PaletteQuantizer();
					 // Without a custom palette, a quantizer is chosen by AlphaMask and asked for
					 // PaletteCount colors, capped at 16.
					 customPalette=new ImageLoading.PaletteStore(_quantizer.Quantize(allpixels,this.options.PaletteCount<16?this.options.PaletteCount:16));
				 }
				 else
				 {
					 Quantization.AlphaPaletteQuantizer _quantizer = new Quantization.AlphaPaletteQuantizer();
					 customPalette=new ImageLoading.PaletteStore(_quantizer.Quantize(allpixels,this.options.PaletteCount<16?this.options.PaletteCount:16));
				 }
			 }

			 // A palette longer than 16 entries is cut to its first 16 so every index fits in four
			 // bits; for example, 20 entries keep entries 0 to 15.
			 if (customPalette._Palette.Length > 16)
			 {
				 defPalette = new Graphics.RgbaPixel[16];
				 for (int i = 0; i < 16; i++)
					 defPalette[i] = customPalette._Palette[i];
			 }
			 else
			 defPalette=customPalette._Palette;

			 #region your logic
			 bool d_reverseScan = false;
			 float level = 1;
			 float increement = .1f;
			 int dd;
			 // A pixel diffuses its error only when the integer part of level has grown since the
			 // previous pixel, and dd holds that previous integer part. increement is therefore
			 // the fraction of pixels that diffuse. At 0, level stays 1.5 and dd is 1, so dd < 1
			 // never holds and no error is diffused.
			 if (options.DitheringPercentage==0)
			 {
				 level=1.5f;
				 increement=0;
				 dd=(int)level;
			 }
			 else if (options.DitheringPercentage==100)
			 {
				 // At 100, level rises by 1 per pixel, so every pixel diffuses its error.
				 level=1.0f;
				 increement=1;
				 dd=0;
			 }
			 else
			 {
				 // Example at 50: increement is 0.5 and level runs 1, 1.5, 2, 2.5 while dd runs 0,
				 // 1, 1, 2. The first and third pixels diffuse; the second and fourth do not.
				 // level is not reset between rows.
				 level= 1 ;
				 increement=options.DitheringPercentage/100.0f;
				 dd=0;
			 }

			 for (int i = 0; i < Height; i++)
			 {
				 // The flag becomes true on rows 0, 2, 4 and so on, which scan left to right; the
				 // other rows scan right to left. The flag is passed to DiffuseError so the error
				 // spreads in the scan direction.
				 d_reverseScan = (!d_reverseScan);
				 if (d_reverseScan)
				 {
					 for (int j = 0; j < Width; j++)
					 {
						 byte b=Quantization.ErrorDiffuser.FindNearestIndex(allpixels[i][j], defPalette,this.options.AlphaMask);
						 indexedPixels[i][j] = b;
						 if (dd < (int)level)
						 {
							// Diffusion modifies later pixels of allpixels, so they must be
							// matched only after the current pixel, which the scan order
							// guarantees.
							Quantization.ErrorDiffuser.DiffuseError(allpixels, defPalette[b], j, i, d_reverseScan, Width, Height);
						 }
						 dd=(int)level;
						 level=level+increement;

					 }
				 }
				 else
				 {
					 // Right-to-left pass; the matching and diffusion steps are the same as in the
					 // forward branch.
					 for (int j = Width - 1; j >= 0; j--)
					 {
						  byte b=Quantization.ErrorDiffuser.FindNearestIndex(allpixels[i][j], defPalette,this.options.AlphaMask);
						  indexedPixels[i][j] = b;
						  if (dd < (int)level)
						  {
							  Quantization.ErrorDiffuser.DiffuseError(allpixels, defPalette[b], j, i, d_reverseScan, Width, Height);
						  }

						  dd=(int)level;
						  level=level+increement;
					 }
				 }
			 }
			  #endregion

			// Palette bytes are R, G, B for each entry in order, three bytes per color.
			byte [] PngPallete=new byte[defPalette.Length*3];

			 this.Trns = new byte[defPalette.Length];
			 for(int i=0,j=0;i<defPalette.Length;i++)
			 {
				 PngPallete[j++]=defPalette[i].RedChannel;
				 PngPallete[j++]=defPalette[i].GreenChannel;
				 PngPallete[j++]=defPalette[i].BlueChannel;
				 // Alpha is scaled by 255 and truncated by the byte cast.
				 this.Trns[i]=(byte)(defPalette[i].Alpha*255f);
			 }

			 return PngPallete;
		 }



		 #region interlace passes
		  /// <summary>
		  /// Extracts Adam7 pass pBitDepth from indexedPixels. Row and column counts are built from
		  /// whole 8-pixel blocks plus an adjustment for the remainder. If either count is 0 the
		  /// method returns null, and any pass number outside 1 to 7 also leaves byPixels null.
		  /// </summary>
		  private byte[][] ExtractPass(int pBitDepth)
		  {
			  byte[][] ogPixels=this.indexedPixels;
			  byte[][] byPixels=null;


			  int height=this.Height;
			  int weight=this.Width;
			  uint l_bheight;
			  uint l_bweight;

			  switch (pBitDepth)
			  {
					  // Pass 1 takes rows and columns at multiples of 8, giving ceil(h/8) by
					  // ceil(w/8); a width of 10 gives columns 0 and 8.
					  case 1:
						  l_bheight=(uint) (height/8+ (((height%8)>0)?1:0));
						  l_bweight=(uint)(weight/8+(((weight%8)>0)?1:0));
						  if (l_bheight==0 || l_bweight==0) return byPixels;

						  byPixels=new byte[l_bheight][];
						  for(int i=0;i<l_bheight;i++)
						  {
							  byPixels[i]=new byte[l_bweight];
							  for (int j=0;j<l_bweight;j++)
							  {
								  byPixels[i][j]=ogPixels[i*8][j*8];
							  }
						  }

					  break;


					  // Pass 2 takes rows at multiples of 8 and columns 4 mod 8; a width of 10
					  // gives only column 4, and a width of 13 gives columns 4 and 12.
					  case 2:
						  l_bheight=(uint)(height/8+(((height%8)>0)?1:0));
						  l_bweight=(uint)(weight/8+(((weight%8)>=5)?1:0));
						  if (l_bheight==0 || l_bweight==0) return byPixels;

						  byPixels=new byte[l_bheight][];
						  for(int i=0;i<l_bheight;i++)
						  {
							  byPixels[i]=new byte[l_bweight];
							  for (int j=0;j<l_bweight;j++)
							  {
								  byPixels[i][j]=ogPixels[i*8][j*8+4];
							  }
						  }

					  break;

					  // Pass 3 takes rows 4 mod 8 and columns 0 mod 4, filling each output row in
					  // pairs from columns l*8 and l*8+4.
					  case 3:
						  l_bheight=(uint)(height/8+(((height%8)>=5)?1:0));
						  // Width of 10: (1 + 0) * 2 + 1 = 3 columns, namely 0, 4 and 8; the last
						  // pair has only its first slot.
						  l_bweight=(uint)((weight/8+(((weight%8)>=5)?1:0))*2+(((weight%8)>=1 && (weight%8)<5)?1:0));
						  if (l_bheight==0 || l_bweight==0) return byPixels;

						  byPixels=new byte[l_bheight][];
						  for(int i=0;i<l_bheight;i++)
						  {
							  byPixels[i]=new byte[l_bweight];

							  for (int j=0,l=0;j<l_bweight;j+=2,l+=1)
							  {
								  byPixels[i][j]=ogPixels[i*8+4][l*8];
								  if ((j+1)<=l_bweight-1) byPixels[i][j+1]=ogPixels[i*8+4][l*8+4];

							  }
						  }
					  break;


					  // Pass 4 takes rows 0 mod 4 and columns 2 mod 4, filling 2 by 2 blocks from
					  // rows l*8 and l*8+4 and columns k*8+2 and k*8+6.
					  case 4:
						  l_bheight=(uint)((height/8+(((height%8)>=5)?1:0))*2+(((height%8)>=1 && (height%8)<5)?1:0));
						  l_bweight=(uint)((weight/8+(((weight%8)>=7)?1:0))*2);
						  // Width of 11: 1 * 2 + 1 = 3 columns, namely 2, 6 and 10; width of 10
						  // gives only 2 and 6.
						  l_bweight=l_bweight+(uint)(((weight%8)>=3 && (weight%8)<7)?1:0);
						  if (l_bheight==0 || l_bweight==0) return byPixels;

						  byPixels=new byte[l_bheight][];

						  // The (i+1) and (j+1) guards skip block slots that fall past the counted
						  // rows or columns at the image edge.
						  for (int i=0,l=0;i<l_bheight;i+=2,l+=1)
						  {
							  byPixels[i]=new byte[l_bweight];
							  if ((i+1)<=(l_bheight-1)) byPixels[i+1]=new byte[l_bweight];

							  for (int j=0,k=0;j<l_bweight;j+=2,k+=1)
							  {
								  byPixels[i][j]=ogPixels[l*8][k*8+2];
								  if ((j+1)<=(l_bweight-1)) byPixels[i][j+1]=ogPixels[l*8][k*8+6];

								  if ((i+1)<=(l_bheight-1)) byPixels[i+1][j]=ogPixels[l*8+4][k*8+2];

								  if ((i+1)<=(l_bheight-1) && (j+1)<=(l_bweight-1)) byPixels[i+1][j+1]=ogPixels[l*8+4][k*8+6];

							  }

						  }

					  break;


					  // Pass 5 takes rows 2 mod 4 and columns 0 mod 2, filling 2 by 4 blocks from
					  // rows l*8+2 and l*8+6.
					  case 5:
						  l_bheight=(uint)((height/8+(((height%8)>=7)?1:0))*2);
						  l_bweight=(uint)((weight/8+(((weight%8)>=7)?1:0))*4);

						  // Height of 5: 0 * 2 + 0 + 1 = 1 row, namely row 2.
						  l_bheight=l_bheight+(uint)(((height%8)>=3 && (height%8)<5)?1:0) ;
						  l_bheight=l_bheight+(uint)(((height%8)>=5 && (height%8)<7)?1:0) ;

						  l_bweight=l_bweight+(uint)(((weight%8)>=1 && (weight%8)<3)?1:0) ;
						  l_bweight=l_bweight+(uint)(((weight%8)>=3 && (weight%8)<5)?2:0) ;
						  // Width of 10: 1 * 4 + 1 = 5 columns, namely 0, 2, 4, 6 and 8.
						  l_bweight=l_bweight+(uint)(((weight%8)>=5 && (weight%8)<7)?3:0) ;
						  if (l_bheight==0 || l_bweight==0) return byPixels;

						  byPixels=new byte[l_bheight][];

						  for (int i=0,l=0;i<l_bheight;i+=2,l+=1)
						  {
							  byPixels[i]=new byte[l_bweight];
							  if ((i+1)<=(l_bheight-1)) byPixels[i+1]=new byte[l_bweight];
							  for (int j=0,k=0;j<l_bweight;j+=4,k+=1)
							  {
								  byPixels[i][j]=ogPixels[l*8+2][k*8];
								  if ((j+1)<=(l_bweight-1)) byPixels[i][j+1]=ogPixels[l*8+2][k*8+2];
								  if ((j+2)<=(l_bweight-1)) byPixels[i][j+2]=ogPixels[l*8+2][k*8+4];
								  if ((j+3)<=(l_bweight-1)) byPixels[i][j+3]=ogPixels[l*8+2][k*8+6];

								  if ((i+1)<=(l_bheight-1)) byPixels[i+1][j]=ogPixels[l*8+6][k*8];
								  if ((i+1)<=(l_bheight-1) && (j+1)<=(l_bweight-1)) byPixels[i+1][j+1]=ogPixels[l*8+6][k*8+2];
								  if ((i+1)<=(l_bheight-1) && (j+2)<=(l_bweight-1)) byPixels[i+1][j+2]=ogPixels[l*8+6][k*8+4];
								  if ((i+1)<=(l_bheight-1) && (j+3)<=(l_bweight-1)) byPixels[i+1][j+3]=ogPixels[l*8+6][k*8+6];

							  }
						  }
					  break;


					  // Pass 6 takes rows 0 mod 2 and columns 1 mod 2, filling 4 by 4 blocks from
					  // rows l*8, +2, +4 and +6.
					  case 6:
						  l_bheight=(uint)((height/8+(((height%8)>=7)?1:0))*4);
						  l_bweight=(uint)((weight/8+(((weight%8)> 7)?1:0))*4);

						  l_bheight=l_bheight+(uint)(((height%8)>=1 && (height%8)<3)?1:0);
						  l_bheight=l_bheight+(uint)(((height%8)>=3 && (height%8)<5)?2:0);
						  l_bheight=l_bheight+(uint)(((height%8)>=5 && (height%8)<7)?3:0);

						  l_bweight=l_bweight+(uint)(((weight%8)>=2 && (weight%8)<4)?1:0);
						  l_bweight=l_bweight+(uint)(((weight%8)>=4 && (weight%8)<6)?2:0);
						  // Width of 7: 0 * 4 + 3 = 3 columns, namely 1, 3 and 5. A height of 7
						  // gives (0 + 1) * 4 = 4 rows.
						  l_bweight=l_bweight+(uint)(((weight%8)>=6 && (weight%8)<8)?3:0);


						  if (l_bheight==0 || l_bweight==0) return byPixels;

						  byPixels=new byte[l_bheight][];

						  for (int i=0,l=0;i<l_bheight;i+=4,l+=1)
						  {
							  byPixels[i]=new byte[l_bweight];
							  if ((i+1)<=(l_bheight-1)) byPixels[i+1]=new byte[l_bweight];
							  if ((i+2)<=(l_bheight-1)) byPixels[i+2]=new byte[l_bweight];
							  if ((i+3)<=(l_bheight-1)) byPixels[i+3]=new byte[l_bweight];

							  for (int j=0,k=0;j<l_bweight;j+=4,k+=1)
							  {
								  byPixels[i][j]=ogPixels[l*8][k*8+1];
								  if ((j+1)<=(l_bweight-1)) byPixels[i][j+1]=ogPixels[l*8][k*8+3];
								  if ((j+2)<=(l_bweight-1)) byPixels[i][j+2]=ogPixels[l*8][k*8+5];
								  if ((j+3)<=(l_bweight-1)) byPixels[i][j+3]=ogPixels[l*8][k*8+7];

								  if ((i+1)<=(l_bheight-1)) byPixels[i+1][j]=ogPixels[l*8+2][k*8+1];
								  if ((i+1)<=(l_bheight-1) && (j+1)<=(l_bweight-1)) byPixels[i+1][j+1]=ogPixels[l*8+2][k*8+3];
								  if ((i+1)<=(l_bheight-1) && (j+2)<=(l_bweight-1)) byPixels[i+1][j+2]=ogPixels[l*8+2][k*8+5];
								  if ((i+1)<=(l_bheight-1) && (j+3)<=(l_bweight-1)) byPixels[i+1][j+3]=ogPixels[l*8+2][k*8+7];

								  if ((i+2)<=(l_bheight-1)) byPixels[i+2][j]=ogPixels[l*8+4][k*8+1];
								  if ((i+2)<=(l_bheight-1) && (j+1)<=(l_bweight-1)) byPixels[i+2][j+1]=ogPixels[l*8+4][k*8+3];
								  if ((i+2)<=(l_bheight-1) && (j+2)<=(l_bweight-1)) byPixels[i+2][j+2]=ogPixels[l*8+4][k*8+5];
								  if ((i+2)<=(l_bheight-1) && (j+3)<=(l_bweight-1)) byPixels[i+2][j+3]=ogPixels[l*8+4][k*8+7];

								  if ((i+3)<=(l_bheight-1)) byPixels[i+3][j]=ogPixels[l*8+6][k*8+1];
								  if ((i+3)<=(l_bheight-1) && (j+1)<=(l_bweight-1)) byPixels[i+3][j+1]=ogPixels[l*8+6][k*8+3];
								  if ((i+3)<=(l_bheight-1) && (j+2)<=(l_bweight-1)) byPixels[i+3][j+2]=ogPixels[l*8+6][k*8+5];
								  if ((i+3)<=(l_bheight-1) && (j+3)<=(l_bweight-1)) byPixels[i+3][j+3]=ogPixels[l*8+6][k*8+7];
							  }
						  }
					  break;


					  // Pass 7 takes rows 1 mod 2 and every column, filling 4 by 8 blocks from
					  // rows l*8+1, +3, +5 and +7.
					  case 7:
						  l_bheight=(uint)((height/8+(((height%8)==8)?1:0))*4);
						  l_bweight=(uint)((weight/8+(((weight%8)==8)?1:0))*8);

						  l_bheight=l_bheight+(uint)(((height%8)>=2 && (height%8)<4)?1:0);
						  l_bheight=l_bheight+(uint)(((height%8)>=4 && (height%8)<6)?2:0);
						  l_bheight=l_bheight+(uint)(((height%8)>=6 && (height%8)<8)?3:0);
						  l_bweight=l_bweight+(uint)(((weight%8)==1)?1:0);
						  l_bweight=l_bweight+(uint)(((weight%8)==2)?2:0);
						  l_bweight=l_bweight+(uint)(((weight%8)==3)?3:0);
						  l_bweight=l_bweight+(uint)(((weight%8)==4)?4:0);
						  l_bweight=l_bweight+(uint)(((weight%8)==5)?5:0);
						  l_bweight=l_bweight+(uint)(((weight%8)==6)?6:0);
						  // The remainder terms add w % 8, so the column count equals the full
						  // width; a width of 10 gives 8 + 2.
						  l_bweight=l_bweight+(uint)(((weight%8)==7)?7:0);



						  // Small images can leave this pass empty: a height of 1 gives 0 rows
						  // here, and the method then returns null.
						  if (l_bheight==0 || l_bweight==0) return byPixels;

						  byPixels=new byte[l_bheight][];

						  for (int i=0,l=0;i<l_bheight;i+=4,l+=1)
						  {
							  byPixels[i]=new byte[l_bweight];
							  if ((i+1)<=(l_bheight-1)) byPixels[i+1]=new byte[l_bweight];
							  if ((i+2)<=(l_bheight-1)) byPixels[i+2]=new byte[l_bweight];
							  if ((i+3)<=(l_bheight-1)) byPixels[i+3]=new byte[l_bweight];

							  for (int j=0,k=0;j<l_bweight;j+=8,k+=1)
							  {
								  byPixels[i][j]=ogPixels[l*8+1][k*8+0];
								  if ((j+1)<=(l_bweight-1)) byPixels[i][j+1]=ogPixels[l*8+1][k*8+1];
								  if ((j+2)<=(l_bweight-1)) byPixels[i][j+2]=ogPixels[l*8+1][k*8+2];
								  if ((j+3)<=(l_bweight-1)) byPixels[i][j+3]=ogPixels[l*8+1][k*8+3];
								  if ((j+4)<=(l_bweight-1)) byPixels[i][j+4]=ogPixels[l*8+1][k*8+4];
								  if ((j+5)<=(l_bweight-1)) byPixels[i][j+5]=ogPixels[l*8+1][k*8+5];
								  if ((j+6)<=(l_bweight-1)) byPixels[i][j+6]=ogPixels[l*8+1][k*8+6];
								  if ((j+7)<=(l_bweight-1)) byPixels[i][j+7]=ogPixels[l*8+1][k*8+7];

								  if ((i+1)<=(l_bheight-1)) byPixels[i+1][j]=ogPixels[l*8+3][k*8+0];
								  if ((i+1)<=(l_bheight-1) && (j+1)<=(l_bweight-1)) byPixels[i+1][j+1]=ogPixels[l*8+3][k*8+1];
								  if ((i+1)<=(l_bheight-1) && (j+2)<=(l_bweight-1)) byPixels[i+1][j+2]=ogPixels[l*8+3][k*8+2];
								  if ((i+1)<=(l_bheight-1) && (j+3)<=(l_bweight-1)) byPixels[i+1][j+3]=ogPixels[l*8+3][k*8+3];
								  if ((i+1)<=(l_bheight-1) && (j+4)<=(l_bweight-1)) byPixels[i+1][j+4]=ogPixels[l*8+3][k*8+4];
								  if ((i+1)<=(l_bheight-1) && (j+5)<=(l_bweight-1)) byPixels[i+1][j+5]=ogPixels[l*8+3][k*8+5];
								  if ((i+1)<=(l_bheight-1) && (j+6)<=(l_bweight-1)) byPixels[i+1][j+6]=ogPixels[l*8+3][k*8+6];
								  if ((i+1)<=(l_bheight-1) && (j+7)<=(l_bweight-1)) byPixels[i+1][j+7]=ogPixels[l*8+3][k*8+7];

								  if ((i+2)<=(l_bheight-1)) byPixels[i+2][j]=ogPixels[l*8+5][k*8+0];
								  if ((i+2)<=(l_bheight-1) && (j+1)<=(l_bweight-1)) byPixels[i+2][j+1]=ogPixels[l*8+5][k*8+1];
								  if ((i+2)<=(l_bheight-1) && (j+2)<=(l_bweight-1)) byPixels[i+2][j+2]=ogPixels[l*8+5][k*8+2];
								  if ((i+2)<=(l_bheight-1) && (j+3)<=(l_bweight-1)) byPixels[i+2][j+3]=ogPixels[l*8+5][k*8+3];
								  if ((i+2)<=(l_bheight-1) && (j+4)<=(l_bweight-1)) byPixels[i+2][j+4]=ogPixels[l*8+5][k*8+4];
								  if ((i+2)<=(l_bheight-1) && (j+5)<=(l_bweight-1)) byPixels[i+2][j+5]=ogPixels[l*8+5][k*8+5];
								  if ((i+2)<=(l_bheight-1) && (j+6)<=(l_bweight-1)) byPixels[i+2][j+6]=ogPixels[l*8+5][k*8+6];
								  if ((i+2)<=(l_bheight-1) && (j+7)<=(l_bweight-1)) byPixels[i+2][j+7]=ogPixels[l*8+5][k*8+7];

								  if ((i+3)<=(l_bheight-1)) byPixels[i+3][j]=ogPixels[l*8+7][k*8+0];
								  if ((i+3)<=(l_bheight-1) && (j+1)<=(l_bweight-1)) byPixels[i+3][j+1]=ogPixels[l*8+7][k*8+1];
								  if ((i+3)<=(l_bheight-1) && (j+2)<=(l_bweight-1)) byPixels[i+3][j+2]=ogPixels[l*8+7][k*8+2];
								  if ((i+3)<=(l_bheight-1) && (j+3)<=(l_bweight-1)) byPixels[i+3][j+3]=ogPixels[l*8+7][k*8+3];
								  if ((i+3)<=(l_bheight-1) && (j+4)<=(l_bweight-1)) byPixels[i+3][j+4]=ogPixels[l*8+7][k*8+4];
								  if ((i+3)<=(l_bheight-1) && (j+5)<=(l_bweight-1)) byPixels[i+3][j+5]=ogPixels[l*8+7][k*8+5];
								  if ((i+3)<=(l_bheight-1) && (j+6)<=(l_bweight-1)) byPixels[i+3][j+6]=ogPixels[l*8+7][k*8+6];
								  if ((i+3)<=(l_bheight-1) && (j+7)<=(l_bweight-1)) byPixels[i+3][j+7]=ogPixels[l*8+7][k*8+7];

							  }
						  }
					  break;

			  }//end switch
			  return byPixels;
		  }

		internal override int ActualWidth
		{
			// Bytes per row at four bits per pixel, rounding up. Width 5 gives 2.5 + 1 truncated
			// to 3, and width 6 gives 3. This is computed from the full Width, not from the
			// current pass width.
			get { return (int)(Width*0.5f+((Width%2)==0?0:1)); }
		}
	}
}
#endregion
