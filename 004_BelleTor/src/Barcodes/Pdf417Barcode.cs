using System;
using System.Collections;
using System.Text;

namespace Barcodes
{
	/// <summary>Encodes data into PDF417 barcode symbols, including macro PDF417 control blocks.</summary>
	internal class Pdf417Barcode
	{
		/// <summary>An array containing code words.</summary>
		/// <remarks>An array containing code words.</remarks>
		private int[] codeWords = new int[128];

		/// <summary>An array containing padded code words.</summary>
		/// <remarks>An array containing padded code words.</remarks>
		private int[] paddedCodeWords = new int[128];

		/// <summary>Cluster of the row indicator being encoded.</summary>
		private int rowIndicatorCluster;

		/// <summary>Determines whether there is a bit at a location or not</summary>
		private System.Collections.BitArray bits;

		/// <summary>Current position in the bit array being filled.</summary>
		private int bitPosition;

		/// <summary>An array holding Error correcting words.</summary>
		private int[] errorCorrections = null;

		/// <summary>Number of data codewords encoded</summary>
		private int dataCodewordCount = 0;

		/// <summary>Number of error correcting codewords</summary>
		private int errorCorrectionCount = 0;

		/// <summary>Error correction level written into the row indicators</summary>
		private int errorLevelIndicator;

		/// <summary>Symbol length descriptor of the barcode</summary>
		private int symbolLengthDescriptor = 0;

		/// <summary>Width of the barcode in modules</summary>
		private float width = 0;

		/// <summary>
		/// All the remaining codewords that are meant to fill the barcode
		/// properly are encoded in this variable
		/// </summary>
		private int paddingCodewords = 0;

		/// <summary>
		/// The check has been performed to catch any omissions in the users
		/// input
		/// </summary>
		private bool calculated = false;

		/// <summary>Flag which determines whether or not the row counts have been sent.</summary>
		private bool flagRowset = false;

		/// <summary>Determines whether or not the user wants to use the compact version of PDF417.</summary>
		private bool compact = false;

		/// <summary>Handles the proper encoding for the barcode.</summary>
		private CodewordEncoder encoder = null;

		/// <summary>The values to encode in the barcode</summary>
		private byte[] values = null;

		/// <summary>
		/// Describes whether the encoding done so far is in Byte, numeric or
		/// text compaction
		/// </summary>
		private int compactionType = 3;

		/// <summary>Index of the segment being encoded.</summary>
		private int segmentIndex;

		/// <summary>The file name to encode</summary>
		private string fileName = null;

		/// <summary>Unique file id of the file being encoded over a macro PDF barcode built.</summary>
		private int fileId;

		/// <summary>An Array to hold the file Id of the file being encoded.</summary>
		private int[] idWords = null;

		/// <summary>The email id of the person/organization sending the file.</summary>
		private string sender = null;

		/// <summary>
		/// Determines whether to include a CRC-16 after the end of the data being
		/// encoded.
		/// </summary>
		private bool includeCheckSum;

		/// <summary>Holds the email address of the Receiver</summary>
		private string address = null;

		/// <summary>Holds the size of the data being encoded.</summary>
		private long fileSize;

		/// <summary>Holds the checksum value of the barcode.</summary>
		private long checksum;

		/// <summary>The Initial code word that determines the characteristics of the barcode.</summary>
		private int errorCorrectionLevel = 9;

		/// <summary>
		/// The number of rows over which the barcode will be built when
		/// encoding
		/// </summary>
		private int rows = -1;

		/// <summary>
		/// The number of columns over which the barcode will be built when
		/// encoding
		/// </summary>
		private int cols = -1;

		/// <summary>Position in the source data from which encoding continues.</summary>
		private int valueIndex = 0;

		/// <summary>
		/// Determines the number of codewords that would be encoded by the user
		/// inorder to build the complete barcode with the specific dimensions
		/// </summary>
		private int codeCount = -1;

		/// <summary>Determines whether to include the time stamp in the encoded data.</summary>
		private bool includeTimeStamp;

		/// <summary>Determines whether or not to encode the filesize in the barcode.</summary>
		private bool includeFileSize;

		/// <summary>Determines whether or not to include a segment count in the barcode.</summary>
		private bool includeSegmentCount;

		/// <summary>An array holding the fixed codewords added on to the source data.</summary>
		private int[] fileIdWords = null;

		/// <summary>An array holding the padding fixed codewords</summary>
		private int[] fixedCodeWords = null;

		/// <summary>Constructor for the Class.</summary>
		internal Pdf417Barcode()
		{
		}

		/// <summary>
		/// The variable is used to hold the type of Error Correcting word it
		/// is going to encode.
		/// </summary>
		/// <remarks>
		/// The variable is used to hold the type of Error Correcting word it
		/// is going to encode.
		/// </remarks>
		internal int ErrorCorrectionLevel
		{
			get
			{
				return errorCorrectionLevel;
			}
			set
			{
				errorCorrectionLevel = value;
			}
		}

		/// <summary>Gets or sets the width of the barcode in modules.</summary>
		internal float Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		/// <summary>
		/// Gets or sets the variable used to determine whether or not to
		/// encode the compact version of Barcode
		/// </summary>
		internal bool CompactPdf417
		{
			get
			{
				return compact;
			}
			set
			{
				compact = value;
			}
		}

		/// <summary>
		/// Determines the type of compaction to be used by the PDF417Encoder
		/// to encode the data.
		/// </summary>
		/// <remarks>
		/// Determines the type of compaction to be used by the PDF417Encoder
		/// to encode the data.
		/// </remarks>
		internal int CompactionType
		{
			get
			{
				return compactionType;
			}
			set
			{
				compactionType = value;
			}
		}

		/// <summary>Gets or sets the filename to the user supplied filename to be encoded.</summary>
		internal string FileName
		{
			get
			{
				return fileName;
			}
			set
			{
				fileName = value;
			}
		}

