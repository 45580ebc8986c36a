using System;

namespace Barcodes
{
	/// <summary>
	/// Growable list of code words (bytes) that the DataMatrix encoders fill.
	/// </summary>
	internal class CodeWordBuffer
	{
		private byte[] items = new byte[16];

		private int count;

		internal int Count
		{
			get { return count; }
		}

		/// <summary>
		/// The backing array; only the first Count entries are in use.
		/// </summary>
		internal byte[] Items
		{
			get { return items; }
		}

		internal byte this[int index]
		{
			get
			{
				if (index >= count)
				{
					throw new ArgumentOutOfRangeException("index");
				}
				return items[index];
			}
		}

		internal void Add(byte value)
		{
			if (count == items.Length)
			{
				Array.Resize(ref items, items.Length * 2);
			}
			items[count++] = value;
		}

		/// <summary>
		/// Replaces target with a copy of this buffer's code words.
		/// </summary>
		internal void CopyTo(ref CodeWordBuffer target)
		{
			target = new CodeWordBuffer();
			target.items = (byte[])items.Clone();
			target.count = count;
		}
	}
}
