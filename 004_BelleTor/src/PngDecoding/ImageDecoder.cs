/*
 * Decodes one-bit-per-pixel grayscale scanline data into a Drawing.PixelImage, turning each set
 * bit into a SolidBrush of 255 and each clear bit into a SolidBrush of 0. The constructor fixes
 * the image size as ints. Decode then inflates ImageData.Data into one buffer and walks it with a
 * single offset, pos, which UnfilterRow advances one row at a time. Non-interlaced data is
 * unpacked row by row, ActualWidth bytes per row. Interlaced data goes through DecodePass seven
 * times in order, and each pass reads its own smaller rows and scatters their pixels onto a fixed
 * grid of the output image. Each row is unfiltered against the row read just before it in the same
 * pass; the first row of a pass gets null.
 */
namespace PngDecoding
{
    /// <summary>
    /// 单色灰度图像转换
    /// </summary>
    internal class ImageDecoder : ScanlineDecoderBase
    {
        /// <summary>
        /// Image height in pixels as an int, set once by the constructor. It is the row count of
        /// the non-interlaced path and the base of every per-pass row count in DecodePass.
        /// </summary>
        private int imageHeight;

        /// <summary>
        /// Image width in pixels as an int, set once by the constructor. Every per-pass column
        /// count and ActualWidth are derived from it.
        /// </summary>
        private int imageWidth;

        /// <summary>
        /// Stays 1 in this class. It sizes the inflate buffer, is handed to UnfilterRow, and is the
        /// step of the byte index in DecodePass, so the index moves one byte for each group of
        /// eight one-bit pixels.
        /// </summary>
        private int bytesPerPixel = 1;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sizeCheckResult"></param>
        internal ImageDecoder(PngFile sizeCheckResult)
            : base(sizeCheckResult)
        {
            // The checked casts throw OverflowException when a dimension does not fit in an int,
            // so an oversized size fails here instead of turning into a wrong value in the later
            // size arithmetic.
            this.imageHeight = checked((int)ImageData.Height);
            this.imageWidth = checked((int)ImageData.Width);
            // Any negative result fails with the same exception type, so every later
            // multiplication and loop bound can count on non-negative sizes.
            if (this.imageHeight < 0 || this.imageWidth < 0)
            {
                throw new System.OverflowException();
            }
        }