		/// <summary>
		/// Gets or sets the fileId, which is a unique id representing the file over a
		/// macro pdf barcode built for that file.
		/// </summary>
		/// <remarks>
		/// Gets or sets the fileId, which is a unique id representing the file over a
		/// macro pdf barcode built for that file.
		/// </remarks>
		internal int FileId
		{
			get
			{
				return fileId;
			}
			set
			{
				fileId = value;
			}
		}

		/// <summary>Sets an array containing Id words.</summary>
		internal int[] IdWords
		{
			set
			{
				idWords = value;
			}
		}

		/// <summary>Gets or sets the sender information, sometimes it might be an email id.</summary>
		internal string Sender
		{
			get
			{
				return sender;
			}
			set
			{
				sender = value;
			}
		}

		/// <summary>Gets or sets the number of data codewords available for the current segment.</summary>
		internal int CodeCount
		{
			get
			{
				return codeCount;
			}
			set
			{
				codeCount = value;
			}
		}

		/// <summary>Sets the value index for use when the barcode is built with multiple files being encoded.</summary>
		internal int ValueIndex
		{
			set
			{
				valueIndex = value;
			}
		}

		/// <summary>Gets or sets the array containing fixed code words</summary>
		internal int[] FixedCodeWords
		{
			get
			{
				return fixedCodeWords;
			}
			set
			{
				fixedCodeWords = value;
			}
		}

		/// <summary>Gets or sets whether to include a CRC-16 checksum in the barcode.</summary>
		internal bool IncludeCheckSum
		{
			get
			{
				return includeCheckSum;
			}
			set
			{
				includeCheckSum = value;
			}
		}

		/// <summary>Gets or sets the email id of the receiver.</summary>
		internal string Address
		{
			get
			{
				return address;
			}
			set
			{
				address = value;
			}
		}

		/// <summary>
		/// Property to hold the pregiven number of rows that the barocde must
		/// be built over. (used only when building the barcode)
		/// </summary>
		internal int Rows
		{
			get
			{
				return rows;
			}
			set
			{
				rows = value;
			}
		}

		/// <summary>Gets or sets the number of columns the barcode is built over.</summary>
		internal int Cols
		{
			get
			{
				return cols;
			}
			set
			{
				cols = value;
			}
		}

		/// <summary>Gets or sets the values to encode in the barcode</summary>
		internal byte[] Values
		{
			get
			{
				return values;
			}
			set
			{
				values = value;
			}
		}

		/// <summary>Gets or sets the calculated code words corresponding to the user provided source</summary>
		internal int[] CodeWords
		{
			get
			{
				return codeWords;
			}
			set
			{
				codeWords = value;
			}
		}

		/// <summary>Gets or sets whether to include the timestamp in the barcode.</summary>
		internal bool IncludeTimeStamp
		{
			get
			{
				return includeTimeStamp;
			}
			set
			{
				includeTimeStamp = value;
			}
		}

		/// <summary>Gets or sets the flag to determine whether to encode the filesize or not.</summary>
		internal bool IncludeFileSize
		{
			get
			{
				return includeFileSize;
			}
			set
			{
				includeFileSize = value;
			}
		}

		/// <summary>Gets or sets an array of code words including the padded and encoded code words.</summary>
		internal int[] CodeWordss
		{
			get
			{
				return paddedCodeWords;
			}
			set
			{
				paddedCodeWords = value;
			}
		}

		/// <summary>Gets or sets an array of fixed code words which contains the fileid.</summary>
		internal int[] FileIdWords
		{
			get
			{
				return fileIdWords;
			}
			set
			{
				fileIdWords = value;
			}
		}

		/// <summary>Gets or sets an array containing error correcting code words corresponding to the data encoded.</summary>
		internal int[] ErrorCorrections
		{
			get
			{
				return errorCorrections;
			}
			set
			{
				errorCorrections = value;
			}
		}

		/// <summary>Gets or sets the padding barcode with unused words required to complete the barcode</summary>
		internal int PaddingCodewords
		{
			get
			{
				return paddingCodewords;
			}
			set
			{
				paddingCodewords = value;
			}
		}

		/// <summary>Gets or sets the number of data codewords.</summary>
		internal int DataCodewordCount
		{
			get
			{
				return dataCodewordCount;
			}
			set
			{
				dataCodewordCount = value;
			}
		}

		/// <summary>Gets or sets the number of error correction codewords.</summary>
		internal int ErrorCorrectionCount
		{
			get
			{
				return errorCorrectionCount;
			}
			set
			{
				errorCorrectionCount = value;
			}
		}

		/// <summary>Gets or sets the symbol length of the number of codewords to be encoded.</summary>
		internal int SymbolLengthDescriptor
		{
			get
			{
				return symbolLengthDescriptor;
			}
			set
			{
				symbolLengthDescriptor = value;
			}
		}

		/// <summary>Gets or sets the encoder used to produce the codewords.</summary>
		internal CodewordEncoder Pdf417Encoder
		{
			get
			{
				return encoder;
			}
			set
			{
				encoder = value;
			}
		}

		/// <summary>Gets or sets the flag whether the data has been correctly check and encoded or not.</summary>
		internal bool Calculated
		{
			get
			{
				return calculated;
			}
			set
			{
				calculated = value;
			}
		}

		/// <summary>
		/// Gets or sets the flag whether the row value has been determined and sent or
		/// incorrect.
		/// </summary>
		/// <remarks>
		/// Gets or sets the flag whether the row value has been determined and sent or
		/// incorrect.
		/// </remarks>
		internal bool FlagRowset
		{
			get
			{
				return flagRowset;
			}
			set
			{
				flagRowset = value;
			}
		}

		/// <summary>Gets or sets a flag to determine whether or not to include a segment count in the Barcode.</summary>
		internal bool IncludeSegmentCount
		{
			get
			{
				return includeSegmentCount;
			}
			set
			{
				includeSegmentCount = value;
			}
		}

