/*
 * Reads TrueType-style font tables out of byte buffers held by the LayoutTable base, rescales
 * vertical and horizontal metrics to a 1000-unit em, and writes tables back through a
 * TableBuilder. Most tables are written byte for byte, while glyph data and locations can be
 * rebuilt as a subset. GlyfTable turns a list of location offsets into shared GlyphEntry objects,
 * follows composite glyphs so their components can be flagged as used, and can absorb entries from
 * a second glyph table. Its writers fill the builder's GlyphLocations and GlyphEndLocation, which
 * LongLocaTable.WriteGlyphLocations later reads, so glyph data must be written before locations.
 * CffIndex and CffIndexBuilder read, build and write counted arrays whose offsets are stored
 * one-based.
 */
using System;
using System.IO;
using System.Collections;
namespace Fonts
{
	/// <summary>
	/// Holds one GlyphEntry per glyph index, and glyphs that start at the same offset share a
	/// single entry. It also keeps a list of composite glyph indexes. An entry's bytes are either
	/// in this table's Data or in an array added by MergeGlyphs.
	/// </summary>
	internal class GlyfTable: LayoutTable
	{
		/// <summary>
		/// Start offset of each glyph inside Data, indexed by glyph number.
		/// </summary>
		private int[] glyphLocations;
		/// <summary>
		/// Composite glyph numbers collected by AddComposite. AddComposite never writes slot 0, so
		/// real values sit in slots 1..compositeCount.
		/// </summary>
		private char[] compositeGlyphs;

		private int[] glyphWidths;
		/// <summary>
		/// Per-glyph entry. It is null where the offset lies outside Data, or where MergeGlyphs
		/// left no entry.
		/// </summary>
		private GlyphEntry[] entries;
		private int compositeCount;
		/// <summary>
		/// Built by MergeGlyphs and indexed by entry Index; a slot is true for every glyph that
		/// ended up with an entry.
		/// </summary>
		private bool[] glyfUsed;
		private Fonts.TrueTypeCidFont font;
		/// <summary>
		/// Glyph byte arrays taken from other tables by MergeGlyphs, keyed by the order they were
		/// added. GlyphEntry.GlyfTableDataIndex selects one, and -1 means this table's own Data.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, byte[]> glyfTableData;
		/// <summary>
		/// Index of each distinct entry, in the descending order in which the first and third
		/// constructors create them.
		/// </summary>
		private int[] glyphIndices;
		private Fonts.ShortLocaTable locaTable;

		/// <summary>
		/// Walks the locations from the last glyph to the first. Each distinct offset gets one
		/// entry, created by the highest glyph index using it; lower glyphs with the same offset
		/// reuse it through the offset-keyed Hashtable. Offsets not below Data.Length are left
		/// null, and lengths come from the next higher distinct offset. Example: locations 0, 20,
		/// 20, 50 with 80 data bytes give entries at 50 (glyph 3), 20 (glyph 2, shared by glyph 1)
		/// and 0, with lengths 30, 30 and 20.
		/// </summary>
		internal GlyfTable(int[] a, int[] b, System.IO.Stream c, byte[] d, int e, Fonts.OpenTypeFont f) : base(c, d, e) 
		{
			// f must be a TrueTypeCidFont, or the cast throws. MergeGlyphs later reads its
			// MaxpTable.
			this.font = ((Fonts.TrueTypeCidFont)((object)(f)));
			
			this.glyphLocations = a;
			this.glyphWidths = b;

			this.entries = new GlyphEntry[a.Length];
			// Starting capacity only; AddComposite doubles it as needed.
			this.compositeGlyphs = new char[a.Length / 2];

			GlyphEntry g = null;

			System.Collections.Hashtable h = new System.Collections.Hashtable(a.Length);
			// Distinct entries in creation order. When locations rise with glyph number, later
			// entries have lower offsets.
			GlyphEntry[] i = new GlyphEntry[a.Length];			
			int j = 0;

			for (int l = (this.glyphLocations.Length - 1); l >= 0; l--)
			 {
				 if (this.glyphLocations[l] < base.Data.Length)
				 {
					 if (h.ContainsKey(this.glyphLocations[l]) == true)
					{
						this.entries[l] = ((GlyphEntry)(h[this.glyphLocations[l]]));					 
					 }
					 else
					 {
						 g = new GlyphEntry(this, ((char)(l)), this.glyphLocations[l]); 
						 this.entries[l] = g;
						 h.Add(this.glyphLocations[l], g);
						 i[j++] = g;					 
					 }

					// Shared entries are checked too, so a composite reached by several glyph
					// numbers is listed once per glyph number.
					if (this.entries[l].IsComposite == true)
					{
						this.AddComposite(((char)(l)));
					}
				 }
			 }
			
			this.glyphIndices = new int[j];
			for (int m = 0; m < j; m++)
			{
				this.glyphIndices[m] = i[m].Index;
			}
			
			
			h = null ;

			// When locations rise with glyph number, i[n-1] has the next higher distinct offset,
			// so the difference is this glyph's byte count.
			for(int n = (j - 1); n > 0; n--)
			{
				i[n].SetDataLength((i[n - 1].Offset));
			}        
			// i[0] belongs to the highest placed glyph and runs to the end of Data. At least one
			// location must lie inside Data for i[0] to exist.
			i[0].SetDataLength(base.Data.Length);
			
		}
		
		/// <summary>
		/// Groups entries the same way as the first constructor but walks upward. The walk stops at
		/// the first location not below Data.Length, which leaves every later glyph null even if
		/// its offset would fit.
		/// </summary>
		internal GlyfTable(int[] a, int[] b, App.Imaging.Fax.FontStreamReader c, byte[] d, int e) : base(c, d, e)
		{
			this.glyphLocations = a;
			this.glyphWidths = b;

			this.entries = new GlyphEntry[a.Length];
			this.compositeGlyphs = new char[a.Length / 2];

			GlyphEntry f = null;

			System.Collections.Hashtable g = new System.Collections.Hashtable(a.Length);
			GlyphEntry[] h = new GlyphEntry[a.Length];			
			int i = 0;

			for (int j = 0; j < this.glyphLocations.Length; j++)
			 {
				 if (this.glyphLocations[j] >= base.Data.Length)
				 {
					  break;
				 }
				 else
				 {
					 if (g.ContainsKey(this.glyphLocations[j]) == true)
					{
						this.entries[j] = ((GlyphEntry)(g[this.glyphLocations[j]]));					 
					 }
					 else
					 {
						 // Here the shared entry carries the lowest glyph index that uses the
						 // offset, unlike in the descending constructors.
						 f = new GlyphEntry(this, ((char)(j)), this.glyphLocations[j]); 
						 this.entries[j] = f;
						 g.Add(this.glyphLocations[j], f);
						 h[i++] = f;					 
					 }

					if (this.entries[j].IsComposite == true)
					{
						this.AddComposite(((char)(j)));
					}
				 }        
			 }
			
			g = null ;

			// h is in ascending offset order here, so each entry ends where the next one begins.
			for(ushort n=0; n < (i-1); n++)
			{
				h[n].SetDataLength((h[n+1].Offset));
			}

			// The last created entry runs to the end of Data.
			h[i-1].SetDataLength(base.Data.Length);
			
		}