        /// <summary>
        /// 进行图像转换
        /// </summary>
        /// <param name="option">转换设置</param>
        /// <returns></returns>
        internal override Drawing.PixelImage Decode(Drawing.FormatCode option)
        {
            //转换结果图像
            Drawing.PixelImage conversionResultImage = null;

            // Both branches below inflate the whole compressed payload into one preallocated
            // buffer up front and read rows out of that buffer afterwards.
            Compression.ZlibInflater inflater = new Compression.ZlibInflater();
            inflater.SetInput(ImageData.Data);

            // Read offset into the inflated buffer. It is passed by ref to UnfilterRow, directly
            // and through DecodePass, so each row starts where the previous row ended and the
            // passes read the buffer back to back.
            int pos = 0;

            //图像按水平先方式存储数据，且未交错存储时
            if (ImageData.InterlacedMode == 0)
            {
                //存储数据
                byte[] imageData = new byte[checked(this.imageHeight * this.imageWidth * bytesPerPixel + this.imageHeight)];
                // The buffer size is height * width * bytesPerPixel plus one extra byte per row.
                // For a 13 x 3 image that is 3 * 13 * 1 + 3 = 42 bytes, and the checked multiply
                // throws instead of wrapping for very large images.
                inflater.Inflate(imageData);

                //新建转换结果图像
                conversionResultImage = new Drawing.PixelImage(this.imageHeight, this.imageWidth, option);
                // BackGround stays true while pixels are written and is cleared only after the
                // last row, so an exception thrown partway leaves it set on the half-filled image.
                conversionResultImage.BackGround = true;

                // One variable holds a fresh brush for every pixel; no brush is reused between
                // calls.
                ImageLoading.SolidBrush brush = null;

                int numLine;
                // Previous unfiltered row. It is null for the first row, so UnfilterRow gets no
                // predecessor for row 0.
                byte[] backgroundData = null;

                for (numLine = 0; numLine < this.imageHeight; numLine++)
                {
                    // Row length in bytes is ActualWidth, the packed width, and not the pixel
                    // width. For width 13 each call unfilters 2 bytes and moves pos forward past
                    // them.
                    byte[] blockData = UnfilterRow(imageData, bytesPerPixel, backgroundData, (int)this.ActualWidth, ref pos);

                    // Column of the pixel that the current byte's most significant bit maps to.
                    int tempX = 0;

                    // Each byte of the unfiltered row becomes eight adjacent columns, most
                    // significant bit first, so byte 0 covers columns 0 to 7 and byte 1 covers
                    // columns 8 to 15.
                    for (int i = 0; i < blockData.Length; i++)
                    {

                        //通过位运算判断图像点映射的点是透明点还是有色点
                        brush = new ImageLoading.SolidBrush((blockData[i] & 0x80) > 0 ? (byte)255 : (byte)0);
                        // SetPixel takes the column first and the row second, so numLine here is
                        // the y coordinate.
                        conversionResultImage.SetPixel(brush, tempX, numLine);

                        //通过位运算判断图像点映射的点是透明点还是有色点
                        brush = new ImageLoading.SolidBrush((blockData[i] & 0x40) > 0 ? (byte)255 : (byte)0);
                        conversionResultImage.SetPixel(brush, tempX + 1, numLine);

                        //通过位运算判断图像点映射的点是透明点还是有色点
                        brush = new ImageLoading.SolidBrush((blockData[i] & 0x20) > 0 ? (byte)255 : (byte)0);
                        conversionResultImage.SetPixel(brush, tempX + 2, numLine);

                        //通过位运算判断图像点映射的点是透明点还是有色点
                        brush = new ImageLoading.SolidBrush((blockData[i] & 0x10) > 0 ? (byte)255 : (byte)0);
                        conversionResultImage.SetPixel(brush, tempX + 3, numLine);

                        //通过位运算判断图像点映射的点是透明点还是有色点
                        brush = new ImageLoading.SolidBrush((blockData[i] & 0x8) > 0 ? (byte)255 : (byte)0);
                        conversionResultImage.SetPixel(brush, tempX + 4, numLine);

                        //通过位运算判断图像点映射的点是透明点还是有色点
                        brush = new ImageLoading.SolidBrush((blockData[i] & 0x4) > 0 ? (byte)255 : (byte)0);
                        conversionResultImage.SetPixel(brush, tempX + 5, numLine);

                        //通过位运算判断图像点映射的点是透明点还是有色点
                        brush = new ImageLoading.SolidBrush((blockData[i] & 0x2) > 0 ? (byte)255 : (byte)0);
                        conversionResultImage.SetPixel(brush, tempX + 6, numLine);

                        //通过位运算判断图像点映射的点是透明点还是有色点
                        brush = new ImageLoading.SolidBrush((blockData[i] & 0x1) > 0 ? (byte)255 : (byte)0);
                        conversionResultImage.SetPixel(brush, tempX + 7, numLine);

                        // Moves to the next byte's eight columns.
                        tempX += 8;
                    }

                    // The row just unfiltered is kept so the next UnfilterRow call can use it as
                    // the row above.
                    backgroundData = blockData;
                }

                //设置背景状态
                conversionResultImage.BackGround = false;
            }
            //图像交错存储时
            else
            {
                // The first term matches the non-interlaced case. The second is whatever
                // GetInterlacedFilterBytes returns for this height, in place of the one byte per
                // row used above.
                byte[] imageData = new byte[checked(this.imageHeight * this.imageWidth * bytesPerPixel + GetInterlacedFilterBytes(this.imageHeight))];
                //存储数据
                inflater.Inflate(imageData);

                //新建转换结果图像
                conversionResultImage = new Drawing.PixelImage(this.imageHeight, this.imageWidth, option);
                // Same BackGround bracketing as the non-interlaced branch; it is cleared only
                // after all seven passes finish.
                conversionResultImage.BackGround = true;

                // Passes are numbered 1 to 7 to match the case labels in DecodePass.
                int pass = 1;
                // Total rows read so far over all passes. DecodePass adds its row count each time,
                // and the value is only used in loop bounds.
                int numLine = 0;

                // The passes must run in this order and share pos, because each pass's rows follow
                // the previous pass's rows in the inflated buffer; running them out of order would
                // unfilter the wrong bytes.
                while (pass <= 7)
                {
                    //调用图像存储方式,交错方式存储灰度图像数据
                    this.DecodePass(pass, imageData, conversionResultImage, ref numLine, ref pos);

                    pass++;
                }

                conversionResultImage.BackGround = false;
            }

            // Both branches create the image before filling it, so this is never null once the
            // inflate step succeeds.
            return conversionResultImage;
        }