		/// <summary>
		/// Encodes a segment of a macro PDF417 barcode, continuing with the current
		/// encoder and file id codewords.
		/// </summary>
		internal void EncodeFirstSegment()
		{
			// get fixed prefix fixed codeword
			segmentIndex = fileIdWords[0];
			// The index is zero-padded to five digits before text compaction, so "7" becomes
			// "00007". Indexes of four or more digits are used as they are.
			var txt = segmentIndex.ToString();
			if (txt.Length == 1)
			{
				txt = "0000" + txt;
			}
			else if (txt.Length == 2)
			{
				txt = "000" + txt;
			}
			else if (txt.Length == 3)
			{
				txt = "00" + txt;
			}
			TextCompaction youPdfEncoder;
			int[] id;
			int[] newid1;
			int zx;
			int[] newid;
			int[] newid2;
			int j;
			
			
			// This method continues state left by EncodeFileIdSegment: fileIdWords,
			// fixedCodeWords, the encoder and valueIndex must already be set.
			fileIdWords[0] = ++segmentIndex;
			
			// Encode fixed prefix fixed codeword to compaction mode
			youPdfEncoder = new TextCompaction();
			id = youPdfEncoder.ConvertBase900Decimal(Encoding.ASCII.GetBytes(txt));
			newid1 = new int[id.Length + 1];
			// Codeword 928 starts the macro control block, and the compacted segment index follows
			// it.
			newid1[0] = 928;
			Array.Copy(id, 0, newid1, 1, id.Length);

			//find the total number of fixed codewords
			zx = newid1.Length + fileIdWords.Length - 1;

			// code segmentCount
			var segCount = new int[4];
			if (IncludeSegmentCount)
			{
				var segmentCount = fileIdWords[0].ToString();
				if (segmentCount.Length == 1)
				{
					segmentCount = "0000" + segmentCount;
				}
				else if (segmentCount.Length == 2)
				{
					segmentCount = "000" + segmentCount;
				}
				else if (segmentCount.Length == 3)
				{
					segmentCount = "00" + segmentCount;
				}
				segCount[0] = 923;
				segCount[1] = 1;
				// Only the first two compacted words of the five-digit count are kept after the
				// 923,1 marker. This gives the segment count field a fixed four words, which zx
				// accounts for.
				System.Array.Copy((youPdfEncoder.ConvertBase900Decimal(Encoding.ASCII.GetBytes(segmentCount))), 0, segCount, 2, 2);
				zx = zx + 4;
			}
			if (errorCorrectionLevel == 9)
			{
				errorCorrectionLevel = ErrorLevelFor(-1);
			}
			// Level n yields 2^(n+1) error correction words. For example, level 1 gives 4 and
			// level 5 gives 64.
			ErrorCorrectionCount = (int)System.Math.Pow(2.0, errorCorrectionLevel + 1.0);
			if (Cols != -1 && Rows != -1 && FlagRowset)
			{
				// The fixed fields are counted during the size check, because this segment might
				// be the one that finishes the data.
				DataCodewordCount = zx + fixedCodeWords.Length;
				ValidateDimensions();
				CodeWords = Pdf417Encoder.EncodeCodeWords(valueIndex, codeCount);
				DataCodewordCount = DataCodewordCount + CodeWords.Length;
				// The fixed fields are appended only to the segment that consumes the last byte.
				// Any other segment takes them back out of the count.
				if (Pdf417Encoder.Start != Values.Length)
				{
					DataCodewordCount = DataCodewordCount - fixedCodeWords.Length;
				}
				// Padding fills the rest of the user's grid after the descriptor, data, control
				// block and error correction words.
				paddingCodewords = cols * rows - (1 + DataCodewordCount + ErrorCorrectionCount);
				if (paddingCodewords < 0)
				{
					throw new BarcodeException("Please increase the number of rows or columns in the barcode since the size is not enough to write any data into one or more of the barcodes.");
				}
			}
			else
			{
				CodeWords = Pdf417Encoder.EncodeCodeWords(valueIndex, codeCount);
				// When the encoder filled the whole codeword budget, the data continues in a later
				// segment, so the fixed fields are not counted here.
				if (codeCount == CodeWords.Length)
				{
					DataCodewordCount = CodeWords.Length + zx;
				}
				else
				{
					DataCodewordCount = CodeWords.Length + zx + fixedCodeWords.Length;
					// 896 is the codeword capacity this code budgets for one segment. The
					// remainder of it becomes padding here.
					this.PaddingCodewords += 896 - (DataCodewordCount + ErrorCorrectionCount + 1);
				}
				ComputeLayout();
			}
			Calculated = true;
			this.SymbolLengthDescriptor = 1 + DataCodewordCount + PaddingCodewords;
			this.CodeWordss = new int[CodeWords.Length + 1 + this.PaddingCodewords];
			this.CodeWordss[0] = this.SymbolLengthDescriptor;
			Array.Copy(CodeWords, 0, this.CodeWordss, 1, CodeWords.Length);
			for (int x = CodeWords.Length + 1; x < this.CodeWordss.Length; x++)
			{
				this.CodeWordss[x] = 900;
			}
			newid2 = new int[this.CodeWordss.Length + newid1.Length];
			Array.Copy(this.CodeWordss, 0, newid2, 0, this.CodeWordss.Length);
			j = 0;
			for (int y = this.CodeWordss.Length; y < newid2.Length; y++)
			{
				newid2[y] = newid1[j++];
			}
			this.CodeWordss = newid2;
			// The id words are copied from index 1 onward, which skips the segment index slot.
			newid = new int[this.CodeWordss.Length + fileIdWords.Length - 1];
			Array.Copy(this.CodeWordss, 0, newid, 0, this.CodeWordss.Length);
			j = 1;
			for (int xx = this.CodeWordss.Length; xx < newid.Length; xx++)
			{
				newid[xx] = fileIdWords[j++];
			}
			this.CodeWordss = newid;

			// add segmentCount
			if (IncludeSegmentCount)
			{
				newid = new int[this.CodeWordss.Length + segCount.Length];
				Array.Copy(this.CodeWordss, 0, newid, 0, this.CodeWordss.Length);
				j = 0;
				for (int xx = this.CodeWordss.Length; xx < newid.Length; xx++)
				{
					newid[xx] = segCount[j++];
				}
				this.CodeWordss = newid;
			}
			// The fixed fields and their 922 terminator go only into the final segment, which is
			// detected by the encoder reaching the end of the values.
			if (Pdf417Encoder.Start == Values.Length)
			{
				newid = new int[this.CodeWordss.Length + fixedCodeWords.Length];
				Array.Copy(this.CodeWordss, 0, newid, 0, this.CodeWordss.Length);
				j = 0;
				for (int xx = this.CodeWordss.Length; xx < newid.Length; xx++)
				{
					newid[xx] = fixedCodeWords[j++];
				}
				this.CodeWordss = newid;
			}
			this.ErrorCorrections = ErrorCorrectionEncoder.GetCheckWords(this.CodeWordss, errorCorrectionLevel);
			newid = new int[this.CodeWordss.Length + this.ErrorCorrections.Length];
			Array.Copy(this.CodeWordss, 0, newid, 0, this.CodeWordss.Length);
			j = this.ErrorCorrections.Length;
			for (int xx = this.CodeWordss.Length; xx < newid.Length; xx++)
			{
				newid[xx] = this.ErrorCorrections[j - 1];
				j--;
			}
			this.CodeWordss = newid;
			// The next segment resumes encoding from where this one stopped.
			this.valueIndex = Pdf417Encoder.Start;
		}

