/*
 * Holds, unchanged after construction, the values kept for one image: its size, a hash and data
 * length, a resource ID, and a soft mask stream and a colour space stream, each paired with its
 * own byte-array hash.
 */
using PdfMerging;

namespace JpegIccProfiles
{
    internal class ImageData
    {
        /// <summary>
        /// Stores every argument as given; the three byte arrays and two StreamObject references
        /// are kept, not copied, so later changes a caller makes to them show through the getters.
        /// </summary>
        internal ImageData(int width, int height, byte[] hashCode, int dataLength, long resourceID, StreamObject sMaskObject, byte[] softMaskHashCode, StreamObject colourSpace, byte[] colourSpaceHashCode)
        {
            this.width = width;
            this.height = height;
            this.hashCode = hashCode;
            this.dataLength = dataLength;
            this.resourceID = resourceID;
            this.sMaskObject = sMaskObject;
            this.softMaskHashCode = softMaskHashCode;
            this.colourSpace = colourSpace;
            this.colourSpaceHashCode = colourSpaceHashCode;
        }

        internal int Width
        {
            get
            {
                return this.width;
            }
        }

        internal int Height
        {
            get
            {
                return this.height;
            }
        }

        /// <summary>
        /// Returns the stored array itself, so a caller can change its contents even though the
        /// field cannot be reassigned from outside.
        /// </summary>
        internal byte[] HashCode
        {
            get
            {
                return this.hashCode;
            }
        }

        internal int DataLength
        {
            get
            {
                return this.dataLength;
            }
        }

        internal long ResourceID
        {
            get
            {
                return this.resourceID;
            }
        }

        /// <summary>
        /// Nothing is checked for null here, so the stream references and hashes are whatever the
        /// caller passed, null included.
        /// </summary>
        internal StreamObject SMaskObject
        {
            get
            {
                return this.sMaskObject;
            }
        }

        internal byte[] SoftMaskHashCode
        {
            get
            {
                return this.softMaskHashCode;
            }
        }

        internal StreamObject ColourSpace
        {
            get
            {
                return this.colourSpace;
            }
        }

        internal byte[] ColourSpaceHashCode
        {
            get
            {
                return this.colourSpaceHashCode;
            }
        }

        private int width;

        private int height;

        private byte[] hashCode;

        private int dataLength;

        private long resourceID;

        private StreamObject sMaskObject;

        private byte[] softMaskHashCode;

        private StreamObject colourSpace;

        private byte[] colourSpaceHashCode;
    }
}
