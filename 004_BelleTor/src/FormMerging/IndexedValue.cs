/*
 * An immutable pair of an integer index and a PDF string object, both fixed at construction and
 * exposed through read-only properties.
 */
namespace FormMerging
{
    internal class IndexedValue
    {

        int index;
        PdfMerging.StringObjectBase value;

        internal IndexedValue(int index, PdfMerging.StringObjectBase value)
        {
            this.index = index;
            this.value = value;
        }

        internal int Index
        {
            get
            {
                return index;
            }
        }

        internal PdfMerging.StringObjectBase Value
        {
            get
            {
                return value;
            }
        }

    }

}