		/// <summary>
		/// Builds the optional macro PDF417 fields: file name, time stamp, sender,
		/// address, file size and checksum.
		/// </summary>
		internal void BuildFixedCodewords()
		{
			int index = 0;
			int i = 0;
			var enc = new TextCompaction();
			var funclib = new ByteCompaction();
			// The working buffer holds 512 words, so all the enabled fields together must fit in
			// it before trimming.
			fixedCodeWords = new int[512];
			int[] tempfile;
			if (fileName != null)
			{
				tempfile = funclib.EncodeText(Encoding.ASCII.GetBytes(this.fileName));
				// Each field is written as 923 followed by a field number (0 name, 2 time stamp, 3
				// sender, 4 address, 5 size, 6 checksum) and then its compacted content.
				fixedCodeWords[index++] = 923;
				fixedCodeWords[index++] = 0;
				for (int j = index; j < (index + tempfile.Length); j++)
				{
					fixedCodeWords[j] = tempfile[i++];
				}
				index = index + i;
				i = 0;
			}
			if (includeTimeStamp)
			{
				// This counts 100-nanosecond ticks of local time since 1970, written as decimal
				// text.
				long timeticks = DateTime.Now.Ticks - new System.DateTime(1970, 1, 1).Ticks;
				tempfile = enc.ConvertBase900Decimal(Encoding.ASCII.GetBytes(timeticks.ToString()));
				fixedCodeWords[index++] = 923;
				fixedCodeWords[index++] = 2;
				for (int j = index; j < (index + tempfile.Length); j++)
				{
					fixedCodeWords[j] = tempfile[i++];
				}
				index = index + i;
				i = 0;
			}
			if (this.sender != null)
			{
				tempfile = funclib.EncodeText(Encoding.ASCII.GetBytes(this.sender));
				fixedCodeWords[index++] = 923;
				fixedCodeWords[index++] = 3;
				for (int j = index; j < (index + tempfile.Length); j++)
				{
					fixedCodeWords[j] = tempfile[i++];
				}
				index = index + i;
				i = 0;
			}
			if (this.address != null)
			{
				tempfile = funclib.EncodeText(Encoding.ASCII.GetBytes(this.address));
				fixedCodeWords[index++] = 923;
				fixedCodeWords[index++] = 4;
				for (int j = index; j < (index + tempfile.Length); j++)
				{
					fixedCodeWords[j] = tempfile[i++];
				}
				index = index + i;
				i = 0;
			}
			if (includeFileSize)
			{
				// The size written is the length of the whole source, not of one segment.
				fileSize = Values.Length;
				tempfile = enc.ConvertBase900Decimal(Encoding.ASCII.GetBytes(new StringBuilder().Append(fileSize).ToString()));
				fixedCodeWords[index++] = 923;
				fixedCodeWords[index++] = 5;
				for (int j = index; j < (index + tempfile.Length); j++)
				{
					fixedCodeWords[j] = tempfile[i++];
				}
				index = index + i;
				i = 0;
			}
			if (includeCheckSum)
			{
				// This is a bitwise CRC with polynomial 4129 (0x1021), feeding each byte's bits
				// most significant first.
				short temp2 = 4095;
				for (int j = 0; j < Values.Length; j++)
				{
					 byte temp1 = Values[j];
					for (int k = 0; k < 8; k++)
					{
						// The top bit is read before the shift because the shift discards it.
						bool resultBit = ((temp2 >> 15 & 1) == 1);
						bool speakBit = ((temp1 >> 7 - k & 1) == 1);
						temp2 <<= 1;
						if (resultBit ^ speakBit)
						{
							temp2 ^= 4129;
						}
					}
				}
				// Because temp2 is a short, a set top bit makes it negative. Reading it as an
				// unsigned 16-bit value keeps the full CRC before it is written as text.
				checksum = (long)(ushort)temp2;
				tempfile = enc.ConvertBase900Decimal(Encoding.ASCII.GetBytes(checksum.ToString()));
				fixedCodeWords[index++] = 923;
				fixedCodeWords[index++] = 6;
				for (int j = index; j < (index + tempfile.Length); j++)
				{
					fixedCodeWords[j] = tempfile[i++];
				}
				index = index + i;
				i = 0;
			}
			// Codeword 922 ends the macro control block and always closes the fixed fields, even
			// when no field is enabled.
			fixedCodeWords[index++] = 922;
			var finalcodewords = new int[index];
			Array.Copy(this.fixedCodeWords, 0, finalcodewords, 0, index);
			// The buffer is trimmed so that its Length equals the number of words written. Callers
			// use that Length in their size arithmetic.
			this.fixedCodeWords = finalcodewords;
		}

