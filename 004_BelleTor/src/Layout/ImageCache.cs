/*
 * Shares decoded background images between style contexts, keyed by the hash code of the
 * upper-cased image path, with reference counts so an entry is removed once its count falls to
 * zero. LoadImage resolves the path, then under one lock looks the image up with FindCachedImage
 * and, on a miss, downloads or base64-decodes it in LoadImageResource. documentImagePaths maps
 * each context's hash code to its list of image path hashes, and ReleaseImages walks that list to
 * lower the counts. Both static dictionaries are touched only inside the lock taken by LoadImage
 * and ReleaseImages.
 */
namespace Layout {
    using App.Html.Styling;
    using Graphics.BelleTor.Imaging;
    using System;
    using System.Collections.Generic;

    internal class ImageCache {
        #region Private Fields

        /// <summary>
        /// Keyed by ImagePath.ToUpper().GetHashCode(), so paths differing only in letter case share
        /// one entry.
        /// </summary>
        private static Dictionary<int, CachedImage> images = new Dictionary<int, CachedImage>();
        /// <summary>
        /// Maps a context's hash code to the list of image path hashes that context was counted
        /// for.
        /// </summary>
        private static Dictionary<int, List<int>> documentImagePaths = new Dictionary<int, List<int>>();

        private static object syncRoot = new object();


        #endregion

        #region Internal Static Methods

        internal static BackgroundImagePainter LoadImage(StyleContext Environment, string ImagePath, string HtmlConvertorOutputFolder) {
            // Paths without "base64" are treated as URIs and resolved against the output folder;
            // if CombineUri returns null, the path is kept as given.
            if (!ImagePath.Contains("base64")) {
                Uri ActualImagePath = ResourceUriHelper.CombineUri(HtmlConvertorOutputFolder, ImagePath);
                if (ActualImagePath != null) {
                    ImagePath = ActualImagePath.ToString();
                }
            }

            lock (syncRoot) {
                try {
                    // The lookup uses the upper-cased path, but a miss loads with the original,
                    // since a base64 payload is case-sensitive.
                    BackgroundImagePainter ImageResource = FindCachedImage(Environment, ImagePath.ToUpper());
                    if (ImageResource == null) {
                        return ImageResource = LoadImageResource(Environment, ImagePath);
                    }
                    else {
                        return ImageResource;
                    }
                }
                catch (Exception) {
                }
            }

            // Any exception during lookup or load is swallowed and yields null, as does a failed
            // download or decode.
            return null;
        }