        /// <summary>
        /// 实际宽度
        /// </summary>
        internal uint ActualWidth
        {
            // Packed bytes per row, that is width / 8 rounded up. Width 13 gives (uint)(1.625) = 1
            // plus 1 for the remainder, so 2 bytes; width 16 gives 2 plus 0, so 2 bytes.
            get { return (uint)(this.imageWidth * 0.125f) + (uint)(this.imageWidth % 8 == 0 ? 0 : 1); }
        }

        /// <summary>
        /// 将灰度图像数据按交错方式存储
        /// </summary>
        /// <param name="pass">控制存储交错次数的变量</param>
        /// <param name="imageData">图像数据</param>
        /// <param name="conversionResultImage">转换结果图像</param>
        /// <param name="numLine">数据偏移</param>
        /// <param name="charPos">字符偏移、图像偏移</param>
        private void DecodePass(int pass, byte[] imageData, Drawing.PixelImage conversionResultImage, ref int numLine, ref int charPos)
        {
            // Per pass: actualImageHeight is the number of rows in the pass, actualImageWidth is
            // the number of pixels in each pass row, and intActualWidth is that pixel count packed
            // eight to a byte, rounded up.
            int actualImageHeight, intActualWidth, actualImageWidth;

            // Reset on every call, so the first row of each pass is unfiltered with no
            // predecessor, and rows from an earlier pass never act as the row above.
            byte[] backgroundData = null;

            ImageLoading.SolidBrush pixel = null;

            // Row index inside the current pass, counted from 0. The output y coordinate is
            // computed from it in passes 2 to 7.
            int passRow;

            // Each case counts the pass rows and columns that fall inside the image, then places
            // pass pixel (j, row) at these output coordinates: pass 1 (8j, 8r), 2 (8j+4, 8r), 3
            // (4j, 8r+4), 4 (4j+2, 4r), 5 (2j, 4r+2), 6 (2j+1, 2r), 7 (j, 2r+1).
            switch (pass)
            {
                case 1:
                    // Rows y = 0, 8, 16, ... below the height, so height / 8 rounded up; height 13
                    // gives 1 + 1 = 2 rows, at y 0 and 8.
                    actualImageHeight = this.imageHeight / 8 + (this.imageHeight % 8 > 0 ? 1 : 0);
                    // Columns x = 0, 8, ... below the width, so width / 8 rounded up; width 13
                    // gives 2 columns, at x 0 and 8.
                    actualImageWidth = this.imageWidth / 8 + (this.imageWidth % 8 > 0 ? 1 : 0);
                    // Two one-bit pixels fit in ceil(2 / 8) = 1 byte per pass row.
                    intActualWidth = actualImageWidth / 8 + (actualImageWidth % 8 > 0 ? 1 : 0);
                    // The bound here is not offset by numLine and y is taken from i, so this case
                    // only works when numLine is 0, which is the value Decode starts it at.
                    for (int i = numLine; i < actualImageHeight; i++)
                    {
                        // Index of the byte in blockData whose bits are being unpacked.
                        int index2 = 0;
                        // Reads one packed pass row of intActualWidth bytes and advances charPos
                        // past it.
                        byte[] blockData = UnfilterRow(imageData, bytesPerPixel, backgroundData, intActualWidth, ref charPos);

                        // j counts pass pixels and is advanced inside the body. Each bit is tested
                        // against actualImageWidth, so a row stops partway through its last byte;
                        // with 2 pixels only the 0x80 and 0x40 bits are used and the remaining
                        // padding bits are skipped.
                        for (int j = 0; j < actualImageWidth;)
                        {

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index2] & 0x80) > 0 ? (byte)255 : (byte)0);

                                // Pass 1 pixel j of pass row i goes to output column j * 8 and row
                                // i * 8.
                                conversionResultImage.SetPixel(pixel, j * 8, i * 8);

                                j++;
                            }