		/// <summary>
		/// Encodes a segment of a macro PDF417 barcode, building the file id codewords
		/// and a new encoder for the source data.
		/// </summary>
		internal void EncodeFileIdSegment()
		{
			// get fixed prefix fixed codeword
			var txt = this.segmentIndex.ToString();
			if (txt.Length == 1)
			{
				txt = "0000" + txt;
			}
			else if (txt.Length == 2)
			{
				txt = "000" + txt;
			}
			else if (txt.Length == 3)
			{
				txt = "00" + txt;
			}
			// encode fixed prefix fixed codeword to compaction mode
			var youPdfEncoder = new TextCompaction();
			var id = youPdfEncoder.ConvertBase900Decimal(Encoding.ASCII.GetBytes(txt));
			var newid1 = new int[id.Length + 1];
			newid1[0] = 928;
			Array.Copy(id, 0, newid1, 1, id.Length);
			int zx;
			int num;
			int[] newid;
			int[] newid2;
			int w, j;
			
			
			
			//get fixed id
			num = 0;
			// Without supplied id words, the file id is split into base-900 digits, least
			// significant first. Any positive int fits in four such words because 900^4 exceeds
			// int.MaxValue. A negative id produces no words.
			if (this.idWords == null)
			{
				this.idWords = new int[4];
				if (this.fileId == 0)
				{
					// A zero id is replaced by a default, which splits into three words: 644, 782
					// and 54.
					this.fileId = 44444444;
				}
				while (this.fileId > 0)
				{
					var idvalue = this.fileId % 900;
					// The division consumes fileId, so the property reads 0 after the id words are
					// built.
					this.fileId = this.fileId / 900;
					this.idWords[num++] = idvalue;
				}
			}
			else
			{
				num = this.idWords.Length;
			}
			this.fileIdWords = new int[num + 1];
			// Slot 0 stores the incremented segment index, and the id words follow it from slot 1.
			this.fileIdWords[0] = ++segmentIndex;
			Array.Copy(this.idWords, 0, this.fileIdWords, 1, num);
			
			//find the total number of fixed codewords
			zx = newid1.Length + this.fileIdWords.Length - 1;
			
			// get fixed suffix fixed datas
			this.BuildFixedCodewords();
			
			// code segmentCount
			var segCount = new int[4];
			if (IncludeSegmentCount)
			{
				var segmentCount = this.fileIdWords[0].ToString();
				if (segmentCount.Length == 1)
				{
					segmentCount = "0000" + segmentCount;
				}
				else if (segmentCount.Length == 2)
				{
					segmentCount = "000" + segmentCount;
				}
				else if (segmentCount.Length == 3)
				{
					segmentCount = "00" + segmentCount;
				}
				segCount[0] = 923;
				segCount[1] = 1;
				System.Array.Copy(youPdfEncoder.ConvertBase900Decimal(Encoding.ASCII.GetBytes(segmentCount)), 0, segCount, 2, 2);
				zx = zx + 4;
			}
			
			
			if (this.errorCorrectionLevel == 9)
			{
				this.errorCorrectionLevel = this.ErrorLevelFor(-1);
			}
			this.errorLevelIndicator = this.errorCorrectionLevel;
			this.ErrorCorrectionCount = (int)System.Math.Pow(2.0, this.errorCorrectionLevel + 1.0);
			if (this.Cols != -1 && this.Rows != -1)
			{
				this.DataCodewordCount = zx + this.fixedCodeWords.Length;
				this.ValidateDimensions();
				// The data budget is whatever the grid leaves after the descriptor, control block,
				// fixed fields and error correction words.
				this.codeCount = this.Cols * this.Rows - (this.DataCodewordCount + this.ErrorCorrectionCount + 1);
				// A new encoder starts each file, so this method begins a file and
				// EncodeFirstSegment continues it.
				this.Pdf417Encoder = new CodewordEncoder(this.Values, this.compactionType);
				this.CodeWords = this.Pdf417Encoder.EncodeCodeWords(this.valueIndex, this.codeCount);
				this.DataCodewordCount = this.DataCodewordCount + this.CodeWords.Length;
				if (this.Pdf417Encoder.Start != this.Values.Length)
				{
					this.DataCodewordCount = this.DataCodewordCount - this.fixedCodeWords.Length;
				}
				this.paddingCodewords = this.cols * this.rows - (1 + this.DataCodewordCount + this.ErrorCorrectionCount);
				if (this.paddingCodewords < 0)
				{
					throw new BarcodeException("Please increase the number of rows or columns in the barcode since the size is not enough to write any data into one or more of the barcodes.");
				}
			}
			else
			{
				// Without explicit dimensions, the budget comes from the 896-word segment
				// capacity, less the descriptor, error correction words and control block.
				this.codeCount = 896 - (1 + this.ErrorCorrectionCount + zx);
				this.Pdf417Encoder = new CodewordEncoder(this.Values, this.compactionType);
				this.CodeWords = this.Pdf417Encoder.EncodeCodeWords(this.valueIndex, this.codeCount);
				if (this.codeCount == this.CodeWords.Length)
				{
					this.DataCodewordCount = this.CodeWords.Length + zx;
				}
				else
				{
					this.DataCodewordCount = this.CodeWords.Length + zx + this.fixedCodeWords.Length;
					this.PaddingCodewords += 896 - (this.DataCodewordCount + this.ErrorCorrectionCount + 1);
				}
				this.ComputeLayout();
			}
			this.Calculated = true;
			this.SymbolLengthDescriptor = 1 + this.DataCodewordCount + this.PaddingCodewords;
			this.CodeWordss = new int[this.CodeWords.Length + 1 + this.PaddingCodewords];
			this.CodeWordss[0] = this.SymbolLengthDescriptor;
			Array.Copy(this.CodeWords, 0, this.CodeWordss, 1, this.CodeWords.Length);
			for (int x = this.CodeWords.Length + 1; x < this.CodeWordss.Length; x++)
			{
				this.CodeWordss[x] = 900;
			}
			newid2 = new int[this.CodeWordss.Length + newid1.Length];
			Array.Copy(this.CodeWordss, 0, newid2, 0, this.CodeWordss.Length);
			j = 0;
			for (int y = this.CodeWordss.Length; y < newid2.Length; y++)
			{
				newid2[y] = newid1[j++];
			}
			this.CodeWordss = newid2;
			newid = new int[this.CodeWordss.Length + this.fileIdWords.Length - 1];
			Array.Copy(this.CodeWordss, 0, newid, 0, this.CodeWordss.Length);
			j = 1;
			for (int xx = this.CodeWordss.Length; xx < newid.Length; xx++)
			{
				newid[xx] = this.fileIdWords[j++];
			}
			this.CodeWordss = newid;

			// add segmentCount
			if (IncludeSegmentCount)
			{
				newid = new int[this.CodeWordss.Length + segCount.Length];
				Array.Copy(this.CodeWordss, 0, newid, 0, this.CodeWordss.Length);
				j = 0;
				for (int xx = this.CodeWordss.Length; xx < newid.Length; xx++)
				{
					newid[xx] = segCount[j++];
				}
				this.CodeWordss = newid;
			}
			if (this.Pdf417Encoder.Start == Values.Length)
			{
				newid = new int[this.CodeWordss.Length + this.fixedCodeWords.Length];
				Array.Copy(this.CodeWordss, 0, newid, 0, this.CodeWordss.Length);
				j = 0;
				for (int xx = this.CodeWordss.Length; xx < newid.Length; xx++)
				{
					newid[xx] = this.fixedCodeWords[j++];
				}
				this.CodeWordss = newid;
			}
			this.ErrorCorrections = ErrorCorrectionEncoder.GetCheckWords(this.CodeWordss, this.ErrorCorrectionLevel);
			newid = new int[this.CodeWordss.Length + this.ErrorCorrections.Length];
			Array.Copy(this.CodeWordss, 0, newid, 0, this.CodeWordss.Length);
			w = this.ErrorCorrections.Length;
			for (int xx = this.CodeWordss.Length; xx < newid.Length; xx++)
			{
				newid[xx] = this.ErrorCorrections[w - 1];
				w--;
			}
			this.CodeWordss = newid;
			// This records where the next segment must resume in the source values.
			this.valueIndex = Pdf417Encoder.Start;
		}