		/// <summary>
		/// Takes glyph data in a packed form. The decoder splits this.Data into location bytes and
		/// glyph bytes, and a ShortLocaTable with NumGlyphs+1 entries is built over the location
		/// bytes. Its offsets replace the a argument before the usual descending grouping runs on
		/// the decoded glyph bytes.
		/// </summary>
		internal GlyfTable(int[] a, int[] b, System.IO.Stream c, byte[] d, int e, int f) : base(c, d, e, f) 
		{
			
			try
			{
				TextLayout.GlyfTableDecoder webHeaders = new TextLayout.GlyfTableDecoder(this.Data);
				this.locaTable = new Fonts.ShortLocaTable((ushort)
					(webHeaders.NumGlyphs+1),new System.IO.MemoryStream(webHeaders.LocalTableData),
					webHeaders.LocalTableData,0,webHeaders.LocalTableData.Length);
				// The caller's a is discarded; locations come only from the decoded data.
				a = this.locaTable.GlyphLocations;
				// Data must be replaced before the entry loop, since GlyphEntry reads its header
				// fields through this table.
				this.Data = webHeaders.GlyphData;

			}
			catch(Exception)
			{
				// Any failure in decoding or location parsing, of any exception type, is reported
				// as a ColorException, and the original exception is not kept.
				throw new Graphics.BelleTor.ColorException("The Web open font file cannot be parsed because it is likely corrupt or invalid.");

			}
			this.glyphLocations = a;
			this.glyphWidths = b;

			this.entries = new GlyphEntry[a.Length];
			this.compositeGlyphs = new char[a.Length / 2];

			GlyphEntry g = null;

			System.Collections.Hashtable h = new System.Collections.Hashtable(a.Length);
			GlyphEntry[] i = new GlyphEntry[a.Length];			
			int j = 0;

			for (int l = (this.glyphLocations.Length - 1); l >= 0; l--)
			 {
				 if (this.glyphLocations[l] < base.Data.Length)
				 {
					 if (h.ContainsKey(this.glyphLocations[l]) == true)
					{
						this.entries[l] = ((GlyphEntry)(h[this.glyphLocations[l]]));					 
					 }
					 else
					 {
						 g = new GlyphEntry(this, ((char)(l)), this.glyphLocations[l]); 
						 this.entries[l] = g;
						 h.Add(this.glyphLocations[l], g);
						 i[j++] = g;					 
					 }

					if (this.entries[l].IsComposite == true)
					{
						this.AddComposite(((char)(l)));
					}
				 }
			 }
			
			h = null ;

			for(int n = (j - 1); n > 0; n--)
			{
				i[n].SetDataLength((i[n - 1].Offset));
			}        
			i[0].SetDataLength(base.Data.Length);
			
		}

		internal int[] GlyfLocations
		{
			get
			{
				return this.glyphLocations;
			}
		}
		

		/// <summary>
		/// Builds a new entries array with max(maxp glyph count, b) slots from this table's
		/// entries, then overlays entries from table a. The glyph bytes of a are stored in
		/// glyfTableData under the next free key. With c given, only glyphs flagged in c whose
		/// range in a is non-empty are taken; without it, a's entries go through the same sharing
		/// filter as this table's. Afterwards glyfUsed is rebuilt and the new array length is
		/// returned.
		/// </summary>
		internal int MergeGlyphs(Fonts.GlyfTable a, int b, bool[] c)
		{
			if (this.glyfTableData == null)
			{
				this.glyfTableData = new System.Collections.Generic.Dictionary<int, byte[]>();
			}
			
			GlyphEntry[] d = null;
			if (this.font.MaxpTable.NumberOfGlyphs > b)
			{
				d = new GlyphEntry[this.font.MaxpTable.NumberOfGlyphs];
			}
			else
			{
				d = new GlyphEntry[b];
			}
			
			// Glyph 0 is kept even when the filter below would drop it.
			d[0] = this.entries[0];

			// A slot is copied unless the next slot holds an entry with the same Index, so in a
			// run sharing one entry only the last glyph keeps it. Example: glyphs 1 and 2 share
			// entry 2 and glyph 3 has entry 3, giving d[1] = null and d[2] = entry 2. The final
			// slot of entries is never copied by this loop.
			for (int e = 0; e < (this.entries.Length - 1); e++)
			{
				if (this.entries[e] != null && this.entries[e + 1] != null) 
				{
					if (this.entries[e].Index != this.entries[e + 1].Index) 
					{
						d[e] = this.entries[e];
					}
				}
				else
				{
					if (this.entries[e] != null && this.entries[e + 1] == null) 
					{
						d[e] = this.entries[e];
					}
				}
			}

			// The key equals the number of arrays added before, so successive merges get 0, 1, 2
			// and so on.
			int f = this.glyfTableData.Count;
			this.glyfTableData.Add(f, a.Data);
				
			if (c != null)
			{
				int[] g = a.GlyfLocations;
						
				for (int h = 0; h < (c.Length - 1); h++)
				{
					// Equal neighbouring locations mean glyph h has no bytes in a, so it is not
					// taken over.
					if (c[h] == true && g[h] != g[h + 1])
					{
						d[h] = a.Entries[h];
						// This changes the entry object owned by a, not a copy.
						d[h].GlyfTableDataIndex = f;
					}
				}
			}
			else
			{
				for (int i = 0; i < (a.Entries.Length - 1); i++)
				{
					if (a.Entries[i] != null && a.Entries[i + 1] != null) 
					{
						if (a.Entries[i].Index != a.Entries[i + 1].Index) 
						{
							d[i] = a.Entries[i];
							d[i].GlyfTableDataIndex = f;
						}
					}
					else
					{
						if (a.Entries[i] != null && a.Entries[i + 1] == null) 
						{
							d[i] = a.Entries[i];
							d[i].GlyfTableDataIndex = f;
						}
					}
				}
			}

			this.entries = d;
			//added to ensure that the even if the Glyphs are not used in the 
			//subset of text (which was the case earlier and caused the problem), 
			//we should bother about taking them also()
			this.glyfUsed = new bool[this.entries.Length];
			for(int k = 0; k < this.entries.Length; k++)
			{
				if(this.entries[k] != null)
				{
					// Flags use the entry's Index, not the slot number, so a slot whose entry was
					// created for another glyph marks that glyph.
					this.glyfUsed[this.entries[k].Index] = true;
				}
			}

			return this.entries.Length;
		}

		internal bool[] GlyfUsed
		{
			get
			{
				return this.glyfUsed;
			}
		}

		/// <summary>
		/// Increments before storing, so the first composite lands in slot 1.
		/// </summary>
		private void AddComposite(char a)
		{
			this.compositeCount++;
			// Grows by doubling once the count reaches the current length.
			if (this.compositeCount >= this.compositeGlyphs.Length) 
			{
				char[] b = new char[this.compositeGlyphs.Length * 2];
				this.compositeGlyphs.CopyTo(b, 0);
				this.compositeGlyphs = b;
			}

			this.compositeGlyphs[this.compositeCount] = a;
		}

