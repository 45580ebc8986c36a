/*
 * Defines the base contract for style containers that accept declarations keyed by integer codes.
 * A subclass reports the codes it handles through AttributeCodes, takes each declaration through
 * AddNode and returns a copy from Clone. The class also holds named code constants and four static
 * code tables (body, text, image and table). Each table is built on first read and then cached.
 */
namespace Layout
{
    using App.Html.Styling;

    /// <summary>
    /// The static tables are shared across all subclasses and instances, so any change to one array
    /// is seen by every reader.
    /// </summary>
    internal abstract class StyleBase
    {
        /// <summary>
        /// Null until the matching property is first read; after that, the property returns the
        /// same cached array.
        /// </summary>
        private static int[] textAttributes;
        private static int[] imageAttributes;
        private static int[] tableAttributes;
        private static int[] bodyAttributes;
        /// <summary>
        /// Named codes for the box declarations; BoxStyle's AddNode and ApplyOffsets compare
        /// against literal values equal to these, not against the constants, so changing a value
        /// here does not change those cases.
        /// </summary>
        internal const int WidthCode = 795562982;
        internal const int HeightCode = 791474715;
        internal const int BorderCode = 148235845;
        internal const int MarginCode = 254664735;
        internal const int PaddingCode = 265770411;
        internal const int BackgroundCode = 1617181893;
        internal const int DisplayCode = 679876343;
        internal const int VisibilityCode = 1844443081;
        internal const int TopCode = 136794;
        internal const int BottomCode = 426354259;
        internal const int LeftCode = 7021096;
        internal const int RightCode = 448574430;
        internal const int PositionCode = 440052479;
        internal const int ClearCode = 503613957;
        internal const int ClipCode = 8714757;
        internal const int MinWidthCode = 663292235;
        internal const int MaxWidthCode = 663362251;
        internal const int MinHeightCode = 445330501;
        internal const int MaxHeightCode = 445130693;
        internal const int ZIndexCode = 898954496;
        /// <summary>
        /// Further codes used by the text, image and table tables below; the tables repeat their
        /// values as literals rather than referring to the constants.
        /// </summary>
        internal const int AttributeCode01 = 6947816;
        internal const int AttributeCode02 = 6968946;
        internal const int AttributeCode03 = 31536467;
        internal const int AttributeCode04 = 40160150;
        internal const int AttributeCode05 = 67814465;
        internal const int AttributeCode06 = 136941815;
        internal const int AttributeCode07 = 189525969;
        internal const int AttributeCode08 = 202920309;
        internal const int AttributeCode09 = 272801619;
        internal const int AttributeCode10 = 510035525;
        internal const int AttributeCode11 = 587060291;
        internal const int AttributeCode12 = 633671921;
        internal const int AttributeCode13 = 1652275116;
        internal const int AttributeCode14 = 1688661191;
        internal const int AttributeCode15 = 1982853278;
        internal const int AttributeCode16 = 1982903832;
        internal const int AttributeCode17 = 2098498396;
        internal const int AttributeCode18 = 22432;
        internal const int AttributeCode19 = 109057;
        internal const int AttributeCode20 = 623704577;
        internal const int AttributeCode21 = 83960424;
        internal const int AttributeCode22 = 548864878;
        internal const int AttributeCode23 = 663309508;
        /// <summary>
        /// FloatCode is one of the codes handled by BoxStyle and listed in BodyAttributes, even
        /// though it is declared among the numbered codes.
        /// </summary>
        internal const int FloatCode = 436574770;
        internal const int AttributeCode24 = 704614712;
        internal const int AttributeCode25 = 1274012590;
        internal const int AttributeCode26 = 789921929;
        internal const int AttributeCode27 = 1235296202;
        internal const int AttributeCode28 = 1304279675;
        internal const int AttributeCode29 = 1930785673;
        internal const int AttributeCode30 = 10890914;
        internal const int AttributeCode31 = 758017896;
        internal const int AttributeCode32 = 1656587748;
        internal const int AttributeCode33 = 144877216;
        internal const int AttributeCode34 = 510035525;
        internal const int AttributeCode35 = 137106767;
        internal const int AttributeCode36 = 19010090;
        internal const int AttributeCode37 = 808234079;
        internal const int AttributeCode38 = 20835613;
        internal const int AttributeCode39 = 791474706;
        internal const int AttributeCode40 = 2163680;
        internal const int AttributeCode41 = 675106854;
        internal const int AttributeCode42 = 514326864;
        internal const int AttributeCode43 = 389285250;
        internal const int AttributeCode44 = 430959576;
        internal const int AttributeCode45 = 139728818;
        internal const int AttributeCode46 = 539134174;
        internal const int AttributeCode47 = 200780672;
        internal const int AttributeCode48 = 1352615981;
        internal const int AttributeCode49 = 1005822593;
        internal const int AttributeCode50 = 2066421648;
        internal const int AttributeCode51 = 275611842;
        internal const int AttributeCode52 = 562205895;
        internal const int AttributeCode53 = 562197724;
        internal const int AttributeCode54 = 24798759;

