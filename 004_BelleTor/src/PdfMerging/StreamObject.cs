/*
 * Base for stream dictionaries. The constructor reads the entries the stream code needs in one
 * pass, capturing Length, Width, Height, Filter, SMask and ColorSpace, and excludes Length from
 * output. Filter flags are worked out on first use: each Is... property calls UpdateFilters, which
 * parses the captured Filter value once and then clears it, so later calls only read the flags.
 * Subclasses supply the raw, decoded and encoded bytes and the way content is written. Width,
 * Height and Length stay -1 when the dictionary lacks them.
 */
namespace PdfMerging
{
	internal abstract class StreamObject : PdfDictionary
	{
		private bool isZipped;
		private bool isAscii85Encoded;
		private bool isLzwEncoded;
		private bool isAsciiHexEncoded;
		private int width = -1;
		private int height = -1;
		private int length = -1;
		private int encryptedLength = -1;
		private PdfObject2 filter;
		private StreamObject sMask;
		private PdfArray colourSpace;
		internal static byte[] lengthKey = new byte[]{(byte)76,(byte)101,(byte)110,(byte)103,(byte)116,(byte)104};

		/// <summary>
		/// objectNumber is this stream's own object number. It is used to catch SMask or ColorSpace
		/// references back to the same object, and -1 turns off the SMask check.
		/// </summary>
		internal StreamObject(DocumentReaderBase document, EntryNode head, int objectNumber) : base(document, head)
		{
			NameObjectBase fflt = null;
			NameObjectBase fdp = null;

			for (EntryNode f = head; f != null; f = f.Next) 
			{
				switch (f.Key.GetObjectNumber())
				{
					// Length is read through any reference. For an encrypted reader the same value
					// is also stored as encryptedLength, which otherwise stays -1.
					case 211216860:			// Length
						f.Include = false;
						NumberObjectBase lengthValue = (NumberObjectBase) f.Value.Resolve();
						if (document.DataEncrypted)
						{
							encryptedLength = lengthValue.GetIntValue();
						}
						length = lengthValue.GetIntValue();
						continue;
					// The values of these two entries are cast to names and their keys computed;
					// both are handed to SetTypeEntries after the loop.
					case 5479461:
						fflt = (NameObjectBase) f.Value;
						fflt.GetObjectNumber();
						continue;
					case 332800284:
						fdp = (NameObjectBase) f.Value;
						fdp.ComputeObjectNumber();
						continue;
					case 396774696:			// Width
						PdfObject2 widthValue = f.Value.Resolve();
						width = (((NumberObjectBase) widthValue).GetIntValue());
						continue;
					case 144087516:			// Height
						// Height is read through a reference when there is one, otherwise directly
						// as a number.
						if (f.Value.PdfObjectType == PdfObjectKind.ReferenceUpdatedObject)
						{
							height = ((NumberObjectBase) f.Value.Resolve()).GetIntValue();
						}
						else
						{
							height = ((NumberObjectBase) f.Value).GetIntValue();
						}
						continue;
					case 111594775:			// Filter
						filter = f.Value;
						continue;
					case 322313451:			// SMask
						if (f.Value.PdfObjectType == PdfObjectKind.ReferenceUpdatedObject)
						{
							// An SMask that refers to this stream itself throws MergeException
							// instead of being resolved; a direct SMask value is ignored.
							if (objectNumber == ((IndirectReference) f.Value).ObjectNumber && objectNumber != -1)
							{
								throw new Core.BelleTor.Merger.MergeException("Invalid object number present.");
							}
							sMask = (StreamObject) f.Value.Resolve();
						}
						continue;
					case 276615959:			// ColorSpace
						if (f.Value.PdfObjectType == PdfObjectKind.ReferenceUpdatedObject)
						{
							// A ColorSpace reference to another object is kept only when it
							// resolves to an array, and one pointing at this stream itself is
							// excluded from output. Direct values are left as they are.
							if (objectNumber != ((IndirectReference) f.Value).ObjectNumber)
							{
								if (f.Value.Resolve().PdfObjectType
									== PdfObjectKind.Array)
								{
									colourSpace = (PdfArray) f.Value.Resolve();
								}
							}
							else
							{
								f.Include = false;
							}
						}
						continue;
					default:
						continue;
				}
			}

			SetTypeEntries(fflt, fdp);
		}

		internal override PdfObjectKind PdfObjectType
		{
			get
			{
				return PdfObjectKind.DecodedStreamObject;
			}
		}

		/// <summary>
		/// Returns null unless a subclass overrides it.
		/// </summary>
		internal virtual Pdf.Parsing.SegmentedDataSource Manager 
		{
			get 
			{
				return null;
			}
		}

