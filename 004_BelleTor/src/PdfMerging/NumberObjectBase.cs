/*
 * Base for PDF numbers. It fixes the kind as Number and records at construction whether the value
 * is real, which the getters use to choose float or integer parsing.
 */
namespace PdfMerging
{
    internal abstract class NumberObjectBase : PdfObject2
    {
        internal abstract int GetIntValue();

        internal abstract float GetFloatValue();

        internal abstract long GetLongValue();

        internal NumberObjectBase(bool isReal)
        {
            this.isReal = isReal;
        }

        internal override PdfObjectKind PdfObjectType
        {
            get
            {
                return PdfObjectKind.Number;
            }
        }

        internal bool IsReal
        {
            get
            {
                return isReal;
            }
        }

        private bool isReal;
    }
}
