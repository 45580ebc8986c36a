using System.IO;
using App.Imaging.Fax;

namespace Fonts
{
	/// <summary>
	/// This class represents the OS/2 table of a TrueType font.
	/// </summary>
	internal class Os2Table : LayoutTable
	{
		/// <summary>
		/// Constructs new instance of the OS/2 table.
		/// </summary>
		/// <param name="stream">Data stream.</param>
		/// <param name="buffer">Buffer containing data.</param>
		/// <param name="seekPtr">Stream pointer.</param>
		/// <param name="unitsPerEm">Font units per em, or -1 if unknown.</param>
		internal Os2Table(Stream stream, byte[] buffer, 
				     int seekPtr, int unitsPerEm) 
				     : base(stream, buffer, seekPtr)
		{
			// An empty table leaves weight and selection at 0 and every sub- and superscript
			// metric at -1.
			if(Data.Length != 0)
			{
				fontWeight = ReadUInt16(4);
				// Without units per em the metrics cannot be scaled, so they keep their -1
				// defaults.
				if (unitsPerEm != -1)
				{
					// Metrics are scaled from font units to thousandths of an em, rounded to
					// nearest. Example: 1434 units at 2048 per em gives (1434000 + 1024) / 2048 =
					// 700.
					subscriptCharWidth = (short)((ReadUInt16Raw(10) * 1000 + unitsPerEm / 2) / unitsPerEm);
					subscriptCharHeight = (short)((ReadUInt16Raw(12) * 1000 + unitsPerEm / 2) / unitsPerEm);
					subscriptCharXPosition = (short)((ReadUInt16Raw(14) * 1000 + unitsPerEm / 2) / unitsPerEm);
					subscriptCharYPosition = (short)((ReadUInt16Raw(16) * 1000 + unitsPerEm / 2) / unitsPerEm);
					superscriptCharWidth = (short)((ReadUInt16Raw(18) * 1000 + unitsPerEm / 2) / unitsPerEm);
					superscriptCharHeight = (short)((ReadUInt16Raw(20) * 1000 + unitsPerEm / 2) / unitsPerEm);
					superscriptCharXPosition = (short)((ReadUInt16Raw(22) * 1000 + unitsPerEm / 2) / unitsPerEm);
					superscriptCharYPosition = (short)((ReadUInt16Raw(24) * 1000 + unitsPerEm / 2) / unitsPerEm);
					strikeOutSize = (short)((ReadUInt16Raw(26) * 1000 + unitsPerEm / 2) / unitsPerEm);
					strikeOutPosition = (short)((ReadUInt16Raw(28) * 1000 + unitsPerEm / 2) / unitsPerEm);
				}
				panose = new byte[10];
				// The 10 PANOSE bytes start at offset 32.
				System.Array.Copy(Data, 32, panose, 0, 10);
				fsSelection = ReadUInt16(62);
				// The code page range at offset 78 is read only when the table data runs past that
				// offset.
				if(Data.Length > 78)
				{
					int overFlow = 0;
					overFlow = ReadInt32(78);
					SetOverFlow(overFlow);
					overFlowBytes = Data;
					// Data is released after the code page bits are read; nothing after this line
					// reads it.
					ReleaseData();
				}
			}
		}
		
