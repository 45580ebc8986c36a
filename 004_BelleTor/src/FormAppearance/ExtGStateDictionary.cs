/*
 * Writes a named dictionary of ExtGState objects. The name comes from a fixed byte table, followed
 * by one entry per stored ObjectStore, keyed by the matching position in the key list. When the
 * table is null, nothing is written.
 */
using System.Collections;
using Core.BelleTor.IO;
using PdfMerging;

namespace FormAppearance
{
	internal class ExtGStateDictionary
	{
		internal ExtGStateDictionary(ArrayList extGStateTable, ArrayList extGStateDictKeyList)
		{
			this.extGStates = extGStateTable;
			this.keys = extGStateDictKeyList;
		}

		internal void WriteExtGStates(PdfWriter writer)
		{
			if (this.extGStates != null)
			{
				writer.WriteName(new byte[]
				{
					69,
					120,
					116,
					71,
					83,
					116,
					97,
					116,
					101
				});
				writer.WriteDictionaryOpen();
				this.WriteEntries(writer);
				writer.WriteDictionaryClose();
			}
		}

		/// <summary>
		/// Keys and values are paired by index, so keys must hold at least as many items as
		/// extGStates. An empty table gives an empty dictionary.
		/// </summary>
		private void WriteEntries(PdfWriter writer)
		{
			int num = 0;
			foreach (ObjectStore store in this.extGStates)
			{
				writer.WriteName(this.keys[num].ToString());
				store.WriteTo(writer);
				num++;
			}
		}

		private ArrayList extGStates;

		private ArrayList keys;
	}
}
