/*
 * Builds a per-resource font view from a resource dictionary in one of two ways. The
 * single-argument constructor reads each font dictionary's entries, matched by the object number
 * of their keys, into FontInfo records (type, name, subset flag, encoding and whether a font file
 * is embedded), which GetFontInfos returns. The constructor that takes a MergeDocument instead
 * wraps each font dictionary in a FontBase subclass, keyed by its resource name, which
 * WriteFontResources later emits. Each instance is filled by just one constructor, so the list
 * stays null after the second one and the map stays empty after the first.
 */
namespace ImageCodecs
{
    using System.Collections.Generic;
    using Core.BelleTor.Merger;
    using Core.BelleTor.IO;
    using PdfObject2 = PdfMerging.PdfObject2;
    using PdfArray = PdfMerging.PdfArray;
    using PdfDictionary = PdfMerging.PdfDictionary;
    using EntryNode = PdfMerging.EntryNode;
    using NameObjectBase = PdfMerging.NameObjectBase;
    using PdfObjectKind = PdfMerging.PdfObjectKind;

    /// <summary>
    /// This class contains fonts.
    /// </summary>
    internal class FontCollection
    {
        /// <summary>
        /// Created only when a resolved font dictionary has at least one entry, so it stays null
        /// when no font dictionary has any.
        /// </summary>
        List<FontInfo> fontInfos;
        Dictionary<string, FontBase> fonts = new Dictionary<string, FontBase>();

