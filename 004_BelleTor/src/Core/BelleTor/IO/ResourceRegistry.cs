/*
 * Gives each PDF resource an object number and keeps the resources in registration order for
 * drawing and struct-parent numbering. Add looks a resource up by Uid and otherwise hands out
 * nextObjectNumber, then advances it by the number of PDF objects the resource needs. When font
 * optimization is on, eligible fonts go through RegisterFontResource instead. That method keys
 * fonts by FontNameHash and merges a font into the one already holding its hash rather than
 * numbering it again.
 */
using System.Collections;
using System.Collections.Generic;
using Core.BelleTor.Text;
using Core.BelleTor.Text.OpenTypeFontTables;
using Fonts;
using ImageCodecs;
using PdfMerging;

namespace Core.BelleTor.IO
{
	using global::Graphics.BelleTor;

	internal class ResourceRegistry
	{
		internal ArrayList resources = new ArrayList();

		/// <summary>
		/// Maps a resource's Uid to its object number; ResourceList and ResourcesHashTable both
		/// return this same table.
		/// </summary>
		private Hashtable objectNumbers = new Hashtable();

		private int nextObjectNumber;

		/// <summary>
		/// Holds one font per name hash; a font that cannot share a hash is moved to a higher one.
		/// </summary>
		private Dictionary<int, PdfObjectBase> fontsByNameHash = new Dictionary<int, PdfObjectBase>();

		private PdfWriter writer;

		internal Hashtable ResourceList
		{
			get
			{
				return objectNumbers;
			}
		}

		internal ArrayList ResourcesArrayList
		{
			get
			{
				return resources;
			}
		}

		internal Hashtable ResourcesHashTable
		{
			get
			{
				return objectNumbers;
			}
		}

		public int CurrentObjectNumber
		{
			get
			{
				return nextObjectNumber;
			}
		}

		internal PdfWriter Writer
		{
			get
			{
				return writer;
			}
			set
			{
				writer = value;
			}
		}

		internal ResourceRegistry(int startingObjectNumber)
		{
			nextObjectNumber = startingObjectNumber;
		}

