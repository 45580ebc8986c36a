/*
 * Reads a PDF image stream's dictionary and data, picks a decoder for it, and hands back either
 * the stored bytes or a re-encoded PNG. The constructor walks the dictionary once, filling the
 * size, filter, color space, palette, decode-parameter and soft-mask fields, and decodes a
 * compressed soft mask into one byte per pixel. TryCreateExtractor must run next: it chooses an
 * ImageDecoderBase from the last filter, bit depth, color space and palette, and sets the pixel
 * format. GetImage depends on that choice and either passes JPEG data through untouched or decodes
 * through the extractor and encodes a PNG.
 */
namespace Core.BelleTor.Merger;
internal class PdfImage
{
    private bool hasTransparency;
    private ImageCodecs.ImageDecoderBase imageExtractor;
    private int width;
    private int height;
    private int bitsPerComponent;
    /// <summary>
    /// Kept unresolved so GetLastFilter can handle a name, an array, or a reference to either.
    /// </summary>
    private PdfMerging.PdfObject2 filter;
    private PdfMerging.StreamObject softMaskStream;
    private PdfMerging.StreamObject paletteStream;
    private PdfMerging.PdfArray colorSpaceArray;
    private byte[] imageData;
    private string colorSpace;
    /// <summary>
    /// Starts as the raw soft-mask stream bytes and is replaced by decoded one-byte-per-pixel
    /// values when the raw length differs from width times height.
    /// </summary>
    private byte[] softMask;
    /// <summary>
    /// Lookup table of an Indexed color space, taken from a stream or a string; when it is present,
    /// 8-bit images can be sent to the indexed decoders.
    /// </summary>
    private byte[] paletteData;
    private PdfMerging.PdfObject2 decodeParms;
    /// <summary>
    /// K parameter for CCITT data: zero and negative values pick different fax decoders, and 0
    /// stays in place when no decode parameters set it.
    /// </summary>
    private int ccittK;
    private int columns;
    private bool encodedByteAlign;
    private bool endOfLine;
    private bool blackIs1;
    private PdfMerging.PdfObject2 decodeArray;
    /// <summary>
    /// Stays Rgb unless TryCreateExtractor finds a mono, indexed, CMYK or gray image.
    /// </summary>
    private ImagePixelFormat pixelFormat = ImagePixelFormat.Rgb;
    /// <summary>
    /// Predictor from the decode parameters; 1 is kept when none is given.
    /// </summary>
    private int predictor = 1;

