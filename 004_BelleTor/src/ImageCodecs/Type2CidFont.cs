/*
 * Reads each dictionary in a descendant-font array into fields: names, CID system info, default
 * width, per-CID widths and a CID-to-GID map stream. When the subtype is CIDFontType2, it also
 * builds a FontDescriptor. Helpers let a matching font be folded into this one: HasSameDescendants
 * compares arrays, MergeGlyphWidths adds missing widths, and IsCidToGidMapCompatible combines map
 * bytes into mergedCidToGidMap. Draw writes a CIDFontType2 dictionary from this gathered state. It
 * uses the combined map only when IsCidToGidMapCompatible ran before it.
 */
using System;
using System.Collections.Generic;
using Core.BelleTor.IO;
using Core.BelleTor.Text.OpenTypeFontTables;
using PdfMerging;
using Graphics.BelleTor;
using Core.BelleTor.Merger;

namespace ImageCodecs
{
	internal class Type2CidFont : PdfObjectBase
    {
		#region private fields

		private string baseFontName;

		private string subtype;

		private string registry;

		private string ordering;

		private StreamObject cidToGidMap;

		private int supplement;

		private PdfDictionary cidSystemInfo;

		private PdfDictionary fontDescriptorDictionary;

		private PdfArray widthsArray;

		private SortedDictionary<int, int> glyfWidths;

		private int defaultWidth;

		private FontDescriptor fontDescriptor;

		private bool fontParsed;

		private bool subSetFont;

		#endregion
		
		PdfArray descendantFontArray;
		Byte[] mergedCidToGidMap;

		#region constructor
		
		internal Type2CidFont(PdfArray decendantFontArray, Dictionary<int, long> objDictionary, MergeDocument objectHashTable)
        {
			descendantFontArray = decendantFontArray;
			// The index steps by two, so only elements at even positions are read. A later
			// dictionary overwrites fields set by an earlier one.
			for (int i = 0; i < decendantFontArray.Length; i+=2)
			{
				PdfDictionary decendantFont = (PdfDictionary)decendantFontArray[i].Resolve();

				for (EntryNode node = decendantFont.Head; node != null; node = node.Next)
				{
					switch (node.Key.GetObjectNumber())
					{
						case 332800284:

							subtype = ((NameObjectBase)node.Value.Resolve()).GetName();
							break;

						case 42320626:

							// This value can be a string or a name. Both are stored as plain text.
							if (node.Value.Resolve().PdfObjectType == PdfObjectKind.String)
							{
								baseFontName = ((StringObjectBase)node.Value.Resolve()).GetText();
							}
							else
							{
								baseFontName = ((NameObjectBase)node.Value.Resolve()).GetName();
							}

							break;

						case 821360159:

							cidSystemInfo = (PdfDictionary)node.Value.Resolve();

							for (EntryNode cidSysInfoNode = cidSystemInfo.Head; cidSysInfoNode != null; cidSysInfoNode = cidSysInfoNode.Next)
							{
								switch (cidSysInfoNode.Key.GetObjectNumber())
								{
									case 264819413:

										// A null value leaves the field unset, and Draw then
										// leaves that entry out.
										if (cidSysInfoNode.Value.PdfObjectType != PdfObjectKind.Null)
										{
											registry = ((StringObjectBase)cidSysInfoNode.Value.Resolve()).GetText();
										}

										break;

									case 311768778:

										if (cidSysInfoNode.Value.PdfObjectType != PdfObjectKind.Null)
										{
											ordering = ((StringObjectBase)cidSysInfoNode.Value.Resolve()).GetText();
										}

										break;

									case 912349080:

										supplement = ((NumberObjectBase)cidSysInfoNode.Value.Resolve()).GetIntValue();
										break;
								}
							}

							break;

						case 598973023:

							fontDescriptorDictionary = (PdfDictionary)node.Value.Resolve();
							break;

						case 279:

							defaultWidth = ((NumberObjectBase)node.Value.Resolve()).GetIntValue();
							break;

						case 23:

							widthsArray = (PdfArray)node.Value.Resolve();
							// The widths are parsed at once into glyfWidths, which is the data
							// Draw writes back.
							ReadWidths(widthsArray);
							break;

						case 67110526:

							// A name value leaves cidToGidMap null, so Draw writes no map entry.
							if (node.Value.Resolve().PdfObjectType != PdfObjectKind.Name)
							{
								cidToGidMap = (StreamObject)node.Value.Resolve();
							}

							break;
					}
				}

				if (subtype.Equals("CIDFontType2"))
				{
					fontDescriptor = new FontDescriptor(fontDescriptorDictionary, objDictionary, objectHashTable);
					fontDescriptor.FontName = baseFontName;

					// fontParsed is only ever set to true here. A later dictionary whose font file
					// did not parse does not clear it.
					if (fontDescriptor.FontFileParsed)
					{
						fontParsed = true;
					}
				}
			}
			
		}