		/// <summary>
		/// Returns the object number of the font that ends up holding aResource's hash. A free hash
		/// is registered like Add does. On a taken hash, bounding boxes are compared first: the
		/// descriptor BBox for Type0 and TrueType fonts, the head table for OpenType. A differing
		/// font is pushed to the next hash; otherwise a holder of the same kind takes in
		/// aResource's widths, Unicode mappings and glyphs.
		/// </summary>
		internal int RegisterFontResource(PdfObjectBase aResource)
		{
			if (fontsByNameHash.ContainsKey(aResource.FontNameHash))
			{
				PdfObjectBase existing = fontsByNameHash[aResource.FontNameHash];
				bool boundsDiffer = false;
				if ((existing.FontType == FontResourceKind.Type0 || existing.FontType == FontResourceKind.TrueType) && (aResource.FontType == FontResourceKind.Type0 || aResource.FontType == FontResourceKind.TrueType))
				{
					boundsDiffer = DiffersInBounds(((FontBase)aResource).FontDescriptor.BBox, ((FontBase)existing).FontDescriptor.BBox);
				}
				else if (existing.FontType == FontResourceKind.OpenType && aResource.FontType == FontResourceKind.OpenType)
				{
					HeadTable headTable = ((TrueTypeFont)aResource).OutLineData.HeadTable;
					HeadTable headTable2 = ((TrueTypeFont)existing).OutLineData.HeadTable;
					boundsDiffer = DiffersInBounds(headTable, headTable2);
				}
				// The recursive call registers or merges aResource under the bumped hash. This
				// call then carries on with that hash, so the checks below see the font now stored
				// there, which can be aResource itself.
				if (boundsDiffer)
				{
					aResource.FontNameHash++;
					RegisterFontResource(aResource);
				}
				if (aResource.FontType == FontResourceKind.Type0)
				{
					if (fontsByNameHash[aResource.FontNameHash].FontType == FontResourceKind.Type0)
					{
						FontBase registeredFont = (FontBase)fontsByNameHash[aResource.FontNameHash];
						// The same object is already registered, so its number is returned without
						// merging.
						if (aResource.Uid == registeredFont.Uid)
						{
							return (int)objectNumbers[registeredFont.Uid];
						}
						// Merging happens only when both fonts have descendant fonts and those
						// descendants differ.
						if (registeredFont.DecendantFont != null && ((FontBase)aResource).DecendantFont != null && !registeredFont.DecendantFont.HasSameDescendants(((FontBase)aResource).DecendantFont.DecendantFontArray))
						{
							bool mapsCompatible = true;
							if (((FontBase)aResource).DecendantFont.CIDToGIDMap != null)
							{
								if (registeredFont.DecendantFont.CIDToGIDMap != null)
								{
									mapsCompatible = registeredFont.DecendantFont.IsCidToGidMapCompatible(((FontBase)aResource).DecendantFont.CIDToGIDMap);
								}
								// A missing map on either side counts as compatible; incompatible
								// CID-to-GID maps send aResource to the next hash.
								if (!mapsCompatible)
								{
									aResource.FontNameHash++;
									RegisterFontResource(aResource);
								}
							}
							if (mapsCompatible)
							{
								if (((FontBase)aResource).DecendantFont.GlyfWidths != null)
								{
									registeredFont.DecendantFont.MergeGlyphWidths(((FontBase)aResource).DecendantFont.GlyfWidths);
								}
								registeredFont.DecendantFont.PdfFontDescriptor.NeedsMerge = true;
								if (registeredFont.ToUnicodeContent != null && ((FontBase)aResource).ToUnicodeContent != null)
								{
									registeredFont.ToUnicodeContent.MergeUnicodeMapping(((FontBase)aResource).ToUnicodeContent.GlyphIndexUnicodeMaping);
								}
								// For subset fonts, the new glyph outlines are also added to the
								// holder's glyf table, and its glyph count becomes the total that
								// MergeGlyphs returns.
								if (registeredFont.IsSubsettedFont && ((FontBase)aResource).DecendantFont.PdfFontDescriptor != null && registeredFont.DecendantFont.PdfFontDescriptor != null)
								{
									TrueTypeCidFont addedOutline = (TrueTypeCidFont)((FontBase)aResource).DecendantFont.PdfFontDescriptor.FontOutlineData;
									int glyphCount = ((TrueTypeCidFont)registeredFont.DecendantFont.PdfFontDescriptor.FontOutlineData).GlyfTable.MergeGlyphs(addedOutline.GlyfTable, addedOutline.MaxpTable.NumberOfGlyphs, null);
									((TrueTypeCidFont)registeredFont.DecendantFont.PdfFontDescriptor.FontOutlineData).MaxpTable.NumberOfGlyphs = glyphCount;
								}
							}
						}
					}
				}
				else if (aResource.FontType == FontResourceKind.TrueType)
				{
					if (fontsByNameHash[aResource.FontNameHash].FontType == FontResourceKind.TrueType)
					{
						FontBase registeredFont = (FontBase)fontsByNameHash[aResource.FontNameHash];
						TrueTypeFontResource addedFont = (TrueTypeFontResource)aResource;
						if (aResource.Uid == registeredFont.Uid)
						{
							return (int)objectNumbers[registeredFont.Uid];
						}
						registeredFont.AddGlyphWidths(addedFont.GlyfWidths, addedFont.FirstChar, addedFont.LastChar);
						if (addedFont.IsSubsettedFont && addedFont.FontDescriptor != null && registeredFont.FontDescriptor != null)
						{
							TrueTypeCidFont addedOutline = (TrueTypeCidFont)addedFont.FontDescriptor.FontOutlineData;
							int glyphCount = ((TrueTypeCidFont)registeredFont.FontDescriptor.FontOutlineData).GlyfTable.MergeGlyphs(addedOutline.GlyfTable, addedOutline.MaxpTable.NumberOfGlyphs, null);
							((TrueTypeCidFont)registeredFont.FontDescriptor.FontOutlineData).MaxpTable.NumberOfGlyphs = glyphCount;
							registeredFont.FontDescriptor.NeedsMerge = true;
						}
					}
					else
					{
						// The hash is held by a font of another kind, so aResource is numbered as
						// new under the first free hash above it. For example, if 7 and 8 are
						// taken, it lands on 9.
						int result = nextObjectNumber;
						resources.Add(aResource);
						objectNumbers.Add(aResource.Uid, result);
						while (fontsByNameHash.ContainsKey(aResource.FontNameHash))
						{
							aResource.FontNameHash++;
						}
						fontsByNameHash.Add(aResource.FontNameHash, aResource);
						nextObjectNumber += aResource.RequiredPdfObjects;
						return result;
					}
				}
				else if (aResource.FontType == FontResourceKind.OpenType)
				{
					TrueTypeFont trueTypeFont = (TrueTypeFont)aResource;
					// Only outline type value 0 is merged; other values fall through to returning
					// the holder's number.
					if ((int)trueTypeFont.OutLineType == 0)
					{
						PdfObjectBase registered = fontsByNameHash[aResource.FontNameHash];
						if (registered is TrueTypeFont)
						{
							((TrueTypeFont)registered).MergeUsedGlyphs(writer.SetFontSubsetter(trueTypeFont).GlyphsUsed, writer);
						}
						else if (registered is FontBase)
						{
							// A composite holder is flagged for merging and takes in a ToUnicode
							// map built from the subset; the full-Unicode writer is used when
							// supplementary characters appear. It also takes the used glyphs'
							// widths and outlines.
							FontBase compositeFont = (FontBase)registered;
							if (compositeFont.DecendantFont != null)
							{
								compositeFont.DecendantFont.PdfFontDescriptor.NeedsMerge = true;
							}
							FontSubset subset = writer.SetFontSubsetter(trueTypeFont);
							CMapWriter cmapWriter;
							if (subset.SupplementaryCharacters.Count > 0)
							{
								cmapWriter = new FullUnicodeCMapWriter(subset, false);
							}
							else
							{
								cmapWriter = new CMapWriter(subset.GlyphsUsed, false);
							}
							Dictionary<int, long> dictionary = null;
							dictionary = cmapWriter.BuildUnicodeMap(trueTypeFont.OutLineData.CmapTable.GlyphIndexToUnicodes);
							if (compositeFont.ToUnicodeContent != null && dictionary != null)
							{
								compositeFont.ToUnicodeContent.MergeUnicodeMapping(dictionary);
							}
							if (compositeFont.DecendantFont != null)
							{
								compositeFont.DecendantFont.MergeGlyphWidths(trueTypeFont.OutLineData.GetGlyphIndexMap(writer.SetFontSubsetter(trueTypeFont).GlyphsUsed));
								((TrueTypeCidFont)compositeFont.DecendantFont.PdfFontDescriptor.FontOutlineData).GlyfTable.MergeGlyphs(((TrueTypeCidFont)trueTypeFont.OutLineData).GlyfTable, trueTypeFont.OutLineData.MaxpTable.NumberOfGlyphs, writer.SetFontSubsetter(trueTypeFont).GlyphsUsed);
							}
						}
					}
				}
				// Returns the number of whichever font now holds the hash, which may differ from
				// aResource.
				return (int)objectNumbers[fontsByNameHash[aResource.FontNameHash].Uid];
			}
			int result2 = nextObjectNumber;
			resources.Add(aResource);
			objectNumbers.Add(aResource.Uid, result2);
			fontsByNameHash.Add(aResource.FontNameHash, aResource);
			nextObjectNumber += aResource.RequiredPdfObjects;
			return result2;
		}