		/// <summary>
		/// Runs through slots 0..compositeCount inclusive, so glyph 0 (slot 0 keeps its default
		/// value) is looked at as well. For each composite whose Index is flagged in a, every
		/// component reachable from it is flagged too. a must be indexable by every such Index.
		/// </summary>
		internal void MarkComposites(bool[] a)
		{
			for (int b = 0; b <= this.compositeCount; b++)
			{
				if (this.entries[this.compositeGlyphs[b]] != null && a[this.entries[this.compositeGlyphs[b]].Index] == true)
				{
					this.entries[this.compositeGlyphs[b]].MarkComponents(a);
				}
			}
		}
		
		
		/// <summary>
		/// Writes each non-null entry once, in slot order, starting at a four-byte aligned
		/// position. Each slot's offset, relative to the table start, goes into a.GlyphLocations,
		/// and shared entries reuse the first recorded offset through a Hashtable keyed by the
		/// entry. Slots without an entry keep -1, which LongLocaTable.WriteGlyphLocations later
		/// replaces with the following offset.
		/// </summary>
		internal void WriteGlyfTable(Fonts.TableBuilder a, int b)
		{
			// Glyph 0 is flagged as used before anything is written.
			a.GlyphsUsed[0] = true;
			a.PadToFourBytes();
			int c = a.Position;
			
			System.Collections.Hashtable d = new System.Collections.Hashtable();

			GlyphEntry e = null;

			a.GlyphLocations = new int[this.entries.Length];
			for (int f = 0; f < a.GlyphLocations.Length; f++)
			{
				a.GlyphLocations[f] = -1;
			}

			for (int g = 0; g < this.entries.Length; g++) 
			{
				e = this.entries[g];

				if (e != null)
				{
					if (d.ContainsKey(e) == true)
					{
						a.GlyphLocations[g] = ((int)(d[e]));
					}
					else
					{
						int h = a.Position - c;
						a.GlyphLocations[g] = h;
						d.Add(e, h);

						// Entries from MergeGlyphs read from the stored array of their source
						// table; all others read from this table's Data.
						if (e.GlyfTableDataIndex == -1) 
						{
							a.AppendBytesRange(base.Data, e.Offset, e.Length);
						} 
						else 
						{
							a.AppendBytesRange(this.glyfTableData[e.GlyfTableDataIndex], e.Offset, e.Length);
						}
					}
				}
			}

			a.GlyphEndLocation = (a.Position - c);
			// When the final slot had no entry it is set to the end, so the backward fill in the
			// location writer has a starting value.
			if (a.GlyphLocations[a.GlyphLocations.Length - 1] < 0)
			{
				a.GlyphLocations[a.GlyphLocations.Length - 1] = a.GlyphEndLocation;
			}
			
			a.WriteTableRecordWithOffset(b, c, a.GlyphEndLocation, glyfTag);
			
		}

		/// <summary>
		/// With b true, writes only the glyphs flagged in a.GlyphsUsed that have bytes (their
		/// location differs from the next), always reading from this table's Data. Unlike
		/// WriteGlyfTable it neither allocates nor resets a.GlyphLocations, so the caller must have
		/// prepared it. glyphLocations must hold at least GlyphsUsed.Length + 1 values because g +
		/// 1 is read. With b false, the table is copied unchanged.
		/// </summary>
		internal void WriteSubsetGlyfTable(Fonts.TableBuilder a, bool b, int c)
		{
			if (b == true)
			{
				a.GlyphsUsed[0] = true;				
				a.PadToFourBytes();
				int d = a.Position;
				
				System.Collections.Hashtable e = new System.Collections.Hashtable();

				GlyphEntry f = null;
				
				for (int g = 0; g < a.GlyphsUsed.Length; g++)
				{
					// A used glyph with equal neighbouring locations is skipped, and its slot
					// stays as the caller left it.
					if (a.GlyphsUsed[g] == true && this.glyphLocations[g] != this.glyphLocations[g + 1])
					{
						f = this.entries[g];

						if (e.ContainsKey(f) == true)
						{
							a.GlyphLocations[g] = ((int)(e[f]));
						}
						else
						{
							int h = a.Position - d;
							a.GlyphLocations[g] = h;
							e.Add(f, h);
							a.AppendBytesRange(base.Data, f.Offset, f.Length);
						}
					}
				}

				a.GlyphEndLocation = (a.Position - d);
				if (a.GlyphLocations[a.GlyphLocations.Length - 1] < 0)
				{
					a.GlyphLocations[a.GlyphLocations.Length - 1] = a.GlyphEndLocation;
				}

				a.WriteTableRecordWithOffset(c, d, a.GlyphEndLocation, glyfTag);
			}
			else
			{
				a.PadToFourBytes();
				a.WriteTableRecord(c, base.Data.Length, glyfTag);
				a.AppendBytes(base.Data);
			}			
		}

		internal Fonts.GlyphEntry[] Entries
		{
			get
			{
				return this.entries;
			}
		}

		/// <summary>
		/// Returns false only when a lies beyond the width array passed to the constructor;
		/// otherwise it fills c and returns true. The entry for a must be non-null.
		/// </summary>
		internal bool TryGetMetrics(int a, Fonts.TrueTypeCidFont b, ref TextShaping.Quad c)
		{
			if (a >= this.glyphWidths.Length)
			{
				return false;
			}
			
			return this.GetMetrics(b, a, ref c);
		}

		/// <summary>
		/// Left comes from the horizontal metrics. Top is the larger y bound, Right is the width
		/// and Bottom the negated height. Example: x from 10 to 510 and y from -200 to 700 give Top
		/// 700, Right 500 and Bottom -900.
		/// </summary>
		private bool GetMetrics(Fonts.TrueTypeCidFont a, int b, ref TextShaping.Quad c)
		{
			c.Left = a.HmtxTable.GetLeftSideBearing(b);

			int d = this.entries[b].XMin;
			int e = this.entries[b].XMax;
			int f = this.entries[b].YMin;
			int g = this.entries[b].YMax;

			c.Top = System.Math.Max(f, g);
			c.Right = (System.Math.Max(d, e) - System.Math.Min(d, e));
			c.Bottom = (System.Math.Min(f, g) - System.Math.Max(f, g));

			return true;
		}
		
		private static byte[] glyfTag = new byte[]{103, 108, 121, 102};
	}

	
	/// <summary>
	/// One glyph's header and byte range, plus its component glyph numbers if it is a composite.
	/// All are read once at construction from the owning table.
	/// </summary>
	internal class GlyphEntry
	{
		private ushort index;
		private int offset;
		private int length;
		/// <summary>
		/// -1 means the bytes are in the owning table's Data. MergeGlyphs sets a key into that
		/// table's glyfTableData instead.
		/// </summary>
		private int glyfTableDataIndex = -1;
		private short numberOfContours;
		private char[] components;
		private short componentCount;
		private Fonts.GlyfTable glyfTable;
		