                            //小于图像实际宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index2] & 0x40) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 8, i * 8);

                                j++;
                            }

                            //小于图像实际宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index2] & 0x20) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 8, i * 8);

                                j++;
                            }

                            //小于图像实际宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index2] & 0x10) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 8, i * 8);

                                j++;
                            }

                            //小于图像实际宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index2] & 0x8) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 8, i * 8);

                                j++;
                            }

                            //小于图像实际宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index2] & 0x4) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 8, i * 8);

                                j++;
                            }

                            //小于图像实际宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index2] & 0x2) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 8, i * 8);

                                j++;
                            }

                            //小于图像实际宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index2] & 0x1) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 8, i * 8);

                                j++;
                            }

                            // After up to eight pixels the next byte of the row is used.
                            index2++;
                        }

                        // Kept as the row above for the next row of this same pass only.
                        backgroundData = blockData;
                    }

                    // Adds this pass's row count so the next pass knows how many rows came before
                    // it.
                    numLine += actualImageHeight;
                    break;
                //第二次存储
                case 2:
                    // Pass 2 uses the same rows as pass 1, y = 0, 8, ..., so the row count is
                    // again height / 8 rounded up.
                    actualImageHeight = this.imageHeight / 8 + (this.imageHeight % 8 > 0 ? 1 : 0);

                    // Columns x = 4, 12, 20, ... below the width. One more column fits only when
                    // the remainder is at least 5: width 13 gives 1 + 1 = 2 (x 4 and 12), while
                    // width 12 gives 1 + 0 = 1, since x 12 would fall outside.
                    actualImageWidth = this.imageWidth / 8 + (this.imageWidth % 8 < 5 ? 0 : 1);
                    // Packed bytes per pass row, pixel count / 8 rounded up.
                    intActualWidth = actualImageWidth / 8 + (actualImageWidth % 8 > 0 ? 1 : 0);

                    // Output rows for this pass come from passRow and not from i, because i starts
                    // at numLine.
                    passRow = 0;

                    // i runs over numLine rows onward only to count actualImageHeight rows; its
                    // value is not used for placement.
                    for (int i = numLine; i < actualImageHeight + numLine; i++)
                    {
                        //字节偏移
                        int index = 0;

                        byte[] blockData = UnfilterRow(imageData, bytesPerPixel, backgroundData, intActualWidth, ref charPos);

                        for (int j = 0; j < actualImageWidth;)
                        {
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x80) > 0 ? (byte)255 : (byte)0);

                                // Pass 2 pixel j of pass row passRow goes to output column j * 8 +
                                // 4 and row passRow * 8.
                                conversionResultImage.SetPixel(pixel, j * 8 + 4, passRow * 8);
                                j++;
                            }

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x40) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 8 + 4, passRow * 8);
                                j++;
                            }

                            //小于图像实际宽度时
                            if (j < actualImageWidth)
                            {

                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x20) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 8 + 4, passRow * 8);
                                j++;
                            }//小于图像实际宽度时
                            if (j < actualImageWidth)
                            {

                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x10) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 8 + 4, passRow * 8);
                                j++;
                            }//小于图像实际宽度时
                            if (j < actualImageWidth)
                            {

                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x8) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 8 + 4, passRow * 8);
                                j++;
                            }//小于图像实际宽度时
                            if (j < actualImageWidth)
                            {

                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x4) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 8 + 4, passRow * 8);
                                j++;
                            }//小于图像实际宽度时
                            if (j < actualImageWidth)
                            {

                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x2) > 0 ? (byte)255 : (byte)0);
                                conversionResultImage.SetPixel(pixel, j * 8 + 4, passRow * 8);
                                j++;
                            }//小于图像实际宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x1) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 8 + 4, passRow * 8);
                                j++;
                            }

                            // With one bit per pixel this moves exactly one byte after the eight
                            // bit tests.
                            index += bytesPerPixel;
                        }

                        backgroundData = blockData;

                        passRow++;
                    }

                    // Rows of pass 2 are now counted into the running total handed to pass 3.
                    numLine += actualImageHeight;
                    break;
                //第三次存储
                case 3:
                    // Rows y = 4, 12, 20, ... below the height; an extra row only when the
                    // remainder is at least 5. Height 13 gives 1 + 1 = 2 rows, at y 4 and 12.
                    actualImageHeight = this.imageHeight / 8 + (this.imageHeight % 8 < 5 ? 0 : 1);
                    // Columns x = 0, 4, 8, ...: two per full group of eight, plus two more when
                    // the remainder reaches 5 so that both x = 8k and x = 8k + 4 fit.
                    actualImageWidth = (this.imageWidth / 8 + (this.imageWidth % 8 < 5 ? 0 : 1)) * 2;

                    // A remainder of 1 to 4 fits x = 8k but not x = 8k + 4, so one column is
                    // added. Width 10 gives (1 + 0) * 2 + 1 = 3 columns (0, 4, 8); width 13 gives
                    // (1 + 1) * 2 + 0 = 4 columns (0, 4, 8, 12).
                    actualImageWidth = actualImageWidth + (this.imageWidth % 8 >= 1 && this.imageWidth % 8 < 5 ? 1 : 0);

                    // Packed bytes per pass row; 4 pixels fit in 1 byte.
                    intActualWidth = actualImageWidth / 8 + (actualImageWidth % 8 > 0 ? 1 : 0);

                    passRow = 0;
                    for (int i = numLine; i < actualImageHeight + numLine; i++)
                    {
                        int index = 0;
                        byte[] blockData = UnfilterRow(imageData, bytesPerPixel, backgroundData, intActualWidth, ref charPos);

                        for (int j = 0; j < actualImageWidth;)
                        {

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x80) > 0 ? (byte)255 : (byte)0);

                                // Pass 3 pixel j goes to output column j * 4 and row passRow * 8 +
                                // 4.
                                conversionResultImage.SetPixel(pixel, j * 4, passRow * 8 + 4);
                                j++;
                            }

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x40) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 4, passRow * 8 + 4);
                                j++;
                            }

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x20) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 4, passRow * 8 + 4);
                                j++;
                            }

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x10) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 4, passRow * 8 + 4);
                                j++;
                            }

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x8) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 4, passRow * 8 + 4);
                                j++;
                            }

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x4) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 4, passRow * 8 + 4);
                                j++;
                            }

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x2) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 4, passRow * 8 + 4);
                                j++;
                            }

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x1) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 4, passRow * 8 + 4);
                                j++;
                            }

                            index += bytesPerPixel;
                        }

                        backgroundData = blockData;

                        passRow++;
                    }

                    // Rows of pass 3 are added to the running total.
                    numLine += actualImageHeight;
                    break;
                case 4:
                    // Rows y = 0, 4, 8, ...: two per full group of eight rows, plus a full pair
                    // when the remainder is 5 to 7.
                    actualImageHeight = (this.imageHeight / 8 + (this.imageHeight % 8 < 5 ? 0 : 1)) * 2;
                    // Columns x = 2, 6, 10, ...: two per full group of eight, plus a full pair
                    // only when the remainder is 7, so that both x = 8k + 2 and x = 8k + 6 fit.
                    actualImageWidth = (this.imageWidth / 8 + (this.imageWidth % 8 < 7 ? 0 : 1)) * 2;

                    // A height remainder of 1 to 4 fits only row 8k, so one row is added. Height
                    // 13 gives (1 + 1) * 2 + 0 = 4 rows: 0, 4, 8, 12.
                    actualImageHeight = actualImageHeight + (this.imageHeight % 8 >= 1 && this.imageHeight % 8 < 5 ? 1 : 0);
                    // A width remainder of 3 to 6 fits x = 8k + 2 but not 8k + 6. Width 13 gives
                    // (1 + 0) * 2 + 1 = 3 columns: 2, 6, 10.
                    actualImageWidth = actualImageWidth + (this.imageWidth % 8 >= 3 && this.imageWidth % 8 < 7 ? 1 : 0);

                    // Packed bytes per pass row; 3 pixels fit in 1 byte.
                    intActualWidth = actualImageWidth / 8 + (actualImageWidth % 8 > 0 ? 1 : 0);

                    passRow = 0;

                    for (int i = numLine; i < actualImageHeight + numLine; i++)
                    {
                        int index = 0;
                        byte[] blockData = UnfilterRow(imageData, bytesPerPixel, backgroundData, intActualWidth, ref charPos);

                        for (int j = 0; j < actualImageWidth;)
                        {
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x80) > 0 ? (byte)255 : (byte)0);

                                // Pass 4 pixel j goes to output column j * 4 + 2 and row passRow *
                                // 4.
                                conversionResultImage.SetPixel(pixel, j * 4 + 2, passRow * 4);
                                j++;
                            }

                            //小于图像实际宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x40) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 4 + 2, passRow * 4);
                                j++;
                            }

                            //小于图像实际宽度时
                            if (j < actualImageWidth)
                            {

                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x20) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 4 + 2, passRow * 4);
                                j++;
                            }

                            //小于图像实际宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x10) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 4 + 2, passRow * 4);
                                j++;
                            }

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x8) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 4 + 2, passRow * 4);
                                j++;
                            }

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x4) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 4 + 2, passRow * 4);
                                j++;
                            }

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x2) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 4 + 2, passRow * 4);
                                j++;
                            }

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x1) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 4 + 2, passRow * 4);
                                j++;
                            }

                            index += bytesPerPixel;
                        }

                        backgroundData = blockData;

                        passRow++;
                    }

                    // Rows of pass 4 are added to the running total.
                    numLine += actualImageHeight;
                    break;
                //第五次存储
                case 5:
                    // Rows y = 2, 6, 10, ...: two per full group of eight, plus a full pair only
                    // when the height remainder is 7.
                    actualImageHeight = (this.imageHeight / 8 + (this.imageHeight % 8 < 7 ? 0 : 1)) * 2;
                    // Columns x = 0, 2, 4, ...: four per full group of eight, plus four more only
                    // when the width remainder is 7.
                    actualImageWidth = (this.imageWidth / 8 + (this.imageWidth % 8 < 7 ? 0 : 1)) * 4;

                    // A height remainder of 3 to 6 fits y = 8k + 2 but not 8k + 6. Height 13 gives
                    // 1 * 2 + 1 = 3 rows: 2, 6, 10.
                    actualImageHeight = actualImageHeight + (this.imageHeight % 8 >= 3 && this.imageHeight % 8 < 7 ? 1 : 0);

                    // Partial groups add even columns: 3 for a remainder of 5 or 6, 2 for 3 or 4.
                    actualImageWidth = (actualImageWidth + (this.imageWidth % 8 >= 5 && this.imageWidth % 8 < 7 ? 3 : 0)) + (this.imageWidth % 8 >= 3 && this.imageWidth % 8 < 5 ? 2 : 0);

                    // A remainder of 1 or 2 fits only x = 8k. Width 13 ends at 4 + 3 = 7 columns:
                    // 0, 2, ..., 12, which is width / 2 rounded up.
                    actualImageWidth = actualImageWidth + (this.imageWidth % 8 >= 1 && this.imageWidth % 8 < 3 ? 1 : 0);

                    // Packed bytes per pass row; 7 pixels fit in 1 byte.
                    intActualWidth = actualImageWidth / 8 + (actualImageWidth % 8 > 0 ? 1 : 0);

                    passRow = 0;
                    for (int i = numLine; i < actualImageHeight + numLine; i++)
                    {
                        int index = 0;
                        byte[] blockData = UnfilterRow(imageData, bytesPerPixel, backgroundData, intActualWidth, ref charPos);

                        for (int j = 0; j < actualImageWidth;)
                        {
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x80) > 0 ? (byte)255 : (byte)0);

                                // Pass 5 pixel j goes to output column j * 2 and row passRow * 4 +
                                // 2.
                                conversionResultImage.SetPixel(pixel, j * 2, passRow * 4 + 2);
                                j++;
                            }

                            //小于图像实际大宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x40) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 2, passRow * 4 + 2);
                                j++;
                            }

                            //小于图像实际大宽度时
                            if (j < actualImageWidth)
                            {

                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x20) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 2, passRow * 4 + 2);
                                j++;
                            }

                            //小于图像实际大宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x10) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 2, passRow * 4 + 2);
                                j++;
                            }

                            //小于图像实际大宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x8) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 2, passRow * 4 + 2);
                                j++;
                            }

                            //小于图像实际大宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x4) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 2, passRow * 4 + 2);
                                j++;
                            }

                            //小于图像实际大宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x2) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 2, passRow * 4 + 2);
                                j++;
                            }

                            //小于图像实际大宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x1) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 2, passRow * 4 + 2);
                                j++;
                            }

                            index += bytesPerPixel;
                        }

                        backgroundData = blockData;

                        passRow++;
                    }

                    // Rows of pass 5 are added to the running total.
                    numLine += actualImageHeight;
                    break;
                //第六次存储
                case 6:
                    // Rows y = 0, 2, 4, ...: four per full group of eight, plus four more only
                    // when the height remainder is 7. Height 13 starts at 4.
                    actualImageHeight = (this.imageHeight / 8 + (this.imageHeight % 8 < 7 ? 0 : 1)) * 4;
                    // Columns x = 1, 3, 5, ...: every remainder 0 to 7 is below 8, so this term is
                    // always (width / 8) * 4 and the partial group is added below.
                    actualImageWidth = (this.imageWidth / 8 + (this.imageWidth % 8 < 8 ? 0 : 1)) * 4;

                    // Partial groups add even rows: 3 for a remainder of 5 or 6, 2 for 3 or 4.
                    // Height 13 reaches 4 + 3 = 7.
                    actualImageHeight = (actualImageHeight + (this.imageHeight % 8 >= 5 && this.imageHeight % 8 < 7 ? 3 : 0)) + (this.imageHeight % 8 >= 3 && this.imageHeight % 8 < 5 ? 2 : 0);

                    // A remainder of 1 or 2 adds row 8k only. For height 13 the total stays 7
                    // rows, 0 to 12, which is height / 2 rounded up.
                    actualImageHeight = actualImageHeight + (this.imageHeight % 8 >= 1 && this.imageHeight % 8 < 3 ? 1 : 0);

                    // Odd columns in a partial group: 3 for a remainder of 6 or 7, 2 for 4 or 5.
                    // Width 13 gives 4 + 2 = 6.
                    actualImageWidth = (actualImageWidth + (this.imageWidth % 8 >= 6 && this.imageWidth % 8 < 8 ? 3 : 0)) + (this.imageWidth % 8 >= 4 && this.imageWidth % 8 < 6 ? 2 : 0);

                    // A remainder of 2 or 3 fits only x = 8k + 1. Width 13 stays at 6 columns, 1
                    // to 11, which is width / 2 rounded down.
                    actualImageWidth = actualImageWidth + (this.imageWidth % 8 >= 2 && this.imageWidth % 8 < 4 ? 1 : 0);

                    // Packed bytes per pass row; 6 pixels fit in 1 byte.
                    intActualWidth = actualImageWidth / 8 + (actualImageWidth % 8 > 0 ? 1 : 0);

                    passRow = 0;

                    for (int i = numLine; i < actualImageHeight + numLine; i++)
                    {
                        int index = 0;
                        byte[] blockData = UnfilterRow(imageData, bytesPerPixel, backgroundData, intActualWidth, ref charPos);

                        for (int j = 0; j < actualImageWidth;)
                        {
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x80) > 0 ? (byte)255 : (byte)0);

                                // Pass 6 pixel j goes to output column j * 2 + 1 and row passRow *
                                // 2.
                                conversionResultImage.SetPixel(pixel, j * 2 + 1, passRow * 2);
                                j++;
                            }

                            //小于图像实际大宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x40) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 2 + 1, passRow * 2);
                                j++;
                            }

                            //小于图像实际大宽度时
                            if (j < actualImageWidth)
                            {

                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x20) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 2 + 1, passRow * 2);
                                j++;
                            }

                            //小于图像实际大宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x10) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 2 + 1, passRow * 2);
                                j++;
                            }

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x8) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 2 + 1, passRow * 2);
                                j++;
                            }

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x4) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 2 + 1, passRow * 2);
                                j++;
                            }

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x2) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 2 + 1, passRow * 2);
                                j++;
                            }

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x1) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j * 2 + 1, passRow * 2);
                                j++;
                            }

                            index += bytesPerPixel;
                        }

                        backgroundData = blockData;

                        passRow++;
                    }

                    // Rows of pass 6 are added to the running total.
                    numLine += actualImageHeight;
                    break;
                //第七次存储
                case 7:
                    // Rows y = 1, 3, 5, ...: a remainder is never 8, so this is (height / 8) * 4
                    // and the partial group is added below.
                    actualImageHeight = (this.imageHeight / 8 + (this.imageHeight % 8 == 8 ? 1 : 0)) * 4;

                    // Every column belongs to pass 7, so this part is (width / 8) * 8 and the
                    // remainder is added below.
                    actualImageWidth = (this.imageWidth / 8 + (this.imageWidth % 8 == 8 ? 1 : 0)) * 8;

                    // Odd rows in a partial group: 3 for a remainder of 6 or 7, 2 for 4 or 5, 1
                    // for 2 or 3. Height 13 gives 4 + 2 = 6 rows, 1 to 11, which is height / 2
                    // rounded down.
                    actualImageHeight = ((actualImageHeight + (this.imageHeight % 8 >= 6 && this.imageHeight % 8 < 8 ? 3 : 0)) + (this.imageHeight % 8 >= 4 && this.imageHeight % 8 < 6 ? 2 : 0)) + (this.imageHeight % 8 >= 2 && this.imageHeight % 8 < 4 ? 1 : 0);

                    // Exactly one term matches the remainder and adds it, so the total always
                    // equals the image width; width 13 gives 8 + 5 = 13.
                    actualImageWidth = (actualImageWidth + (this.imageWidth % 8 == 7 ? 7 : 0)) + (this.imageWidth % 8 == 6 ? 6 : 0) + (this.imageWidth % 8 == 5 ? 5 : 0) + (this.imageWidth % 8 == 4 ? 4 : 0) + (this.imageWidth % 8 == 3 ? 3 : 0) + (this.imageWidth % 8 == 2 ? 2 : 0) + (this.imageWidth % 8 == 1 ? 1 : 0);

                    // Packed bytes per pass row; 13 pixels need 2 bytes.
                    intActualWidth = actualImageWidth / 8 + (actualImageWidth % 8 > 0 ? 1 : 0);

                    passRow = 0;

                    for (int i = numLine; i < actualImageHeight + numLine; i++)
                    {
                        int index = 0;
                        byte[] blockData = UnfilterRow(imageData, bytesPerPixel, backgroundData, intActualWidth, ref charPos);

                        for (int j = 0; j < actualImageWidth;)
                        {
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x80) > 0 ? (byte)255 : (byte)0);

                                // Pass 7 pixel j goes straight to output column j and row passRow
                                // * 2 + 1, filling the odd rows completely.
                                conversionResultImage.SetPixel(pixel, j, passRow * 2 + 1);
                                j++;
                            }

                            //小于图像实际大宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x40) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j, passRow * 2 + 1);
                                j++;
                            }

                            //小于图像实际大宽度时
                            if (j < actualImageWidth)
                            {

                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x20) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j, passRow * 2 + 1);
                                j++;
                            }

                            //小于图像实际大宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x10) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j, passRow * 2 + 1);
                                j++;
                            }

                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x8) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j, passRow * 2 + 1);
                                j++;
                            }

                            //小于图像实际大宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x4) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j, passRow * 2 + 1);
                                j++;
                            }

                            //小于图像实际大宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x2) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j, passRow * 2 + 1);
                                j++;
                            }

                            //小于图像实际大宽度时
                            if (j < actualImageWidth)
                            {
                                //通过位运算判断图像点映射的点是透明点还是有色点
                                pixel = new ImageLoading.SolidBrush((blockData[index] & 0x1) > 0 ? (byte)255 : (byte)0);

                                conversionResultImage.SetPixel(pixel, j, passRow * 2 + 1);
                                j++;
                            }

                            index += bytesPerPixel;
                        }

                        backgroundData = blockData;

                        passRow++;
                    }

                    // After the last pass the total covers every pass row; for a 13 x 13 image the
                    // counts are 2 + 2 + 2 + 4 + 3 + 7 + 6 = 26 rows.
                    numLine += actualImageHeight;
                    break;
            }
        }
    }
}