		/// <summary>
		/// Returns true when any pair of integers at the same index differs. Null arrays or null
		/// entries count as equal, and b is indexed up to a's length.
		/// </summary>
		private bool DiffersInBounds(PdfArray a, PdfArray b)
		{
			bool result = false;
			if (a != null && b != null)
			{
				for (int i = 0; i < a.Length; i++)
				{
					if (a[i] != null && b[i] != null)
					{
						int num = ((NumberObjectBase)a[i]).GetIntValue();
						int num2 = ((NumberObjectBase)b[i]).GetIntValue();
						if (num != num2)
						{
							return true;
						}
					}
				}
			}
			return result;
		}

		private bool DiffersInBounds(HeadTable a, HeadTable b)
		{
			bool result = false;
			if (a != null && b != null)
			{
				if (a.BoundingBoxLeft != b.BoundingBoxLeft)
				{
					return true;
				}
				if (a.BoundingBoxRight != b.BoundingBoxRight)
				{
					return true;
				}
				if (a.BoundingBoxTop != b.BoundingBoxTop)
				{
					return true;
				}
				if (a.BoundingBoxBottom != b.BoundingBoxBottom)
				{
					return true;
				}
			}
			return result;
		}

		/// <summary>
		/// Fonts go to RegisterFontResource only when font optimization is on and the font was
		/// parsed or is a TrueTypeFont with TrueType outlines. For plain numbering, with
		/// nextObjectNumber at 10 and a resource needing 3 objects, the resource gets 10 and the
		/// next one gets 13.
		/// </summary>
		public virtual int Add(PdfObjectBase resource)
		{
			if (resource.ResourceType == ResourceKind.Font && writer.Document.Optimization != null && writer.Document.Optimization.Fonts && (resource.FontParsed || (resource is TrueTypeFont && resource.GetOutlineType().HasValue && resource.GetOutlineType() == OutlineKind.TrueTypeOutline)))
			{
				return RegisterFontResource(resource);
			}
			if (objectNumbers.ContainsKey(resource.Uid))
			{
				return (int)objectNumbers[resource.Uid];
			}
			// In an incremental update, a resource that already had an object number keeps it, and
			// nextObjectNumber does not move.
			if (writer.IncrementalUpdate && resource.OriginalObjectNumber > 0)
			{
				int num = resource.OriginalObjectNumber;
				resources.Add(resource);
				objectNumbers.Add(resource.Uid, num);
				return num;
			}
			int result = nextObjectNumber;
			resources.Add(resource);
			objectNumbers.Add(resource.Uid, result);
			nextObjectNumber += resource.RequiredPdfObjects;
			return result;
		}

