using System.Globalization;
using System.Text;

namespace Graphics.BelleTor
{
    /// <summary>
    /// A custom structure type named after the element it tags (a report part's id, or an HTML
    /// tag such as "OL"), role-mapped to a standard type: ToString gives the custom name, written
    /// as a PDF name, and the structure tree root writes the pair to its /RoleMap. Without a name
    /// the standard type is used as it is.
    /// </summary>
    internal class StructureTagElement : StructureTagType
    {
        private readonly string name;
        private readonly StructureTagType standardType;

        internal StructureTagElement(string name, StructureTagType standardType)
        {
            this.standardType = standardType;
            if (!string.IsNullOrEmpty(name))
            {
                this.name = EncodeName(name);
            }
        }

        internal StructureTagType StandardType
        {
            get { return standardType; }
        }

        /// <summary>
        /// True when the tag has a name of its own that differs from its standard type's, so that
        /// the role map needs an entry for it.
        /// </summary>
        internal bool IsRoleMapped
        {
            get { return name != null && name != standardType.ToString(); }
        }

        public override string ToString()
        {
            return name ?? standardType.ToString();
        }

        /// <summary>
        /// Bytes outside the regular characters of a PDF name are written as #xx (UTF-8).
        /// </summary>
        private static string EncodeName(string value)
        {
            StringBuilder builder = new StringBuilder(value.Length);
            foreach (byte b in Encoding.UTF8.GetBytes(value))
            {
                if (b < 33 || b > 126 || b == '#' || "()<>[]{}/%".IndexOf((char)b) >= 0)
                {
                    builder.Append('#').Append(b.ToString("X2", CultureInfo.InvariantCulture));
                }
                else
                {
                    builder.Append((char)b);
                }
            }
            return builder.ToString();
        }
    }
}