		/// <summary>
		/// Reads a signed contour count at offset c and, when it is non-zero, four signed bounds
		/// after it; a zero count leaves all bounds at 0. A negative count marks a composite, whose
		/// records from c + 10 are walked to collect component glyph numbers.
		/// </summary>
		internal GlyphEntry(Fonts.GlyfTable a, char b, int c)
		{
			this.glyfTable = a;
			this.index = b;
			this.offset = c;
			this.numberOfContours = ((short)(a.ReadUInt16(c)));
			
			if (this.numberOfContours != 0)
			{
				this.XMin = ((short)(a.ReadUInt16((c + 2))));
				this.YMin = ((short)(a.ReadUInt16((c + 4))));
				this.XMax = ((short)(a.ReadUInt16((c + 6))));
				this.YMax = ((short)(a.ReadUInt16((c + 8))));
			}

			int d = c + 10;
			if (this.IsComposite == true)
			{
				this.components = new char[2];
				short e = 1;
				short f = 8;
				short g = 32;
				short h = 64;
				short i = 128;

				short j;
				// Records are read until one has bit 32 of its flags clear.
				do
				{
					// Each record starts with a flags word and a glyph number, and the rest of its
					// size depends on flag bits.
					j = ((short)(a.ReadUInt16(d)));
					short l = ((short)(a.ReadUInt16(d + 2)));
					this.AddComponent(((char)(l)));
					// Bit 1 chooses 8 bytes for the fixed part instead of 6. After that, at most
					// one of bits 8, 64 and 128 (tested in that order) adds 2, 4 or 8 more bytes.
					// Example: flags 0x21 advance 8 bytes, and the loop continues because bit 32
					// is set.
					if ((j & e) == e)
					{
						d += 8;
					}
					else
					{
						d += 6;
					}
					if ((j & f) == f)
					{
						d += 2;
					}
					else
					{
						if ((j & h) == h)
						{
							d += 4;
						}
						else
						{
							if ((j & i) == i)
							{
								d += 8;
							}
						}
					}
				}
				while((j & g) == g );
			}
		}

		/// <summary>
		/// Components start with room for two and double when full.
		/// </summary>
		private void AddComponent(char a)
		{
			if (this.componentCount >= this.components.Length)
			{
				char[] b = new char[this.components.Length * 2];
				this.components.CopyTo(b,0);
				this.components = b;
			}
			
			this.components[this.componentCount++] = a;
		}


		internal bool IsComposite
		{
			get
			{
				return this.numberOfContours < 0;
			}
		}

		/// <summary>
		/// Flags every glyph reachable from this composite, depth first with an explicit stack,
		/// using the owning table's current Entries. The visited set stops repeats and cycles among
		/// composites. Component numbers beyond either array are skipped.
		/// </summary>
		internal void MarkComponents(bool[] a)
		{
			Fonts.GlyphEntry[] b = this.glyfTable.Entries;
			System.Collections.Generic.HashSet<Fonts.GlyphEntry> c = new System.Collections.Generic.HashSet<Fonts.GlyphEntry>();
			System.Collections.Generic.Stack<Fonts.GlyphEntry> d = new System.Collections.Generic.Stack<Fonts.GlyphEntry>();
			c.Add(this);
			d.Push(this);
			while (d.Count > 0)
			{
				Fonts.GlyphEntry e = d.Pop();
				for (int f = 0; f < e.componentCount; f++)
				{
					char g = e.components[f];
					if (g >= b.Length || g >= a.Length)
					{
						continue;
					}
					// The component is flagged even if it has no entry.
					a[g] = true;
					Fonts.GlyphEntry h = b[g];
					if (h != null && c.Add(h))
					{
						d.Push(h);
					}
				}
			}
		}

		internal int GlyfTableDataIndex
		{
			get
			{
				return this.glyfTableDataIndex;
			}
			set
			{
				this.glyfTableDataIndex = value;
			}
		}

		internal ushort Index
		{
			get
			{
				return this.index;
			}
		}

		internal int Offset
		{
			get
			{
				return this.offset;
			}
		}

		internal int Length
		{
			get
			{
				return this.length;
			}
		}

		private short xMin;



		internal short XMin
		{
			get
			{
				return this.xMin;
			}
			set
			{
				this.xMin = value;
			}
		}

		private short yMin;
		

		internal short YMin
		{
			get
			{
				return this.yMin;
			}
			set
			{
				this.yMin = value;
			}
		}

		private short xMax;


		internal short XMax
		{
			get
			{
				return this.xMax;
			}
			set
			{
				this.xMax = value;
			}
		}

		private short yMax;


		internal short YMax
		{
			get
			{
				return this.yMax;
			}
			set
			{
				this.yMax = value;
			}
		}

		/// <summary>
		/// a is the end offset of the glyph's bytes, and the length is its distance from this
		/// entry's offset.
		/// </summary>
		internal void SetDataLength(int a)
		{
			this.length = a - this.offset;
		}

	}

	
	/// <summary>
	/// Reads the em size, a bounding box rescaled to 1000 units per em, and the location-format
	/// flag from the raw table. The table is written back unchanged.
	/// </summary>
	internal class HeadTable: LayoutTable
	{
		private short unitsPerEm;
		private short boundingBoxLeft;
		private short boundingBoxBottom;
		private short boundingBoxRight;
		private short boundingBoxTop;
		private bool longIndexOffsets;

		private static byte[] headTag = new byte[]{104, 101, 97, 100};

		internal HeadTable(System.IO.Stream a, byte[] b, int c) : base(a, b, c) 
		{
			// The em size is read from byte 18 before the bounding-box lines that divide by it.
			this.unitsPerEm = ((short)(this.ReadUInt16(18)));
			// Left and bottom subtract half an em before dividing, while right and top add it; the
			// result is truncated to short. Example: em 2048 and right 2500 give (2500000 + 1024)
			// / 2048 = 1221.2, stored as 1221.
			this.boundingBoxLeft = ((short)(((this.ReadInt16(36) * 1000f) - (this.unitsPerEm / 2)) / this.unitsPerEm));
			this.boundingBoxBottom = ((short)(((this.ReadInt16(38) * 1000f) - (this.unitsPerEm / 2)) / this.unitsPerEm));
			this.boundingBoxRight = ((short)(((this.ReadInt16(40) * 1000f) + (this.unitsPerEm / 2)) / this.unitsPerEm));
			this.boundingBoxTop = ((short)(((this.ReadInt16(42) * 1000f) + (this.unitsPerEm / 2)) / this.unitsPerEm));
			
			// Any non-zero value at byte 50 gives true.
			this.longIndexOffsets = true;
			if (this.ReadUInt16(50) == 0)
			{
				this.longIndexOffsets = false;
			}
		}
		
		internal HeadTable(App.Imaging.Fax.FontStreamReader a, byte[] b, int c) : base(a, b, c) 
		{
			this.unitsPerEm = ((short)(this.ReadUInt16(18)));
			this.boundingBoxLeft = ((short)(((this.ReadInt16(36) * 1000f) - (this.unitsPerEm / 2)) / this.unitsPerEm));
			this.boundingBoxBottom = ((short)(((this.ReadInt16(38) * 1000f) - (this.unitsPerEm / 2)) / this.unitsPerEm));
			this.boundingBoxRight = ((short)(((this.ReadInt16(40) * 1000f) + (this.unitsPerEm / 2)) / this.unitsPerEm));
			this.boundingBoxTop = ((short)(((this.ReadInt16(42) * 1000f) + (this.unitsPerEm / 2)) / this.unitsPerEm));
			
			this.longIndexOffsets = true;
			if (this.ReadUInt16(50) == 0)
			{
				this.longIndexOffsets = false;
			}
		}
		
		

