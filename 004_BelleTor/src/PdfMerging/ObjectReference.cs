namespace PdfMerging
{
    /// <summary>
    /// Cross-reference entry of an object stored uncompressed in the file at Offset. MaximumLength
    /// is the room up to the next object or cross-reference section (set by ObjectCache), or -5
    /// when the entry has no usable offset.
    /// </summary>
    internal class ObjectReference : ObjectStore
    {
        private long offset;

        private long maximumLength = -5L;

        private int offsetCorrection = int.MaxValue;

        internal ObjectReference(Pdf.Parsing.ObjectHandle reader, int objectNumber, long offset) : base(reader, objectNumber)
        {
            this.offset = offset;
        }

        internal long Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        internal long MaximumLength
        {
            get { return maximumLength; }
            set { maximumLength = value; }
        }

        /// <summary>
        /// Distance by which the section that listed this entry was found away from where the
        /// file said it was; int.MaxValue when it was where the file said.
        /// </summary>
        internal override long GetOffset()
        {
            return offset;
        }

        internal int GetOffsetCorrection()
        {
            return offsetCorrection;
        }

        internal void SetSourceIndex(int correction)
        {
            offsetCorrection = correction;
        }

        internal override PdfObject2 Load()
        {
            return Reader.ResolveObject(this);
        }
    }
}