    internal PdfImage() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="PdfImage"/> class.
    /// This constructor processes the raw PDF image stream dictionary
    /// and extracts all properties necessary for decoding and rendering
    /// the image data into an <see cref="ExtractedImage"/> object.
    /// </summary>
    /// <param name="streamObject">The raw PDF stream dictionary containing image metadata and filters.</param>
    internal PdfImage(PdfMerging.StreamObject streamObject)
    {
        // Iterate through the key-value pairs in the image dictionary
        for (PdfMerging.EntryNode item = streamObject.Head; item != null; item = item.Next)
        {
            // Keys are matched by object number. Every handled case ends with continue except the
            // decode-array case, whose break is the only way to reach the two statements after the
            // switch; unknown keys fall to default and are skipped.
            switch (item.Key.GetObjectNumber())
            {
                // Handle explicit exclusion of the image if directed
                case 211216860:
                    // This only flags the entry; no field is set from it.
                    item.Include = false;
                    continue;
                // Width of the image
                case 396774696:
                    // Resolve is applied every time, so both a direct number and an indirect
                    // reference yield the width; the height case below gets the same result by
                    // testing the kind first.
                    PdfMerging.PdfObject2 widthObject = item.Value.Resolve();
                    width = ((PdfMerging.NumberObjectBase)widthObject).GetIntValue();
                    continue;
                // Height of the image
                case 144087516:
                    if (item.Value.PdfObjectType == PdfMerging.PdfObjectKind.Reference) height = ((PdfMerging.NumberObjectBase)item.Value.Resolve()).GetIntValue();
                    else height = ((PdfMerging.NumberObjectBase)item.Value).GetIntValue();
                    continue;
                // Filter name or array
                case 111594775:
                    filter = item.Value;
                    continue;
                // Soft mask (image with transparency or blending)
                case 322313451:
                    // Only an indirect soft mask is taken; any other value leaves softMaskStream
                    // null, and the image is then treated as having no mask.
                    if (item.Value.PdfObjectType != PdfMerging.PdfObjectKind.Reference) continue;
                    softMaskStream = (PdfMerging.StreamObject)item.Value.Resolve();
                    continue;
                // Color space name or array (e.g., /DeviceRGB, /Indexed, /ICCBased)
                case 276615959:
                    // A reference is kept only when it resolves to an array; a reference to a name
                    // sets nothing, which leaves the color space unset.
                    if (item.Value.PdfObjectType == PdfMerging.PdfObjectKind.Reference)
                    {
                        if (item.Value.Resolve().PdfObjectType == PdfMerging.PdfObjectKind.Array)
                        {
                            colorSpaceArray = (PdfMerging.PdfArray)item.Value.Resolve();
                        }
                    }
                    else if (item.Value.PdfObjectType == PdfMerging.PdfObjectKind.Name)
                    {
                        colorSpace = ((PdfMerging.NameObjectBase)item.Value).GetName();
                    }
                    else if (item.Value.PdfObjectType == PdfMerging.PdfObjectKind.Array)
                    {
                        colorSpaceArray = (PdfMerging.PdfArray)item.Value.Resolve();
                    }

                    // Runs straight away, so palette data and ICC-derived names are read while the
                    // dictionary is still being walked; a direct name leaves colorSpaceArray null
                    // and SetColorSpace does nothing.
                    SetColorSpace();
                    continue;
                // Number of bits per color component (e.g., 1, 8, 16)
                case 399613543:
                    // Cast without resolving, so this expects a direct number rather than a
                    // reference.
                    bitsPerComponent = ((PdfMerging.NumberObjectBase)item.Value).GetIntValue();
                    continue;
                 // Decode parameters for predictor algorithms (e.g., PNG predictors)
                case 567551866:
                    decodeParms = item.Value.Resolve();
                    // Resolved first because the parameters may be an indirect dictionary or
                    // array.
                    SetDecodeParmsObject(decodeParms);
                    continue;
                // Decode array
                case 76954561:
                    break;
                default:
                    continue;
            }
            // Reached only from the decode-array case; a [1 0] array sets blackIs1, which is later
            // passed to the monochrome and Group 4 decoders.
            decodeArray = item.Value.Resolve();
            SetDecodeArray(decodeArray);
        }
        // Read the raw image data stream
        imageData = streamObject.GetRawData();

        // If a soft mask is defined, attempt to extract and overlay the mask
        if (softMaskStream != null)
        {
            // The raw bytes are used as the mask directly when they already hold one byte per
            // pixel.
            softMask = softMaskStream.GetRawData();
            // For example, a 100 by 50 image needs 5000 mask bytes; a mask stream of any other
            // length, such as compressed data, is decoded through a nested PdfImage instead.
            if (height * width != softMask.Length)
            {
                // Attempt to interpret and apply transparency mask from a PDF image
                PdfImage maskImage = new PdfImage(softMaskStream);
                // The nested image must have a positive size, a pixel count no larger than the
                // runtime's largest byte-array length, and a decoder. The product is computed as a
                // long so it cannot overflow int. If any check fails, the raw bytes stay as the
                // mask.
                if (maskImage.width > 0 && maskImage.height > 0
                    && (long)maskImage.width * maskImage.height <= 0x7FFFFFC7
                    && maskImage.TryCreateExtractor())
                {
                    maskImage.ImageExtractor.Decode(maskImage);
                    // Holds one byte per mask pixel, filled row by row, so the result has the mask
                    // image's own dimensions, which need not match this image's.
                    byte[] pixelData = new byte[maskImage.height * maskImage.width];
                    int pixelIndex = 0;
                    for (int y = 0; y < maskImage.height; y++)
                    {
                        for (int x = 0; x < maskImage.width; x++)
                        {
                            // Gray and raw decoders supply the pixel's Color value and the
                            // PimgFromAdobePDF kind supplies its Red channel; with any other
                            // decoder type the byte stays zero.
                            if (maskImage.ImageExtractor.Type == ImageCodecs.ImageDataKind.Monochrome || maskImage.ImageExtractor.Type == ImageCodecs.ImageDataKind.Raw)
                            {
                                pixelData[pixelIndex] = ((ImageModels.GrayImage)maskImage.ImageExtractor.Image.PixelData).ImageData[y][x].Color;
                            }
                            else if (maskImage.ImageExtractor.Type == ImageCodecs.ImageDataKind.PimgFromAdobePDF)
                            {
                                pixelData[pixelIndex] = ((ImageModels.RgbaImage)maskImage.ImageExtractor.Image.PixelData).ImageData[y][x].Red;
                            }
                            pixelIndex++;
                        }
                    }

                    softMask = pixelData;
                }
            }
        }
    }
    
