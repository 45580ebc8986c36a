/*
 * Decodes compressed image data with two bytes per pixel into a PixelImage of SolidBrush values.
 * Decode inflates ImageData.Data into one buffer, then unfilters it row by row through the base
 * class's UnfilterRow and turns each byte pair into one big-endian ushort. Non-interlaced rows map
 * straight onto the image. Interlaced data goes through DecodePass for passes 1 to 7 in order.
 * Every call shares a running row count and the byte offset into the buffer, so each pass resumes
 * where the last one stopped.
 */
using Drawing;
using ImageLoading;
using Compression;

namespace PngDecoding
{
    /// <summary>
    /// height and width are copied from ImageData once, when the decoder is built.
    /// </summary>
    class GrayscaleScanlineDecoder : ScanlineDecoderBase
    {
        int height;
        int width;
        int bytesPerPixel = 2;

        internal GrayscaleScanlineDecoder(PngFile pngFile) : base(pngFile)
        {
            height = ImageData.Height;
            width = ImageData.Width;
        }

        internal override PixelImage Decode(FormatCode format)
        {
            PixelImage _d = null;
            ZlibInflater _Stream = new ZlibInflater();
            _Stream.SetInput(ImageData.Data);

            byte[] _lstRaw = null;
            // _i is the read offset in the inflated buffer; each UnfilterRow call moves it past
            // one filter byte and the row's pixel bytes.
            int _i = 0;

            // InterlacedMode 0 means full rows stored top to bottom; any other value is decoded as
            // seven interlace passes.
            if (ImageData.InterlacedMode == 0)
            {
                // One filter byte per row on top of the pixels: a 10x10 image needs 10*10*2 + 10 =
                // 210 bytes.
                byte[] _Raw = new byte[height * width * bytesPerPixel + height];
                _Stream.Inflate(_Raw);

                _d = new PixelImage(height, width, format);
                // BackGround stays true while pixels are written and is reset only after the last
                // row.
                _d.BackGround = true;

                for (int i = 0; i < height; i++)
                {
                    byte[] _t = UnfilterRow(_Raw, bytesPerPixel, _lstRaw, width, ref _i);

                    int _i2 = 0;
                    int _j = 0;
                    while (_i2 < _t.Length)
                    {
                        // Operands evaluate left to right, so the first byte is the high one:
                        // 0x12, 0x34 give 0x1234 (4660). Each step eats two bytes, so _j ends at
                        // width.
                        SolidBrush _pixel = new SolidBrush((ushort)((_t[_i2++] << 8) + _t[_i2++]));
                        _d.SetPixel(_pixel, _j++, i);
                    }
                    // The unfiltered row becomes the row above for the next call; it is null only
                    // for the first row.
                    _lstRaw = _t;
                }

                _d.BackGround = false;
            }
            else
            {
                // Adds one filter byte per row of every pass; for 10x10 that is 20, so the buffer
                // is 200 + 20 = 220 bytes.
                byte[] _Raw = new byte[(height * width * bytesPerPixel) + GetInterlacedFilterBytes(height) ];
                _Stream.Inflate(_Raw);

                _d = new PixelImage(height, width, format);
                _d.BackGround = true;

                // _row and _i both carry over from one pass to the next, so the passes must run in
                // order 1 to 7.
                int _row = 0;
                for (int _pass = 1; _pass <= 7; _pass++)
                    DecodePass(_pass, _Raw, _d, ref _row, ref _i);

                _d.BackGround = false;
            }

            return _d;
        }

