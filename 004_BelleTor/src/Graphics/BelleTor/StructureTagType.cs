/*
 * Defines the structure types that a tagged PDF writes as /S names, as one shared instance per
 * standard type built from StructureTagName with the name to write. A standard type can be
 * compared by reference, so two fields with the same name stay apart, as Html and Division both
 * write "Div". StructureTagElement derives from this class to give a custom name that is
 * role-mapped to one of these instances.
 */
namespace Graphics.BelleTor
{
    /// <summary>
    /// The type of a structure element (its /S name). The standard types are single instances, so
    /// a type can be compared by reference; ToString gives the name written to the file.
    /// </summary>
    internal abstract class StructureTagType
    {
        /// <summary>
        /// The strings are the standard structure type names written to the file, so several differ
        /// from their field names: Section writes "Sect", Paragraph "P", List "L" and Label "Lbl".
        /// </summary>
        public static readonly StructureTagType Document = new StructureTagName("Document");
        public static readonly StructureTagType Section = new StructureTagName("Sect");
        public static readonly StructureTagType Division = new StructureTagName("Div");
        /// <summary>
        /// The container of HTML content; written as a generic block (Div), and told apart from
        /// Division by reference.
        /// </summary>
        public static readonly StructureTagType Html = new StructureTagName("Div");
        public static readonly StructureTagType BlockQuotation = new StructureTagName("BlockQuote");
        public static readonly StructureTagType Caption = new StructureTagName("Caption");
        public static readonly StructureTagType Paragraph = new StructureTagName("P");
        public static readonly StructureTagType HeadingLevel1 = new StructureTagName("H1");
        public static readonly StructureTagType HeadingLevel2 = new StructureTagName("H2");
        public static readonly StructureTagType HeadingLevel3 = new StructureTagName("H3");
        public static readonly StructureTagType HeadingLevel4 = new StructureTagName("H4");
        public static readonly StructureTagType HeadingLevel5 = new StructureTagName("H5");
        public static readonly StructureTagType HeadingLevel6 = new StructureTagName("H6");
        /// <summary>
        /// These four make up a list: an L holds LI items, each with an Lbl and an LBody.
        /// </summary>
        public static readonly StructureTagType List = new StructureTagName("L");
        public static readonly StructureTagType ListItem = new StructureTagName("LI");
        public static readonly StructureTagType Label = new StructureTagName("Lbl");
        public static readonly StructureTagType ListBody = new StructureTagName("LBody");
        /// <summary>
        /// TR rows sit in the Table or in a THead, TBody or TFoot group, and hold TH and TD cells.
        /// </summary>
        public static readonly StructureTagType Table = new StructureTagName("Table");
        public static readonly StructureTagType TableRow = new StructureTagName("TR");
        public static readonly StructureTagType TableHeader = new StructureTagName("TH");
        public static readonly StructureTagType TableDataCell = new StructureTagName("TD");
        public static readonly StructureTagType TableHeaderRowGroup = new StructureTagName("THead");
        public static readonly StructureTagType TableBodyRowGroup = new StructureTagName("TBody");
        public static readonly StructureTagType TableFooterRowGroup = new StructureTagName("TFoot");
        public static readonly StructureTagType Span = new StructureTagName("Span");
        public static readonly StructureTagType Link = new StructureTagName("Link");
        public static readonly StructureTagType Annotation = new StructureTagName("Annot");
        public static readonly StructureTagType Figure = new StructureTagName("Figure");
        public static readonly StructureTagType Form = new StructureTagName("Form");
        public static readonly StructureTagType Note = new StructureTagName("Note");

        /// <summary>
        /// Abstract, so every subclass must give the name it writes; StructureTagElement's
        /// IsRoleMapped compares its own name against this string of its standard type.
        /// </summary>
        public abstract override string ToString();
    }
}
