namespace Core.BelleTor.Merger;
/// <summary>
/// Represents a 3D content stream contained in a PDF file.
/// </summary>
internal class Poster3DAnnotation
{
    /// <summary>
    /// Holds a 3D stream's raw data and its optional poster image.
    /// </summary>
    private PdfMerging.StreamObject dataStream;
    private PdfMerging.PdfDictionary posterDictionary;
    private byte[] data;
    private Image3DType imageType;
    private PdfImage posterImage;
    private string subtype = "";

    internal Poster3DAnnotation(PdfMerging.PdfDictionary streamObject)
    {
        // Iterate through the dictionary entries of the 3D stream
        for (PdfMerging.EntryNode item = streamObject.Head; item != null; item = item.Next)
        {
            // Keys are matched by object number, and unknown keys are ignored. A repeated key is
            // read again, and its last entry wins.
            switch (item.Key.GetObjectNumber())
            {
                // Dictionary that holds the poster image
                case 80:
                    // The value must resolve to a dictionary, or the cast throws.
                    posterDictionary = (PdfMerging.PdfDictionary)item.Value.Resolve();
                    ReadPosterImage(posterDictionary); // Parse nested dictionaries
                    break;
                // Stream that holds the 3D data
                case 209156:
                    // Only indirect 3D data is read. A direct value leaves data null and imageType
                    // at its default.
                    if (item.Value.PdfObjectType == PdfMerging.PdfObjectKind.Reference)
                    {
                        dataStream = (PdfMerging.StreamObject)item.Value.Resolve();
                        ReadDataStream(dataStream); // Process stream with subtype
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Parses the 3D stream's dictionary to determine its subtype and extract binary data.
    /// </summary>
    /// <param name="streamObject">The raw stream object containing dictionary and data.</param>
    private void ReadDataStream(PdfMerging.StreamObject streamObject)
    {
        // Iterate through the keys to find "Subtype"
        for (PdfMerging.EntryNode item = streamObject.Head; item != null; item = item.Next)
        {
            if (item.Key.GetObjectNumber() == 332800284) // "Subtype"
            {
                subtype = ((PdfMerging.NameObjectBase)item.Value.Resolve()).GetName(); // Extract the subtype string
            }
        }

        // Determine if it is a U3D or PRC 3D stream
        if (subtype.Equals("U3D"))
        {
            imageType = Image3DType.U3D;
        }
        else if (subtype.Equals("PRC"))
        {
            imageType = Image3DType.Prc;
        }

        // Store the raw 3D data
        data = streamObject.GetRawData(); // Gets the binary stream content
    }

    /// <summary>
    /// Parses the 3D annotation dictionary to find poster images and 3D content.
    /// </summary>
    /// <param name="streamObject">The dictionary containing 3D data.</param>
    private void ReadPosterImage(PdfMerging.PdfDictionary streamObject)
    {
        // Follows three nested dictionaries. If several image streams are found, the last one
        // becomes posterImage. The result of TryCreateExtractor is not checked, so GetPosterImage
        // throws when no extractor was found.
        PdfMerging.PdfDictionary image = null;
        PdfMerging.PdfDictionary resources = null;
        PdfMerging.PdfDictionary xObjects = null;
        PdfMerging.EntryNode head;

        // Look for image subdictionary with key 14
        for (head = streamObject.Head; head != null; head = head.Next)
        {
            if (head.Key.GetObjectNumber() == 14)
            {
                image = (PdfMerging.PdfDictionary)head.Value.Resolve();
            }
        }

        if (image != null)
        {
            // Look for dictionary with key 308085382
            for (head = image.Head; head != null; head = head.Next)
            {
                if (head.Key.GetObjectNumber() == 308085382)
                {
                    resources = (PdfMerging.PdfDictionary)head.Value.Resolve();
                }
            }

            if (resources != null)
            {
                // Look for inner dictionary with key 406725201
                for (head = resources.Head; head != null; head = head.Next)
                {
                    if (head.Key.GetObjectNumber() == 406725201)
                    {
                        xObjects = (PdfMerging.PdfDictionary)head.Value.Resolve();
                    }
                }

                if (xObjects != null)
                {
                    // Iterate through items in the dictionary
                    for (head = xObjects.Head; head != null; head = head.Next)
                    {
                        PdfMerging.PdfObject2 value = head.Value;
                        // Only indirect entries can lead to image streams; direct values are
                        // skipped.
                        if (value.PdfObjectType != PdfMerging.PdfObjectKind.Reference)
                        {
                            continue;
                        }

                        // Find the referenced stream
                        PdfMerging.PdfObject2 resolved = value.Resolve();
                        if (resolved.PdfObjectType == PdfMerging.PdfObjectKind.Stream)
                        {
                            PdfMerging.StreamObject stream = (PdfMerging.StreamObject)resolved;

                            // Check if the subtype is an image
                            if (stream.Subtype == PdfMerging.PdfDictionarySubtype.Image)
                            {
                                // Construct image extractor from embedded stream
                                posterImage = new PdfImage(stream);
                                posterImage.TryCreateExtractor();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gets the width of the embedded poster image.
    /// </summary>
    public int Width
    {
        // This and the properties below require a poster image. posterImage is null when none was
        // found, and then they throw NullReferenceException.
        get { return posterImage.Width; }
    }

    /// <summary>
    /// Gets the height of the embedded poster image.
    /// </summary>
    public int Height
    {
        get { return posterImage.Height; }
    }

    /// <summary>
    /// Gets whether the poster image supports transparency.
    /// </summary>
    public bool HasTransperency
    {
        get { return posterImage.HasTransperency; }
    }

    /// <summary>
    /// Gets pixel format of the poster image.
    /// </summary>
    public ImagePixelFormat PixelFormat
    {
        get { return posterImage.PixelFormat; }
    }

    /// <summary>
    /// Gets bit per component (color channel) of the poster image.
    /// </summary>
    public int BitsPerComponent
    {
        get { return posterImage.BitsPerComponent; }
    }

    /// <summary>
    /// Returns the decoded poster image from the 3D content stream.
    /// </summary>
    /// <returns>The decoded image.</returns>
    public ExtractedImage GetPosterImage()
    {
        return posterImage.GetImage();
    }

    /// <summary>
    /// Writes the poster image to the specified file path.
    /// </summary>
    /// <param name="filePath">The output file path.</param>
    public void GetPosterImage(string filePath)
    {
        posterImage.GetImage(filePath, true);
    }

    /// <summary>
    /// Returns the embedded 3D data stream (e.g., U3D or PRC).
    /// </summary>
    /// <returns>A decoded 3D content stream.</returns>
    public Image3DData Get3DImage()
    {
        // posterImage is passed on as is and may be null.
        return new Image3DData(data, imageType, posterImage);
    }

    /// <summary>
    /// Writes the 3D stream data to the specified file.
    /// </summary>
    /// <param name="filePath">Target file path.</param>
    /// <param name="addFileExtension">Determines if the file path contains a file extension.</param>
    public void Get3DImage(string filePath, bool addFileExtension = true)
    {
        if (addFileExtension)
        {
            // For example, "model" with subtype U3D gives "model.U3D". With no Subtype entry the
            // name ends in a bare dot.
            System.IO.File.WriteAllBytes(filePath + "." + subtype, data);
        }
        else
        {
            System.IO.File.WriteAllBytes(filePath, data);
        }
    }
}