		/// <summary>
		/// Runs once: filter is cleared at the end, so later calls return at once. An array sets
		/// only the flags for the filters it lists and never clears one. A single name assigns all
		/// four flags, each accepting its full key or a second key, so a single FlateDecode name
		/// gives isZipped true and the other three false. A value that is neither sets no flags.
		/// </summary>
		internal void UpdateFilters() 
		{
			if (filter == null) 
			{
				return;
			}

			NameObjectBase filterName = null;

			if (filter.PdfObjectType == PdfObjectKind.ReferenceUpdatedObject) 
			{
				filter = filter.Resolve();
			}
			if (filter.PdfObjectType == PdfObjectKind.Array) 
			{
				PdfArray filterArray = (PdfArray) filter;
				for (int i = 0; i < filterArray.Length; i++) 
				{
					switch (((NameObjectBase)filterArray[i]).GetObjectNumber()) 
					{
						case 35923684:		// FlateDecode
							isZipped = true;
							continue;
						case 966427151:		// ASCII85Decode
							isAscii85Encoded = true;
							continue;
						case 216500224:		// LZWDecode
							isLzwEncoded = true;
							continue;
						case 156584521:		// ASCIIHexDecode
							isAsciiHexEncoded = true;
							continue;
						default:
							continue;
					}
				}
			} 
			else if (filter.PdfObjectType == PdfObjectKind.PdfName) 
			{
				filterName = (NameObjectBase) filter;
			}

			if (filterName != null) 
			{
				isZipped = filterName.GetObjectNumber() == 35923684
					|| filterName.GetObjectNumber() == 428;
				isAscii85Encoded = filterName.GetObjectNumber() == 966427151
					|| filterName.GetObjectNumber() == 7733;
				isLzwEncoded = filterName.GetObjectNumber() == 216500224
					|| filterName.GetObjectNumber() == 50839;
				isAsciiHexEncoded = filterName.GetObjectNumber() == 156584521
					|| filterName.GetObjectNumber() == 4664;
			}

			filter = null;
		}

		/// <summary>
		/// Returns null unless a subclass overrides it.
		/// </summary>
		internal virtual byte[] GetRawData(Pdf.Parsing.PdfStreamParser manager) 
		{
			return null;
		}

		/// <summary>
		/// Each flag property parses Filter on first use, so reading any one of them fixes all
		/// four.
		/// </summary>
		internal bool IsZipped
		{
			get
			{
				UpdateFilters();
				return isZipped;
			}
		}

		internal bool IsAscii85Encoded
		{
			get
			{
				UpdateFilters();
				return isAscii85Encoded;
			}
		}

		internal bool IsLZWEncoded
		{
			get
			{
				UpdateFilters();
				return isLzwEncoded;
			}
		}

		internal bool IsAsciiHexEncoded
		{
			get
			{
				UpdateFilters();
				return isAsciiHexEncoded;
			}
		}

		private static readonly int DecodeParmsKey = NameObjectBase.ComputeKey("DecodeParms");
		private static readonly int NameKey = NameObjectBase.ComputeKey("Name");

		/// <summary>
		/// The name of the crypt filter in the stream's decode parameters (/DecodeParms /Name),
		/// or null when the stream names none.
		/// </summary>
		internal string GetCryptFilter()
		{
			// An array of decode parameters is searched first and returns the Name of the first
			// dictionary that has one; a single dictionary is checked after that. Values are
			// resolved at each step, and a missing or non-name value yields null.
			PdfObject2 parameters = FindValue(DecodeParmsKey);
			parameters = parameters == null ? null : parameters.Resolve();
			PdfArray list = parameters as PdfArray;
			for (int i = 0; list != null && i < list.Length; i++)
			{
				PdfDictionary item = list[i].Resolve() as PdfDictionary;
				NameObjectBase name = item == null ? null : item.FindValue(NameKey)?.Resolve() as NameObjectBase;
				if (name != null)
				{
					return name.GetName();
				}
			}
			PdfDictionary single = parameters as PdfDictionary;
			NameObjectBase singleName = single == null ? null : single.FindValue(NameKey)?.Resolve() as NameObjectBase;
			return singleName == null ? null : singleName.GetName();
		}

		internal abstract byte[] GetRawData();

		internal abstract byte[] GetDecodedData();

		internal abstract byte[] GetEncodedData();

		internal abstract void WriteContent(Core.BelleTor.IO.PdfWriter writer);

		internal int Width
		{
			get
			{
				return width;
			}
		}

		internal int Height
		{
			get
			{
				return height;
			}
		}

		internal int Length
		{
			get
			{
				return length;
			}
			set
			{
				length = value;
			}
		}

		internal int EncryptedLength
		{
			get
			{
				return encryptedLength;
			}
			set
			{
				encryptedLength = value;
			}
		}

		internal StreamObject SMask 
		{ 
			get 
			{
				return sMask;
			}
		}

		internal PdfArray ColourSpace 
		{ 
			get 
			{
				return colourSpace;
			}
		}
	}
}