		internal HeadTable(System.IO.Stream a, byte[] b, int c, int d) : base(a, b, c, d) 
		{
			this.unitsPerEm = ((short)(this.ReadUInt16(18)));
			this.boundingBoxLeft = ((short)(((this.ReadInt16(36) * 1000f) - (this.unitsPerEm / 2)) / this.unitsPerEm));
			this.boundingBoxBottom = ((short)(((this.ReadInt16(38) * 1000f) - (this.unitsPerEm / 2)) / this.unitsPerEm));
			this.boundingBoxRight = ((short)(((this.ReadInt16(40) * 1000f) + (this.unitsPerEm / 2)) / this.unitsPerEm));
			this.boundingBoxTop = ((short)(((this.ReadInt16(42) * 1000f) + (this.unitsPerEm / 2)) / this.unitsPerEm));
			
			this.longIndexOffsets = true;
			if (this.ReadUInt16(50) == 0)
			{
				this.longIndexOffsets = false;
			}
		}

		internal void WriteTable(Fonts.TableBuilder a, int b)
		{
			
			a.PadToFourBytes();

			a.WriteTableRecord(b, base.Data.Length, headTag);
			a.AppendBytes(base.Data);
		}

		/// <summary>
		/// Replaces an em size outside 16..16384 with 1000; the bounding-box values above used the
		/// raw value. Example: 0 gives 1000, and 2048 stays 2048.
		/// </summary>
		internal int GetValidUnitsPerEm()
		{
			int a = ((int)(this.unitsPerEm));
			if (16 > a || a > 16384)
			{
				return 1000;
			}

			return a;
		}

		internal short UnitsPerEm
		{
			get
			{
				return this.unitsPerEm;
			}
		}

		internal short BoundingBoxLeft
		{
			get
			{
				return this.boundingBoxLeft;
			}
		}
		
		internal short BoundingBoxBottom
		{
			get
			{
				return this.boundingBoxBottom;
			}
		}
		
		internal short BoundingBoxRight
		{
			get
			{
				return this.boundingBoxRight;
			}
		}

		internal short BoundingBoxTop
		{
			get
			{
				return this.boundingBoxTop;
			}
		}
		
		internal bool LongIndexOffsets
		{
			get
			{
				return this.longIndexOffsets;
			}
		}
	}

	/// <summary>
	/// Reads ascent, descent and line gap, rescaled to 1000 units using the em size a, plus the
	/// metric count at byte 34.
	/// </summary>
	internal class HheaTable: LayoutTable
	{
		private short ascent;
		private short descent;
		private short lineGap;
		private int numberOfHMetrics;

		private static byte[] hheaTag = new byte[]{104, 104, 101, 97};

		internal HheaTable(short a, System.IO.Stream b, byte[] c, int d) : base(b, c, d)
		{
			// Ascent adds half of a before dividing, while descent and line gap subtract it.
			// Example: a = 2048 and ascent 1900 give (1900000 + 1024) / 2048 = 928.2, stored as
			// 928. a must be non-zero.
			this.ascent = ((short)(((this.ReadInt16(4) * 1000f) + (a / 2)) / a));
			this.descent = ((short)(((this.ReadInt16(6) * 1000f) - (a / 2)) / a));
			this.lineGap = ((short)(((this.ReadInt16(8) * 1000f) - (a / 2)) / a));
			
			this.numberOfHMetrics = this.ReadUInt16(34);			
		}
		
		internal HheaTable(short a, App.Imaging.Fax.FontStreamReader b, byte[] c, int d) : base(b, c, d)
		{
			this.ascent = ((short)(((this.ReadInt16(4) * 1000f) + (a / 2)) / a));
			this.descent = ((short)(((this.ReadInt16(6) * 1000f) - (a / 2)) / a));
			this.lineGap = ((short)(((this.ReadInt16(8) * 1000f) - (a / 2)) / a));
			
			this.numberOfHMetrics = this.ReadUInt16(34);			
		}

		internal HheaTable(short a, System.IO.Stream b, byte[] c, int d, int e) : base(b, c, d, e)
		{
			this.ascent = ((short)(((this.ReadInt16(4) * 1000f) + (a / 2)) / a));
			this.descent = ((short)(((this.ReadInt16(6) * 1000f) - (a / 2)) / a));
			this.lineGap = ((short)(((this.ReadInt16(8) * 1000f) - (a / 2)) / a));
			
			this.numberOfHMetrics = this.ReadUInt16(34);			
		}

		internal void WriteTable(TableBuilder a, int b)
		{
			a.PadToFourBytes();
			
			a.WriteTableRecord(b, this.Data.Length, hheaTag);
			a.AppendBytes(this.Data);
		}

		internal short Ascent
		{
			get
			{
				return this.ascent;
			}
		}

		internal short Descent
		{
			get
			{
				return this.descent;
			}
		}

		internal short LineGap
		{
			get
			{
				return this.lineGap;
			}
		}

		internal int NumberOfHMetrics
		{
			get
			{
				return this.numberOfHMetrics;
			}
		}
	}

	/// <summary>
	/// Takes a glyph count a, em size b and metric count c. Keeps every glyph's width rescaled to
	/// 1000 units, the raw pairs of advance and left bearing, and the trailing left bearings.
	/// </summary>
	internal class HmtxTable: LayoutTable
	{
		private short[] leftSideBearings;
		private HorizontalMetric[] metrics;
		private short unitsPerEm;
		private int numberOfHMetrics;
		private short lastWidth;
		private short[] glyphWidths;


		private static byte[] hmtxTag = new byte[]{104, 109, 116, 120};

		internal HmtxTable(int a, short b, int c, System.IO.Stream d, byte[] e, int f) : base(d, e, f)
		{
			this.unitsPerEm = b;
			this.numberOfHMetrics = c;
			// numberOfHMetrics must be set before this call, and lastWidth before the width loop,
			// because ReadScaledWidth returns lastWidth for any index at or past c.
			this.lastWidth = this.ReadScaledWidth(c - 1);
			
			this.glyphWidths = new short[a];
			for (int g = 0; g < a; g++)
			{
				this.glyphWidths[g] = this.ReadScaledWidth(g);
			}

			this.metrics = new HorizontalMetric[c];
			// Requires a >= c; a smaller glyph count makes this size negative.
			this.leftSideBearings = new short[a - c];

			// Pairs take 4 bytes each, followed by the remaining bearings at 2 bytes each, all
			// starting from offset 0.
			int h = 0;
			for (int i = 0; i < c; i++) 
			{
				this.metrics[i] = new HorizontalMetric();
				this.metrics[i].advanceWidth = ((short)(this.ReadUInt16Raw(h)));
				this.metrics[i].leftSideBearing = ((short)(this.ReadUInt16(h + 2)));
				h += 4;
			}

			for (int j = 0; j < (a - c); j++)
			{
				this.leftSideBearings[j] = ((short)(this.ReadUInt16Raw(h)));
				h += 2;
			}
		}
		
		internal HmtxTable(int a, short b, int c, App.Imaging.Fax.FontStreamReader d, byte[] e, int f) : base(d, e, f)
		{
			this.unitsPerEm = b;
			this.numberOfHMetrics = c;
			this.lastWidth = this.ReadScaledWidth(c - 1);
			
			this.glyphWidths = new short[a];
			for (int g = 0; g < a; g++)
			{
				this.glyphWidths[g] = this.ReadScaledWidth(g);
			}

			this.metrics = new HorizontalMetric[c];
			this.leftSideBearings = new short[a - c];

			int h = 0;
			for (int i = 0; i < c; i++) 
			{
				this.metrics[i] = new HorizontalMetric();
				this.metrics[i].advanceWidth = ((short)(this.ReadUInt16Raw(h)));
				this.metrics[i].leftSideBearing = ((short)(this.ReadUInt16(h + 2)));
				h += 4;
			}

			for (int j = 0; j < (a - c); j++)
			{
				this.leftSideBearings[j] = ((short)(this.ReadUInt16Raw(h)));
				h += 2;
			}
		}