		internal PdfArray DecendantFontArray
		{
			get { return descendantFontArray; }
		}

		/// <summary>
		/// Returns true only when both arrays have the same length and every pair of elements are
		/// indirect references with equal object numbers. Generation numbers are not compared, and
		/// any direct object gives false.
		/// </summary>
		internal bool HasSameDescendants(PdfArray fontArray)
		{
			if(descendantFontArray.Length != fontArray.Length)
			{
				return false;
			}
			for(int i=0; i<descendantFontArray.Length; i++)
			{
				if(descendantFontArray[i].PdfObjectType == PdfObjectKind.IndirectReference && fontArray[i].PdfObjectType == PdfObjectKind.IndirectReference)
				{
					if(((IndirectReference)descendantFontArray[i]).ObjectNumber != ((IndirectReference)fontArray[i]).ObjectNumber)
					{
						return false;
					}
				} 
				else 
				{
					return false;
				}
			}
			return true;
		}

		internal bool SubSetFont
		{
			// There is no getter. The value is passed on to the descriptor when one exists.
			set
			{
				subSetFont = value;

				if (fontDescriptor != null)
				{
					fontDescriptor.SubSetFont = subSetFont;
				}
			}
		}

		internal OutlineKind OutLineType
		{
			get
			{
				return fontDescriptor.OutLineType;
			}
		}
		
		#endregion

		#region public properties

		internal override bool FontParsed
		{
			get
			{
				return fontParsed;
			}
		}

		#endregion

		#region internal methods

		/// <summary>
		/// Accepts two forms. "c [w1 w2 ...]" gives consecutive CIDs from c. "cFirst cLast w" gives
		/// one width to a whole range. Existing entries are overwritten, and parsing stops at the
		/// first item that is neither an array nor a number.
		/// </summary>
		internal void ReadWidths(PdfArray widthArray)
		{
			if (glyfWidths == null)
			{
				glyfWidths = new SortedDictionary<int, int>();
			}

			int index = 0;
			while (index <= widthArray.Length - 2)
			{

				int cidCode = ((NumberObjectBase)widthArray[index].Resolve()).GetIntValue();
				PdfObject2 widthArrayItem = widthArray[index + 1].Resolve();
				if (widthArrayItem.PdfObjectType == PdfObjectKind.Array)
				{
					PdfArray w = (PdfArray)widthArrayItem;
					for (int i = 0; i < w.Length; i++)
					{
						if (glyfWidths.ContainsKey(cidCode))
						{
							// cidCode is incremented after use. For example, "10 [500 600]" stores
							// 10→500 and 11→600.
							glyfWidths[cidCode++] = ((NumberObjectBase)w[i].Resolve()).GetIntValue();
						}
						else
						{
							glyfWidths.Add(cidCode++, ((NumberObjectBase)w[i].Resolve()).GetIntValue());
						}
					}

					index = index + 2;
				}
				else if (widthArrayItem.PdfObjectType == PdfObjectKind.Number)
				{
					// The range is clamped to 0..65535. For example, "-5 3 250" sets CIDs 0
					// through 3 to 250, and then the index moves past all three items.
					int minID = Math.Max(cidCode, 0);
					int maxID = Math.Min(((NumberObjectBase)widthArrayItem).GetIntValue(), (int)ushort.MaxValue);
					int w = ((NumberObjectBase)widthArray[index + 2].Resolve()).GetIntValue();

					for (int i = minID; i <= maxID; i++)
					{
						if (glyfWidths.ContainsKey(i))
						{
							glyfWidths[i] = w;
						}
						else
						{
							glyfWidths.Add(i, w);
						}
					}

					index = index + 3;
				}
				else
				{
					break;
				}
			}


		}
		#endregion

		#region internal properties

		internal SortedDictionary<int, int> GlyfWidths
		{
			get
			{
				return glyfWidths;
			}
		}

		/// <summary>
		/// Only CIDs missing from this font are added; widths already present are kept. Returns
		/// true if anything was added. If this font has no width map, nothing happens and false is
		/// returned.
		/// </summary>
		internal bool MergeGlyphWidths(SortedDictionary<int, int> glyfWidths)
		{
			bool retValue = false;

			if (this.glyfWidths != null)
			{
				foreach (KeyValuePair<int, int> entry in glyfWidths)
				{
					if (!this.glyfWidths.ContainsKey(entry.Key))
					{
						this.glyfWidths.Add(entry.Key, entry.Value);
						retValue = true;
					}					
				}
			}
			return retValue;
		}