    /// <summary>
    /// Derives colorSpace and the palette from colorSpaceArray when it is set. A four-entry array
    /// whose first entry is the name Indexed is read as base, highest index and lookup, and its
    /// base may be a name, an array or a reference to an array. Any other two-entry array goes to
    /// SetColorAndIndexValues, and arrays of other shapes leave the fields unchanged.
    /// </summary>
    private void SetColorSpace()
    {
        if (colorSpaceArray != null)
        {
            if (colorSpaceArray.Length != 4 || !(colorSpaceArray[0].Resolve() is PdfMerging.NameObjectBase family && family.GetName() == "Indexed"))
            {
                if (colorSpaceArray.Length == 2)
                {
                    SetColorAndIndexValues(colorSpaceArray);
                }
            }
            else if (colorSpaceArray[1].PdfObjectType == PdfMerging.PdfObjectKind.Name)
            {
                // A named base becomes the color space directly; for example, [Indexed DeviceRGB
                // 255 lookup] yields DeviceRGB plus the lookup bytes.
                colorSpace = ((PdfMerging.NameObjectBase)colorSpaceArray[1]).GetName();
                PdfMerging.PdfObject2 lookup = colorSpaceArray[3].Resolve();
                // A stream lookup supplies its raw data and returns, and a string lookup supplies
                // its bytes; any other kind leaves paletteData null, so the image is not treated
                // as indexed.
                if (lookup.PdfObjectType == PdfMerging.PdfObjectKind.Stream)
                {
                    paletteStream = (PdfMerging.StreamObject)lookup;
                    paletteData = paletteStream.GetRawData();
                    return;
                }
                if (lookup.PdfObjectType == PdfMerging.PdfObjectKind.String) 
                {

                    paletteData = ((PdfMerging.StringObjectBase)lookup.Resolve()).GetRawBytes();
                }
            } else
            {
                // An inline array base has its profile's component count turned into a device name
                // when it has two entries, and the lookup is then read the same way as for a named
                // base.
                if (colorSpaceArray[1].PdfObjectType == PdfMerging.PdfObjectKind.Array)
                {
                    PdfMerging.PdfArray Array = (PdfMerging.PdfArray)colorSpaceArray[1];
                    if (Array.Length == 2)
                    {
                        SetColorAndIndexValues(Array);
                    }
                    PdfMerging.PdfObject2 lookupObj = colorSpaceArray[3].Resolve();
                    if (lookupObj.PdfObjectType == PdfMerging.PdfObjectKind.Stream)
                    {
                        paletteStream = (PdfMerging.StreamObject)lookupObj;
                        paletteData = paletteStream.GetRawData();
                    }
                    else if (lookupObj.PdfObjectType == PdfMerging.PdfObjectKind.String)
                    {
                        paletteData = ((PdfMerging.StringObjectBase)lookupObj).GetRawBytes();
                    }

                }
                else if (colorSpaceArray[1].PdfObjectType == PdfMerging.PdfObjectKind.Reference)
                {
                    // A referenced base is resolved and cast to an array, then handled exactly
                    // like the inline array case.
                    PdfMerging.PdfArray Array = (PdfMerging.PdfArray)colorSpaceArray[1].Resolve();
                    if (Array.Length == 2)
                    {
                        SetColorAndIndexValues(Array);
                    }
                    PdfMerging.PdfObject2 iObj= colorSpaceArray[3].Resolve();
                    if (iObj.PdfObjectType == PdfMerging.PdfObjectKind.Stream)
                    {
                        paletteStream = (PdfMerging.StreamObject)iObj;
                        paletteData = paletteStream.GetRawData();

                    }else if (iObj.PdfObjectType == PdfMerging.PdfObjectKind.String)
                    {
                       
                        paletteData = ((PdfMerging.StringObjectBase)iObj.Resolve()).GetRawBytes();
                    }

                }
            }
           
        }
    }