		internal HmtxTable(int a, short b, int c, System.IO.Stream d, byte[] e, int f, int g) : base(d, e, f, g)
		{
			this.unitsPerEm = b;
			this.numberOfHMetrics = c;
			this.lastWidth = this.ReadScaledWidth(c - 1);
			
			this.glyphWidths = new short[a];
			for (int h = 0; h < a; h++)
			{
				this.glyphWidths[h] = this.ReadScaledWidth(h);
			}

			this.metrics = new HorizontalMetric[c];
			this.leftSideBearings = new short[a - c];

			int i = 0;
			for (int j = 0; j < c; j++) 
			{
				this.metrics[j] = new HorizontalMetric();
				this.metrics[j].advanceWidth = ((short)(this.ReadUInt16Raw(i)));
				this.metrics[j].leftSideBearing = ((short)(this.ReadUInt16(i + 2)));
				i += 4;
			}

			for (int l = 0; l < (a - c); l++)
			{
				this.leftSideBearings[l] = ((short)(this.ReadUInt16Raw(i)));
				i += 2;
			}
		}

		internal void WriteTable(Fonts.TableBuilder a, int b)
		{
			a.PadToFourBytes();

			a.WriteTableRecord(b, this.Data.Length, hmtxTag);
			a.AppendBytes(this.Data);
		}

		/// <summary>
		/// Reads the width from the first half of each 4-byte pair and rounds with integer
		/// arithmetic. Example: raw 1229 at em 2048 gives (1229000 + 1024) / 2048 = 600.
		/// </summary>
		private short ReadScaledWidth(int a)
		{
			if (a >= this.numberOfHMetrics)
			{
				return this.lastWidth;
			}

			return (short)((this.ReadUInt16(a * 4) * 1000 + (this.unitsPerEm / 2)) / this.unitsPerEm);
		}

		internal short[] GlyphWidths
		{
			get
			{
				return this.glyphWidths;
			}
		}

		/// <summary>
		/// Scales a to 1000 units the same way, but returns 0 when glyph b's stored width is not
		/// positive. Example: a = 1024 at em 2048 gives 500.
		/// </summary>
		internal int GetScaledWidth(int a, int b)
		{
			if (this.glyphWidths[b] > 0)
			{
				return ((a * 1000 + (this.unitsPerEm / 2)) / this.unitsPerEm);
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Returns the unscaled advance; glyph numbers past the last pair use the last pair's
		/// value.
		/// </summary>
		internal int GetAdvanceWidth(int a)
		{
			return this.metrics[System.Math.Min(a, this.metrics.Length - 1)].advanceWidth;
		}

		/// <summary>
		/// Only glyphs inside the pair list get a bearing; all others get 0 rather than the stored
		/// trailing bearings.
		/// </summary>
		internal int GetLeftSideBearing(int a)
		{
			if (a < this.numberOfHMetrics)
			{
				return this.metrics[a].leftSideBearing;
			}

			return 0;
		}
	}
	/// <summary>
	/// A counted array with count + 1 offsets, each stored big-endian in offSize bytes and
	/// one-based relative to the data.
	/// </summary>
	internal class CffIndex
	{
		private ushort count;
		private byte offSize;
		private byte[] offsets;
		private byte[] data;

		internal CffIndex()
		{
		}
		
		/// <summary>
		/// Reads a two-byte big-endian count. When it is non-zero, it then reads the offset size,
		/// count + 1 offsets, and the bytes between the first and last offset. An empty index reads
		/// only the count and leaves offsets and data null.
		/// </summary>
		internal CffIndex(System.IO.BinaryReader a)
		{
			this.count = ((ushort)((a.ReadByte() << 8) | (a.ReadByte())));
			if (this.count > 0)
			{
				this.offSize = ((byte)(a.ReadByte()));
				this.offsets = a.ReadBytes((this.count * this.offSize) + this.offSize);
				this.data = a.ReadBytes(this.GetOffset(this.count) - this.GetOffset(0));
			}		
		}

		/// <summary>
		/// Returns the stored value minus 1, giving a zero-based data position. Example: offSize 2
		/// with bytes 0x01, 0x05 at slot a gives 260. Throws when slot a starts beyond the array,
		/// and an offSize outside 1..4 yields 0.
		/// </summary>
		internal int GetOffset(int a)
		{
			if ((a * this.offSize) >= this.offsets.Length)
			{
				throw new Exception("Offset is out of range");
			}
			
			switch (this.offSize)
			{
				case 1:
					return ((this.offsets[a]) - 1);
				case 2:
					return ((this.offsets[a * this.offSize] << 8) | (this.offsets[(a * this.offSize) + 1])) - 1;
				case 3:
					return ((this.offsets[a * this.offSize] << 16) | (this.offsets[(a * this.offSize) + 1] << 8) | (this.offsets[(a * this.offSize) + 2])) - 1;
				case 4:
					return ((this.offsets[a * this.offSize] << 24) | (this.offsets[(a * this.offSize) + 1] << 16) | (this.offsets[(a * this.offSize) + 2] << 8) | (this.offsets[(a * this.offSize) + 3])) - 1;
			}

			return 0;
		}

		/// <summary>
		/// Stores b as given with no adjustment, so GetOffset later returns it one lower; callers
		/// pass one-based values.
		/// </summary>
		internal void SetOffset(int a, int b)
		{
			if ((a * this.offSize) >= this.offsets.Length)
			{
				throw new Exception("Offset is out of range");
			}
			
			switch (this.offSize)
			{
				case 1:
					this.offsets[a] =  ((byte)(b));
					break;
				case 2:
					this.offsets[a * this.offSize] = ((byte)(b >> 8));
					this.offsets[(a * this.offSize) + 1] = ((byte)(b));
					break;
				case 3:
					this.offsets[a * this.offSize] = ((byte)(b >> 16));
					this.offsets[(a * this.offSize) + 1] = ((byte)(b >> 8));
					this.offsets[(a * this.offSize) + 2] = ((byte)(b));
					break;
				case 4:
					this.offsets[a * this.offSize] = ((byte)(b >> 24));
					this.offsets[(a * this.offSize) + 1] = ((byte)(b >> 16));
					this.offsets[(a * this.offSize) + 2] = ((byte)(b >> 8));
					this.offsets[(a * this.offSize) + 3] = ((byte)(b));
					break;
			}
		}

		/// <summary>
		/// Emits the same layout the reader consumes, and ByteLength gives its size.
		/// </summary>
		internal void WriteIndex(Fonts.FontFileStream a)
		{
			a.WriteUInt16((ushort)this.count);
			if (this.count > 0)
			{
				a.WriteByte(this.offSize);
				a.WriteBytes(this.offsets);
				a.WriteBytes(this.data);
			}		
		}

		internal ushort Count
		{
			get
			{
				return this.count;
			}
			set
			{
				this.count = value;
			}
		}

		internal byte[] OffSet
		{
			get
			{
				return this.offsets;
			}
			set
			{
				this.offsets = value;
			}
		}

		internal byte OffSize
		{
			get
			{
				return this.offSize;
			}
			set
			{
				this.offSize = value;
			}
		}

		internal byte[] Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}

		internal int ByteLength
		{
			get
			{
				if (this.count > 0)
				{
					// 2 count bytes plus 1 offSize byte.
					return 3 + this.offsets.Length + this.data.Length;
				}
				else
				{
					return 2;
				}
			}
		}
	}

	
	/// <summary>
	/// Collects items into one data buffer and records one-based end offsets, starting with 1 for
	/// the first item's start. Build packs them into a CffIndex with the smallest offset size its
	/// thresholds allow.
	/// </summary>
	internal class CffIndexBuilder
	{
		private int[] offsets;
		private byte[] data;
		private int offsetCount;
		private int dataLength;