		/// <summary>
		/// Method to determine the dimension of the barcode that would be built
		/// over the source provided by the user.
		/// </summary>
		/// <remarks>
		/// Method to determine the dimension of the barcode that would be built
		/// over the source provided by the user.
		/// </remarks>
		internal void ComputeLayout()
		{
			if (this.cols <= 30)
			{
				// The rows are the smallest count whose capacity covers the data, the length
				// descriptor and the error correction words. For example, 20 data, 8 error
				// correction and 5 columns give a total of 29, so 29 / 5 + 1 = 6 rows.
				this.rows = (this.dataCodewordCount + 1 + this.errorCorrectionCount) / this.cols + 1;
				// The integer division adds one row too many when the total divides evenly, and
				// this takes it back. For example, a total of 30 with 5 columns first gives 7
				// rows, then 6.
				if (this.cols * this.rows >= this.dataCodewordCount + 1 + this.errorCorrectionCount + this.cols)
				{
					this.rows--;
				}
				// Three rows is the minimum symbol height, even for tiny data.
				if (this.rows < 3)
				{
					this.rows = 3;
				}
				// Padding is set only when the grid both holds the data and stays under 929 cells.
				// Otherwise the field keeps its previous value, and the checks below reject the
				// oversized grid.
				if ((this.dataCodewordCount + 1 + this.errorCorrectionCount) <= (this.cols * this.rows) && (this.cols * this.rows) < 929)
				{
					// In the example of 6 x 5 = 30 cells with a total of 29, this gives one
					// padding word.
					this.paddingCodewords = this.cols * this.rows - (this.dataCodewordCount + 1 + this.errorCorrectionCount);
				}
				if (this.compact)
				{
					// The width in modules is 17 per data column plus the fixed start, indicator
					// and stop parts. For example, 5 columns give 120 compact or 154 full.
					this.width = (float)(35 + 17 * this.cols);
				}
				else
				{
					this.width = (float)(17 * this.cols + 69);
				}
			}
			else
			{
				throw new BarcodeException("Columns may not exceed 30.");
			}
			if (this.rows > 90)
			{
				throw new BarcodeException("Rows may not exceed 90. Please try increasing the Columns.");
			}
			if ((this.cols * this.rows) > 929)
			{
				throw new BarcodeException("The data provided is too large and will not fit in the barcode. Please increase the number of columns or reduce the amount of data.");
			}
		}

		/// <summary>Method to determine whether the user defined dimension is enough to fit the given source.</summary>
		internal void ValidateDimensions()
		{
			//Check whether the barcode fits into the number of rows and columns given.
			if (this.rows < 3)
			{
				throw new BarcodeException("Row count may not be less than 3.");
			}
			if (this.cols <= 30 && this.rows <= 90)
			{
				if ((this.cols * this.rows) > 929)
				{
					throw new BarcodeException("The barcode size specified is bigger than the allowable size. Please either decrease the columns or rows or both.");
				}
				else
				{
					// Compaction type 3 reserves two extra codewords of headroom. Other types only
					// need strictly more cells than the payload.
					if (this.compactionType == 3 && (this.cols * this.rows) <= (this.dataCodewordCount + 1 + this.errorCorrectionCount + 2))
					{
						throw new BarcodeException("The barcode value does not fit. Please either increase the columns or rows or both.");
					} 
					else if (this.cols * this.rows <= this.dataCodewordCount + 1 + this.errorCorrectionCount)
					{
						throw new BarcodeException("The barcode value does not fit. Please either increase the columns or rows or both.");
					}
					if (this.compact)
					{
						this.width = (float)(35 + 17 * this.cols);
					}
					else
					{
						this.width = (float)(17 * this.cols + 69);
					}
					// Callers read this flag to know that an explicit row and column size passed
					// validation.
					this.flagRowset = true;
				}
			}
			else
			{
				throw new BarcodeException("Columns may not exceed 30 and rows may not exceed 90.");
			}
		}

