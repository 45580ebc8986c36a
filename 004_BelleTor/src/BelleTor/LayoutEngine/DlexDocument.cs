using Native.Constants;
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;

namespace BelleTor.LayoutEngine
{
    /// <summary>
    /// Holds a parsed layout definition: document properties, fonts, font families and the report
    /// body. Every constructor ends in ReadDocument, so a constructed instance has been fully read,
    /// or the constructor threw.
    /// </summary>
    internal class DlexDocument
    {
        private ResourceProvider resourceProvider;
        private String id;
        private String author = String.Empty;
        private String keywords = String.Empty;
        private String title = String.Empty;
        private String subject = String.Empty;
        private ReportBody documentParts;
        private FontCollection fonts = new FontCollection();
        private FontFamilyCollection fontFamilies;

        public DlexDocument(String filePath) {
            // Resources such as pictures are looked up relative to the folder that holds the
            // layout file.
            resourceProvider = new ResourceLocator(Path.GetDirectoryName(filePath));
            FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            DlexReader fileDom = new DlexReader(fileStream, this);

            // ReadDocument runs after the stream is closed, so DlexReader has to take in
            // everything it needs when it is constructed.
            fileStream.Close();

            this.ReadDocument(fileDom);
        }

        /// <overloads>
        /// Initializes a new instance of the <see cref="DlexDocument"/> class.
        /// </overloads>
        ///
        /// <summary>
        /// Initializes a new instance of the <see cref="DlexDocument"/> class.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> from which layout information should be retrieved.</param>

        public DlexDocument(Stream stream) : this(stream, (ResourceProvider)null) {}