        private static BackgroundImagePainter LoadImageResource(StyleContext Environment, string ImagePath) {
            byte[] ImageResourceData;
            int ImageResourceDataHashCode = 0;
            CachedImage ImageInfo;
            int OldDocumentFilePathHashCode = 0;

            // URI branch: the bytes are downloaded, an empty result returns null, and any
            // exception while downloading or building the image returns null.
            if (!ImagePath.Contains("base64")) {
                try {
                    ImageResourceData = ResourceUriHelper.DownloadBytes(new Uri(ImagePath));
                    if (ImageResourceData.Length == 0) {
                        return null;
                    }

                    ImageInfo = new CachedImage(new BackgroundImagePainter(ImageData2.GetImage(ImageResourceData)));

                    // The new entry starts with ReferenceCount 1 from CachedImage; if the context
                    // does not list the path yet, the path hash is added to its list and the
                    // context is registered in documentImagePaths, so ReleaseImages can later take
                    // the count to 0.
                    ImageResourceDataHashCode = ImagePath.ToUpper().GetHashCode();
                    if (!documentImagePaths.ContainsKey(OldDocumentFilePathHashCode)) {
                        foreach (CachedImage Image in images.Values) {
                            Image.ReferenceCountUpdate = false;
                        }
                    }

                    images.Add(ImageResourceDataHashCode, ImageInfo);

                    if (!Environment.FilePathHashForImage.Contains(ImageResourceDataHashCode)) {
                        Environment.FilePathHashForImage.Add(ImageResourceDataHashCode);
                        OldDocumentFilePathHashCode = Environment.GetHashCode();
                        ImageInfo.ReferenceCountUpdate = true;

                        if (!documentImagePaths.ContainsKey(OldDocumentFilePathHashCode)) {
                            documentImagePaths.Add(OldDocumentFilePathHashCode, Environment.FilePathHashForImage);
                        }
                        else {
                            documentImagePaths[OldDocumentFilePathHashCode] = Environment.FilePathHashForImage;
                        }
                    }

                    return ImageInfo.ImageResource;
                }
                catch (Exception) {
                }

                return null;
            }

            string ImagePathString = ImagePath;

            if (ImagePathString.Contains("base64")) {
                // Data URI branch: the payload starts 7 characters after the start of "base64,",
                // the length of that marker, and URL-encoded "%3D" is turned back into "=" padding
                // before decoding; a malformed payload throws and returns null.
                int IndexOfBase64 = ImagePathString.IndexOf("base64,");
                IndexOfBase64 = IndexOfBase64 + 7;

                ImagePathString = ImagePathString.Substring(IndexOfBase64, ImagePathString.Length - IndexOfBase64);
                ImagePathString = ImagePathString.Replace("%3D", "=");
                try {
                    ImageResourceData = Convert.FromBase64String(ImagePathString);
                    if (ImageResourceData != null) {
                        ImageInfo = new CachedImage(new BackgroundImagePainter(ImageData2.GetImage(ImageResourceData)));

                        ImageResourceDataHashCode = ImagePath.ToUpper().GetHashCode();
                        if (!documentImagePaths.ContainsKey(OldDocumentFilePathHashCode)) {
                            foreach (CachedImage Image in images.Values) {
                                Image.ReferenceCountUpdate = false;
                            }
                        }

                        images.Add(ImageResourceDataHashCode, ImageInfo);

                        if (!Environment.FilePathHashForImage.Contains(ImageResourceDataHashCode)) {
                            Environment.FilePathHashForImage.Add(ImageResourceDataHashCode);
                            OldDocumentFilePathHashCode = Environment.GetHashCode();
                            ImageInfo.ReferenceCountUpdate = true;

                            if (!documentImagePaths.ContainsKey(OldDocumentFilePathHashCode)) {
                                documentImagePaths.Add(OldDocumentFilePathHashCode, Environment.FilePathHashForImage);
                            }
                            else {
                                documentImagePaths[OldDocumentFilePathHashCode] = Environment.FilePathHashForImage;
                            }
                        }
                        return ImageInfo.ImageResource;
                    }
                }
                catch (Exception) {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// On a hit, a context seen for the first time clears every image's ReferenceCountUpdate,
        /// adds one to the count unless its list already has the path, and is registered; a known
        /// context adds one only while the image's flag is false. Example: context A loads an image
        /// (count 1); new context B asks for it, so the count becomes 2; releasing A and then B
        /// brings it to 1 and then 0, which removes it.
        /// </summary>
        private static BackgroundImagePainter FindCachedImage(StyleContext Environment, string ImagePath) {
            int ImageResourceDataHashCode = ImagePath.ToUpper().GetHashCode();
            int OldDocumentFilePathHashCode = Environment.GetHashCode();

            if (images.ContainsKey(ImageResourceDataHashCode)) {
                CachedImage ImageInfo = images[ImageResourceDataHashCode];
                if (!documentImagePaths.ContainsKey(OldDocumentFilePathHashCode)) {
                    foreach (CachedImage Image in images.Values) {
                        Image.ReferenceCountUpdate = false;
                    }
                    //check for already added given path in list then don't increment ref-count
                    if (!Environment.FilePathHashForImage.Contains(ImageResourceDataHashCode)) {
                        ImageInfo.ReferenceCount += 1;
                        ImageInfo.ReferenceCountUpdate = true;
                        Environment.FilePathHashForImage.Add(ImageResourceDataHashCode);
                    }

                    documentImagePaths.Add(OldDocumentFilePathHashCode, Environment.FilePathHashForImage);
                }
                else if (!ImageInfo.ReferenceCountUpdate) {
                    Environment.FilePathHashForImage.Add(ImageResourceDataHashCode);
                    ImageInfo.ReferenceCount += 1;
                    ImageInfo.ReferenceCountUpdate = true;
                }

                return ImageInfo.ImageResource;
            }
            return null;
        }

        /// <summary>
        /// Each path hash in the context's list takes one off its image's count, and an image
        /// reaching 0 is removed; the list is then cleared, so a second call for the same context
        /// changes nothing. Hashes no longer cached are skipped, and exceptions are swallowed.
        /// </summary>
        internal static void ReleaseImages(StyleContext Environment) {
            lock (syncRoot) {
                int DocumentHashCode = Environment.GetHashCode();
                int ImageFilePathHashCode = 0;

                try {
                    if (documentImagePaths.ContainsKey(DocumentHashCode)) {
                        List<int> ImagePathHashList = documentImagePaths[DocumentHashCode];

                        for (int i = 0; i < ImagePathHashList.Count; i++) {
                            ImageFilePathHashCode = ImagePathHashList[i];
                            if (images.ContainsKey(ImageFilePathHashCode)) {
                                images[ImageFilePathHashCode].ReferenceCount -= 1;
                                if (images[ImageFilePathHashCode].ReferenceCount == 0) {
                                    images.Remove(ImageFilePathHashCode);
                                }
                            }
                        }

                        ImagePathHashList.Clear();
                    }
                }
                catch (Exception) {
                }
            }
        }

        #endregion
    }
}