		/// <summary>
		/// Method to design the barcode and then generate a 1-bit array
		/// containing bits to be set based on the dimensions specified.
		/// </summary>
		/// <remarks>
		/// Method to design the barcode and then generate a 1-bit array
		/// containing bits to be set based on the dimensions specified.
		/// </remarks>
		internal System.Collections.BitArray BuildBitsWithSegmentCount()
		{
			var codeWordPos = 0;
			this.bitPosition = 0;
			// Each full row holds the start pattern, two row indicators, 17 modules per column and
			// the stop pattern, which together make 69 + 17 * cols. All bits start set, and
			// AppendPattern clears the bar runs.
			this.bits = new System.Collections.BitArray((69 + this.cols * 17) * this.rows, true);
			if (this.IncludeSegmentCount)
			{
				var segmentCount = this.fileIdWords[0].ToString();
				if (segmentCount.Length == 1)
				{
					segmentCount = "0000" + segmentCount;
				}
				else if (segmentCount.Length == 2)
				{
					segmentCount = "000" + segmentCount;
				}
				else if (segmentCount.Length == 3)
				{
					segmentCount = "00" + segmentCount;
				}

				// code segmentCount
				var segCount = new int[4];
				TextCompaction youPdfEncoder = new TextCompaction();
				segCount[0] = 923;
				segCount[1] = 1;
				System.Array.Copy(youPdfEncoder.ConvertBase900Decimal(Encoding.ASCII.GetBytes(segmentCount)), 0, segCount, 2, 2);

				//replace the segment count codewords following the last 923 / 1 pair
				for (int i = this.paddedCodeWords.Length - 1; i >= 0; i--)
				{
					if (paddedCodeWords[i] == 1 && (i - 1) > -1 && this.paddedCodeWords[i - 1] == 923)
					{
						this.paddedCodeWords[i + 1] = segCount[2];
						this.paddedCodeWords[i + 2] = segCount[3];
						break;
					}
				}

				// compute error correction codewords
				var datastring = this.paddedCodeWords[0];
				var codeWords1 = new int[datastring];
				System.Array.Copy(this.paddedCodeWords, codeWords1, datastring);
				this.ErrorCorrections = ErrorCorrectionEncoder.GetCheckWords(codeWords1, errorCorrectionLevel);
				var newid = new int[codeWords1.Length + this.ErrorCorrections.Length];
				Array.Copy(codeWords1, 0, newid, 0, codeWords1.Length);

				var j = this.ErrorCorrections.Length;
				for (var i = codeWords1.Length; i < newid.Length; i++)
				{
					newid[i] = this.ErrorCorrections[j - 1];
					j--;
				}
				this.paddedCodeWords = newid;
			}
			for (var i = 1; i <= rows; i++)
			{
				// Row order is start, left indicator, data columns, right indicator and stop. Any
				// change to this order must keep the width formula in step.
				this.AppendPattern(BarPatterns.GetStartPattern());
				this.AppendPattern(this.LeftRowIndicator(i));
				for (var j = 1; j <= this.cols; j++)
				{
					var k = this.paddedCodeWords[codeWordPos];
					codeWordPos++;
					this.AppendPattern(BarPatterns.GetPattern(k, i));
				}
				this.AppendPattern(this.RightRowIndicator(i));
				this.AppendPattern(BarPatterns.GetStopPattern());
			}
			return bits;
		}
		
		/// <summary>
		/// Method to design the compact barcode and then generate a 1-bit array
		/// containing bits to be set based on the dimensions specified.
		/// </summary>
		/// <remarks>
		/// Method to design the compact barcode and then generate a 1-bit array
		/// containing bits to be set based on the dimensions specified.
		/// </remarks>
		internal System.Collections.BitArray BuildBits()
		{
			var codeWordPos = 0;
			this.bitPosition = 0;
			// A compact row omits the right indicator and uses a shorter terminator, so it is 35 +
			// 17 * cols modules.
			this.bits = new System.Collections.BitArray((35 + this.cols * 17) * this.rows, true);
			for (var i = 1; i <= this.rows; i++)
			{
				this.AppendPattern(BarPatterns.GetStartPattern());
				this.AppendPattern(this.LeftRowIndicator(i));
				for (var j = 1; j <= this.cols; j++)
				{
					var k = this.paddedCodeWords[codeWordPos];
					codeWordPos++;
					this.AppendPattern(BarPatterns.GetPattern(k, i));
				}
				this.AppendPattern(BarPatterns.GetCompactStopPattern());
			}
			return bits;
		}

		/// <summary>Method to determine the ErrorCorrectionLevel.</summary>
		internal int ErrorLevelFor(int lengthOfData)
		{
			var num = 1;
			// A length outside 1 to 863, including the -1 passed by the segment encoders, falls
			// through to level 1.
			if (lengthOfData >= 1 && lengthOfData <= 10)
			{
				num = 1;
			}
			else if (lengthOfData >= 11 && lengthOfData <= 40)
			{
				num = 2;
			}
			else if (lengthOfData >= 41 && lengthOfData <= 160)
			{
				num = 3;
			}
			else if (lengthOfData >= 161 && lengthOfData <= 320)
			{
				num = 4;
			}
			else if (lengthOfData >= 321 && lengthOfData <= 863)
			{
				num = 5;
			}
			return num;
		}