		internal Os2Table(FontStreamReader sr, byte[] buffer,
				     int seekPtr, int unitsPerEm) 
				     : base(sr, buffer, seekPtr)
		{
			if(Data.Length != 0)
			{
				fontWeight = ReadUInt16(4);
				if (unitsPerEm != -1)
				{
					subscriptCharWidth = (short)((ReadUInt16Raw(10) * 1000 + unitsPerEm / 2) / unitsPerEm);
					subscriptCharHeight = (short)((ReadUInt16Raw(12) * 1000 + unitsPerEm / 2) / unitsPerEm);
					subscriptCharXPosition = (short)((ReadUInt16Raw(14) * 1000 + unitsPerEm / 2) / unitsPerEm);
					subscriptCharYPosition = (short)((ReadUInt16Raw(16) * 1000 + unitsPerEm / 2) / unitsPerEm);
					superscriptCharWidth = (short)((ReadUInt16Raw(18) * 1000 + unitsPerEm / 2) / unitsPerEm);
					superscriptCharHeight = (short)((ReadUInt16Raw(20) * 1000 + unitsPerEm / 2) / unitsPerEm);
					superscriptCharXPosition = (short)((ReadUInt16Raw(22) * 1000 + unitsPerEm / 2) / unitsPerEm);
					superscriptCharYPosition = (short)((ReadUInt16Raw(24) * 1000 + unitsPerEm / 2) / unitsPerEm);
					strikeOutSize = (short)((ReadUInt16Raw(26) * 1000 + unitsPerEm / 2) / unitsPerEm);
					strikeOutPosition = (short)((ReadUInt16Raw(28) * 1000 + unitsPerEm / 2) / unitsPerEm);
				}
				panose = new byte[10];
				System.Array.Copy(Data, 32, panose, 0, 10);
				fsSelection = ReadUInt16(62);
				if(Data.Length > 78)
				{
					int overFlow = 0;
					overFlow = ReadInt32(78);
					SetOverFlow(overFlow);
					// The bytes are kept here before the release, because WriteTable writes them
					// back out unchanged.
					overFlowBytes = Data;
					ReleaseData();
				}
			}
		}
		
		
		/// <summary>
		/// Constructs new instance of the OS/2 table.
		/// </summary>
		/// <param name="stream">Data stream.</param>
		/// <param name="buffer">Buffer containing data.</param>
		/// <param name="seekPtr">Stream pointer.</param>
		/// <param name="unitsPerEm">Font units per em, or -1 if unknown.</param>
		/// <param name="charDataSize">Character data size.</param>
		internal Os2Table(Stream stream, byte[] buffer, 
				     int seekPtr, int unitsPerEm, int charDataSize) 
				     : base(stream, buffer, seekPtr, charDataSize)
		{
			if(Data.Length != 0)
			{
				fontWeight = ReadUInt16(4);
				if (unitsPerEm != -1)
				{
					subscriptCharWidth = (short)((ReadUInt16Raw(10) * 1000 + unitsPerEm / 2) / unitsPerEm);
					subscriptCharHeight = (short)((ReadUInt16Raw(12) * 1000 + unitsPerEm / 2) / unitsPerEm);
					subscriptCharXPosition = (short)((ReadUInt16Raw(14) * 1000 + unitsPerEm / 2) / unitsPerEm);
					subscriptCharYPosition = (short)((ReadUInt16Raw(16) * 1000 + unitsPerEm / 2) / unitsPerEm);
					superscriptCharWidth = (short)((ReadUInt16Raw(18) * 1000 + unitsPerEm / 2) / unitsPerEm);
					superscriptCharHeight = (short)((ReadUInt16Raw(20) * 1000 + unitsPerEm / 2) / unitsPerEm);
					superscriptCharXPosition = (short)((ReadUInt16Raw(22) * 1000 + unitsPerEm / 2) / unitsPerEm);
					superscriptCharYPosition = (short)((ReadUInt16Raw(24) * 1000 + unitsPerEm / 2) / unitsPerEm);
					strikeOutSize = (short)((ReadUInt16Raw(26) * 1000 + unitsPerEm / 2) / unitsPerEm);
					strikeOutPosition = (short)((ReadUInt16Raw(28) * 1000 + unitsPerEm / 2) / unitsPerEm);
				}
				panose = new byte[10];
				System.Array.Copy(Data, 32, panose, 0, 10);
				fsSelection = ReadUInt16(62);
				if(Data.Length > 78)
				{
					int overFlow = 0;
					overFlow = ReadInt32(78);
					SetOverFlow(overFlow);
					overFlowBytes = Data;
					ReleaseData();
				}
			}
		}

		/// <summary>
		/// Marks the font as CJK when any of the code page bits 17 to 21 is set.
		/// </summary>
		/// <param name="codePageRange">Code page range bits.</param>
		private void SetOverFlow(int codePageRange)
		{
			// Zero has no bits set. A value with bit 31 set is negative as an int and is also
			// skipped here.
			if (codePageRange <= 0)
			{
				return;
			}

			// Checks bits 17 to 21 of the code page range. Example: 0x20000 sets bit 17 and marks
			// the font CJK.
			for (int bit = 17; bit <= 21; bit++)
			{
				if (((codePageRange >> bit) & 1) == 1)
				{
					// The first matching bit is enough, so the loop stops there.
					cjkFont = true;
					return;
				}
			}
		}