    /// <summary>
    /// Reads the profile stream in the second entry and maps its component count to a device name:
    /// 3 gives DeviceRGB, 1 gives DeviceGray and 4 gives DeviceCMYK. Any other count, or a second
    /// entry that is not a stream, leaves colorSpace as it was.
    /// </summary>
    private void SetColorAndIndexValues(PdfMerging.PdfArray array)
    {
        if (array[1].Resolve().PdfObjectType == PdfMerging.PdfObjectKind.Stream)
        {
            JpegIccProfiles.IccProfileCompressor profile = new JpegIccProfiles.IccProfileCompressor(((PdfMerging.StreamObject)array[1].Resolve()).GetRawData());

            if (profile.Components == 3)
            {
                colorSpace = "DeviceRGB";
            }
            else if (profile.Components == 1)
            {
                colorSpace = "DeviceGray";
            }
            else if (profile.Components == 4)
            {
                colorSpace = "DeviceCMYK";
            }
        }
        
    }

    /// <summary>
    /// Accepts one dictionary or an array of them. Each non-null array entry is resolved and
    /// applied in order, so a key set by a later dictionary overwrites the same key from an earlier
    /// one; other kinds are ignored.
    /// </summary>
    private void SetDecodeParmsObject(PdfMerging.PdfObject2 parms)
    {
        if (parms.PdfObjectType == PdfMerging.PdfObjectKind.Array)
        {
            PdfMerging.PdfArray array = (PdfMerging.PdfArray)parms;
            for (int i = 0; i < array.Length; i++)
            {
                PdfMerging.PdfDictionary dictionary = null;
                if (array[i].PdfObjectType != PdfMerging.PdfObjectKind.Null)
                {
                    dictionary = (PdfMerging.PdfDictionary)array[i].Resolve();
                    SetDecodeParams(dictionary);
                }
            }

            return;
        }

        if (parms.PdfObjectType == PdfMerging.PdfObjectKind.Dictionary)
        {
            PdfMerging.PdfDictionary dictionary = (PdfMerging.PdfDictionary)parms;
            SetDecodeParams(dictionary);
        }
    }

    /// <summary>
    /// Only a two-entry numeric array equal to [1 0] has an effect, and it can only set blackIs1 to
    /// true; [0 1] or any other array leaves the flag as it was.
    /// </summary>
    private void SetDecodeArray(PdfMerging.PdfObject2 decode)
    {
        if (decode.PdfObjectType == PdfMerging.PdfObjectKind.Array)
        {
            PdfMerging.PdfArray array = (PdfMerging.PdfArray)decode;
            
            if (array.Length == 2)
            {
                PdfMerging.NumberObjectBase first = (PdfMerging.NumberObjectBase)array[0];
                PdfMerging.NumberObjectBase second = (PdfMerging.NumberObjectBase)array[1];
                if (first.GetIntValue() == 1 && second.GetIntValue() == 0)
                {
                    blackIs1 = true;
                }
            }
        }
    }