		/// <summary>
		/// No Uid entry is stored, so each call numbers the resource afresh and Add will not find
		/// it later.
		/// </summary>
		public int AddUnique(PdfObjectBase resource)
		{
			int result = nextObjectNumber;
			resources.Add(resource);
			nextObjectNumber += resource.RequiredPdfObjects;
			return result;
		}

		internal int Count
		{
			get
			{
				return resources.Count;
			}
		}

		internal void DrawAll(PdfWriter streamWriter)
		{
			for (int i = 0; i < resources.Count; i++)
			{
				((PdfObjectBase)resources[i]).Draw(streamWriter);
			}
		}

		/// <summary>
		/// Gives each resource that needs one a consecutive StructParent value from the document's
		/// counter, in registration order, and moves the counter past them.
		/// </summary>
		internal void AssignStructParents(PdfWriter streamWriter)
		{
			for (int i = 0; i < resources.Count; i++)
			{
				if (((PdfObjectBase)resources[i]).IsStructParentRequired)
				{
					((PdfObjectBase)resources[i]).StructParent = streamWriter.Document.StructParentCount;
					streamWriter.Document.StructParentCount++;
				}
			}
		}

		internal void SetNextObjectNumber(int value)
		{
			nextObjectNumber = value;
		}

		internal virtual void OnBeforeWrite()
		{
		}
	}
}