        /// <summary>
        /// Initializes a new instance of the <see cref="DlexDocument"/> class.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> from which layout information should be retrieved.</param>
        /// <param name="basePath">The base path of files used such as pictures.</param>
        public DlexDocument(Stream stream, String basePath) {
            resourceProvider = new ResourceLocator(basePath);
            DlexReader fileDom = new DlexReader(stream, this);

            // The caller's stream is closed here too, so it can't be used again after this
            // constructor returns.
            stream.Close();

            this.ReadDocument(fileDom);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DlexDocument"/> class.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> from which layout information should be retrieved.</param>
        /// <param name="resourceProvider">An object that provides access to resources such as pictures.</param>
        public DlexDocument(Stream stream, ResourceProvider resourceProvider) {
            // May be null; the single-argument Stream and Byte[] constructors pass null.
            this.resourceProvider = resourceProvider;
            DlexReader fileDom = new DlexReader(stream, this);

            stream.Close();

            this.ReadDocument(fileDom);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DlexDocument"/> class.
        /// </summary>
        /// <param name="byteArray">The byte array from which layout information should be retrieved.</param>
        public DlexDocument(Byte[] byteArray) : this(byteArray, (ResourceProvider)null) {}

        /// <summary>
        /// Initializes a new instance of the <see cref="DlexDocument"/> class.
        /// </summary>
        /// <param name="byteArray">The byte array from which layout information should be retrieved.</param>
        /// <param name="basePath">The base path of files used such as pictures.</param>
        public DlexDocument(Byte[] byteArray, String basePath) {
            resourceProvider = new ResourceLocator(basePath);
            DlexReader fileDom = new DlexReader(byteArray, this);

            this.ReadDocument(fileDom);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DlexDocument"/> class.
        /// </summary>
        /// <param name="byteArray">The byte array from which layout information should be retrieved.</param>
        /// <param name="resourceProvider">An object that provides access to resources such as pictures.</param>
        public DlexDocument(Byte[] byteArray, ResourceProvider resourceProvider) {
            this.resourceProvider = resourceProvider;
            DlexReader fileDom = new DlexReader(byteArray, this);

            this.ReadDocument(fileDom);
        }

        /// <summary>
        /// Expects the reader to be on the document element. Attributes may come in any order and
        /// unknown ones are skipped. Child elements must come as fonts, then font families, then
        /// the report body.
        /// </summary>
        private void ReadDocument(DlexReader reader) {
            // Validate File Tag.
            if (reader.TagName != 616326873) {
                throw new FormulaException("The document element was not found.");
            }

            while (reader.WithinTag) {
                switch (reader.AttributeName) {
                // Read the id attribute .
                case 2660:
                    this.id = reader.ReadString();
                    break;
                // Read the author attribute .
                case 567757341:
                    this.author = reader.ReadString();
                    break;
                // Read the keywords attribute .
                case 731165916:
                    this.keywords = reader.ReadString();
                    break;
                // Read the title attribute .
                case 883378981:
                    this.title = reader.ReadString();
                    break;
                // Read the subject attribute .
                case 869671505:
                    this.subject = reader.ReadString();
                    break;
                // Read the tag attribute .
                case 215143:
                    this.tag = reader.ReadBoolean();
                    break;
                // Read the version attribute.
                case 915875591:
                    // The version must equal 2.0 exactly. A file with no version attribute is
                    // still accepted.
                    Single version = reader.ReadFloat();
                    if (!version.Equals(2.0f)) {
                        throw new LayoutException("Incompatible DLEX file. Only v2.0 DLEX files can be read in this version. The version of the DLEX file is " + version.ToString() + ".");
                    }
                    break;
                default:
                    // Skipping unknown attributes keeps them from stopping the read.
                    reader.SkipAttribute();
                    break;
                }
            }

            // Moves from the document element's attributes to its first child element.
            reader.CloseTag();

            // Read the fonts element
            if (reader.TagName == 369099151) {
                // Replaces the empty collection from the field initializer. Without a fonts
                // element, that empty collection stays in use.
                fonts = new FontCollection();
                // All consecutive font elements go into one collection. The loop ends at the first
                // element with another tag.
                do {
                    fonts.ReadFont(reader);
                    reader.CloseTag();
                } while (reader.TagName == 369099151);
            }

            // Read the Font Families element
            if (reader.TagName == 117995071) {
                // Stays null when there is no such element; the FontFamilies property then creates
                // an empty one on demand.
                fontFamilies = new FontFamilyCollection();
                do {
                    fontFamilies.ReadFontFamily(reader);
                    reader.CloseTag();
                } while (reader.TagName == 117995071);
            }

            // Read the document parts.
            documentParts = new ReportBody();
            // Whatever element follows the fonts and font families is handed to the report body.
            documentParts.ParseItems(reader);
        }

        /// <summary>
        /// Joins a '/'-separated relative path onto base segments; null baseParts returns path
        /// unchanged. Each ".." removes one segment, and every other segment, "." and empty ones
        /// included, is added. When two or more items remain, the bottom one is dropped: baseParts
        /// {"a","b"} with "c/../d" gives "b/d". Running out of items makes Stack.Pop throw
        /// InvalidOperationException.
        /// </summary>
        internal static String ResolvePath(String path, String[] baseParts) {
            if (baseParts == null) {
                return path;
            }

            // A stack built from an array pushes the items in array order, so the last base
            // segment ends up on top.
            System.Collections.Generic.Stack<String> parts = new System.Collections.Generic.Stack<String>(baseParts);
            String[] segments = path.Split(new Char[] {'/'});

            foreach (var item in segments) {
                if (item == "..") {
                    parts.Pop();
                } else {
                    parts.Push(item);
                }
            }

            String result = "";
            // Stops at two items, so the bottom item, the first base segment, is left out of the
            // result.
            while (parts.Count > 2) {
                result = "/" + parts.Pop() + result;
            }
            result = parts.Pop() + result;

            return result;
        }

        /// <summary>
        /// Gets a <see cref="BelleTor.LayoutEngine.ResourceProvider"/> to use when accessing files e.g.
        /// images.
        /// </summary>
        internal ResourceProvider ResourceProvider {
            [Pure]
            get {
                return this.resourceProvider;
            }
        }

        /// <summary>
        /// Gets a <see cref="FontCollection"/> with the fonts defined in the
        /// layout information.
        /// </summary>
        internal FontCollection Fonts {
            [Pure]
            get {
                return fonts;
            }
        }

        /// <summary>
        /// Gets a <see cref="ReportBody"/> with the elements defined in the
        /// layout.
        /// </summary>
        internal ReportBody DocumentParts {
            [Pure]
            get {
                return documentParts;
            }
        }

        /// <summary>
        /// Gets the ID of the layout.
        /// </summary>
        internal String Id {
            [Pure]
            get {
                return id;
            }
        }

        /// <summary>
        /// Gets the author of the layout.
        /// </summary>
        internal String Author {
            [Pure]
            get {
                return author;
            }
        }

        /// <summary>
        /// Gets the keywords of the layout.
        /// </summary>
        internal String Keywords {
            [Pure]
            get {
                return keywords;
            }
        }

        /// <summary>
        /// Gets the title of the layout.
        /// </summary>
        internal String Title {
            [Pure]
            get {
                return title;
            }
        }

        /// <summary>
        /// Gets the subject of the layout.
        /// </summary>
        internal String Subject {
            [Pure]
            get {
                return subject;
            }
        }

        /// <summary>
        /// Set from the document attribute; false when that attribute is absent.
        /// </summary>
        private Boolean tag;

        /// <summary>
        /// Gets whether to produce Tagged PDFs.
        /// </summary>
        internal Boolean Tag {
            [Pure]
            get {
                return tag;
            }
        }

        /// <summary>
        /// Created on first access so callers never get null, even when the file has no font
        /// families element.
        /// </summary>
        internal FontFamilyCollection FontFamilies {
            get {
                if (fontFamilies == null) {
                    this.fontFamilies = new FontFamilyCollection();
                }
                return fontFamilies;
            }
        }
    }
}