    /// <summary>
    /// Copies the predictor, K, columns, end-of-line, byte-align and black flags from the
    /// dictionary; the black-flag case breaks out of the switch to the assignment after it. Because
    /// this sets blackIs1 either way while the decode array can only set it true, dictionary order
    /// matters. A [1 0] decode array read after the parameters forces true, and parameters read
    /// after the array overwrite it.
    /// </summary>
    private void SetDecodeParams(PdfMerging.PdfDictionary dict)
    {
        for (PdfMerging.EntryNode item = dict.Head; item != null; item = item.Next)
        {
            switch (item.Key.GetObjectNumber())
            {
                case 272962267:
                    predictor = ((PdfMerging.NumberObjectBase)item.Value).GetIntValue();
                    continue;
                case 11:
                    ccittK = ((PdfMerging.NumberObjectBase)item.Value).GetIntValue();
                    continue;
                case 62834398:
                    columns = ((PdfMerging.NumberObjectBase)item.Value).GetIntValue();
                    continue;
                case 86826969:
                    endOfLine = ((PdfMerging.PdfBoolean)item.Value).GetValue();
                    continue;
                case 92854339:
                    encodedByteAlign = ((PdfMerging.PdfBoolean)item.Value).GetValue();
                    continue;
                case 45253658:
                    break;
                default:
                    continue;
            }
            blackIs1 = ((PdfMerging.PdfBoolean)item.Value).GetValue();
        }
    }