		internal CffIndexBuilder()
		{
			this.offsets = new int[256];
			this.data = new byte[1024];
			this.offsets[this.offsetCount++] = 1;
		}
		
		internal CffIndexBuilder(int a, int b)
		{
			this.offsets = new int[a + 1];
			this.data = new byte[b];
			this.offsets[this.offsetCount++] = 1;
		}

		internal void Append(byte[] a, int b, int c)
		{
			this.EnsureCapacity(c);
			
			Array.Copy(a, b, this.data, this.dataLength, c);
			this.dataLength += c;

			// The end offset is one-based: appending 3 bytes to an empty builder records 4.
			this.offsets[this.offsetCount++] = this.dataLength + 1;
		}

		internal void Append(string a)
		{
			// ASCII gives one byte per character, so a.Length matches the byte count.
			this.Append(System.Text.Encoding.ASCII.GetBytes(a),0,a.Length);
		}

		internal Fonts.CffIndex Build()
		{
			Fonts.CffIndex a = new Fonts.CffIndex();
			a.Count = ((ushort)(this.offsetCount - 1));
			
			// With no items only the count is set, and WriteIndex then writes two bytes.
			if (a.Count > 0)
			{
				// The last offset is the largest. Below 0xFF uses 1 byte, below 0xFFFF 2, below
				// 0xFFFFF 3, and anything else 4. Example: 300 data bytes give last offset 301, so
				// 2 bytes.
				if (this.offsets[this.offsetCount - 1] < 0xFF)
				{
					a.OffSize = 1;
				}
				else
				{
					if (this.offsets[this.offsetCount - 1] < 0xFFFF)
					{
						a.OffSize = 2;
					}
					else
					{
						if (this.offsets[this.offsetCount - 1] < 0xFFFFF)
						{
							a.OffSize = 3;
						}
						else
						{
							a.OffSize = 4;
						}
					}
				}
				
				// offsetCount is the item count + 1, the size the reader expects.
				a.OffSet = new byte[this.offsetCount * a.OffSize];
				for (int b = 0; b < this.offsetCount; b++)
				{
					a.SetOffset(b,this.offsets[b]);
				}
				
				a.Data = new byte[this.dataLength];
				System.Array.Copy(this.data,0,a.Data,0,this.dataLength);
			}
			
			return a;		
		}

		/// <summary>
		/// The number of items appended so far, which is also the zero-based index the next Append
		/// receives.
		/// </summary>
		internal int Offset
		{
			get
			{
				return this.offsetCount - 1;
			}
		}

		/// <summary>
		/// Data grows to twice its length plus the request, which always fits the new item. Offsets
		/// grow by 256 slots before the write at offsetCount.
		/// </summary>
		private void EnsureCapacity(int a)
		{
			if (this.data.Length < (this.dataLength + a))
			{
				byte[] b = new byte[(this.data.Length * 2) + a];
				System.Array.Copy(this.data, 0, b, 0, this.data.Length);
				this.data = b;
			}
						
			if (this.offsets.Length <= this.offsetCount)
			{
				int[] c = new int[this.offsets.Length + 256];
				System.Array.Copy(this.offsets, 0, c, 0, this.offsetCount);
				this.offsets = c;
			}				
		}
	}

	/// <summary>
	/// One kerning entry for a left and right glyph number, with its value in 1000-unit space.
	/// </summary>
	internal struct KernPair
	{
		private ushort left;
		private ushort right;
		private short units;

		/// <summary>
		/// Reads 6 bytes at c and advances c past them. The value is rescaled with divisor b using
		/// integer division and then negated. Example: -100 with b = 2048 gives (-100000 + 1024) /
		/// 2048 = -48, stored as 48. b must be non-zero.
		/// </summary>
		internal KernPair(Fonts.KernTable a, int b, ref int c)
		{
			this.left = ((ushort)(a.ReadUInt16(c)));
			c += 2;
			this.right = ((ushort)(a.ReadUInt16(c)));
			c += 2;
			this.units = ((short)(-(((a.ReadInt16(c) * 1000) + (b / 2)) / b)));
			c += 2;
		}

		internal KernPair(ushort a, ushort b, short c)
		{
			this.left = a;
			this.right = b;
			this.units = c;
		}

		internal ushort Left
		{
			get
			{
				return this.left;
			}
		}

		internal ushort Right
		{
			get
			{
				return this.right;
			}
		}

		/// <summary>
		/// Returns the stored, already negated value as a float.
		/// </summary>
		internal float Uints
		{
			get
			{
				return this.units;
			}
		}
	}

	
	internal class KernSubTable
	{		
		private KernPair[] kernPairs;

		/// <summary>
		/// Skips the first 4 header bytes and reads a format word, accepting only a zero high byte;
		/// other formats throw. On return c points past the last pair, which is where the KernTable
		/// loop reads the next subtable.
		/// </summary>
		internal KernSubTable(Fonts.KernTable a, int b, ref int c)
		{
			c += 4;

			
			ushort d = ((ushort)(a.ReadUInt16(c)));
			c += 2;

			if ((d >> 8) == 0)
			{				
				c = this.ReadFormat0(a, b, c);
			}
			else
			{
				throw new Exception("Kerning format not supported");
			}
		}

		/// <summary>
		/// Reads the pair count, then skips it and 6 more bytes to reach the pairs. With a count of
		/// 0 the pair array stays null.
		/// </summary>
		private int ReadFormat0(Fonts.KernTable a, int b, int c)
		{
			ushort d = ((ushort)(a.ReadUInt16(c)));
			c += 8;
			
			if (d > 0)
			{
				this.kernPairs = new Fonts.KernPair[d];
			}

			for (int e = 0; e < d; e++) 
			{
				this.kernPairs[e] = new Fonts.KernPair(a, b, ref c);
			}

			return c;
		}

		internal KernPair[] KernPair
		{
			get
			{
				return this.kernPairs;
			}
		}
	}

	
	/// <summary>
	/// Reads the subtable count at byte 2 and parses subtables in sequence from byte 4. d is passed
	/// down as the divisor used to rescale pair values.
	/// </summary>
	internal class KernTable: LayoutTable
	{
		private ushort subTableCount;
		private Fonts.KernSubTable[] subTables;