		/// <summary>Method to perform preprocessing.</summary>
		/// <remarks>
		/// Method to perform preprocessing. Performs all checks required to verify
		/// whether the source to be used for the barcode has been correctly entered
		/// or not. Also determines the optimum ErrorCorrectnigLevel and computes the
		/// minimum required dimension for the barcode.
		/// </remarks>
		internal void EncodeBytes()
		{
			var youPdfEncoder = new CodewordEncoder(this.values, this.compactionType);
			this.codeWords = youPdfEncoder.EncodeCodeWords();
			this.dataCodewordCount = this.codeWords.Length;
			if (this.errorCorrectionLevel == 9)
			{
				this.errorCorrectionLevel = this.ErrorLevelFor(this.codeWords.Length);
				// The automatic level is chosen from the data codeword count alone, before padding
				// is known.
				this.errorCorrectionCount = (int)System.Math.Pow(2.0, this.errorCorrectionLevel + 1.0);
				// The row indicators read errorLevelIndicator, not errorCorrectionLevel, so both
				// branches must set it.
				this.errorLevelIndicator = this.errorCorrectionLevel;
			}
			else
			{
				this.errorCorrectionCount = (int)System.Math.Pow(2.0, this.errorCorrectionLevel + 1.0);
				this.errorLevelIndicator = this.errorCorrectionLevel;
			}
			// call to function that will determine the dimensions of the barcode.
			this.ComputeLayout();
			/*
			* Since all calls to functions that would verify the input are
			* already made, no need to repeat the same checks in methods
			* following this
			*/
			this.calculated = true;
			// The descriptor counts itself, the data and the padding, but not the error correction
			// words. For example, 20 data and 1 padding word give 22.
			this.symbolLengthDescriptor = 1 + this.dataCodewordCount + this.paddingCodewords;
			this.paddedCodeWords = new int[this.codeWords.Length + 1 + this.paddingCodewords];
			this.paddedCodeWords[0] = this.symbolLengthDescriptor;
			Array.Copy(this.codeWords, 0, this.paddedCodeWords, 1, this.codeWords.Length);
			for (int i = this.codeWords.Length + 1; i < this.paddedCodeWords.Length; i++)
			{
				// Codeword 900 fills the unused cells between the data and the error correction
				// block.
				this.paddedCodeWords[i] = 900;
			}
			this.errorCorrections = ErrorCorrectionEncoder.GetCheckWords(this.paddedCodeWords, this.errorCorrectionLevel);
			var newid = new int[this.paddedCodeWords.Length + this.errorCorrections.Length];
			Array.Copy(this.paddedCodeWords, 0, newid, 0, this.paddedCodeWords.Length);
			var j = this.errorCorrections.Length;
			// The error correction words are appended in reverse of the order returned.
			for (int i = this.paddedCodeWords.Length; i < newid.Length; i++)
			{
				newid[i] = this.errorCorrections[j - 1];
				j--;
			}
			this.paddedCodeWords = new int[newid.Length];
			Array.Copy(newid, 0, this.paddedCodeWords, 0, newid.Length);
		}
		
		/// <summary>Method to encode the provided string into bit positions.</summary>
		/// <remarks>Method to encode the provided string into bit positions.</remarks>
		/// <param name="pattern">pattern to encode in bit positions.</param>
		private void AppendPattern(string pattern)
		{
			// The sum of the pattern's digits must not take bitPosition past the end of bits.
			// Callers size the array so that every row's patterns fill exactly one row width.
			for (var i = 0; i < pattern.Length; i++)
			{
				// Each digit is a run length, and runs alternate starting with cleared bits. For
				// example, "312" writes three false bits, then one true bit, then two false bits.
				// A digit that is not numeric gives -1 from GetNumericValue, and that run writes
				// nothing.
				var k = (int)char.GetNumericValue(pattern[i]);
				if (i % 2 == 0)
				{
					for (var j = 0; j < k; j++)
					{
						this.bits[this.bitPosition] = false;
						this.bitPosition++;
					}
				}
				else
				{
					for (var j = 0; j < k; j++)
					{
						this.bits[this.bitPosition] = true;
						this.bitPosition++;
					}
				}
			}
		}
		
		/// <summary>Method to encode left row indicator.</summary>
		/// <param name="i">row no</param>
		/// <returns>bit encoded string.</returns>
		private string LeftRowIndicator(int i)
		{
			// Rows cycle through clusters 0, 3 and 6, so rows 1, 2, 3, 4 give clusters 0, 3, 6, 0.
			// Each cluster carries a different piece of symbol data, so a decoder can recover
			// rows, columns and error level from any three consecutive rows.
			this.rowIndicatorCluster = ((i - 1) % 3) * 3;
			string pattern = "";
			if (this.rowIndicatorCluster == 0)
			{
				// Each group of three rows takes the next block of 30 table entries. For example,
				// row 4 with 10 rows gives 30 * 1 + 9 / 3 = 33.
				var value = 30 * ((i - 1) / 3) + (this.rows - 1) / 3;
				var t = BarPatterns.Cluster0[value];
				pattern = t.ToString();
			} 
			else if (this.rowIndicatorCluster == 3)
			{
				// This packs the error level and the row count modulo 3 into one value. For
				// example, level 2 with 10 rows on row 2 gives 0 + 6 + 0 = 6.
				var value = 30 * ((i - 1) / 3) + this.errorLevelIndicator * 3 + (this.rows - 1) % 3;
				var t = BarPatterns.Cluster3[value];
				pattern = t.ToString();
			}
			else if (this.rowIndicatorCluster == 6)
			{
				// Columns are stored zero-based, so 5 columns contribute 4.
				var value = 30 * ((i - 1) / 3) + (this.cols - 1);
				var t = BarPatterns.Cluster6[value];
				pattern = t.ToString();
			}
			return pattern;
		}

		/// <summary>Method to encode right row indicator.</summary>
		/// <param name="i">row no</param>
		/// <returns>bit encoded string.</returns>
		private string RightRowIndicator(int i)
		{
			// The right indicator rotates the same three values relative to the left one. The
			// cluster that carries rows on the left carries columns on the right.
			this.rowIndicatorCluster = ((i - 1) % 3) * 3;
			string pattern = "";
			if (this.rowIndicatorCluster == 0)
			{
				var value = 30 * ((i - 1) / 3) + (this.cols - 1);
				var t = BarPatterns.Cluster0[value];
				pattern = t.ToString();
			}
			else if (this.rowIndicatorCluster == 3)
			{
				var value = 30 * ((i - 1) / 3) + (this.rows - 1) / 3;
				var t = BarPatterns.Cluster3[value];
				pattern = t.ToString();
			}
			else if (this.rowIndicatorCluster == 6)
			{
				var value = 30 * ((i - 1) / 3) + this.errorLevelIndicator * 3 + (this.rows - 1) % 3;
				var t = BarPatterns.Cluster6[value];
				pattern = t.ToString();
			}
			return pattern;
		}
	}
}
