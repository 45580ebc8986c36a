/*
 * Represents a PDF number token by its offset and length in a shared ByteSource. Integer or float
 * values are parsed on first use and cached. The long value has its own cache and is parsed from
 * the same bytes independently of the real flag. A leading '+' is skipped and a leading '-'
 * negates the value read after it. WriteTo copies the original bytes, so the number keeps its
 * written form.
 */
using Core.BelleTor.IO;

namespace PdfMerging
{
    internal class NumberObject : NumberObjectBase
    {
        internal NumberObject(Pdf.Parsing.ByteSource source, int offset, short length, bool isReal) : base(isReal)
        {
            this.source = source;
            this.offset = offset;
            this.length = length;
            intValue = 0;
        }

        /// <summary>
        /// Stores the given int and long values, but parsed and longParsed stay false. The getters
        /// therefore still parse from the source on their first call.
        /// </summary>
        internal NumberObject(Pdf.Parsing.ByteSource source, int offset, short length, int intValue, long longValue) : base(false)
        {
            this.source = source;
            this.offset = offset;
            this.length = length;
            this.intValue = intValue;
            this.longValue = longValue;
        }

        internal override PdfObjectKind PdfObjectType
        {
            get
            {
                return PdfObjectKind.Number;
            }
        }

        internal override int GetIntValue()
        {
            if (!parsed)
            {
                ParseValue();
            }
            // The cast truncates real values toward zero: 3.7 gives 3 and -3.7 gives -3.
            if (IsReal)
            {
                return (int)floatValue;
            }
            return intValue;
        }

        internal override float GetFloatValue()
        {
            if (!parsed)
            {
                ParseValue();
            }
            if (IsReal)
            {
                return floatValue;
            }
            return (float)intValue;
        }

        internal override long GetLongValue()
        {
            if (!longParsed)
            {
                // Reads the token as a long whether or not it was marked real.
                byte sign = source.Data[offset];
                if (sign == 43)
                {
                    longValue = source.ReadLong(offset + 1);
                }
                else if (sign == 45)
                {
                    longValue = -source.ReadLong(offset + 1);
                }
                else
                {
                    longValue = source.ReadLong(offset);
                }
                longParsed = true;
            }
            return longValue;
        }

        /// <summary>
        /// Bytes 43 and 45 are '+' and '-'. When one is present, ReadFloat or ReadInt starts one
        /// byte later.
        /// </summary>
        private void ParseValue()
        {
            byte sign = source.Data[offset];
            if (IsReal)
            {
                if (sign == 43)
                {
                    floatValue = source.ReadFloat(offset + 1);
                }
                else if (sign == 45)
                {
                    floatValue = -source.ReadFloat(offset + 1);
                }
                else
                {
                    floatValue = source.ReadFloat(offset);
                }
            }
            else
            {
                if (sign == 43)
                {
                    intValue = source.ReadInt(offset + 1);
                }
                else if (sign == 45)
                {
                    intValue = -source.ReadInt(offset + 1);
                }
                else
                {
                    intValue = source.ReadInt(offset);
                }
            }
            parsed = true;
        }

        internal override void WriteTo(PdfWriter writer)
        {
            if (Include)
            {
                writer.WriteNumber(source.Data, offset, (int)length);
            }
        }

        private Pdf.Parsing.ByteSource source;
        private int offset;
        private short length;
        private bool parsed;
        private bool longParsed;
        private float floatValue;
        private int intValue;
        private long longValue;
    }
}
