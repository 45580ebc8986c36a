/*
 * A ContentSegment that refers to another IndirectObject by writing that object's header followed
 * by the four referenceSuffix bytes.
 */
using System.IO;

namespace Linearization
{
	internal class IndirectReferenceContent : ContentSegment
	{
		public IndirectReferenceContent(IndirectObject io)
		{
			this.reference = io;
		}

		internal override void WriteTo(Stream stream)
		{
			this.reference.WriteHeader(stream);
			stream.Write(IndirectReferenceContent.referenceSuffix, 0, IndirectReferenceContent.referenceSuffix.Length);
		}

		internal IndirectObject Reference
		{
			get
			{
				return this.reference;
			}
		}

		/// <summary>
		/// Counts ObjectNumberLength for the header and 4 for referenceSuffix. Positions computed
		/// from Length go wrong if WriteTo emits a different count.
		/// </summary>
		internal override int Length
		{
			get
			{
				return this.reference.ObjectNumberLength + 4;
			}
		}

		private static byte[] referenceSuffix = new byte[]
		{
			32,
			48,
			32,
			82
		};

		private IndirectObject reference;
	}
}