		internal FontDescriptor PdfFontDescriptor
		{
			get
			{
				return fontDescriptor;
			}
		}

		#endregion

		#region public methods

		public override void Draw(PdfWriter writer)
		{
			// Begin Object

			writer.WriteBeginObject();

			// << 

			writer.WriteDictionaryOpen();

			// /Type

			writer.WriteName(TypeLabel);

			// /Font

			writer.WriteName(FontLabel);

			// /Subtype

			writer.WriteName(SubtypeLabel);

			// /CIDFontType2 

			writer.WriteName(PdfFont.CIDFontType2Label);

			// /BaseFont 

			writer.WriteName(PdfFont.BaseFontLabel);

			writer.WriteName(baseFontName);

			//CIDSystemInfo

			writer.WriteName(PdfFont.CIDSystemInfoLabel);
			writer.WriteDictionaryOpen();

			//Registry
			if (registry != null)
			{
				writer.WriteName(PdfFont.RegistryLabel);
				writer.WriteText(registry);
			}

			//Ordering
			if (ordering != null)
			{
				writer.WriteName(PdfFont.OrderingLabel);
				writer.WriteText(ordering);
			}

			//Supplement
			writer.WriteName(PdfFont.SupplementLabel);
			writer.WriteNumber(supplement);
			writer.WriteDictionaryClose();

			//FontDescriptor
			writer.WriteName(PdfFont.FontDescriptorLabel);
			writer.WriteReference(fontDescriptor);

			//DW
			writer.WriteName(PdfFont.DWLabel);
			writer.WriteNumber(defaultWidth);

			//W

			if (glyfWidths != null)
			{
				// Consecutive CIDs are grouped into runs. Keys 5, 6, 7, 10 are written as "5 [w5
				// w6 w7] 10 [w10]".
				writer.WriteName((byte)'W');
				writer.WriteArrayOpen();
				// The keys are copied into an array so the loop can look ahead at keys[i+1]. A
				// SortedDictionary yields its keys in ascending order.
				int[] keys = new int[glyfWidths.Count];
				glyfWidths.Keys.CopyTo(keys,0);
				for (int i = 0; i < keys.Length; i++)
				{
					writer.WriteNumber(keys[i]);
					writer.WriteArrayOpen();
					writer.WriteNumber(glyfWidths[keys[i]]);
					while (i + 1 < keys.Length && keys[i] == keys[i + 1] - 1)
					{
						i++;
						writer.WriteNumber(glyfWidths[keys[i]]);
					}
					writer.WriteArrayClose();
				}

				writer.WriteArrayClose();
			}


			//CidToGidMaps

			if (cidToGidMap != null)
			{
				writer.WriteName(PdfFont.CIDToGIDMapLabel);
				// The combined bytes from IsCidToGidMapCompatible take priority over the original
				// stream.
				if(mergedCidToGidMap != null)
				{
					writer.WriteReference(new EmbeddedCidToGidStream(mergedCidToGidMap));
				}
				else
				{
					writer.WriteReference(new PdfResource(cidToGidMap));
				}
				
			}

			// >>

			writer.WriteDictionaryClose();

			// End Object

			writer.WriteEndObject();
		}
		#endregion

		internal StreamObject CIDToGIDMap
		{
			get
			{
				return cidToGidMap;
			}
		}

		/// <summary>
		/// The longer byte array becomes mergedCidToGidMap and is filled in place: each zero byte
		/// takes the shorter array's nonzero byte at that index. If both bytes at an index are
		/// nonzero and differ, the method returns false. For example, [0,5,0,0] and [0,5,7] give
		/// [0,5,7,0] and return true, while [0,6] would return false. Bytes past the shorter array
		/// are left as they were.
		/// </summary>
		internal bool IsCidToGidMapCompatible(StreamObject map)
		{
			Byte[] mapStmBytes = map.GetRawData();
            Byte[] currMapStmBytes = cidToGidMap.GetRawData();
			Byte[] greater;

			if (mapStmBytes.Length > currMapStmBytes.Length)
			{
				mergedCidToGidMap = mapStmBytes;
				greater = currMapStmBytes;
			}
			else
			{
				mergedCidToGidMap = currMapStmBytes;
				greater = mapStmBytes;
			}
			for(int i=0; i < greater.Length; i++)
			{
				if(greater[i] != 0)
				{
					if(mergedCidToGidMap[i] == 0)
					{
						mergedCidToGidMap[i] = greater[i];
					}
					else if(mergedCidToGidMap[i] != greater[i])
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
