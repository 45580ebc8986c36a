/*
 * Holds the bytes of a glyph-substitution layout table and parses its header into script, feature
 * and lookup lists. It uses the same offset positions (bytes 4, 6 and 8) and the same
 * language-system fallback as the positioning table. The script and feature lists are stored
 * through settable properties whose backing fields are what GetFeatureTag and the feature searches
 * read, so replacing either list changes every later query. Write copies the held bytes out tagged
 * as GSUB.
 */
namespace Fonts {
    using System.IO;
    using App.Imaging.Fax;
    using OpenTypeLayout;

    internal class GsubTable : LayoutTable {
        private ScriptList       scripts;
        private FeatureList      features;
        private LookupListTable  lookups;

        /// <summary>
        /// Tag handed to WriteTableRecord so the output record names this table GSUB.
        /// </summary>
        private static byte[] tableTag = { (byte)'G', (byte)'S', (byte)'U', (byte)'B' };

        internal GsubTable (Stream s, byte[] dir, int i) : base(s, dir, i) {
            ushort scriptlistoffset  = (ushort)ReadUInt16(4);
            ushort featurelistoffset = (ushort)ReadUInt16(6);
            ushort lookuplistoffset  = (ushort)ReadUInt16(8);
            // The setters store into the same fields the query methods read directly.
            Scripts  = new ScriptList(scriptlistoffset, this);
            Features = new FeatureList((int)featurelistoffset, (LayoutTable)this);
            lookups  = new LookupListTable(lookuplistoffset, this);
        }

        internal GsubTable (FontStreamReader s, byte[] dir, int i) : base(s, dir, i) {
            ushort scriptlistoffset  = (ushort)ReadUInt16(4);
            ushort featurelistoffset = (ushort)ReadUInt16(6);
            ushort lookuplistoffset  = (ushort)ReadUInt16(8);
            Scripts  = new ScriptList(scriptlistoffset, this);
            Features = new FeatureList((int)featurelistoffset, (LayoutTable)this);
            lookups  = new LookupListTable(lookuplistoffset, this);
        }

        internal GsubTable(Stream s, byte[] dir, int i, int length) : base(s, dir, i, length) {
            ushort scriptlistoffset  = (ushort)ReadUInt16(4);
            ushort featurelistoffset = (ushort)ReadUInt16(6);
            ushort lookuplistoffset  = (ushort)ReadUInt16(8);
            Scripts  = new ScriptList(scriptlistoffset, this);
            Features = new FeatureList((int)featurelistoffset, (LayoutTable)this);
            lookups  = new LookupListTable(lookuplistoffset, this);
        }

        internal void Write (TableBuilder buff, int pos) {
            // The record takes Data.Length at the moment of writing, followed by exactly those
            // bytes, after the builder is padded.
            buff.PadToFourBytes();
            buff.WriteTableRecord(pos, Data.Length, tableTag);
            buff.AppendBytes(Data);
        }

        /// <summary>
        /// The index of the script's required feature is returned through reqFeatureIndex, and that
        /// feature's tag through tag.
        /// </summary>
        internal void GetFeatureTag(int s, int l, out int reqFeatureIndex, out int tag) {
            ScriptTable sct = scripts.ScriptRecords[s].ScriptTable;
            // Language index 0xFFFF, or any index at or past the language record count, falls back
            // to the script's default language system.
            if (l == 0xFFFF || l >= sct.LangSysRecords.Length) {
                if (sct.DefaultLangSysTable != null) {
                    reqFeatureIndex = sct.DefaultLangSysTable.ReqFeatureIndex;
                } else {
                    // Without a default language system, no required feature (0xFFFF) is reported.
                    reqFeatureIndex = 0xFFFF;
                }
            } else {
                reqFeatureIndex = sct.LangSysRecords[l].LangSysTable.ReqFeatureIndex;
            }
            // A required index outside the feature records, for example 0xFFFF when fewer records
            // exist, leaves tag at 0.
            if (reqFeatureIndex < features.FeatureRecords.Length) {
                tag = features.FeatureRecords[reqFeatureIndex].Tag;
                return;
            }
            tag = 0;
        }

        /// <summary>
        /// Method for getting a feature from a feature tag
        /// </summary>
        /// <param name="tag">feature tag</param>
        /// <param name="bitno">output index bit value</param>
        /// <returns>true if found</returns>
        internal bool TryFindFeature(int tag, out int bitno) {
            // This is a linear scan over all feature records, so with duplicate tags the lower
            // position is returned.
            for (int i = 0; i < features.FeatureRecords.Length; i++) {
                if (tag == features.FeatureRecords[i].Tag) {
                    bitno = i;
                    return true;
                }
            }
            // 65535 signals that no feature record carries the tag.
            bitno = 65535;
            return false;
        }

        internal bool TryGetFeatureIndex(int s, int l, int feature, out int featureIndex) {
            ScriptTable sct = scripts.ScriptRecords[s].ScriptTable;
            ushort[] featureIndices;
            // The language system is chosen as in GetFeatureTag, and with no default the empty
            // index array makes the search return false.
            if (l == 0xFFFF || l >= sct.LangSysRecords.Length) {
                if (sct.DefaultLangSysTable != null) {
                    featureIndices = sct.DefaultLangSysTable.FeatureIndex;
                } else {
                    featureIndices = new ushort[0];
                }
            } else {
                featureIndices = sct.LangSysRecords[l].LangSysTable.FeatureIndex;
            }
            // Each listed index is bounds-checked against the feature records before its tag is
            // compared, and the first match ends the search.
            for (int i = 0; i < featureIndices.Length; i++) {
                int index = featureIndices[i];
                if (index < features.FeatureRecords.Length && feature == features.FeatureRecords[index].Tag) {
                    featureIndex = index;
                    return true;
                }
            }
            // 65535 signals that the chosen language system lists no feature with this tag.
            featureIndex = 65535;
            return false;
        }

        internal LookupListTable Lookups
        {
            get {return lookups;}
        }

        internal ScriptList Scripts
        {
            get {return scripts;}
            // Replacing the list here redirects every later lookup, because the queries read the
            // backing field.
            set {scripts = value;}
        }

        internal FeatureList Features
        {
            get {return features;}
            set {features = value;}
        }
    }
}
