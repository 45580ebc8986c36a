/*
 * Decodes the zlib-compressed data of an image with one bit per pixel into a Drawing.PixelImage,
 * either row by row or as seven Adam7 interlaced passes. Decode inflates the whole stream into one
 * buffer first, then reads it through a single offset shared by every UnfilterRow call, so rows
 * must be taken in stored order, each kept as the previous row for the next call. Each bit, most
 * significant first, picks a colour from the flat RGB palette: a set bit reads bytes 3 to 5, a
 * clear bit bytes 0 to 2. DecodePass lays out one pass at its grid offsets and steps, and hands
 * the running row count and buffer offset back through ref parameters to the next pass. The
 * image's BackGround flag stays true while pixels are written, and transparency data is attached
 * after either path.
 */
namespace PngDecoding {
	/// <summary>
	/// Holds the image size copied at construction and a fixed bytesPerPixel that every UnfilterRow
	/// call receives.
	/// </summary>
	internal class PngImageDecoder : ScanlineDecoderBase {
		/// <summary>
		/// Copied once from ImageData in the constructor, so Decode and DecodePass see the size as
		/// it was then.
		/// </summary>
		int height, width;
		/// <summary>
		/// Never changed in this class; it sizes both inflate buffers and is passed to every
		/// UnfilterRow call.
		/// </summary>
		int bytesPerPixel = 1;
		/// <summary>
		/// The base constructor runs before this body, and ImageData is read only after it.
		/// </summary>
		internal PngImageDecoder(PngFile file) : base(file) {
			height = ImageData.Height;
			width = ImageData.Width;
		}
		/// <summary>
		/// Inflates ImageData.Data in one call into a buffer sized up front, then takes the plain
		/// or the interlaced path. Buffer sizes use checked arithmetic, so a height times width
		/// that overflows int throws OverflowException instead of wrapping.
		/// </summary>
		internal override Drawing.PixelImage Decode(Drawing.FormatCode format) {
			Drawing.PixelImage image = null;
			Compression.ZlibInflater inflater = new Compression.ZlibInflater();
			// The inflater gets the full compressed data before any row is read.
			inflater.SetInput(ImageData.Data);
			// Null for the first row, so the first UnfilterRow call receives no prior row.
			byte[] previousRow = null;
			// Read position in the inflated buffer, passed by ref to every UnfilterRow call; in
			// interlaced mode it carries on from one pass to the next.
			int offset = 0;
			// Zero selects the row-by-row path; any other value goes to the seven-pass path.
			if (ImageData.InterlacedMode == 0) {
				// One byte per pixel plus one per row is far more than the packed rows need; e.g.
				// 10x10 allocates 110 bytes while ActualWidth is only 2 bytes per row.
				byte[] data = new byte[checked(height * width * bytesPerPixel + (height))];
				inflater.Inflate(data);
				// Created only after inflation, so an inflate failure leaves no image behind.
				image = new Drawing.PixelImage(height, width, format);
				// Held true for the whole pixel loop and reset to false once every row is written.
				image.BackGround = true;
				ImageLoading.ColorBrush brush = null;
				// Always 0 or 3, the byte offset of the chosen RGB triple in the flat palette.
				ushort index;
				for (int y = 0; y < height; y++) {
					// The row length given is ActualWidth, not width, because eight pixels share a
					// byte; offset is shared through ref, so rows must be read from top to bottom.
					byte[] row = this.UnfilterRow(data, bytesPerPixel, previousRow, (int)this.ActualWidth, ref offset);
					// x advances by 8 for each byte, while byteIndex advances by 1.
					int byteIndex = 0, x = 0;
					while (byteIndex < row.Length) {
						// Mask 128 is the leftmost pixel of the byte. It is written without a
						// width check, since the byte for it exists only when x is below width.
						index = (byte) ((((row[byteIndex] & 128) > 0) ? 3 : 0));
						// Colour is read as red, green, blue from index, index+1 and index+2, so
						// only the first six palette bytes are ever used.
						brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
						image.SetPixel(brush, x, y);
						// Each later bit is written only while its x is inside width, so padding
						// bits of the last byte are skipped; with width 10, byte 1 gives x = 8 and
						// 9 and stops at x+2 = 10.
						if (x + 1 < width) {
							index = (byte) ((((row[byteIndex] & 64) > 0) ? 3 : 0));
							brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
							image.SetPixel(brush, x + 1, y);
						}
						if (x + 2 < width) {
							index = (byte) ((((row[byteIndex] & 32) > 0) ? 3 : 0));
							brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
							image.SetPixel(brush, x + 2, y);
						}
						if (x + 3 < width) {
							index = (byte) ((((row[byteIndex] & 16) > 0) ? 3 : 0));
							brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
							image.SetPixel(brush, x + 3, y);
						}
						if (x + 4 < width) {
							index = (byte) ((((row[byteIndex] & 8) > 0) ? 3 : 0));
							brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
							image.SetPixel(brush, x + 4, y);
						}
						if (x + 5 < width) {
							index = (byte) ((((row[byteIndex] & 4) > 0) ? 3 : 0));
							brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
							image.SetPixel(brush, x + 5, y);
						}
						if (x + 6 < width) {
							index = (byte) ((((row[byteIndex] & 2) > 0) ? 3 : 0));
							brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
							image.SetPixel(brush, x + 6, y);
						}
						if (x + 7 < width) {
							index = (byte) ((((row[byteIndex] & 1) > 0) ? 3 : 0));
							brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
							image.SetPixel(brush, x + 7, y);
						}
						// Move to the next byte and the next block of eight pixels.
						byteIndex++;
						x += 8;
					}
					// The row just unfiltered becomes the prior row for the next UnfilterRow call.
					previousRow = row;
				}
				// Cleared only after all rows are written.
				image.BackGround = false;
			}
			else {
				// Sized as one byte per pixel plus GetInterlacedFilterBytes(height), again under
				// checked arithmetic.
				byte[] interlacedData = new byte[checked(height * width * bytesPerPixel + (GetInterlacedFilterBytes(height)))];
				inflater.Inflate(interlacedData);
				image = new Drawing.PixelImage(height, width, format);
				// Set before the first pass and left true until all seven passes have run.
				image.BackGround = true;
				// rowOffset starts at 0, which pass 1 needs. Passes must run 1 to 7 in order,
				// since each one starts reading where the previous one left offset.
				for (int pass = 1, rowOffset = 0; pass <= 7; pass++) {
					this.DecodePass(pass, interlacedData, image, ref rowOffset, ref offset);
				}
				image.BackGround = false;
			}
			// Both paths attach the result of GetTransparencyPalette, always called with
			// FormatCode.Z15 and the requested format.
			image.PixelData.Trns = this.GetTransparencyPalette(Drawing.FormatCode.Z15, format);
			return image;
		}
		/// <summary>
		/// Bytes per packed row: width * 0.125f truncates to floor(width/8), plus one for a partial
		/// byte; width 10 gives 1 + 1 = 2 and width 16 gives 2 + 0 = 2.
		/// </summary>
		internal uint ActualWidth {
			get {
				return (uint) (width * 0.125f) + (uint) ((width % 8 == 0) ? 0 : 1);
			}
		}
		/// <summary>
		/// Counts the rows and columns one Adam7 pass covers for this width and height, unfilters
		/// each pass row of ceil(columns/8) bytes and writes each bit at that pass's grid position.
		/// previousRow is local, so the first row of every pass gets null as its prior row. Returns
		/// by adding this pass's row count to rowOffset and leaving offset after its last row.
		/// </summary>
		void DecodePass(int pass, byte[] data, Drawing.PixelImage image, ref int rowOffset, ref int offset) {
			int rows, columns, rowBytes;
			byte[] previousRow = null;
			ImageLoading.ColorBrush brush = null;
			ushort index;
			int rowNumber, passRow;
			// Pass values outside 1 to 7 match no case, read nothing and leave both ref values
			// unchanged.
			switch (pass) {
				case 1:
					// Pass 1 covers x and y at multiples of 8, so rows = ceil(height/8) and
					// columns = ceil(width/8); height 10 gives 2 rows at y = 0 and 8.
					rows = height / 8 + ((height % 8 > 0) ? 1 : 0);
					columns = width / 8 + ((width % 8 > 0) ? 1 : 0);
					// Eight pass columns share a byte: width 10 gives 2 columns, packed in 1 byte.
					rowBytes = columns / 8 + ((columns % 8 > 0) ? 1 : 0);
					// The loop runs from rowOffset up to rows, and line * 8 is used as y, so this
					// pass relies on rowOffset being 0 on entry, as Decode provides.
					for (int line = rowOffset; line < rows; line++) {
						byte[] row = this.UnfilterRow(data, bytesPerPixel, previousRow, rowBytes, ref offset);
						// Reset for each row, since each unfiltered row is a new array read from
						// index 0.
						int byteIndex = 0;
						{ for (int column = 0; column < columns; byteIndex++) {
							// The for increment moves byteIndex once per eight guarded bits.
							// column moves once per bit, so the guards end the row partway through
							// its last byte.
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 128) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								// Pass 1 pixel at x = column * 8, y = line * 8.
								image.SetPixel(brush, column * 8, line * 8);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 64) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 8, line * 8);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 32) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 8, line * 8);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 16) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 8, line * 8);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 8) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 8, line * 8);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 4) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 8, line * 8);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 2) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 8, line * 8);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 1) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 8, line * 8);
								column++;
							}
						} }
						// Kept as the prior row for the next row of this pass only.
						previousRow = row;
					}
					// Later passes start their loop at this running total but compute y from their
					// own counters.
					rowOffset = rowOffset + rows;
					break;
				case 2: {
					// Pass 2 uses the same rows as pass 1 but x = 4 mod 8, so a partial block adds
					// a column only when width % 8 is 5 or more; width 10 gives 1 column at x = 4.
					rows = (height / 8) + ((height % 8 > 0) ? 1 : 0);
					columns = ((width / 8) + (((width % 8) < 5) ? 0 : 1));
					// rowBytes is ceil(columns/8) for this pass; 1 column needs 1 byte.
					rowBytes = (columns / 8) + ((columns % 8 > 0) ? 1 : 0);
					int byteIndex;
						// Counts rows within this pass and gives y, because line starts at
						// rowOffset.
						rowNumber = 0;
					byte[] row;
					// Runs exactly rows times, starting from the running total.
					for (int line = rowOffset; line < (rows + rowOffset); line++, rowNumber++) {
						row = this.UnfilterRow(data, bytesPerPixel, previousRow, rowBytes, ref offset);
						int column;
						{ for (byteIndex = 0, column = 0; column < columns; byteIndex++) {
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 128) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								// Pass 2 pixel at x = column * 8 + 4, y = rowNumber * 8.
								image.SetPixel(brush, (column * 8) + 4, rowNumber * 8);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 64) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, (column * 8) + 4, rowNumber * 8);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 32) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, (column * 8) + 4, rowNumber * 8);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 16) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, (column * 8) + 4, rowNumber * 8);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 8) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, (column * 8) + 4, rowNumber * 8);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 4) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, (column * 8) + 4, rowNumber * 8);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 2) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, (column * 8) + 4, rowNumber * 8);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 1) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, (column * 8) + 4, rowNumber * 8);
								column++;
							}
						} }
						previousRow = row;
					}
					// Adds pass 2's rows to the running total.
					rowOffset = rowOffset + rows;
					break;
				}
				case 3: {
					// Pass 3 rows sit at y = 4 mod 8, so a partial block adds one only when height
					// % 8 is 5 or more; height 10 gives 1 row at y = 4.
					rows = (height / 8) + ((height % 8) < 5 ? 0 : 1);
					// Every fourth x from 0, ceil(width/4): width 10 gives (1 + 0) * 2 + 1 = 3
					// columns at x = 0, 4 and 8.
					columns = ((width / 8) + ((width % 8) < 5 ? 0 : 1)) * 2 + (((width % 8) < 1 || (width % 8) >= 5) ? 0 : 1);
					rowBytes = (columns / 8) + ((columns % 8 > 0) ? 1 : 0);
					// Row counter within the pass, used for y.
					passRow = 0;
					int byteIndex;
					byte[] row;
					for (int line = rowOffset; line < (rows + rowOffset); line++, passRow++) {
						row = this.UnfilterRow(data, bytesPerPixel, previousRow, rowBytes, ref offset);
						int column;
						{ for (column = byteIndex = 0; column < columns; byteIndex++) {
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 128) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								// Pass 3 pixel at x = column * 4, y = passRow * 8 + 4.
								image.SetPixel(brush, column * 4, passRow * 8 + 4);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 64) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 4, passRow * 8 + 4);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 32) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 4, passRow * 8 + 4);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 16) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 4, passRow * 8 + 4);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 8) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 4, passRow * 8 + 4);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 4) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 4, passRow * 8 + 4);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 2) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 4, passRow * 8 + 4);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 1) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 4, passRow * 8 + 4);
								column++;
							}
						} }
						previousRow = row;
					}
					// Adds pass 3's rows to the running total.
					rowOffset = rowOffset + rows;
					break;
				}
				case 4: {
					// Pass 4 rows are every fourth y from 0, ceil(height/4); height 10 gives 2
					// here and 1 more from the next row-count line, at y = 0, 4 and 8.
					rows = ((height / 8) + ((height % 8) < 5 ? 0 : 1)) * 2;
					// Pass 4 columns sit at x = 2 mod 4; width 10 gives 2 columns at x = 2 and 6.
					columns = ((width / 8) + ((width % 8) < 7 ? 0 : 1)) * 2;
					rows = rows + ((((height % 8) < 1 || (height % 8) >= 5) ? 0 : 1));
					// A partial block of 3 to 6 pixels adds one column at 8k + 2; width % 8 = 2
					// adds none.
					columns = columns + ((((width % 8) < 3 || (width % 8) >= 7) ? 0 : 1));
					// 2 columns need 1 byte per row.
					rowBytes = (columns / 8) + ((columns % 8 > 0) ? 1 : 0);
					passRow = 0;
					int byteIndex;
					byte[] row;
					for (int line = rowOffset; line < (rows + rowOffset); line++, passRow++) {
						row = this.UnfilterRow(data, bytesPerPixel, previousRow, rowBytes, ref offset);
						int column;
						{ for (column = byteIndex = 0; column < columns; byteIndex++) {
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 128) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								// Pass 4 pixel at x = column * 4 + 2, y = passRow * 4.
								image.SetPixel(brush, (column * 4) + 2, passRow * 4);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 64) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, (column * 4) + 2, passRow * 4);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 32) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, (column * 4) + 2, passRow * 4);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 16) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, (column * 4) + 2, passRow * 4);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 8) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, (column * 4) + 2, passRow * 4);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 4) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, (column * 4) + 2, passRow * 4);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 2) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, (column * 4) + 2, passRow * 4);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 1) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, (column * 4) + 2, passRow * 4);
								column++;
							}
						} }
						previousRow = row;
					}
					// Adds pass 4's rows to the running total.
					rowOffset = rowOffset + rows;
					break;
				}
				case 5: {
					// Pass 5 rows sit at y = 2 mod 4, floor((height+1)/4); height 10 gives (1 + 0)
					// * 2 + 0 = 2 rows at y = 2 and 6.
					rows = ((height / 8) + ((height % 8) < 7 ? 0 : 1)) * 2;
					// Every second x from 0, ceil(width/2): 4 per full block, with the next three
					// lines adding 3, 2 or 1 for a partial block of 5 to 6, 3 to 4 or 1 to 2;
					// width 10 gives 4 + 1 = 5 columns.
					columns = ((width / 8) + ((width % 8) < 7 ? 0 : 1)) * 4;
					rows = rows + ((((height % 8) < 3 || (height % 8) >= 7) ? 0 : 1));
					columns = columns + ((((width % 8) >= 5 && (width % 8) < 7) ? 3 : 0));
					columns = columns + ((((width % 8) >= 3 && (width % 8) < 5) ? 2 : 0));
					columns = columns + ((((width % 8) < 1 || (width % 8) >= 3) ? 0 : 1));
					// 5 columns still fit in 1 byte.
					rowBytes = (columns / 8) + ((columns % 8 > 0) ? 1 : 0);
					passRow = 0;
					for (int line = rowOffset; line < (rows + rowOffset); line++, passRow++) {
						byte[] row = this.UnfilterRow(data, bytesPerPixel, previousRow, rowBytes, ref offset);
						int byteIndex = 0;
						{ for (int column = 0; column < columns; byteIndex++) {
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 128) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								// Pass 5 pixel at x = column * 2, y = passRow * 4 + 2.
								image.SetPixel(brush, column * 2, passRow * 4 + 2);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 64) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 2, passRow * 4 + 2);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 32) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 2, passRow * 4 + 2);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 16) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 2, passRow * 4 + 2);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 8) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 2, passRow * 4 + 2);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 4) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 2, passRow * 4 + 2);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 2) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 2, passRow * 4 + 2);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 1) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 2, passRow * 4 + 2);
								column++;
							}
						} }
						previousRow = row;
					}
					// Adds pass 5's rows to the running total.
					rowOffset = rowOffset + rows;
					break;
				}
				case 6: {
					// Pass 6 rows are every second y from 0, ceil(height/2); with the three
					// additions below, height 10 gives 4 + 1 = 5 rows at y = 0 to 8.
					rows = ((height / 8) + (((height % 8) < 7) ? 0 : 1)) * 4;
					// width % 8 < 8 always holds, so this line gives 4 odd columns per full block,
					// and the lines after it add 3, 2 or 1 for a partial block of 6 to 7, 4 to 5
					// or 2 to 3; width 10 gives 5 columns at x = 1 to 9.
					columns = ((width / 8) + ((width % 8 < 8) ? 0 : 1)) * 4;
					rows = (rows + ((((height % 8) >= 5 && (height % 8) < 7) ? 3 : 0)));
					rows = (rows + ((((height % 8) >= 3 && (height % 8) < 5) ? 2 : 0)));
					rows = (rows + ((((height % 8) < 1 || (height % 8) >= 3) ? 0 : 1)));
					columns = (columns + ((((width % 8) >= 6 && (width % 8) < 8) ? 3 : 0)));
					columns = (columns + ((((width % 8) >= 4 && (width % 8) < 6) ? 2 : 0)));
					columns = (columns + ((((width % 8) < 2 || (width % 8) >= 4) ? 0 : 1)));
					// ceil(columns/8) bytes; 5 columns fit in 1.
					rowBytes = (columns / 8) + ((columns % 8 > 0) ? 1 : 0);
					passRow = 0;
					for (int line = rowOffset; line < (rows + rowOffset); line++, passRow++) {
						byte[] row = this.UnfilterRow(data, bytesPerPixel, previousRow, rowBytes, ref offset);
						int byteIndex = 0;
						{ for (int column = 0; column < columns; byteIndex++) {
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 128) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								// Pass 6 pixel at x = column * 2 + 1, y = passRow * 2.
								image.SetPixel(brush, column * 2 + 1, passRow * 2);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 64) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 2 + 1, passRow * 2);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 32) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 2 + 1, passRow * 2);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 16) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 2 + 1, passRow * 2);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 8) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 2 + 1, passRow * 2);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 4) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 2 + 1, passRow * 2);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 2) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 2 + 1, passRow * 2);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 1) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column * 2 + 1, passRow * 2);
								column++;
							}
						} }
						previousRow = row;
					}
					// Adds pass 6's rows to the running total.
					rowOffset = rowOffset + rows;
					break;
				}
				case 7: {
					// Pass 7 covers odd y and every x. height % 8 and width % 8 are never 8, so
					// the base is 4 rows and 8 columns per full block of 8.
					rows = ((height / 8) + (((height % 8) == 8) ? 1 : 0)) * 4;
					columns = ((width / 8) + (((width % 8) == 8) ? 1 : 0)) * 8;
					// The three row additions add floor((height % 8) / 2) rows; height 10 gives 4
					// + 1 = 5 rows at y = 1 to 9.
					rows = (rows + ((((height % 8) >= 6 && (height % 8) < 8) ? 3 : 0)));
					rows = (rows + ((((height % 8) >= 4 && (height % 8) < 6) ? 2 : 0)));
					rows = (rows + ((((height % 8) < 2 || (height % 8) >= 4) ? 0 : 1)));
					// The seven column additions add width % 8 in total, so columns ends up equal
					// to width; width 10 gives 8 + 2 = 10.
					columns = (columns + (((width % 8) == 7) ? 7 : 0));
					columns = (columns + (((width % 8) == 6) ? 6 : 0));
					columns = (columns + (((width % 8) == 5) ? 5 : 0));
					columns = (columns + (((width % 8) == 4) ? 4 : 0));
					columns = (columns + (((width % 8) == 3) ? 3 : 0));
					columns = (columns + (((width % 8) == 2) ? 2 : 0));
					columns = (columns + (((width % 8) == 1) ? 1 : 0));
					// A full-width pass 7 row packs like a plain row; width 10 gives 2 bytes.
					rowBytes = (columns / 8) + ((columns % 8 > 0) ? 1 : 0);
					passRow = 0;
					for (int line = rowOffset; line < (rows + rowOffset); line++, passRow++) {
						byte[] row = this.UnfilterRow(data, bytesPerPixel, previousRow, rowBytes, ref offset);
						int byteIndex = 0;
						{ for (int column = 0; column < columns; byteIndex++) {
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 128) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								// Pass 7 pixel at x = column, y = passRow * 2 + 1.
								image.SetPixel(brush, column, passRow * 2 + 1);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 64) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column, passRow * 2 + 1);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 32) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column, passRow * 2 + 1);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 16) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column, passRow * 2 + 1);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 8) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column, passRow * 2 + 1);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 4) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column, passRow * 2 + 1);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 2) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column, passRow * 2 + 1);
								column++;
							}
							if (column < columns) {
								index = (byte) ((((row[byteIndex] & 1) > 0) ? 3 : 0));
								brush = new ImageLoading.ColorBrush(ImageData.Palettte[index], ImageData.Palettte[index + 1], ImageData.Palettte[index + 2]);
								image.SetPixel(brush, column, passRow * 2 + 1);
								column++;
							}
						} }
						// Kept as the prior row for the next pass 7 row.
						previousRow = row;
					}
					// After pass 7, rowOffset holds the row count of all seven passes together.
					rowOffset = rowOffset + rows;
					break;
				}
			}
		}
	}
}
