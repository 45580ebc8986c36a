/*
 * Writes a named dictionary of colour-space objects. The name comes from a fixed byte table,
 * followed by one entry per stored ObjectStore, keyed from a separate key list by position. When
 * the table is null, nothing is written, not even the name.
 */
using System.Collections;
using Core.BelleTor.IO;
using PdfMerging;

namespace FormAppearance
{
	internal class ColorSpaceDictionary
	{
		internal ColorSpaceDictionary(ArrayList colorSpaceTable, ArrayList colorSpaceDictKeyList)
		{
			this.colorSpaces = colorSpaceTable;
			this.keys = colorSpaceDictKeyList;
		}

		internal void WriteColorSpace(PdfWriter writer)
		{
			if (this.colorSpaces != null)
			{
				writer.WriteName(new byte[]
				{
					67,
					111,
					108,
					111,
					114,
					83,
					112,
					97,
					99,
					101
				});
				writer.WriteDictionaryOpen();
				this.WriteEntries(writer);
				writer.WriteDictionaryClose();
			}
		}

		/// <summary>
		/// Keys and values are paired by index, so keys must hold at least as many items as
		/// colorSpaces. An empty table yields an empty dictionary.
		/// </summary>
		private void WriteEntries(PdfWriter writer)
		{
			int num = 0;
			foreach (ObjectStore store in this.colorSpaces)
			{
				writer.WriteName(this.keys[num].ToString());
				store.WriteTo(writer);
				num++;
			}
		}

		private ArrayList colorSpaces;

		private ArrayList keys;
	}
}