		internal KernTable(System.IO.Stream a, byte[] b, int c, int d) : base(a, b, c) 
		{
			this.subTableCount = ((ushort)(this.ReadUInt16(2)));
			if (this.subTableCount > 0)
			{
				this.subTables = new KernSubTable[this.subTableCount];
				int e = 4;
				for (int f = 0; f < this.subTableCount; f++) 
				{
					this.subTables[f] = new Fonts.KernSubTable(this, d, ref e);
				}
			}
		}

		internal KernTable(App.Imaging.Fax.FontStreamReader a, byte[] b, int c, int d) : base(a, b, c) 
		{
			this.subTableCount = ((ushort)(this.ReadUInt16(2)));
			if (this.subTableCount > 0)
			{
				this.subTables = new KernSubTable[this.subTableCount];
				int e = 4;
				for (int f = 0; f < this.subTableCount; f++) 
				{
					this.subTables[f] = new Fonts.KernSubTable(this, d, ref e);
				}
			}
		}
		



		/// <summary>
		/// Here e goes to the base class, while d is still the divisor.
		/// </summary>
		internal KernTable(System.IO.Stream a, byte[] b, int c, int d, int e) : base(a, b, c, e) 
		{
			this.subTableCount = ((ushort)(this.ReadUInt16(2)));
			if (this.subTableCount > 0)
			{
				this.subTables = new KernSubTable[this.subTableCount];
				int f = 4;
				for (int g = 0; g < this.subTableCount; g++)
				{
					this.subTables[g] = new Fonts.KernSubTable(this, d, ref f);
				}
			}
		}

		internal Fonts.KernSubTable[] KernSubTable
		{
			get
			{
				return this.subTables;
			}
		}

		/// <summary>
		/// Always false.
		/// </summary>
		internal bool HasVerticalKerning()
		{
			return false;
		}
	}


	/// <summary>
	/// Base class for glyph location tables. It allocates a location slots for a subclass to fill
	/// and copies the raw table out unchanged.
	/// </summary>
	internal abstract class LocaTable: LayoutTable
	{
		private int[] glyphLocations;

		internal LocaTable(ushort a, System.IO.Stream b, byte[] c, int d) : base(b, c, d)
		{
			this.glyphLocations = new int[a];
		}
		
		internal LocaTable(ushort a, App.Imaging.Fax.FontStreamReader b, byte[] c, int d) : base(b, c, d)
		{
			this.glyphLocations = new int[a];
		}
		
		

		internal LocaTable(ushort a, System.IO.Stream b, byte[] c, int d, int e) : base(b, c, d, e)
		{
			this.glyphLocations = new int[a];
		}

		internal void WriteLocaTable(Fonts.TableBuilder a, int b)
		{
			a.PadToFourBytes();
			a.WriteTableRecord(b, this.Data.Length, LocaTag);
			a.AppendBytes(this.Data);
		}

		internal abstract void WriteGlyphLocations(Fonts.TableBuilder a, bool b, int c);

		internal int[] GlyphLocations
		{
			get
			{
				return this.glyphLocations;
			}
		}

		internal static byte[] LocaTag = new byte[]{108, 111, 99, 97};
	}

	internal class HorizontalMetric
	{
		internal short advanceWidth;
		internal short leftSideBearing;
	}

	/// <summary>
	/// Location table with 32-bit entries.
	/// </summary>
	internal class LongLocaTable: Fonts.LocaTable
	{
		internal LongLocaTable(ushort a, System.IO.Stream b, byte[] c, int d) : base(a, b, c, d)
		{
			for (ushort e = 0; e < a; e++)
			{
				// Entry e sits at byte e * 4.
				this.GlyphLocations[e] = this.ReadInt32((e * 4));
			}
		}
		
		internal LongLocaTable(ushort a, App.Imaging.Fax.FontStreamReader b, byte[] c, int d) : base(a, b, c, d)
		{
			for (ushort e = 0; e < a; e++)
			{
				this.GlyphLocations[e] = this.ReadInt32((e * 4));
			}
		}
		
		
		internal LongLocaTable(ushort a, System.IO.Stream b, byte[] c, int d, int e) : base(a, b, c, d, e)
		{
			for (ushort f = 0; f < a; f++)
			{
				this.GlyphLocations[f] = this.ReadInt32((f * 4));
			}
		}

		/// <summary>
		/// With b true, reserves (glyphs + 1) 4-byte slots and fills them from the last one back.
		/// The last slot gets GlyphEndLocation, and each glyph slot takes its offset from
		/// a.GlyphLocations or, when that is negative, the value of the slot after it, which makes
		/// such glyphs zero length. Example: locations 0, -1, 40 with end 90 write 0, 40, 40, 90.
		/// With b false, the table is copied unchanged.
		/// </summary>
		internal override void WriteGlyphLocations(Fonts.TableBuilder a, bool b, int c)
		{
			if (b == true)
			{
				a.PadToFourBytes();
				int d = ((a.GlyphLocations.Length + 1) * 4);
				a.WriteTableRecord(c, d, Fonts.LocaTable.LocaTag);

				a.AdvancePosition(d);
				int e = a.GlyphEndLocation;
				int[] f = new int[a.GlyphLocations.Length + 1];
				int g = a.Position - 4;
				a.WriteInt32At(g, e);
				g -= 4;
				f[f.Length - 1] = e;
				
				for (int h = a.GlyphLocations.Length - 1; h >= 0; h--)
				{
					if (e != a.GlyphLocations[h] && a.GlyphLocations[h] >= 0)
					{
						e = a.GlyphLocations[h];
					}
					a.WriteInt32At(g, e);
					f[h] = e;
					g -= 4;
				}
			}
			else
			{
				a.PadToFourBytes();
				a.WriteTableRecord(c, this.Data.Length, Fonts.LocaTable.LocaTag);
				a.AppendBytes(this.Data);
			}			
		}
	}

	
	/// <summary>
	/// Keeps the glyph count read at byte 4 and writes the table back with whatever count the
	/// setter stored.
	/// </summary>
	internal class MaxpTable: LayoutTable
	{
		private static byte[] maxpTag = new byte[]{109, 97, 120, 112};

		private int numberOfGlyphs;

		internal MaxpTable(System.IO.Stream a, byte[] b, int c) : base(a, b, c)
		{
			this.numberOfGlyphs = this.ReadUInt16(4);			
		}
		
		internal MaxpTable(App.Imaging.Fax.FontStreamReader a, byte[] b, int c) : base(a, b, c)
		{
			this.numberOfGlyphs = this.ReadUInt16(4);			
		}
		
		
		internal MaxpTable(System.IO.Stream a, byte[] b, int c, int d) : base(a, b, c, d)
		{
			this.numberOfGlyphs = this.ReadUInt16(4);			
		}

		internal void WriteTable(Fonts.TableBuilder a, int b)
		{
			a.PadToFourBytes();

			a.WriteTableRecord(b, this.Data.Length, maxpTag);
			a.AppendBytes(this.Data);
		}

		internal int NumberOfGlyphs
		{
			get
			{
				return this.numberOfGlyphs;
			}
			// Only raises the count; equal or smaller values are ignored. The new value is also
			// written big-endian into bytes 4 and 5, so a later WriteTable emits it. Example: 300
			// stores 1 and 44.
			set
			{
				if (value > this.numberOfGlyphs) 
				{
					this.numberOfGlyphs = value;
					this.Data[4] = ((byte)(value >> 8));
					this.Data[5] = ((byte)(value));
				}
			}
		}
	}
}