        /// <summary>
        /// Initializes a new instance of the <see cref="FontCollection">FontCollection</see> class.
        /// </summary>
        /// <param name="resourceDictionary">The resource dictionary.</param>
        internal FontCollection(PdfDictionary resourceDictionary)
        {
            for (EntryNode resourceEntry = resourceDictionary.Head; resourceEntry != null; resourceEntry = resourceEntry.Next)
            {
                PdfDictionary tempDictionary = (PdfDictionary)resourceEntry.Value.Resolve();
                FontInfo tempFont = null;

                if (tempDictionary != null)
                {
                    tempFont = new FontInfo();

                    for (EntryNode f = tempDictionary.Head; f != null; f = f.Next)
                    {
                        if (this.fontInfos == null)
                            this.fontInfos = new List<FontInfo>();

                        // Keys are matched by their object number, not by their name text;
                        // 332800284 is the same key number that GetSubtype reads.
                        switch (f.Key.GetObjectNumber())
                        {
                            case 332800284:
                                // A name other than the three listed leaves the FontInfo's type
                                // unset.
                                if (((NameObjectBase)f.Value.Resolve()).GetName().Equals("Type0"))
                                    tempFont.SetType(FontKind.Type0);
                                else if (((NameObjectBase)f.Value.Resolve()).GetName().Equals("TrueType"))
                                    tempFont.SetType(FontKind.TrueType);
                                else if (((NameObjectBase)f.Value.Resolve()).GetName().Equals("Type1"))
                                    tempFont.SetType(FontKind.Type1);
                                break;
                            case 42320626:
                                string embeddedFontName = ((NameObjectBase)f.Value.Resolve()).GetName();
                                // The text after the first "+" becomes the name; for example
                                // "XYZABC+Name" gives the name "Name" and marks the font as
                                // subset.
                                if (embeddedFontName.Contains("+"))
                                {
                                    tempFont.SetSubset(true);
                                    tempFont.SetName(embeddedFontName.Substring(embeddedFontName.IndexOf("+") + 1));
                                }
                                else
                                    tempFont.SetName(embeddedFontName);
                                break;
                            case 95985731:
                                PdfObject2 tmp = f.Value.Resolve();
                                // Only a name value is recorded; an encoding of any other object
                                // kind leaves the encoding unset.
                                if (tmp.PdfObjectType == PdfObjectKind.Name)
                                    tempFont.SetEncoding(((NameObjectBase)tmp).GetName());
                                break;
                            case 598973023:
                                // This flag can be set again by the descendant-font branch below,
                                // so whichever matching entry comes last in the dictionary decides
                                // the result.
                                tempFont.SetEmbed(this.HasFontFile((PdfDictionary)f.Value.Resolve()));
                                break;
                            case 750505570:
                                // Only the first element of the array is searched for the same key
                                // number checked above.
                                for (EntryNode descendantEntry = ((PdfDictionary)((PdfArray)f.Value.Resolve())[0].Resolve()).Head; descendantEntry != null; descendantEntry = descendantEntry.Next)
                                {
                                    if (descendantEntry.Key.GetObjectNumber() == 598973023)
                                        tempFont.SetEmbed(this.HasFontFile((PdfDictionary)descendantEntry.Value.Resolve()));
                                }
                                break;
                        }
                    }

                    this.fontInfos.Add(tempFont);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FontCollection">FontCollection</see> class.
        /// </summary>
        /// <param name="resourceDictionary">The resource dictionary.</param>
        /// <param name="documentLoader">The document loader.</param>
        internal FontCollection(PdfDictionary resourceDictionary, MergeDocument documentLoader)
        {
            for (EntryNode resourceEntry = resourceDictionary.Head; resourceEntry != null; resourceEntry = resourceEntry.Next)
            {
                string fontName = resourceEntry.Key.GetName();
                PdfDictionary tempDictionary = (PdfDictionary)resourceEntry.Value.Resolve();
                FontBase tempFont = null;

                if (tempDictionary != null)
                {
                    // The FontBase is cached on the dictionary, so a font dictionary reached from
                    // several resource dictionaries gets one shared instance.
                    if (tempDictionary.Font == null)
                    {
                        if (this.GetSubtype(tempDictionary).Equals("Type0"))
                            tempFont = new Type0FontResource(tempDictionary, documentLoader);
                        else if (this.GetSubtype(tempDictionary).Equals("TrueType"))
                            tempFont = new TrueTypeFontResource(tempDictionary, documentLoader);
                        else
                            tempFont = new FontBase();

                        // The unresolved entry value is kept, so WriteFontDictionary later writes
                        // the value exactly as it appeared in the resource dictionary.
                        tempFont.PDFObject = resourceEntry.Value;
                        tempDictionary.Font = tempFont;
                    }
                    else
                        tempFont = tempDictionary.Font;
                }

                // Dictionary.Add throws if two entries share the same resource name.
                if (tempFont != null)
                    fonts.Add(fontName, tempFont);
            }
        }

        /// <summary>
        /// Determines whether the font descriptor contains one of the embedding entries.
        /// </summary>
        /// <param name="fontDictionary">The font descriptor dictionary.</param>
        /// <returns>True if one of the entries is present, false otherwise.</returns>
        private bool HasFontFile(PdfDictionary fontDictionary)
        {
            EntryNode temp = fontDictionary.Head;
            bool isDescentFont = false;

            // Stops at the first key whose object number matches either value; an empty dictionary
            // returns false.
            while (temp != null)
            {
                int keyValue = temp.Key.GetObjectNumber();
                if (keyValue == 102245492 || keyValue == 102245493)
                    isDescentFont = true;

                if (isDescentFont)
                    break;

                temp = temp.Next;
            }

            return isDescentFont;
        }

        /// <summary>
        /// Gets the list of Fonts in document.
        /// </summary>
        /// <returns>The list of fonts in document.</returns>
        internal List<FontInfo> GetFontInfos()
        {
            // Holds records only after the single-argument constructor; after the other
            // constructor it is null.
            return this.fontInfos;
        }

        /// <summary>
        /// Gets the type of the font.
        /// </summary>
        /// <param name="fontDictionary">The font dictionary.</param>
        /// <returns>The type of the font.</returns>
        internal string GetSubtype(PdfDictionary fontDictionary)
        {
            string result = null;

            if (fontDictionary != null)
            {
                EntryNode fieldEntry = fontDictionary.Head;
                while (fieldEntry != null)
                {
                    // The loop does not stop on a match, so when the key number occurs more than
                    // once the last value wins; the result is null when the dictionary is null or
                    // has no such key.
                    switch (fieldEntry.Key.GetObjectNumber())
                    {
                        case 332800284:
                            result = ((NameObjectBase)fieldEntry.Value.Resolve()).GetName();
                            break;
                    }

                    fieldEntry = fieldEntry.Next;
                }
            }

            return result;
        }

        /// <summary>
        /// Draws the fonts.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="resourceDictionaryFonts">The resource dictionary fonts.</param>
        internal void WriteFontResources(PdfWriter writer, ResourceContext resourceDictionaryFonts)
        {
            // The writer must already be inside an open dictionary, because this writes a key
            // followed by its dictionary value.
            writer.WriteName(PageResources.Font);

            writer.WriteDictionaryOpen();
            foreach (KeyValuePair<string, FontBase> font in this.fonts)
            {
                // Each font is written as its resource name followed by the value that
                // FontBase.WriteFontDictionary emits.
                writer.WriteName(font.Key);
                font.Value.WriteFontDictionary(writer);
            }

            // Extra font entries from the resource context are added to the same dictionary, after
            // the collected fonts.
            if (resourceDictionaryFonts != null)
            {
                if (resourceDictionaryFonts.Count > 0)
                    resourceDictionaryFonts.DrawEntries(writer);
            }

            writer.WriteDictionaryClose();
        }
    }
}