        //we have 7 pass 
        private void DecodePass(int passNumber, byte[] data, PixelImage image, ref int currentReadPosition, ref int currentPixelIndex)
        {
            // Each case decodes one Adam7 pass. passWidth is the pass's row count, taken from
            // height, and passHeight is its pixels per row, taken from width. Pixel _j of pass row
            // r lands at the pass's start offset plus _j and r times its steps.
            int passWidth, passHeight;
            // Null on every call, so the first row of each pass is unfiltered with no row above
            // it.
            byte[] lstRaw = null;

            // rowInSet gives the row coordinate within a pass; currentReadPosition only sets the
            // loop bounds.
            int rowInSet;

            switch (passNumber)
            {
                default:
                    return;

                // Pass 1 takes every 8th pixel both ways, starting from 0. For 10x10 both counts
                // are 1 + 1 = 2, giving columns 0 and 8 on rows 0 and 8.
                case 1:
                    //------------------------ calculate number of columns in a set
                    passWidth = height / 8 + ((height % 8) > 0 ? 1 : 0);

                    //------------------------ calculate number of rows in a set
                    passHeight = width / 8 + ((width % 8) > 0 ? 1 : 0);

                    // Pass 1 runs first, with currentReadPosition 0, so _i is itself the pass row.
                    for (int _i = currentReadPosition; _i < passWidth; _i++)
                    {
                        byte[] _Raw = UnfilterRow(data, bytesPerPixel, lstRaw, passHeight, ref currentPixelIndex);
                        int _i2 = 0;
                        for (int _j = 0; _j < passHeight; _j++)
                        {
                            SolidBrush _pixel = new SolidBrush((ushort)((_Raw[_i2] << 8) + _Raw[_i2 + 1]));
                            image.SetPixel(_pixel, _j * 8, _i * 8);
                            _i2 = _i2 + bytesPerPixel;
                        }
                        lstRaw = _Raw;
                    }

                    currentReadPosition = currentReadPosition + passWidth;
                    break;

                // Pass 2 covers columns 4, 12, ... on rows 0, 8, .... A column is added only when
                // width % 8 is 5 or more: width 10 gives 1 column, width 13 gives 2.
                case 2:
                    //------------------------ calculate number of columns in a set
                    passWidth = height / 8 + (height % 8 > 0 ? 1 : 0);

                    //------------------------ calculate number of rows in a set
                    passHeight = width / 8 + (width % 8 < 5 ? 0 : 1);

                    //-----------------------------------
                    rowInSet = 0;

                    for (int i = currentReadPosition; i < passWidth + currentReadPosition; i++)
                    {
                        byte[] _Raw = UnfilterRow(data, bytesPerPixel, lstRaw, passHeight, ref currentPixelIndex);
                        int _i2 = 0;
                        for (int _j = 0; _j < passHeight; _j++)
                        {
                            SolidBrush _pixel = new SolidBrush((ushort)((_Raw[_i2] << 8) + _Raw[_i2 + 1]));
                            image.SetPixel(_pixel, _j * 8 + 4, rowInSet * 8);
                            _i2 = _i2 + bytesPerPixel;
                        }
                        lstRaw = _Raw;
                        rowInSet++;
                    }

                    currentReadPosition += passWidth;
                    break;

                // Pass 3 covers rows 4, 12, ... and columns every 4 from 0. For 10x10, passWidth
                // is 1 + 0 = 1 and passHeight is (1 + 0) * 2 + 1 = 3, at columns 0, 4 and 8.
                case 3:
                    //------------------------ calculate number of columns in a set
                    int _csetw = height / 8;
                    int _csetws = (height % 8) < 5 ? 0 : 1;
                    passWidth = _csetw + _csetws;

                    //------------------------ calculate number of rows in a set
                    int _rsetw = width / 8;
                    int _rsetws = (width % 8) < 5 ? 0 : 1;
                    passHeight = (_rsetw + _rsetws) * 2;


                    // A partial last column group 1 to 4 wide still holds offset 0; a group 5 to 7
                    // wide is already counted by _rsetws.
                    passHeight += (width % 8) >= 1 && (width % 8) < 5 ? 1 : 0;


                    rowInSet = 0;

                    for (int i = currentReadPosition; i < passWidth + currentReadPosition; i++)
                    {
                        byte[] _Raw = UnfilterRow(data, bytesPerPixel, lstRaw, passHeight, ref currentPixelIndex);
                        int _i2 = 0;
                        for (int _j = 0; _j < passHeight; _j++)
                        {
                            SolidBrush _pixel = new SolidBrush((ushort)((_Raw[_i2] << 8) + _Raw[_i2 + 1]));
                            image.SetPixel(_pixel, _j * 4, rowInSet * 8 + 4);
                            _i2 = _i2 + bytesPerPixel;
                        }
                        lstRaw = _Raw;
                        rowInSet++;
                    }

                    currentReadPosition += passWidth;
                    break;

                // Pass 4 covers columns 2, 6, ... on rows 0, 4, .... For 10x10, passWidth is (1 +
                // 0) * 2 + 1 = 3 rows and passHeight is (1 + 0) * 2 + 0 = 2 pixels.
                case 4:
                    //------------------------ calculate number of columns in a set
                    int _csetr3 = height / 8;
                    int _csetr3s = (height % 8) < 5 ? 0 : 1;
                    passWidth = (_csetr3 + _csetr3s) * 2;

                    //------------------------ calculate number of rows in a set
                    int _rsetr3 = width / 8;
                    int _rsetr3s = (width % 8) < 7 ? 0 : 1;
                    passHeight = (_rsetr3 + _rsetr3s) * 2;


                    // In partial groups, 1 to 4 rows hold only row offset 0, and 3 to 6 columns
                    // hold only column offset 2.
                    passWidth += (height % 8) >= 1 && (height % 8) < 5 ? 1 : 0;
                    passHeight += (width % 8) >= 3 && (width % 8) < 7 ? 1 : 0;

                    rowInSet = 0;

                    for (int i = currentReadPosition; i < passWidth + currentReadPosition; i++)
                    {
                        byte[] _Raw = UnfilterRow(data, bytesPerPixel, lstRaw, passHeight, ref currentPixelIndex);
                        int _i2 = 0;
                        for (int _j = 0; _j < passHeight; _j++)
                        {
                            SolidBrush _pixel = new SolidBrush((ushort)((_Raw[_i2] << 8) + _Raw[_i2 + 1]));
                            image.SetPixel(_pixel, _j * 4 + 2, rowInSet * 4);
                            _i2 = _i2 + bytesPerPixel;
                        }
                        lstRaw = _Raw;
                        rowInSet++;
                    }

                    currentReadPosition += passWidth;
                    break;

                // Pass 5 covers rows 2, 6, ... and columns every 2 from 0. For 10x10 that is 2
                // rows and (1 + 0) * 4 + 1 = 5 pixels.
                case 5:
                    //------------------------ calculate number of columns in a set
                    int _csetr5 = height / 8;
                    int _csetr5s = (height % 8) < 7 ? 0 : 1;
                    passWidth = (_csetr5 + _csetr5s) * 2;

                    //------------------------ calculate number of rows in a set

                    int _rsetr5 = width / 8;
                    int _rsetr5s = (width % 8) < 7 ? 0 : 1;
                    passHeight = (_rsetr5 + _rsetr5s) * 4;


                    passWidth += (height % 8) >= 3 && (height % 8) < 7 ? 1 : 0;

                    // At most one line adds anything: a partial group 5-6 wide holds columns 0, 2
                    // and 4, one 3-4 wide holds 0 and 2, and one 1-2 wide holds 0.
                    passHeight += (width % 8) >= 5 && (width % 8) < 7 ? 3 : 0;
                    passHeight += (width % 8) >= 3 && (width % 8) < 5 ? 2 : 0;
                    passHeight += (width % 8) >= 1 && (width % 8) < 3 ? 1 : 0;

                    rowInSet = 0;

                    for (int i = currentReadPosition; i < passWidth + currentReadPosition; i++)
                    {
                        byte[] _Raw = UnfilterRow(data, bytesPerPixel, lstRaw, passHeight, ref currentPixelIndex);
                        int _i2 = 0;
                        for (int _j = 0; _j < passHeight; _j++)
                        {
                            SolidBrush _pixel = new SolidBrush((ushort)((_Raw[_i2] << 8) + _Raw[_i2 + 1]));
                            image.SetPixel(_pixel, _j * 2, rowInSet * 4 + 2);
                            _i2 = _i2 + bytesPerPixel;
                        }
                        lstRaw = _Raw;
                        rowInSet++;
                    }

                    currentReadPosition += passWidth;
                    break;

                // Pass 6 covers columns 1, 3, ... on rows 0, 2, .... For 10x10 both counts are 1 *
                // 4 + 1 = 5.
                case 6:
                    //------------------------ calculate number of columns in a set
                    int _csetr6 = height / 8;
                    int _csetr6s = (height % 8) < 7 ? 0 : 1;
                    passWidth = (_csetr6 + _csetr6s) * 4;

                    //------------------------ calculate number of rows in a set

                    int _rsetr6 = width / 8;
                    int _rsetr6s = (width % 8) < 8 ? 0 : 1;
                    passHeight = (_rsetr6 + _rsetr6s) * 4;


                    passWidth += (height % 8) >= 5 && (height % 8) < 7 ? 3 : 0;
                    passWidth += (height % 8) >= 3 && (height % 8) < 5 ? 2 : 0;
                    passWidth += (height % 8) >= 1 && (height % 8) < 3 ? 1 : 0;

                    // Counts the odd column offsets below a partial group's width: 6-7 adds 3, 4-5
                    // adds 2, 2-3 adds 1.
                    passHeight += (width % 8) >= 6 && (width % 8) < 8 ? 3 : 0;
                    passHeight += (width % 8) >= 4 && (width % 8) < 6 ? 2 : 0;
                    passHeight += (width % 8) >= 2 && (width % 8) < 4 ? 1 : 0;

                    rowInSet = 0;

                    for (int i = currentReadPosition; i < passWidth + currentReadPosition; i++)
                    {
                        byte[] _Raw = UnfilterRow(data, bytesPerPixel, lstRaw, passHeight, ref currentPixelIndex);
                        int _i2 = 0;
                        for (int _j = 0; _j < passHeight; _j++)
                        {
                            SolidBrush _pixel = new SolidBrush((ushort)((_Raw[_i2] << 8) + _Raw[_i2 + 1]));
                            image.SetPixel(_pixel, _j * 2 + 1, rowInSet * 2);
                            _i2 = _i2 + bytesPerPixel;
                        }
                        lstRaw = _Raw;
                        rowInSet++;
                    }

                    currentReadPosition += passWidth;
                    break;

                // Pass 7 covers every column of rows 1, 3, 5, .... The equality tests add width %
                // 8 back, so passHeight equals width; 10x10 gives 5 rows of 10 pixels.
                case 7:
                    //------------------------ calculate number of columns in a set
                    passWidth = ((height / 8) + ((height % 8) == 8 ? 1 : 0)) * 4;
                    passHeight = ((width / 8) + ((width % 8) == 8 ? 1 : 0)) * 8;

                    // Counts the odd row offsets below a partial group's height: 6-7 adds 3, 4-5
                    // adds 2, 2-3 adds 1.
                    passWidth += (height % 8) >= 6 && (height % 8) < 8 ? 3 : 0;
                    passWidth += (height % 8) >= 4 && (height % 8) < 6 ? 2 : 0;
                    passWidth += (height % 8) >= 2 && (height % 8) < 4 ? 1 : 0;

                    passHeight += (width % 8) == 7 ? 7 : 0;
                    passHeight += (width % 8) == 6 ? 6 : 0;
                    passHeight += (width % 8) == 5 ? 5 : 0;
                    passHeight += (width % 8) == 4 ? 4 : 0;
                    passHeight += (width % 8) == 3 ? 3 : 0;
                    passHeight += (width % 8) == 2 ? 2 : 0;
                    passHeight += (width % 8) == 1 ? 1 : 0;

                    rowInSet = 0;

                    for (int i = currentReadPosition; i < passWidth + currentReadPosition; i++)
                    {
                        byte[] _Raw = UnfilterRow(data, bytesPerPixel, lstRaw, passHeight, ref currentPixelIndex);
                        int _i2 = 0;
                        for (int _j = 0; _j < passHeight; _j++)
                        {
                            SolidBrush _pixel = new SolidBrush((ushort)((_Raw[_i2] << 8) + _Raw[_i2 + 1]));
                            image.SetPixel(_pixel, _j, rowInSet * 2 + 1);
                            _i2 = _i2 + bytesPerPixel;
                        }
                        lstRaw = _Raw;
                        rowInSet++;
                    }

                    currentReadPosition += passWidth;
                    break;
            }

        }
    }
}