    /// <summary>
    /// Determines the appropriate image extractor implementation based on the PDF image filter(s),
    /// color space, image bit depth, and decode parameters.
    /// </summary>
    /// <returns>True if a suitable extractor was found and initialized; otherwise, false.</returns>
    internal bool TryCreateExtractor()
    {
        // Only the last listed filter decides the decoder; an absent filter gives an empty string,
        // which selects the unfiltered branch.
        string lastFilter = GetLastFilter(filter);

        if (lastFilter == "")
        {
            // For unfiltered 8-bit data, a palette picks the indexed decoder only with a DeviceRGB
            // base. Without a palette, RGB takes the RGBA decoder when a soft mask exists and the
            // RGB decoder when not, gray takes the raw decoder and CMYK the CMYK decoder. Any
            // other combination leaves the extractor null.
            if (bitsPerComponent == 8)
            {
                if (paletteData != null)
                {
                    if (colorSpace == "DeviceRGB")
                    {
                        imageExtractor = new ImageCodecs.IndexedImageDecoder();
                    }
                }
                else if (colorSpace == "DeviceRGB")
                {
                    if (softMask != null)
                    {
                        imageExtractor = new ImageCodecs.PredictedRgbaDecoder();
                    }
                    else
                    {
                        imageExtractor = new ImageCodecs.PredictedRgbDecoder();
                    }
                }
                else if (colorSpace == "DeviceGray")
                {
                    imageExtractor = new ImageCodecs.RawImageDecoder();
                }
                else if (colorSpace == "DeviceCMYK")
                {
                    imageExtractor = new ImageCodecs.PredictedCmykDecoder();
                }
            }
            else if (bitsPerComponent == 16)
            {
                // The first test holds for every DeviceCMYK image and for any image with at least
                // 8 bytes per pixel, so those take the 16-bit CMYK decoder. The RGB and gray tests
                // follow the same pattern with 6 and 2 bytes per pixel. For example, a 10 by 10
                // DeviceGray image with 700 bytes fails the first test (800) but passes the second
                // (600), so it gets an RGB decoder.
                if (colorSpace == "DeviceCMYK" && imageData.Length >= width * height * 8
                    || colorSpace == "DeviceCMYK" && imageData.Length < width * height * 8
                    || imageData.Length >= width * height * 8
                  )
                {
                    imageExtractor = new ImageCodecs.SixteenBitCmykDecoder();
                }
                else if (colorSpace == "DeviceRGB" && imageData.Length >= width * height * 6
                    || colorSpace == "DeviceRGB" && imageData.Length < width * height * 6
                    || imageData.Length >= width * height * 6)
                {
                    if (softMask != null)
                    {
                        imageExtractor = new ImageCodecs.SixteenBitRgbaDecoder();
                    }
                    else
                    {
                        imageExtractor = new ImageCodecs.SixteenBitRgbDecoder();
                    }
                }
                else if (colorSpace == "DeviceGray" && imageData.Length >= width * height * 2
                    || colorSpace == "DeviceGray" && imageData.Length < width * height * 2
                    || imageData.Length >= width * height * 2
                  )
                {
                    imageExtractor = new ImageCodecs.SixteenBitGrayDecoder();
                }
            }
            else if (bitsPerComponent == 1)
            {
                // Unfiltered 1-bit data goes to the monochrome builder together with the blackIs1
                // flag gathered from the decode parameters or the decode array.
                imageExtractor = new ImageCodecs.MonochromeImageBuilder(blackIs1);
            }
        }
        else if (lastFilter == "FlateDecode")
        {
            // For Flate-compressed data at 8 bits, a palette selects the decoder by base color
            // space: RGB or Black goes to the indexed decoder, gray to the raw decoder and CMYK to
            // the CMYK decoder. Without a palette the choice matches the unfiltered case, and
            // 16-bit data is chosen by color space alone.
            if (bitsPerComponent == 8)
            {
                if (paletteData != null)
                {
                    if (colorSpace == "DeviceRGB" || colorSpace == "Black")
                    {
                        imageExtractor = new ImageCodecs.IndexedImageDecoder();
                    }
                    else if (colorSpace == "DeviceGray")
                    {
                        imageExtractor = new ImageCodecs.RawImageDecoder();
                    }
                    else if (colorSpace == "DeviceCMYK")
                    {
                        imageExtractor = new ImageCodecs.PredictedCmykDecoder();
                    }
                }
                else if (colorSpace == "DeviceRGB")
                {
                    if (softMask != null)
                    {
                        imageExtractor = new ImageCodecs.PredictedRgbaDecoder();
                    }
                    else
                    {
                        imageExtractor = new ImageCodecs.PredictedRgbDecoder();
                    }
                }
                else if (colorSpace == "DeviceGray")
                {
                    imageExtractor = new ImageCodecs.RawImageDecoder();
                }
                else if (colorSpace == "DeviceCMYK")
                {
                    imageExtractor = new ImageCodecs.PredictedCmykDecoder();
                }
            }
            else if (bitsPerComponent == 16)
            {
                if (colorSpace == "DeviceRGB")
                {
                    if (softMask != null)
                    {
                        imageExtractor = new ImageCodecs.SixteenBitRgbaDecoder();
                    }
                    else
                    {
                        imageExtractor = new ImageCodecs.SixteenBitRgbDecoder();
                    }
                }
                else if (colorSpace == "DeviceGray")
                {
                    imageExtractor = new ImageCodecs.SixteenBitGrayDecoder();
                }
                else if (colorSpace == "DeviceCMYK")
                {
                    imageExtractor = new ImageCodecs.SixteenBitCmykDecoder();
                }
            }
            else if (bitsPerComponent == 2)
            {
                // 2-bit and 4-bit Flate images get index-based decoders whatever colorSpace or
                // paletteData hold.
                imageExtractor = new ImageCodecs.IndexedBitDecoder();
            }
            else if (bitsPerComponent == 4)
            {
                imageExtractor = new ImageCodecs.FourBitIndexedDecoder();
            }
            else if (bitsPerComponent == 1)
            {
                imageExtractor = new ImageCodecs.MonochromeImageBuilder(blackIs1);
            }
        }
        else if (lastFilter == "DCTDecode")
        {
            // DCT data gets the same decoder whatever its depth or color space.
            imageExtractor = new ImageCodecs.ImageElement();
        }
        else if (lastFilter == "JBIG2Decode")
        {

        }
        else if (lastFilter == "JPXDecode")
        {

        }
        else if (lastFilter == "CCITTFaxDecode")
        {
            // A K of 0 selects the Group 3 style decoder with columns and the two line flags; a
            // negative K selects the Group 4 decoder with columns and blackIs1.
            if (ccittK == 0)
            {
                imageExtractor = new ImageCodecs.CcittFaxDecoder(columns, endOfLine, encodedByteAlign);
            }
            else if (ccittK < 0)
            {
                imageExtractor = new ImageCodecs.Group4FaxDecoder(columns, blackIs1);
            }
        }
        else if (lastFilter == "RunLengthDecode")
        {
            imageExtractor = new ImageCodecs.RunLengthImage();
        }

        // Success depends only on whether a decoder was created. The pixel-format checks run in
        // priority order, so a 1-bit image is Mono even with a palette, a palette wins over CMYK
        // or gray, and everything else stays Rgb.
        if (imageExtractor != null)
        {
            if (softMask != null)
            {
                // Transparency reflects only that soft-mask bytes exist, whether or not they were
                // decoded.
                hasTransparency = true;
            }

            if (bitsPerComponent == 1)
            {
                pixelFormat = ImagePixelFormat.Mono;
            }
            else if (paletteData != null)
            {
                pixelFormat = ImagePixelFormat.Indexed;
            }
            else if (colorSpace == "DeviceCMYK")
            {
                pixelFormat = ImagePixelFormat.Cmyk;
            }
            else if (colorSpace == "DeviceGray")
            {
                pixelFormat = ImagePixelFormat.GrayScale;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the name of a single filter, or the last name in a filter array, after resolving one
    /// level of reference; null or any other kind gives an empty string. For example, [FlateDecode
    /// DCTDecode] yields DCTDecode.
    /// </summary>
    private string GetLastFilter(PdfMerging.PdfObject2 filterObject)
    {
        string result = "";
        if (filterObject != null)
        {
            if (filterObject.PdfObjectType == PdfMerging.PdfObjectKind.Reference)
            {
                filterObject = filterObject.Resolve();
            }

            if (filterObject.PdfObjectType == PdfMerging.PdfObjectKind.Array)
            {
                PdfMerging.PdfArray filters = (PdfMerging.PdfArray)filterObject;
                result = ((PdfMerging.NameObjectBase)filters[filters.Length - 1]).GetName();
            }
            else if (filterObject.PdfObjectType == PdfMerging.PdfObjectKind.Name)
            {
                result = ((PdfMerging.NameObjectBase)filterObject).GetName();
            }
        }
        return result;
    }

    public int Width
    {
        get { return width; }
    }

    public int Height
    {
        get { return height; }
    }

    public bool HasTransperency
    {
        get { return hasTransparency; }
    }

    public ImagePixelFormat PixelFormat
    {
        get { return pixelFormat; }
    }

    public int BitsPerComponent
    {
        get { return bitsPerComponent; }
    }

    internal byte[] ImageData
    {
        get { return imageData; }
    }

    internal byte[] Softmask
    {
        get { return softMask; }
    }

    internal byte[] HashData
    {
        get { return paletteData; }
    }

    internal int Predictor
    {
        get { return predictor; }
    }

    internal string Color
    {
        get { return colorSpace; }
    }

    internal ImageCodecs.ImageDecoderBase ImageExtractor
    {
        get { return imageExtractor; }
    }
    
    public ExtractedImage GetImage()
    {
        // Needs a successful TryCreateExtractor first, because imageExtractor is dereferenced
        // here. When the decoder kind is PimgFromAdobePDF and there is no soft mask, the stored
        // stream bytes are returned as JPEG without decoding; otherwise the image is decoded and
        // encoded as PNG.
        if (imageExtractor.Type == ImageCodecs.ImageDataKind.PimgFromAdobePDF && softMask == null)
        {
            return new ExtractedImage(imageData, ImageKind.Jpeg);
        }
        // Decode is given this object and Image is read afterwards, so the two calls must stay in
        // this order.
        imageExtractor.Decode(this);

        return new ExtractedImage(PngEncoding.PngEncoder.ToBytes(imageExtractor.Image), ImageKind.Png);
    }

    /// <summary>
    /// Writes the extracted image to a file.
    /// </summary>
    /// <param name="filePath">The path to the image file.</param>
    /// <param name="addFileExtension">Determines if the file path contains a file extension.</param>
    public void GetImage(string filePath, bool addFileExtension = true)
    {
        // Works like GetImage. Passthrough data is written as-is with a .jpg suffix when
        // addFileExtension is true, decoded images are saved as PNG with a .png suffix, and with
        // false the path is used unchanged.
        if (imageExtractor.Type == ImageCodecs.ImageDataKind.PimgFromAdobePDF && softMask == null)
        {
            if (addFileExtension)
            {
                System.IO.File.WriteAllBytes(filePath + ".jpg", imageData);
            }
            else
            {
                System.IO.File.WriteAllBytes(filePath, imageData);
            }

            return;
        }

        imageExtractor.Decode(this);

        if (addFileExtension)
        {
            PngEncoding.PngEncoder.Save(imageExtractor.Image, filePath + ".png");
        }
        else
        {
            PngEncoding.PngEncoder.Save(imageExtractor.Image, filePath);
        }
    }
}
