/*
 * Builds, on first use, a registry of embeddable TrueType and OpenType fonts and resolves
 * requested names and styles to a new font object. LoadFonts, guarded by a lock and the
 * loadRequired flag, reads every .ttf and .otf file in the configured directory and then twelve
 * built-in resources. For each one, ReadFontTables pulls the name and OS/2 tables and also records
 * in scriptFallbacks which scripts the font covers. The results fill three lists whose Index
 * values point into fontFileNames. Each Find method loads the registry if needed, matches entries
 * by name, weight and italic flags, and hands the index to CreateFont.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Graphics.BelleTor;
using Core.BelleTor.Text;

namespace TextLayout
{
    /// <summary>
    /// Provides static members that locate the fonts available for embedding.
    /// </summary>
    abstract class FontRegistry
    {
        #region Fields

        /// <summary>
        /// Default font for Latin and Arabic in scriptDefaults, and also the family name of four of
        /// the built-in resources.
        /// </summary>
        internal const string DefaultFontName = "LiberationSans";
        /// <summary>
        /// Each tag is compared with the first four bytes of a 16-byte table directory record, as
        /// read by BitConverter.ToInt32 in ReadFontTables.
        /// </summary>
        private const int NameTableTag = 0x656D616E;
        private const int MaxpTableTag = 0x7078616D;
        private const int Os2TableTag = 0x322F534F;
        private const int CmapTableTag = 0x70616D63;
        /// <summary>
        /// Style matching compares OS/2 weights with these values exactly, and ResolveFont rounds a
        /// requested weight to one of them when no exact match is found.
        /// </summary>
        private const int BoldWeight = 700;
        private const int NormalWeight = 400;
        /// <summary>
        /// A subfamily counts as italic only when its fsSelection equals one of these three values
        /// exactly; any other value is treated as upright.
        /// </summary>
        private const int ItalicSelection = 1;
        private const int BoldItalicSelection = 33;
        private const int RegularItalicSelection = 65;
        /// <summary>
        /// Stays -1 until the first load. Afterwards, indices below it are disk fonts and indices
        /// from it onward are resource keys.
        /// </summary>
        private static int embeddedFontStartIndex = -1;
        /// <summary>
        /// Parallel registry lists. FontNameRecord.Index and FontSubFamily.Index are positions in
        /// fontFileNames, which holds disk file names first and resource keys after them.
        /// </summary>
        private static List<string> fontFileNames = new List<string>();
        private static List<FontNameRecord> fontNames = new List<FontNameRecord>();
        private static List<FontFamilyRecord> fontFamilies = new List<FontFamilyRecord>();
        /// <summary>
        /// Checked without the lock by the Find methods and checked again inside the lock by
        /// LoadFonts, so only one caller builds the lists.
        /// </summary>
        private static bool loadRequired = true;
        private static object loadLock = new object();
        /// <summary>
        /// Case-insensitive, so names that differ only in case share one key.
        /// </summary>
        private static Dictionary<string, int> fontHashes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        internal static bool LoadRequired
        {
            // Any assignment, even false, replaces the three lists with empty ones. Assigning true
            // makes the next lookup rebuild them. scriptFallbacks, fontHashes and
            // embeddedFontStartIndex are left as they are.
            set
            {
                loadRequired = value;
                fontFileNames = new List<string>();
                fontNames = new List<FontNameRecord>();
                fontFamilies = new List<FontFamilyRecord>();
            }
        }
        /// <summary>
        /// Every script tag starts mapped to null. ReadFontTables replaces the null with a new list
        /// for the first font that covers the script and appends the full name of each later one.
        /// Tags missing from this table never receive fallbacks.
        /// </summary>
        internal static Dictionary<TextShaping.ScriptTag, List<string>> scriptFallbacks =
            new Dictionary<TextShaping.ScriptTag, List<string>>() {
                                    {TextShaping.ScriptTag.Adlm, null}, {TextShaping.ScriptTag.Ahom, null}, {TextShaping.ScriptTag.Hluw, null}, {TextShaping.ScriptTag.Arab, null}, {TextShaping.ScriptTag.Armn, null},
                                    {TextShaping.ScriptTag.Avst, null}, {TextShaping.ScriptTag.Bali, null}, {TextShaping.ScriptTag.Bamu, null}, {TextShaping.ScriptTag.Bass, null}, {TextShaping.ScriptTag.Batk, null},
                                    {TextShaping.ScriptTag.Beng, null}, {TextShaping.ScriptTag.Bhks, null}, {TextShaping.ScriptTag.Bopo, null}, {TextShaping.ScriptTag.Brah, null}, {TextShaping.ScriptTag.Brai, null},
                                    {TextShaping.ScriptTag.Bugi, null}, {TextShaping.ScriptTag.Buhd, null}, {TextShaping.ScriptTag.Cans, null}, {TextShaping.ScriptTag.Cari, null}, {TextShaping.ScriptTag.Aghb, null},
                                    {TextShaping.ScriptTag.Cakm, null}, {TextShaping.ScriptTag.Cham, null}, {TextShaping.ScriptTag.Cher, null}, {TextShaping.ScriptTag.Zyyy, null}, {TextShaping.ScriptTag.Copt, null},
                                    {TextShaping.ScriptTag.Xsux, null}, {TextShaping.ScriptTag.Cprt, null}, {TextShaping.ScriptTag.Cyrl, null}, {TextShaping.ScriptTag.Dsrt, null}, {TextShaping.ScriptTag.Deva, null},
                                    {TextShaping.ScriptTag.Dupl, null}, {TextShaping.ScriptTag.Egyp, null}, {TextShaping.ScriptTag.Elba, null}, {TextShaping.ScriptTag.Ethi, null}, {TextShaping.ScriptTag.Geor, null},
                                    {TextShaping.ScriptTag.Glag, null}, {TextShaping.ScriptTag.Goth, null}, {TextShaping.ScriptTag.Gran, null}, {TextShaping.ScriptTag.Grek, null}, {TextShaping.ScriptTag.Gujr, null},
                                    {TextShaping.ScriptTag.Guru, null}, {TextShaping.ScriptTag.Hani, null}, {TextShaping.ScriptTag.Hang, null}, {TextShaping.ScriptTag.Hano, null}, {TextShaping.ScriptTag.Hatr, null},
                                    {TextShaping.ScriptTag.Hebr, null}, {TextShaping.ScriptTag.Hira, null}, {TextShaping.ScriptTag.Armi, null}, {TextShaping.ScriptTag.Zinh, null}, {TextShaping.ScriptTag.Phli, null},
                                    {TextShaping.ScriptTag.Prti, null}, {TextShaping.ScriptTag.Unknown, null}, {TextShaping.ScriptTag.Java, null}, {TextShaping.ScriptTag.Kthi, null}, {TextShaping.ScriptTag.Knda, null},
                                    {TextShaping.ScriptTag.Kana, null}, {TextShaping.ScriptTag.Kali, null}, {TextShaping.ScriptTag.Khar, null}, {TextShaping.ScriptTag.Khmr, null}, {TextShaping.ScriptTag.Khoj, null},
                                    {TextShaping.ScriptTag.Sind, null}, {TextShaping.ScriptTag.Laoo, null}, {TextShaping.ScriptTag.Latn, null}, {TextShaping.ScriptTag.Lepc, null}, {TextShaping.ScriptTag.Limb, null},
                                    {TextShaping.ScriptTag.Lina, null}, {TextShaping.ScriptTag.Linb, null}, {TextShaping.ScriptTag.Lisu, null}, {TextShaping.ScriptTag.Lyci, null}, {TextShaping.ScriptTag.Lydi, null},
                                    {TextShaping.ScriptTag.Mahj, null}, {TextShaping.ScriptTag.Mlym, null}, {TextShaping.ScriptTag.Mand, null}, {TextShaping.ScriptTag.Mani, null}, {TextShaping.ScriptTag.Marc, null},
                                    {TextShaping.ScriptTag.Mtei, null}, {TextShaping.ScriptTag.Mend, null}, {TextShaping.ScriptTag.Merc, null}, {TextShaping.ScriptTag.Mero, null}, {TextShaping.ScriptTag.Plrd, null},
                                    {TextShaping.ScriptTag.Modi, null}, {TextShaping.ScriptTag.Mong, null}, {TextShaping.ScriptTag.Mroo, null}, {TextShaping.ScriptTag.Mult, null}, {TextShaping.ScriptTag.Mymr, null},
                                    {TextShaping.ScriptTag.Nbat, null}, {TextShaping.ScriptTag.Newa, null}, {TextShaping.ScriptTag.Talu, null}, {TextShaping.ScriptTag.Nkoo, null}, {TextShaping.ScriptTag.Ogam, null},
                                    {TextShaping.ScriptTag.Hung, null}, {TextShaping.ScriptTag.Ital, null}, {TextShaping.ScriptTag.Narb, null}, {TextShaping.ScriptTag.Perm, null}, {TextShaping.ScriptTag.Xpeo, null},
                                    {TextShaping.ScriptTag.Sarb, null}, {TextShaping.ScriptTag.Orkh, null}, {TextShaping.ScriptTag.Olck, null}, {TextShaping.ScriptTag.Orya, null}, {TextShaping.ScriptTag.Osge, null},
                                    {TextShaping.ScriptTag.Osma, null}, {TextShaping.ScriptTag.Hmng, null}, {TextShaping.ScriptTag.Palm, null}, {TextShaping.ScriptTag.Pauc, null}, {TextShaping.ScriptTag.Phag, null},
                                    {TextShaping.ScriptTag.Phnx, null}, {TextShaping.ScriptTag.Phlp, null}, {TextShaping.ScriptTag.Rjng, null}, {TextShaping.ScriptTag.Runr, null}, {TextShaping.ScriptTag.Samr, null},
                                    {TextShaping.ScriptTag.Saur, null}, {TextShaping.ScriptTag.Shrd, null}, {TextShaping.ScriptTag.Shaw, null}, {TextShaping.ScriptTag.Sidd, null}, {TextShaping.ScriptTag.Sgnw, null},
                                    {TextShaping.ScriptTag.Sinh, null}, {TextShaping.ScriptTag.Sora, null}, {TextShaping.ScriptTag.Sund, null}, {TextShaping.ScriptTag.Sylo, null}, {TextShaping.ScriptTag.Syrc, null},
                                    {TextShaping.ScriptTag.Tglg, null}, {TextShaping.ScriptTag.Tagb, null}, {TextShaping.ScriptTag.Tale, null}, {TextShaping.ScriptTag.Lana, null}, {TextShaping.ScriptTag.Tavt, null},
                                    {TextShaping.ScriptTag.Takr, null}, {TextShaping.ScriptTag.Taml, null}, {TextShaping.ScriptTag.Tang, null}, {TextShaping.ScriptTag.Telu, null}, {TextShaping.ScriptTag.Thaa, null},
                                    {TextShaping.ScriptTag.Thai, null}, {TextShaping.ScriptTag.Tibt, null}, {TextShaping.ScriptTag.Tfng, null}, {TextShaping.ScriptTag.Tirh, null}, {TextShaping.ScriptTag.Ugar, null},
                                    {TextShaping.ScriptTag.Zzzz, null}, {TextShaping.ScriptTag.Vaii, null}, {TextShaping.ScriptTag.Wara, null}, {TextShaping.ScriptTag.Yiii, null}};
        /// <summary>
        /// After each load, LoadFonts moves the named default to the front of that script's
        /// fallback list.
        /// </summary>
        internal static Dictionary<TextShaping.ScriptTag, string> scriptDefaults = new Dictionary<TextShaping.ScriptTag, string>()
            {{ TextShaping.ScriptTag.Latn, DefaultFontName }, { TextShaping.ScriptTag.Arab, DefaultFontName }, { TextShaping.ScriptTag.Thai, "Tahoma" }, { TextShaping.ScriptTag.Knda, "NirmalaUI" },
                                              { TextShaping.ScriptTag.Telu, "NirmalaUI" }, { TextShaping.ScriptTag.Taml, "NirmalaUI" }, { TextShaping.ScriptTag.Beng, "NirmalaUI" } };

        #endregion

        #region Methods (private)

        /// <summary>
        /// Fills the registry lists. It must run before CreateFont, because CreateFont relies on
        /// embeddedFontStartIndex and fontFileNames.
        /// </summary>
        private static void LoadFonts()
        {
            lock (loadLock)
            {
                // Repeated inside the lock because another thread may have finished loading while
                // this caller waited.
                if (loadRequired == true)
                {

                    // An unset or empty PageSettings path skips the disk scan, so only the
                    // built-in resources are registered.
                    string fontDirectory = PageSettings.PathToFontsResourceDirectory != null && PageSettings.PathToFontsResourceDirectory != string.Empty ?
                                         Path.GetFullPath(PageSettings.PathToFontsResourceDirectory) : "";

                    if (fontDirectory != null && fontDirectory != string.Empty)
                    {
                        DirectoryInfo directoryInfo = new DirectoryInfo(fontDirectory);
                        FileInfo[] files = directoryInfo.GetFiles();
                        List<FileInfo> trueTypeFiles = new List<FileInfo>();
                        List<FileInfo> openTypeFiles = new List<FileInfo>();


                        // Extensions are compared case-insensitively. All TrueType files are
                        // registered before any OpenType file, so they get the lower indices.
                        foreach (FileInfo file in files)
                        {
                            if (string.Compare(file.Extension, ".ttf", true) == 0)
                            {
                                trueTypeFiles.Add(file);
                            }

                            if (string.Compare(file.Extension, ".otf", true) == 0)
                            {
                                openTypeFiles.Add(file);
                            }
                        }
                        // Sized for every candidate file. Files whose tables cannot be read leave
                        // trailing slots that are trimmed below.
                        string[] fileNames = new string[trueTypeFiles.Count + openTypeFiles.Count];
                        FontNameRecord[] nameRecords = new FontNameRecord[trueTypeFiles.Count + openTypeFiles.Count];
                        FontFamilyRecord[] familyRecords = new FontFamilyRecord[trueTypeFiles.Count + openTypeFiles.Count];
                        int processedCount = 0;
                        int loadedCount = 0;
                        foreach (FileInfo trueTypeFile in trueTypeFiles)
                        {
                            Fonts.RegistryNameTable nameTable;
                            Fonts.Os2Table os2Table;
                            using (FileStream fontStream = new FileStream(trueTypeFile.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                nameTable = ReadFontTables(fontStream, out os2Table);
                            }
                            if (nameTable != null && os2Table != null)
                            {
                                // loadedCount counts only readable fonts, so it is both the array
                                // slot and the final index in fontFileNames, which is empty at the
                                // start of a load. Names are upper-cased here for the ToUpper
                                // comparisons in the Find methods.
                                fileNames[loadedCount] = trueTypeFile.Name;
                                FontNameRecord nameRecord = new FontNameRecord(nameTable.PostScriptName.ToUpper(), nameTable.FullFontName.ToUpper(), loadedCount);
                                nameRecords[loadedCount] = nameRecord;
                                FontSubFamily subFamily = new FontSubFamily(os2Table.FontWeight, os2Table.FSSelection, loadedCount);
                                FontFamilyRecord familyRecord = new FontFamilyRecord(nameTable.FontFamilyName.ToUpper(), nameTable.FontPreferredFamilyName.ToUpper(), subFamily, nameTable.FullFontName);
                                familyRecords[loadedCount] = familyRecord;
                                loadedCount++;
                            }
                            processedCount++;
                        }
                        foreach (FileInfo openTypeFile in openTypeFiles)
                        {
                            Fonts.RegistryNameTable nameTable;
                            Fonts.Os2Table os2Table;
                            using (FileStream fontStream = new FileStream(openTypeFile.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                nameTable = ReadFontTables(fontStream, out os2Table);
                            }
                            if (nameTable != null && os2Table != null)
                            {
                                fileNames[loadedCount] = openTypeFile.Name;
                                FontNameRecord nameRecord = new FontNameRecord(nameTable.PostScriptName.ToUpper(), nameTable.FullFontName.ToUpper(), loadedCount);
                                nameRecords[loadedCount] = nameRecord;
                                FontSubFamily subFamily = new FontSubFamily(os2Table.FontWeight, os2Table.FSSelection, loadedCount);
                                FontFamilyRecord familyRecord = new FontFamilyRecord(nameTable.FontFamilyName.ToUpper(), nameTable.FontPreferredFamilyName.ToUpper(), subFamily, nameTable.FullFontName);
                                familyRecords[loadedCount] = familyRecord;
                                loadedCount++;
                            }
                            processedCount++;
                        }
                        // Example: 3 .ttf and 2 .otf files with one unreadable file give arrays of
                        // 5, loadedCount 4, and a resize to 4, so no null entries reach the lists.
                        if (processedCount != loadedCount)
                        {
                            Array.Resize(ref fileNames, loadedCount);
                            Array.Resize(ref nameRecords, loadedCount);
                            Array.Resize(ref familyRecords, loadedCount);
                        }
                        fontFileNames.AddRange(fileNames);
                        fontNames.AddRange(nameRecords);
                        fontFamilies.AddRange(familyRecords);
                    }
                    string[] embeddedFonts = new string[] { "LiberationMono_Bold", "LiberationMono_BoldItalic", "LiberationMono_Italic", "LiberationMono_Regular",
                                                      "LiberationSans_Bold", "LiberationSans_BoldItalic", "LiberationSans_Italic", "LiberationSans_Regular",
                                                      "LiberationSerif_Bold", "LiberationSerif_BoldItalic", "LiberationSerif_Italic", "LiberationSerif_Regular"};
                    // The built-in fonts follow the disk fonts, so CreateFont can tell the two
                    // kinds apart by comparing the index with this count.
                    embeddedFontStartIndex = fontFileNames.Count;
                    for (int fontIndex = 0; fontIndex < embeddedFonts.Length; fontIndex++)
                    {
                        // The resource is fetched as a byte array and parsed from memory.
                        // fontFileNames then stores the resource key instead of a file name.
                        using (MemoryStream fontStream = new MemoryStream((byte[])PdfResources.ResourceManager.GetObject(embeddedFonts[fontIndex])))
                        {
                            Fonts.RegistryNameTable nameTable = ReadFontTables(fontStream, out Fonts.Os2Table os2Table);
                            if (nameTable != null && os2Table != null)
                            {
                                fontFileNames.Add(embeddedFonts[fontIndex]);
                                FontNameRecord nameRecord = new FontNameRecord(nameTable.PostScriptName.ToUpper(), nameTable.FullFontName.ToUpper(), fontFileNames.Count - 1);
                                fontNames.Add(nameRecord);
                                FontSubFamily subFamily = new FontSubFamily(os2Table.FontWeight, os2Table.FSSelection, fontFileNames.Count - 1);
                                FontFamilyRecord familyRecord = new FontFamilyRecord(nameTable.FontFamilyName.ToUpper(), nameTable.FontPreferredFamilyName.ToUpper(), subFamily, nameTable.FullFontName);
                                fontFamilies.Add(familyRecord);
                            }
                        }
                    }

                    loadRequired = false;
                }
            }
            // Runs outside the lock, once on each call. After the first swap, IndexOf finds the
            // default at position 0, so repeating the swap changes nothing.
            foreach (TextShaping.ScriptTag script in scriptDefaults.Keys)
            {
                string defaultFont = scriptDefaults[script];

                if (scriptFallbacks.ContainsKey(script))
                {
                    List<string> fallbacks = scriptFallbacks[script];

                    // Example: fallbacks [A, B, LiberationSans] for Latin become [LiberationSans,
                    // B, A]. Lists with two or fewer entries are left unchanged.
                    if (fallbacks != null && fallbacks.Count > 2 && fallbacks.Contains(defaultFont))
                    {
                        int defaultIndex = fallbacks.IndexOf(defaultFont);
                        string first = fallbacks[0];
                        fallbacks[0] = defaultFont;
                        fallbacks[defaultIndex] = first;
                    }

                }
            }
        }
        /// <summary>
        /// Parses the font header and table directory from the stream. It returns the name table,
        /// passes the OS/2 table out, and appends the font's full name to scriptFallbacks for each
        /// script its cmap covers. Any exception is swallowed, and the caller gets whatever had
        /// been read before it.
        /// </summary>
        private static Fonts.RegistryNameTable ReadFontTables(Stream stream, out Fonts.Os2Table os2Table)
        {
            Fonts.RegistryNameTable nameTable = null;
            os2Table = null;
            try
            {
                int cmapOffset = -1;
                Fonts.MaxpTable maxpTable = null;
                Fonts.CharacterMapTable cmapTable = null;
                // The table count is the big-endian 16-bit value at bytes 4–5 of the font header.
                // A count of zero leaves both results null.
                stream.Seek(4, SeekOrigin.Begin);
                int tableCount = (stream.ReadByte() << 8 | stream.ReadByte());
                if (tableCount > 0)
                {
                    // Directory records begin at byte 12 and are 16 bytes each.
                    byte[] directory = new byte[tableCount * 16];
                    stream.Seek(12, SeekOrigin.Begin);
                    stream.Read(directory, 0, tableCount * 16);
                    for (int offset = 0; offset < directory.Length; offset = offset + 16)
                    {
                        int tag = BitConverter.ToInt32(directory, offset);
                        switch (tag)
                        {
                            case NameTableTag:
                                nameTable = new Fonts.RegistryNameTable(stream, directory, offset);
                                break;
                            case MaxpTableTag:
                                maxpTable = new Fonts.MaxpTable(stream, directory, offset);
                                break;
                            case Os2TableTag:
                                os2Table = new Fonts.Os2Table(stream, directory, offset,-1);
                                break;
                            case CmapTableTag:
                                // Only the cmap position is kept here, because parsing the cmap
                                // needs the glyph count from maxp, which may appear later in the
                                // directory.
                                cmapOffset = offset;
                                break;
                            default:
                                break;
                        }
                    }
                    cmapTable = new Fonts.CharacterMapTable(maxpTable.NumberOfGlyphs, stream, directory, cmapOffset, null);
                    // Script coverage is probed only for cmaps that have a Microsoft encoding 1
                    // subtable. Other fonts register names but add no fallbacks.
                    if (cmapTable.MicrosoftEncodingIdOnePresent)
                    {
                        bool supported = false;
                        int start = 0;
                        int middle = 0;
                        int end = 0;
                        // A script counts as covered if any one of three probe points maps to a
                        // nonzero glyph.
                        foreach (KeyValuePair<TextShaping.ScriptTag, OpenTypeLayout.BidiRun> script in OpenTypeLayout.ScriptRanges.Scripts)
                        {
                            start = script.Value.Start;
                            // Example: a range from 0x0600 to 0x06FF gives (1536 + 1791) / 2 =
                            // 1663, so the middle probe is 0x067F.
                            middle = (script.Value.Start + script.Value.End) / 2;
                            end = script.Value.End;
                            if (cmapTable.GetGlyph(start) != 0)
                            {
                                supported = true;
                            }
                            else
                            {
                                if (cmapTable.GetGlyph(middle) != 0)
                                {
                                    supported = true;
                                }
                                else if (cmapTable.GetGlyph(end) != 0)
                                {
                                    supported = true;
                                }
                            }
                            if (supported == true)
                            {
                                List<string> fallbacks = new List<string>();

                                // This changes the shared scriptFallbacks table. During loading,
                                // LoadFonts holds loadLock while this runs.
                                if (scriptFallbacks.ContainsKey(script.Key))
                                {
                                    if (scriptFallbacks[script.Key] == null)
                                    {
                                        fallbacks.Add(nameTable.FullFontName);
                                        scriptFallbacks[script.Key] = fallbacks;
                                    }
                                    else
                                    {
                                        fallbacks = scriptFallbacks[script.Key];
                                        fallbacks.Add(nameTable.FullFontName);
                                    }
                                }
                                // Reset so the result for one script does not carry over to the
                                // next.
                                supported = false;
                            }

                        }
                    }
                }
            }
            catch
            {

            }
            return nameTable;
        }
        /// <summary>
        /// Returns a new font whose full name matches the given name, ignoring case, spaces and
        /// hyphens. A null or empty name returns null without loading the registry.
        /// </summary>
        internal static PdfFont FindFontByFullName(string name, bool kerning)
        {

            if (name == null)
            {
                return null;
            }
            if (name == string.Empty || name.Length < 1)
            {
                return null;
            }

            // Example: "Liberation Sans-Bold" becomes "LiberationSansBold" and is compared as
            // "LIBERATIONSANSBOLD".
            name = name.Replace("-", string.Empty);
            name = name.Replace(" ", string.Empty);
            if (loadRequired == true)
            {
                LoadFonts();
            }
            // The first matching record in registry order wins, so a disk font takes precedence
            // over a built-in font with the same name.
            foreach (FontNameRecord record in fontNames)
            {
                if (record.FullFontName.Equals(name.ToUpper()))
                {
                    return CreateFont(record.Index, kerning);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a new font object each time it is called. Nothing is cached here.
        /// </summary>
        private static TrueTypeFont CreateFont(int index, bool kerning)
        {
            // Disk fonts are opened from the stored file name with the caller's kerning flag.
            if (index < embeddedFontStartIndex)
            {
                return new TrueTypeFont(fontFileNames[index], kerning);
            }
            // Built-in fonts are parsed from the resource bytes with Latin embedding and the
            // page-wide shaping setting. The kerning argument is not passed on in this branch.
            using (MemoryStream fontStream = new MemoryStream((byte[])PdfResources.ResourceManager.GetObject(fontFileNames[index])))
            {
                return new TrueTypeFont(fontStream, FontEmbedOptions.Latin, PageSettings.UseCharacterShaping);
            }
        }

        /// <summary>
        /// Finds a font by PostScript or full name, then narrows the search by family when bold or
        /// italic is requested or the name did not match. Bold means weight 700, and italic means
        /// one of the three fsSelection values.
        /// </summary>
        internal static PdfFont FindFontByStyle(string name, bool bold, bool italic, bool kerning)
        {
            if (name == null)
            {
                return null;
            }
            if (name == string.Empty || name.Length < 1)
            {
                return null;
            }

            name = name.Replace("-", string.Empty);
            name = name.Replace(" ", string.Empty);
            int index = -1;
            if (loadRequired == true)
            {
                LoadFonts();
            }

            // There is no break, so when several records match, the last one in registry order is
            // kept.
            foreach (FontNameRecord record in fontNames)
            {
                if ((record.PostScriptName.Equals(name.ToUpper()) || record.FullFontName.Equals(name.ToUpper())))
                {
                    index = record.Index;
                }
            }
            // A direct name match is kept as-is only for plain requests. Bold or italic requests
            // always search the family records.
            if ((index < 0) || (bold == true || italic == true))
            {
                foreach (FontFamilyRecord family in fontFamilies)
                {
                    if ((family.PreferredFamilyName.Equals(name.ToUpper()) || family.FamilyName.Equals(name.ToUpper())))
                    {
                        if (bold == true)
                        {
                            // Each family entry with a matching name clears the earlier index. If
                            // no entry then fits the style, the method returns null, even if the
                            // first pass found a name.
                            index = -1;
                            if (italic == true)
                            {
                                if (family.SubFamily.FontWeight != BoldWeight)
                                {
                                    continue;
                                }

                                if (family.SubFamily.FSSelection != ItalicSelection &&
                                    family.SubFamily.FSSelection != BoldItalicSelection &&
                                    family.SubFamily.FSSelection != RegularItalicSelection)
                                {
                                    continue;
                                }
                                index = family.SubFamily.Index;
                                break;
                            }
                            else
                            {
                                if (family.SubFamily.FontWeight != BoldWeight)
                                {
                                    continue;
                                }

                                if (family.SubFamily.FSSelection == ItalicSelection)
                                {
                                    continue;
                                }
                                if (family.SubFamily.FSSelection == BoldItalicSelection)
                                {
                                    continue;
                                }
                                if (family.SubFamily.FSSelection == RegularItalicSelection)
                                {
                                    continue;
                                }

                                index = family.SubFamily.Index;
                                break;
                            }
                        }
                        else
                        {
                            // Italic without bold accepts any weight except 700.
                            if (italic == true)
                            {
                                index = -1;
                                if (family.SubFamily.FSSelection != ItalicSelection &&
                                family.SubFamily.FSSelection != BoldItalicSelection &&
                                family.SubFamily.FSSelection != RegularItalicSelection)
                                {
                                    continue;
                                }

                                if (family.SubFamily.FontWeight == BoldWeight)
                                {
                                    continue;
                                }
                                index = family.SubFamily.Index;
                                break;
                            }
                            else
                            {
                                // Plain requests need weight 400 and no italic flag. This branch
                                // does not break, so the last fitting entry wins.
                                if (family.SubFamily.FontWeight == NormalWeight && (!(family.SubFamily.FSSelection == ItalicSelection) &&
                                    !(family.SubFamily.FSSelection == BoldItalicSelection) && !(family.SubFamily.FSSelection == RegularItalicSelection)))
                                {
                                    index = family.SubFamily.Index;
                                }
                            }
                        }
                    }
                }
            }
            if (index >= 0)
            {
                return CreateFont(index, kerning);
            }
            return null;
        }

        /// <summary>
        /// Iterates the available fonts to find a font with a particular name that can be embedded.
        /// </summary>
        /// <param name="name">The name of the font to search for.</param>
        /// <returns>
        /// Returns a font with the given name that can be embedded into a document.
        /// Returns null if a match is not found.
        /// </returns>
        internal static PdfFont FindFontByPostScriptName(string name, bool kerning)
        {
            // Hyphens and spaces are removed and case is ignored. The loop then takes the first
            // record whose PostScript name or full name matches, in registry order.
            name = name.Replace("-", string.Empty);
            name = name.Replace(" ", string.Empty);
            PdfFont font = null;
            if (loadRequired == true)
            {
                LoadFonts();
            }
            for (int index = 0; index < fontNames.Count; index++)
            {
                if (fontNames[index].PostScriptName.Equals(name.ToUpper()) ||
                    fontNames[index].FullFontName.Equals(name.ToUpper()))
                {
                    font = CreateFont(fontNames[index].Index, kerning);
                    break;
                }
            }
            return font;
        }

        /// <summary>
        /// Checks the available fonts using the font family name.
        /// </summary>
        /// <param name="name">The font family name.</param>
        /// <returns>Returns a font with the given name that can be embedded into a document.
        /// Returns null if a match is not found.</returns>
        internal static PdfFont FindFontByFamilyName(string name, bool kerning)
        {
            PdfFont font = null;
            // Only spaces are stripped here, and the comparison ignores case. The full name is
            // compared in its original stored form, not upper-cased.
            name = name.Replace(" ", string.Empty);
            if (loadRequired == true)
            {
                LoadFonts();
            }
            foreach (FontFamilyRecord family in fontFamilies)
            {
                if ((family.PreferredFamilyName.Equals(name, StringComparison.OrdinalIgnoreCase) ||
                    family.FontFullName.Equals(name, StringComparison.OrdinalIgnoreCase) ||
                    family.FamilyName.Equals(name, StringComparison.OrdinalIgnoreCase)))
                {
                    // There is no break, so a font is created for every match and the last match
                    // is returned.
                    font = CreateFont(family.SubFamily.Index, kerning);
                }
            }
            return font;
        }

        /// <summary>
        /// Use this to find an available font that can be embedded.
        /// </summary>
        /// <param name="name">The name of the font you want.</param>
        /// <param name="weight">Specifies the weight of the font. The weight is a value between 100 and 900 in increments of 100. The normal weight is 400 and the bold weight is 700.</param>
        /// <param name="style">Specifies if the font is normal or italic. This argument is not case-sensitive. Any value other than "Normal" is treated as italic.</param>
        /// <returns>Returns a font with the given name that can be embedded into a document. Returns null if a match is not found.</returns>
        internal static PdfFont ResolveFont(string name, int weight, string style, bool kerning)
        {

            PdfFont familyFont = null;

            // The family must be known. An unknown family returns null before any weight or style
            // matching.
            familyFont = FindFontByFamilyName(name, kerning);
            if (familyFont == null)
            {
                return null;
            }

            FontFamilyRecord[] members = GetFamilyMembers(name);
            // "Normal" in any case means upright. Every other style string, including an empty
            // one, means italic.
            byte italic = (byte)(style.ToUpper().Equals("NORMAL") ? 0 : 1);
            PdfFont font = null;
            //Else use the other info we may have.
            if (italic == 1)
            {
                font = FindItalicFont(members, weight, kerning);
                if (font == null)
                {
                    // Example: an italic request at weight 300 with no 300 italic retries at 400,
                    // and one at 800 retries at 700. Weights outside 100–500 and 600–900, such as
                    // 550, stay unchanged.
                    if (weight >= 100 && weight <= 500)
                    {
                        weight = NormalWeight;
                    }
                    else if (weight >= 600 && weight <= 900)
                    {
                        weight = BoldWeight;
                    }
                    font = FindItalicFont(members, weight, kerning);
                }

            }
            else
            {
                font = FindUprightFont(members, weight, kerning);
                if (font == null)
                {
                    if (weight >= 100 && weight <= 500)
                    {
                        weight = NormalWeight;
                    }
                    else if (weight >= 600 && weight <= 900)
                    {
                        weight = BoldWeight;
                    }
                    font = FindUprightFont(members, weight, kerning);
                    if (font == null)
                    {
                        // As a last upright fallback, any non-italic member of the family is
                        // accepted, whatever its weight.
                        font = FindAnyUprightFont(members, kerning);
                    }
                }


            }
            // If no member fits the weight and style, the family match from the start is returned
            // instead.
            if (font == null)
            {
                return familyFont;
            }
            return font;
        }

        /// <summary>
        /// Gets the key that stands for a font name, the same for every spelling of the name that
        /// differs only in case, so that the users of one font share one font resource.
        /// </summary>
        /// <param name="name">The font name.</param>
        /// <returns>Returns the font name's key.</returns>
        internal static int GetFontHash(string name)
        {
            lock (fontHashes)
            {
                int hash;
                if (!fontHashes.TryGetValue(name, out hash))
                {
                    // Keys are issued in order of first use, starting at 1. Example: "Arial" gets
                    // 1, "ARIAL" gets 1 again, and then "Tahoma" gets 2.
                    hash = fontHashes.Count + 1;
                    fontHashes.Add(name, hash);
                }
                return hash;
            }
        }

        /// <summary>
        /// Collects up to ten family records whose family or preferred family name matches,
        /// ignoring case and spaces. Later matches are dropped.
        /// </summary>
        private static FontFamilyRecord[] GetFamilyMembers(string name)
        {
            // Slots past the last match keep the default value of FontFamilyRecord. The Find
            // methods below scan all ten slots.
            FontFamilyRecord[] members = new FontFamilyRecord[10];

            name = name.Replace(" ", string.Empty);

            if (loadRequired == true)
            {
                LoadFonts();
            }

            int count = 0;

            for (int index = 0; index < fontFamilies.Count; index++)
            {
                FontFamilyRecord family = fontFamilies[index];

                if ((family.PreferredFamilyName.Equals(name.ToUpper()) ||
                    family.FamilyName.Equals(name.ToUpper())))
                {
                    if (count < members.Length)
                    {
                        members[count++] = family;
                    }
                }
            }

            return members;
        }

        /// <summary>
        /// Returns a font from the first member that is italic and has exactly the requested
        /// weight, or null.
        /// </summary>
        private static PdfFont FindItalicFont(FontFamilyRecord[] members, int weight, bool kerning)
        {
            PdfFont font = null;

            for (int index = 0; index < members.Length; index++)
            {
                if (members[index].SubFamily.FSSelection != ItalicSelection &&
                    members[index].SubFamily.FSSelection != BoldItalicSelection &&
                    members[index].SubFamily.FSSelection != RegularItalicSelection)
                {
                    continue;
                }
                if (members[index].SubFamily.FontWeight == weight)
                {
                    font = CreateFont(members[index].SubFamily.Index, kerning);
                    break;
                }
            }

            return font;
        }

        /// <summary>
        /// Returns a font from the first non-italic member whose weight equals the requested weight
        /// exactly, or null.
        /// </summary>
        private static PdfFont FindUprightFont(FontFamilyRecord[] members, int weight, bool kerning)
        {
            PdfFont font = null;

            for (int index = 0; index < members.Length; index++)
            {
                if (members[index].SubFamily.FontWeight == weight)
                {
                    if (members[index].SubFamily.FSSelection != ItalicSelection &&
                                       members[index].SubFamily.FSSelection != BoldItalicSelection &&
                                       members[index].SubFamily.FSSelection != RegularItalicSelection)
                    {
                        font = CreateFont(members[index].SubFamily.Index, kerning);
                        break;
                    }
                }
            }

            return font;
        }

        private static PdfFont FindAnyUprightFont(FontFamilyRecord[] members, bool kerning)
        {
            PdfFont font = null;

            for (int index = 0; index < members.Length; index++)
            {
                // Skips unfilled slots and any record whose two family names are both null.
                if (members[index].FamilyName != null || members[index].PreferredFamilyName != null)
                {
                    if (members[index].SubFamily.FSSelection != ItalicSelection &&
                    members[index].SubFamily.FSSelection != BoldItalicSelection &&
                    members[index].SubFamily.FSSelection != RegularItalicSelection)
                    {
                        font = CreateFont(members[index].SubFamily.Index, kerning);
                        break;
                    }
                }
            }

            return font;
        }
        #endregion

    }
}
