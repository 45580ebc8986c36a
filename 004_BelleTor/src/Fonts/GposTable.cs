/*
 * Holds the bytes of a glyph-positioning layout table and parses its header into a script list, a
 * feature list and a lookup list. Each constructor lets the base class load the bytes, then reads
 * 16-bit offsets at header bytes 4, 6 and 8, so the offsets count from the table start. The query
 * methods pick a language system from a script index and a language index, with 0xFFFF or an index
 * past the language records falling back to the script's default language system, and map feature
 * indices to feature tags. Write copies the held bytes out unchanged.
 */
namespace Fonts {
    using System.IO;
    using App.Imaging.Fax;
    using OpenTypeLayout;
    using TextShaping;

    /// <summary>
    /// TT GPOS table
    /// </summary>
    internal class GposTable : LayoutTable  {
        private ScriptList       scripts;
        private FeatureList      features;
        private LookupListTable  lookups;
        /// <summary>
        /// Read from header bytes 0 and 2 by the first constructor only; HasVersionInfo tests them.
        /// </summary>
        private int              majorVersion;
        private int              minorVersion;

        /// <summary>
        /// Tag handed to WriteTableRecord so the output record names this table GPOS.
        /// </summary>
        private static byte[] tableTag = {(byte)'G', (byte)'P', (byte)'O', (byte)'S'  };

        /// <summary>
        /// The offsets passed on are relative to the table, because ReadUInt16 indexes the table's
        /// own bytes.
        /// </summary>
        internal GposTable(Stream s, byte[] dir, int i)  : base(s, dir, i) {
            majorVersion = (ushort)ReadUInt16(0);
            minorVersion = (ushort)ReadUInt16(2);
            ushort scriptlistoffset  = (ushort)ReadUInt16(4);
            ushort featurelistoffset = (ushort)ReadUInt16(6);
            ushort lookuplistoffset  = (ushort)ReadUInt16(8);
            scripts  = new ScriptList(scriptlistoffset, this);
            features = new FeatureList((int)featurelistoffset, (LayoutTable)this);
            lookups  = new LookupListTable(lookuplistoffset, this);
        }

        internal GposTable(FontStreamReader s, byte[] dir, int i) : base(s, dir, i) {
            ushort scriptlistoffset  = (ushort)ReadUInt16(4);
            ushort featurelistoffset = (ushort)ReadUInt16(6);
            ushort lookuplistoffset  = (ushort)ReadUInt16(8);
            scripts  = new ScriptList(scriptlistoffset, this);
            features = new FeatureList((int)featurelistoffset, (LayoutTable)this);
            lookups  = new LookupListTable(lookuplistoffset, this);
        }

        internal GposTable(Stream s, byte[] dir, int i, int length) : base(s, dir, i, length) {
            ushort scriptlistoffset  = (ushort)ReadUInt16(4);
            ushort featurelistoffset = (ushort)ReadUInt16(6);
            ushort lookuplistoffset  = (ushort)ReadUInt16(8);
            scripts  = new ScriptList(scriptlistoffset, this);
            features = new FeatureList((int)featurelistoffset, (LayoutTable)this);
            lookups  = new LookupListTable(lookuplistoffset, this);
        }

        internal void Write(TableBuilder buff, int pos) {
            // Padding comes first, then the record with the current data length and tag, then the
            // bytes themselves.
            buff.PadToFourBytes();
            buff.WriteTableRecord(pos, Data.Length, tableTag);
            buff.AppendBytes(Data);
        }

        internal void Finish() {
        }

        internal bool HasVersionInfo() {
            // Major version 1 and minor version 0 give true; a table whose version fields were
            // never read reports false.
            return majorVersion != 0 || minorVersion != 0;
        }

        internal void ResetAttachmentClasses(TextShaping.GlyphBuffer glyphs) {
            // The glyph count is read once before the loop, and the chained assignment sets both
            // the attachment chain and the attachment type to 0 on every glyph.
            for (int len = glyphs.Len, i = 0; i < len; i++) {
                glyphs.Info[i].Attach_chain = glyphs.Info[i].Attach_type = 0;
            }
        }

        internal void GetFeatureTag(int s, int l, out int reqFeatureIndex, out int tag) {
            ScriptTable sct = scripts.ScriptRecords[s].ScriptTable;
            // A language index of 0xFFFF, or one at or past the script's language record count,
            // selects the default language system. Without one, the index becomes 0xFFFF, which
            // means no required feature.
            if (l == 0xFFFF || l >= sct.LangSysRecords.Length) {
                if (sct.DefaultLangSysTable != null) {
                    reqFeatureIndex = sct.DefaultLangSysTable.ReqFeatureIndex;
                } else {
                    reqFeatureIndex = 0xFFFF;
                }
            } else {
                reqFeatureIndex = sct.LangSysRecords[l].LangSysTable.ReqFeatureIndex;
            }
            // An index at or past the feature record count, such as 0xFFFF in a shorter list,
            // yields tag 0 instead of reading a record.
            if (reqFeatureIndex < features.FeatureRecords.Length) {
                tag = features.FeatureRecords[reqFeatureIndex].Tag;
                return;
            }
            tag = 0;
        }

        internal LookupListTable Lookups {
            get { return lookups; }
        }

        internal FeatureList Features {
            get { return features; }
        }

        internal ScriptList Scripts {
            get { return scripts; }
        }

        internal bool TryGetFeatureIndex(int s, int l, int feature, out int featureIndex) {
            ScriptTable sct = scripts.ScriptRecords[s].ScriptTable;
            ushort[] featureIndices;
            // This uses the same fallback as GetFeatureTag. With no default language system, the
            // empty array makes the search below fail.
            if (l == 0xFFFF || l >= sct.LangSysRecords.Length) {
                if (sct.DefaultLangSysTable != null) {
                    featureIndices = sct.DefaultLangSysTable.FeatureIndex;
                } else {
                    featureIndices = new ushort[0];
                }
            } else {
                featureIndices = sct.LangSysRecords[l].LangSysTable.FeatureIndex;
            }
            // Only features listed by the chosen language system are searched, and indices past
            // the feature records are skipped. The first index whose record tag matches wins: for
            // indices {3, 7} with a matching tag at 7, the result is 7.
            for (int i = 0; i < featureIndices.Length; i++) {
                int index = featureIndices[i];
                if (index < features.FeatureRecords.Length && feature == features.FeatureRecords[index].Tag) {
                    featureIndex = index;
                    return true;
                }
            }
            // 65535 signals that no listed feature carries the tag.
            featureIndex = 65535;
            return false;
        }

        internal bool TryFindFeature(int tag, out int bitno) {
            // Every feature record is scanned, regardless of script or language, and the position
            // of the first record with the tag is returned.
            for (int i = 0; i < features.FeatureRecords.Length; i++) {
                if (tag == features.FeatureRecords[i].Tag) {
                    bitno = i;
                    return true;
                }
            }
            bitno = 65535;
            return false;
        }
    }
}