		/// <summary>
		//  Accesses the width of subscript characters.
		/// </summary>
		internal short SubscriptCharWidth
		{
			get 
			{
				return subscriptCharWidth;
			}
		}

		/// <summary>
		//  Accesses the width of superscript characters.
		/// </summary>
		internal short SuperscriptCharWidth
		{
			get 
			{
				return superscriptCharWidth;
			}
		}

		/// <summary>
		//  Accesses the height of subscript characters.
		/// </summary>
		internal short SubscriptCharHeight
		{
			get 
			{
				return subscriptCharHeight;
			}
		}

		/// <summary>
		//  Accesses the height of superscript characters.
		/// </summary>
		internal short SuperscriptCharHeight
		{
			get 
			{
				return superscriptCharHeight;
			}
		}

		/// <summary>
		//  Accesses the position along the X axis of subscript characters.
		/// </summary>
		internal short SubscriptCharXPosition
		{
			get 
			{
				return subscriptCharXPosition;
			}
		}

		/// <summary>
		//  Accesses the position along the X axis of superscript characters.
		/// </summary>
		internal short SuperscriptCharXPosition
		{
			get 
			{
				return superscriptCharXPosition;
			}
		}

		/// <summary>
		//  Accesses the position along the Y axis of subscript characters.
		/// </summary>
		internal short SubscriptCharYPosition
		{
			get 
			{
				return subscriptCharYPosition;
			}
		}

		/// <summary>
		//  Accesses the position along the Y axis of superscript characters.
		/// </summary>
		internal short SuperscriptCharYPosition
		{
			get 
			{
				return superscriptCharYPosition;
			}
		}

		internal bool CjkFont
		{
			get 
			{
				return cjkFont;
			}
		}

		/// <summary>
		//  Accesses the weight of characters in this font.
		/// </summary>
		internal int FontWeight
		{
			get 
			{
				return fontWeight;
			}
		}

		internal int FSSelection
		{
			get 
			{
				return fsSelection;
			}
		}

		/// <summary>
		//  Accesses the thickness of horizontal strike through text.
		/// </summary>
		internal short StrikeOutSize
		{
			get 
			{
				return strikeOutSize;
			}
		}

		/// <summary>
		//  Accesses the position of horizontal strike through text.
		/// </summary>
		internal short StrikeOutPosition
		{
			get 
			{
				return strikeOutPosition;
			}
		}
		
		/// <summary>
		/// Writes the table data to the table builder.
		/// </summary>
		/// <param name="writer">Table builder.</param>
		/// <param name="length">Length of data.</param>
		internal void WriteTable(TableBuilder writer, int length)
		{
			writer.PadToFourBytes();
			// The record length and the written bytes both come from overFlowBytes, so they always
			// agree.
			writer.WriteTableRecord(length, overFlowBytes.Length, tableName);
			writer.AppendBytes(overFlowBytes);
		}

		private bool cjkFont;
		private byte[] panose;
		private int fontWeight;
		private int fsSelection;
		/// <summary>
		/// -1 means the metric was not computed because units per em was unknown or the table was
		/// empty.
		/// </summary>
		private short subscriptCharWidth	= -1;
		private short superscriptCharWidth	= -1;
		private short subscriptCharHeight	= -1;
		private short superscriptCharHeight	= -1;
		private short subscriptCharXPosition = -1;
		private short superscriptCharXPosition = -1;
		private short subscriptCharYPosition = -1;
		private short superscriptCharYPosition = -1;
		/// <summary>
		/// The strike-out fields stay 0 when they are not computed, unlike the -1 of the metrics
		/// above.
		/// </summary>
		private short strikeOutSize;
		private short strikeOutPosition;
		private byte[] overFlowBytes;

		private static byte[] tableName = {0x4F, 0x53, 0x2F, 0x32};
	}
}
