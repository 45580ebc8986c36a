/*
 * Parses the entries of a PDF cross-reference stream into a CrossReferenceTable. The three widths
 * give the byte size of each row's type, offset and generation fields, which fixes where each
 * field starts and how long a row is. Subclasses supply rows through ReadRow. LoadEntries walks
 * object numbers either from 0 to size-1 or through the first/count pairs of the index array,
 * reading one row per object number in order. ReadEntry then turns rows of type 1 and 2 into table
 * entries.
 */
namespace PdfMerging
{
    internal abstract class PredictorBase
    {
        private int size;
        private PdfArray index;
        private int typeWidth;
        private int offsetWidth;
        private int generationWidth;
        private int typeStart;
        private int offsetStart;
        private int generationStart;
        private byte[] currentRow;
        private int rowLength;

        internal PredictorBase(int size, PdfArray index, PdfArray widths, int start)
        {
            this.size = size;
            this.index = index;
            this.typeWidth = ((NumberObjectBase)widths[0]).GetIntValue();
            this.offsetWidth = ((NumberObjectBase)widths[1]).GetIntValue();
            this.generationWidth = ((NumberObjectBase)widths[2]).GetIntValue();
            if (typeWidth < 0 || offsetWidth < 0 || generationWidth < 0)
            {
                throw new Core.BelleTor.Merger.MergeException("Invalid PDF File. Xref stream widths invalid");
            }
            // Fields lie back to back after start. Example: widths [1 2 1] with start 0 put the
            // type at byte 0, the offset at bytes 1-2 and the generation at byte 3, giving a row
            // length of 4.
            this.typeStart = start;
            this.offsetStart = start + typeWidth;
            this.generationStart = offsetStart + offsetWidth;
            this.rowLength = generationStart + generationWidth;
        }

        internal void LoadEntries(Pdf.Parsing.ObjectHandle handle, CrossReferenceTable table)
        {
            int position = 0;
            // With no index array, the stream covers object numbers 0 to size-1.
            if (index == null)
            {
                if (size < 0)
                {
                    throw new Core.BelleTor.Merger.MergeException("Invalid PDF File. Xref stream size invalid");
                }
                table.EnsureCapacity((long)size);
                for (int i = 0; i < size; i++)
                {
                    ReadEntry(handle, i, table);
                }
            }
            else
            {
                // Index entries are read in pairs, and an odd trailing element is ignored.
                while (position + 1 < index.Length)
                {
                    int first = ((NumberObjectBase)index[position++]).GetIntValue();
                    int count = ((NumberObjectBase)index[position++]).GetIntValue();
                    // The sum check keeps last and the loop counter within int range. Example:
                    // first 10 and count 3 cover objects 10, 11 and 12.
                    if (first < 0 || count < 0 || (long)first + (long)count >= (long)int.MaxValue)
                    {
                        throw new Core.BelleTor.Merger.MergeException("Invalid PDF File. Xref stream index invalid");
                    }
                    int last = count + first - 1;
                    // One past the last object, as the classic table and a stream without /Index
                    // reserve, so new objects are numbered after the original file's.
                    table.EnsureCapacity((long)last + 1);
                    for (int i = first; i <= last; i++)
                    {
                        ReadEntry(handle, i, table);
                    }
                }
            }
        }

        private void ReadEntry(Pdf.Parsing.ObjectHandle handle, int objectNumber, CrossReferenceTable table)
        {
            // A row is consumed for every object number, even one that adds no entry, so later
            // rows stay aligned with their object numbers.
            currentRow = ReadRow();
            int type = ReadType();
            long offset = ReadOffset();
            int generation = ReadGeneration();

            switch (type)
            {
                case 1:
                    // A type 1 row whose offset is 0 or less adds nothing.
                    if (offset <= 0L)
                    {
                        return;
                    }

                    ObjectReference reference = new ObjectReference(handle, objectNumber, offset);
                    table.AddEntry(reference, objectNumber);
                    break;
                case 2:
                    // Type 2 rows pass the offset field, cast to int, and the generation field to
                    // CompressedObject. Rows of any other type add nothing.
                    CompressedObject streamEntry = new CompressedObject(handle, objectNumber, (int)offset, generation);
                    table.AddEntry(streamEntry, (long)objectNumber);
                    break;
            }
        }

        private int ReadType()
        {
            // A zero type width makes every row type 1.
            if (typeWidth == 0)
            {
                return 1;
            }
            return ReadInt(typeStart, typeWidth);
        }

        private long ReadOffset()
        {
            return ReadLong(offsetStart, offsetWidth);
        }

        private int ReadGeneration()
        {
            // A zero generation width means generation 0.
            if (generationWidth == 0)
            {
                return 0;
            }
            return ReadInt(generationStart, generationWidth);
        }

        /// <summary>
        /// Reads width bytes big-endian. Example: bytes 0x01 0x2C give 300.
        /// </summary>
        private int ReadInt(int start, int width)
        {
            int end = start + width;
            int value = (int)currentRow[start++];
            while (start < end)
            {
                value = (value << 8) + (int)currentRow[start++];
            }
            return value;
        }

        private long ReadLong(int start, int width)
        {
            int end = start + width;
            long value = (long)currentRow[start++];
            while (start < end)
            {
                value = (value << 8) | (long)currentRow[start++];
            }
            return value;
        }

        /// <summary>
        /// Subclasses use this value to size the buffer that ReadRow fills.
        /// </summary>
        protected int RowLength
        {
            get
            {
                return rowLength;
            }
        }

        /// <summary>
        /// Each call must return the next row, with at least RowLength bytes.
        /// </summary>
        protected abstract byte[] ReadRow();
    }
}