        /// <summary>
        /// Lets callers ask a style which codes it accepts before passing declarations to AddNode.
        /// </summary>
        internal abstract int[] AttributeCodes { get; }

        /// <summary>
        /// Lazily builds the body table: 21 codes, one for each case in BoxStyle.AddNode. A read
        /// before the field is set builds the array; every later read returns that same instance.
        /// </summary>
        internal static int[] BodyAttributes
        {
            get
            {
                // The null check is not synchronized, so two first reads at the same moment can
                // each build an array, and only the last assignment is kept.
                if (bodyAttributes == null)
                {
                    bodyAttributes = new[]
                            {
                                136794, 7021096, 8714757, 148235845, 254664735, 265770411, 426354259, 445130693,
                                445330501, 436574770, 448574430, 440052479, 503613957, 663292235, 663362251, 679876343,
                                791474715, 795562982, 898954496, 1617181893, 1844443081
                            };
                }
                return bodyAttributes;
            }
        }

        /// <summary>
        /// Text table: 21 codes, AttributeCode01 to AttributeCode17 plus AttributeCode52 to
        /// AttributeCode54, and BackgroundCode as the only box code.
        /// </summary>
        internal static int[] TextAttributes
        {
            get
            {
                if (textAttributes == null)
                {
                    textAttributes = new[]
                            {
                                6947816, 6968946, 31536467, 40160150, 67814465, 136941815, 189525969, 202920309,
                                272801619, 510035525, 587060291, 633671921, 1617181893, 1652275116, 1688661191,
                                1982853278, 1982903832, 2098498396, 562205895, 562197724, 24798759
                            };
                }
                return textAttributes;
            }
        }

        /// <summary>
        /// Image table: 8 codes, combining BorderCode, DisplayCode and BackgroundCode with
        /// AttributeCode08, AttributeCode10, AttributeCode18, AttributeCode19 and AttributeCode20.
        /// </summary>
        internal static int[] ImageAttributes
        {
            get
            {
                if (imageAttributes == null)
                {
                    imageAttributes = new[] { 22432, 109057, 148235845, 202920309, 510035525, 623704577, 679876343, 1617181893 };
                }
                return imageAttributes;
            }
        }

        /// <summary>
        /// Table table: 12 codes, combining BorderCode, BackgroundCode, PaddingCode and WidthCode
        /// with AttributeCode20 and AttributeCode45 to AttributeCode51. BackgroundCode is the one
        /// code present in all four tables.
        /// </summary>
        internal static int[] TableAttributes
        {
            get
            {
                if (tableAttributes == null)
                {
                    tableAttributes = new[]
                            {
                                139728818, 539134174, 200780672, 1352615981, 623704577, 1005822593, 2066421648,
                                275611842, 148235845, 1617181893, 265770411, 795562982
                            };
                }
                return tableAttributes;
            }
        }

        /// <summary>
        /// Takes one declaration for the given code. In BoxStyle the source object must be of the
        /// type expected for that code, since each case casts it directly.
        /// </summary>
        internal abstract void AddNode(int code, AttributeSource source);

        /// <summary>
        /// Returns a new style object; BoxStyle copies only a chosen subset of its state into the
        /// result.
        /// </summary>
        internal abstract StyleBase Clone();
    }
}
