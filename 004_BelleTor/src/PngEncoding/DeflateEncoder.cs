/*
 * Encodes DEFLATE blocks into a shared OutputBuffer. The caller adds literals and matches with
 * AddLiteral and AddMatch, which record them in paired buffers, count symbol frequencies and extra
 * bits, and return true when the buffers are nearly full. The caller then calls FlushBlock with
 * the raw bytes those symbols cover. FlushBlock builds Huffman trees through the nested
 * HuffmanTree, estimates the size of each block form and writes a stored, fixed-code or
 * dynamic-code block. Every block ends with Reset, so the next one starts from empty buffers and
 * zero frequencies.
 */
using System;

namespace PngEncoding
{
	internal class DeflateEncoder
	{
		/// <summary>
		/// Capacity of the symbol buffers; IsBufferFull reports full 16 entries early.
		/// </summary>
		private static int BufferSize = 16384;

		private static int LiteralCount = 286;

		private static int DistanceCount = 30;

		private static int BitLengthCount = 19;

		/// <summary>
		/// Symbols 16, 17 and 18 of the bit-length alphabet run-length code lengths: 16 repeats the
		/// previous nonzero length 3–6 times, and 17 and 18 stand for runs of 3–10 and 11–138
		/// zeros.
		/// </summary>
		private static int Repeat3To6 = 16;

		private static int Repeat3To10Zeros = 17;

		private static int Repeat11To138Zeros = 18;

		private static int EndOfBlock = 256;

		/// <summary>
		/// Order in which the 3-bit lengths of the bit-length alphabet are written; only a prefix
		/// of this order is sent, which is why FlushBlock trims trailing zero entries.
		/// </summary>
		private static int[] BitLengthOrder = new int[19]
		{
		16,
		17,
		18,
		0,
		8,
		7,
		9,
		6,
		10,
		5,
		11,
		4,
		12,
		3,
		13,
		2,
		14,
		1,
		15
		};

		private static byte[] Reverse4Bits = new byte[16]
		{
		0,
		8,
		4,
		12,
		2,
		10,
		6,
		14,
		1,
		9,
		5,
		13,
		3,
		11,
		7,
		15
		};

		internal OutputBuffer output;

		private HuffmanTree literalTree;

		private HuffmanTree distanceTree;

		private HuffmanTree bitLengthTree;

		/// <summary>
		/// Parallel to literalBuffer: 0 marks a literal byte; otherwise it holds the match
		/// distance, and literalBuffer holds the match length minus 3.
		/// </summary>
		private short[] distanceBuffer;

		private byte[] literalBuffer;

		private int bufferIndex;

		/// <summary>
		/// Extra bits the buffered matches will need, summed as matches are added so FlushBlock can
		/// include them in both size estimates.
		/// </summary>
		private int extraBits;

		/// <summary>
		/// Fixed code tables shared by all encoders and built once in the static constructor.
		/// </summary>
		private static short[] staticLiteralCodes;

		private static byte[] staticLiteralLengths;

		private static short[] staticDistanceCodes;

		private static byte[] staticDistanceLengths;

		/// <summary>
		/// Looks up each nibble of the low 16 bits in Reverse4Bits and swaps nibble positions, so a
		/// code left-aligned in 16 bits comes out in the order WriteBits emits, low bit first.
		/// </summary>
		internal static short ReverseBits(int value)
		{
			return (short)(Reverse4Bits[value & 0xF] << 12 | (Reverse4Bits[(value >> 4) & 0xF] << 8) | (Reverse4Bits[(value >> 8) & 0xF] << 4) | Reverse4Bits[value >> 12]);
		}

		/// <summary>
		/// Builds the fixed literal/length code. Symbols 0–143 get 8-bit codes starting at 48,
		/// 144–255 get 9-bit codes starting at 400, 256–279 get 7-bit codes from 0, and 280–285 get
		/// 8-bit codes from 192. Each distance code is its own 5-bit index. Each value is shifted
		/// so its top bit sits at bit 15 before ReverseBits.
		/// </summary>
		static DeflateEncoder()
		{
			staticLiteralCodes = new short[LiteralCount];
			staticLiteralLengths = new byte[LiteralCount];
			int i = 0;
			while (i < 144)
			{
				staticLiteralCodes[i] = ReverseBits(48 + i << 8);
				staticLiteralLengths[i++] = 8;
			}
			while (i < 256)
			{
				staticLiteralCodes[i] = ReverseBits(256 + i << 7);
				staticLiteralLengths[i++] = 9;
			}
			while (i < 280)
			{
				staticLiteralCodes[i] = ReverseBits(-256 + i << 9);
				staticLiteralLengths[i++] = 7;
			}
			while (i < LiteralCount)
			{
				staticLiteralCodes[i] = ReverseBits(-88 + i << 8);
				staticLiteralLengths[i++] = 8;
			}
			staticDistanceCodes = new short[DistanceCount];
			staticDistanceLengths = new byte[DistanceCount];
			for (i = 0; i < DistanceCount; i++)
			{
				staticDistanceCodes[i] = ReverseBits(i << 11);
				staticDistanceLengths[i] = 5;
			}
		}

		internal DeflateEncoder(OutputBuffer output)
		{
			this.output = output;
			// The literal tree sends at least 257 lengths and the bit-length tree at least 4, the
			// smallest counts the header fields can express. The bit-length tree's lengths go out
			// in 3 bits, so its codes are capped at 7 bits.
			literalTree = new HuffmanTree(this, LiteralCount, 257, 15);
			distanceTree = new HuffmanTree(this, DistanceCount, 1, 15);
			bitLengthTree = new HuffmanTree(this, BitLengthCount, 4, 7);
			distanceBuffer = new short[BufferSize];
			literalBuffer = new byte[BufferSize];
		}

		internal void Reset()
		{
			bufferIndex = 0;
			extraBits = 0;
			literalTree.Reset();
			distanceTree.Reset();
			bitLengthTree.Reset();
		}

		/// <summary>
		/// Maps a match length minus 3 (0–255) to its length symbol; each halving past 8 moves up
		/// one group of four codes. Example: 10 halves once to 5 with the code at 261, giving 266
		/// (match length 13). 255 is special-cased to 285.
		/// </summary>
		private int GetLengthCode(int length)
		{
			if (length == 255)
			{
				return 285;
			}
			int code = 257;
			while (length >= 8)
			{
				code += 4;
				length >>= 1;
			}
			return code + length;
		}

		/// <summary>
		/// Maps a distance minus 1 to its distance symbol, two symbols per power of two. Example:
		/// distance 5 gives 4, which halves once to 2 with the code at 2, so symbol 4.
		/// </summary>
		private int GetDistanceCode(int distance)
		{
			int code = 0;
			while (distance >= 4)
			{
				code += 2;
				distance >>= 1;
			}
			return code + distance;
		}

		/// <summary>
		/// Needs the lengths from FlushBlock's BuildTree calls. It writes the three count fields,
		/// then the bit-length tree's lengths in BitLengthOrder, then both trees' lengths coded
		/// with the bit-length tree. The bit-length codes must be generated before WriteLengths
		/// uses them.
		/// </summary>
		internal void WriteTreeHeader(int bitLengthCodeCount)
		{
			bitLengthTree.GenerateCodes();
			literalTree.GenerateCodes();
			distanceTree.GenerateCodes();
			output.WriteBits(literalTree.CodeCount - 257, 5);
			output.WriteBits(distanceTree.CodeCount - 1, 5);
			output.WriteBits(bitLengthCodeCount - 4, 4);
			for (int i = 0; i < bitLengthCodeCount; i++)
			{
				output.WriteBits(bitLengthTree.CodeLengths[BitLengthOrder[i]], 3);
			}
			literalTree.WriteLengths(bitLengthTree);
			distanceTree.WriteLengths(bitLengthTree);
		}

		/// <summary>
		/// Replays the buffered symbols with whatever codes the trees hold at the time, dynamic or
		/// fixed, and closes with the end-of-block symbol.
		/// </summary>
		internal void WriteCompressedBlock()
		{
			for (int i = 0; i < bufferIndex; i++)
			{
				int literal = (literalBuffer[i] & 0xFF);
				int distance = distanceBuffer[i];
				// The post-decrement tests the stored distance and leaves distance minus 1 for
				// GetDistanceCode, the same value AddMatch counted.
				if (distance-- != 0)
				{
					int lengthCode = GetLengthCode(literal);
					literalTree.WriteSymbol(lengthCode);
					// Codes 265–284 carry (code-261)/4 extra bits. Codes below 265 give 0 or less,
					// and 285 gives 6 but is kept out by the upper bound because it carries none.
					int bits = (lengthCode - 261) / 4;
					if (bits > 0 && bits <= 5)
					{
						output.WriteBits(literal & ((1 << bits) - 1), bits);
					}
					int distanceCode = GetDistanceCode(distance);
					distanceTree.WriteSymbol(distanceCode);
					// Distance codes 0–3 give 0 or -1 and write nothing; code 4 gives one extra
					// bit.
					bits = distanceCode / 2 - 1;
					if (bits > 0)
					{
						output.WriteBits(distance & ((1 << bits) - 1), bits);
					}
				}
				else
				{
					literalTree.WriteSymbol(literal);
				}
			}
			literalTree.WriteSymbol(EndOfBlock);
		}

		internal void WriteStoredBlock(byte[] data, int offset, int length, bool lastBlock)
		{
			// Block type 0 with the final-block flag in the lowest bit. FlushBits then aligns the
			// output so the 16-bit length, its ones' complement and the raw bytes start on a byte
			// boundary. Reset discards the buffered symbols, since the raw bytes replace them.
			output.WriteBits(lastBlock ? 1 : 0, 3);
			output.FlushBits();
			output.WriteShortLE(length);
			output.WriteShortLE(~length);
			output.WriteBytes(data, offset, length);
			Reset();
		}

		internal void FlushBlock(byte[] data, int offset, int length, bool lastBlock)
		{
			// One end-of-block symbol is always counted. The trees are then built, their
			// run-length-coded lengths feed the bit-length tree's frequencies, and that tree is
			// built last; each step reads lengths produced by the step before.
			literalTree.Frequencies[EndOfBlock]++;
			literalTree.BuildTree();
			distanceTree.BuildTree();
			literalTree.ScanLengths(bitLengthTree);
			distanceTree.ScanLengths(bitLengthTree);
			bitLengthTree.BuildTree();
			int bitLengthCodeCount = 4;
			// Finds the last nonzero length in BitLengthOrder. The loop stops once
			// bitLengthCodeCount passes i, and at least 4 entries are always sent.
			for (int i = 18; i > bitLengthCodeCount; i--)
			{
				if (bitLengthTree.CodeLengths[BitLengthOrder[i]] > 0)
				{
					bitLengthCodeCount = i + 1;
				}
			}
			// 14 covers the three count fields (5+5+4 bits) and each sent bit-length length takes
			// 3 bits; the 3-bit block header is left out of both estimates.
			int dynamicSize = 14 + bitLengthCodeCount * 3 + bitLengthTree.ComputeCost() + literalTree.ComputeCost() + distanceTree.ComputeCost() + extraBits;
			int staticSize = extraBits;
			for (int i = 0; i < LiteralCount; i++)
			{
				staticSize += literalTree.Frequencies[i] * staticLiteralLengths[i];
			}
			for (int i = 0; i < DistanceCount; i++)
			{
				staticSize += distanceTree.Frequencies[i] * staticDistanceLengths[i];
			}
			// Ties favour fixed codes, which need no tree header; from here on dynamicSize holds
			// the smaller estimate.
			if (dynamicSize >= staticSize)
			{
				dynamicSize = staticSize;
			}
			// A stored block costs the data plus 4 bytes of length fields. It is chosen only when
			// raw bytes were given (offset not negative) and that cost is below the chosen
			// estimate in bytes.
			if (offset >= 0 && length + 4 < (dynamicSize >> 3))
			{
				WriteStoredBlock(data, offset, length, lastBlock);
				return;
			}
			if (dynamicSize == staticSize)
			{
				// Header value 2 or 3: block type 1 (fixed codes) above the final-block flag.
				output.WriteBits(2 + (lastBlock ? 1 : 0), 3);
				literalTree.SetStaticCodes(staticLiteralCodes, staticLiteralLengths);
				distanceTree.SetStaticCodes(staticDistanceCodes, staticDistanceLengths);
				WriteCompressedBlock();
				Reset();
			}
			else
			{
				// Header value 4 or 5: block type 2 (dynamic codes).
				output.WriteBits(4 + (lastBlock ? 1 : 0), 3);
				WriteTreeHeader(bitLengthCodeCount);
				WriteCompressedBlock();
				Reset();
			}
		}

		internal bool IsBufferFull()
		{
			return bufferIndex + 16 >= BufferSize;
		}

		internal bool AddLiteral(int literal)
		{
			distanceBuffer[bufferIndex] = 0;
			literalBuffer[bufferIndex++] = (byte)literal;
			literalTree.Frequencies[literal]++;
			return IsBufferFull();
		}

		internal bool AddMatch(int distance, int length)
		{
			// length must be 3–258 so that length minus 3 fits the byte. Frequencies and extra
			// bits are counted here, so FlushBlock's estimates need no second pass over the
			// buffer.
			distanceBuffer[bufferIndex] = (short)distance;
			literalBuffer[bufferIndex++] = (byte)(length - 3);
			int lengthCode = GetLengthCode(length - 3);
			literalTree.Frequencies[lengthCode]++;
			if (lengthCode >= 265 && lengthCode < 285)
			{
				extraBits += (lengthCode - 261) / 4;
			}
			int distanceCode = GetDistanceCode(distance - 1);
			distanceTree.Frequencies[distanceCode]++;
			if (distanceCode >= 4)
			{
				extraBits += distanceCode / 2 - 1;
			}
			return IsBufferFull();
		}

		/// <summary>
		/// Holds one alphabet's frequencies and, after BuildTree or SetStaticCodes, its code
		/// lengths and codes; Reset drops the lengths and codes and zeroes the frequencies.
		/// </summary>
		internal class HuffmanTree
		{
			internal short[] Frequencies;

			internal short[] Codes;

			internal byte[] CodeLengths;

			/// <summary>
			/// Leaves per code length; index n counts length n+1.
			/// </summary>
			internal int[] LengthCounts;

			internal int MinCodeCount;

			/// <summary>
			/// How many lengths are sent: one past the highest used symbol, but never fewer than
			/// MinCodeCount.
			/// </summary>
			internal int CodeCount;

			internal int MaxBitLength;

			private DeflateEncoder encoder;

			internal HuffmanTree(DeflateEncoder encoder, int size, int minCodes, int maxLength)
			{
				this.encoder = encoder;
				MinCodeCount = minCodes;
				MaxBitLength = maxLength;
				Frequencies = new short[size];
				LengthCounts = new int[maxLength];
			}

			internal void Reset()
			{
				if (Frequencies.Length != 0)
				{
					Array.Clear(Frequencies, 0, Frequencies.Length);
				}
				Codes = null;
				CodeLengths = null;
			}

			internal void WriteSymbol(int code)
			{
				encoder.output.WriteBits(Codes[code] & 0xFFFF, CodeLengths[code]);
			}

			internal void SetStaticCodes(short[] codes, byte[] lengths)
			{
				Codes = codes;
				CodeLengths = lengths;
			}

			/// <summary>
			/// Assigns canonical codes. nextCode[n] is the first code of length n+1, left-aligned
			/// in 16 bits and placed after all shorter codes. Each symbol takes the next code of
			/// its length, which then rises by 1 &lt;&lt; (16 - length). Example: one 1-bit and two
			/// 2-bit lengths give 0, then 0x8000 and 0xC000, before ReverseBits.
			/// </summary>
			internal void GenerateCodes()
			{
				int[] nextCode = new int[MaxBitLength];
				int code = 0;
				Codes = new short[Frequencies.Length];
				for (int bits = 0; bits < MaxBitLength; bits++)
				{
					nextCode[bits] = code;
					code += LengthCounts[bits] << 15 - bits;
				}
				for (int i = 0; i < CodeCount; i++)
				{
					int length = CodeLengths[i];
					if (length > 0)
					{
						Codes[i] = ReverseBits(nextCode[length - 1]);
						nextCode[length - 1] += 1 << 16 - length;
					}
				}
			}

			/// <summary>
			/// children holds two entries per node: a leaf stores its symbol and -1, an internal
			/// node stores its two child node indexes, and the root is the last node. Depths are
			/// pushed down from the root; any depth above MaxBitLength is clamped and counted in
			/// overflow.
			/// </summary>
			private void AssignLengths(int[] children)
			{
				CodeLengths = new byte[Frequencies.Length];
				int nodeCount = children.Length / 2;
				int leafCount = (nodeCount + 1) / 2;
				int overflow = 0;
				if (MaxBitLength > 0)
				{
					Array.Clear(LengthCounts, 0, MaxBitLength);
				}
				int[] lengths = new int[nodeCount];
				lengths[nodeCount - 1] = 0;
				// Children always have lower indexes than their parent, so walking backwards sets
				// each depth before it is read.
				for (int i = nodeCount - 1; i >= 0; i--)
				{
					if (children[2 * i + 1] != -1)
					{
						int length = lengths[i] + 1;
						if (length > MaxBitLength)
						{
							length = MaxBitLength;
							overflow++;
						}
						lengths[children[2 * i]] = (lengths[children[2 * i + 1]] = length);
					}
					else
					{
						int leafLength = lengths[i];
						LengthCounts[leafLength - 1]++;
						CodeLengths[children[2 * i]] = (byte)lengths[i];
					}
				}
				if (overflow == 0)
				{
					return;
				}
				// Moves leaves from shorter lengths to longer ones in LengthCounts until the
				// clamped overflow is absorbed, keeping the lengths a complete code.
				int bitLength = MaxBitLength - 1;
				while (true)
				{
					if (LengthCounts[--bitLength] != 0)
					{
						do
						{
							LengthCounts[bitLength]--;
							LengthCounts[++bitLength]++;
							overflow -= 1 << MaxBitLength - 1 - bitLength;
						}
						while (overflow > 0 && bitLength < MaxBitLength - 1);
						if (overflow <= 0)
						{
							break;
						}
					}
				}
				LengthCounts[MaxBitLength - 1] += overflow;
				LengthCounts[MaxBitLength - 2] -= overflow;
				// Gives the adjusted lengths back to leaves by walking internal nodes' children in
				// creation order. Leaves merged earliest, the least frequent, appear first and
				// take the longest lengths.
				int nodePointer = 2 * leafCount;
				for (int bits = MaxBitLength; bits != 0; bits--)
				{
					int count = LengthCounts[bits - 1];
					while (count > 0)
					{
						int childPointer = 2 * children[nodePointer++];
						if (children[childPointer + 1] == -1)
						{
							CodeLengths[children[childPointer]] = (byte)bits;
							count--;
						}
					}
				}
			}

			/// <summary>
			/// Puts every used symbol in a min-heap ordered by frequency and pads it to at least
			/// two leaves. It then merges the two lightest nodes into a new node until one root
			/// remains, and hands the node list to AssignLengths.
			/// </summary>
			internal void BuildTree()
			{
				int size = Frequencies.Length;
				int[] heap = new int[size];
				int heapLength = 0;
				int maxCode = 0;
				for (int i = 0; i < size; i++)
				{
					int frequency = Frequencies[i];
					if (frequency != 0)
					{
						int position = heapLength++;
						int parent = 0;
						while (position > 0 && Frequencies[heap[parent = (position - 1) / 2]] > frequency)
						{
							heap[position] = heap[parent];
							position = parent;
						}
						heap[position] = i;
						maxCode = i;
					}
				}
				// A code needs at least two leaves, so zero-frequency symbols are added. Example:
				// if only symbol 5 is used, symbol 0 is added; if only symbol 0 is used, symbol 1
				// is added; if none is used, symbols 1 and 2 are added.
				while (heapLength < 2)
				{
					int node;
					if (maxCode >= 2)
					{
						node = 0;
					}
					else
					{
						node = maxCode + 1;
						maxCode = node;
					}
					heap[heapLength++] = node;
				}
				CodeCount = Math.Max(maxCode + 1, MinCodeCount);
				int leafCount = heapLength;
				int[] children = new int[4 * heapLength - 2];
				int[] values = new int[2 * heapLength - 1];
				int nextNode = leafCount;
				for (int j = 0; j < heapLength; j++)
				{
					int node = heap[j];
					children[2 * j] = node;
					children[2 * j + 1] = -1;
					// A weight keeps the frequency above bit 8 and the subtree depth in the low
					// byte, so equal frequencies favour the shallower node.
					values[j] = Frequencies[node] << 8;
					heap[j] = j;
				}
				do
				{
					// Takes the lightest node off the top, moves the hole down along smaller
					// children, then sifts the old last entry up into it.
					int first = heap[0];
					int last = heap[--heapLength];
					int position = 0;
					int nextChild;
					int child;
					for (child = 1; child < heapLength; child = nextChild)
					{
						if (child + 1 < heapLength && values[heap[child]] > values[heap[child + 1]])
						{
							child++;
						}
						heap[position] = heap[child];
						position = child;
						nextChild = 2 * child + 1;
					}
					while ((child = position) > 0 && values[heap[position = (child - 1) / 2]] > values[last])
					{
						heap[child] = heap[position];
					}
					heap[child] = last;
					int second = heap[0];
					last = nextNode++;
					children[2 * last] = first;
					children[2 * last + 1] = second;
					// The depth bytes sum to the sum of both depths, less the smaller one, plus 1,
					// which is the deeper child's depth plus one.
					int minDepth = Math.Min(values[first] & 0xFF, values[second] & 0xFF);
					values[last] = values[first] + values[second] - minDepth + 1;
					// The merged node replaces the second lightest node at the top with the same
					// hole-down, sift-up step.
					position = 0;
					child = 1;
					while (child < heapLength)
					{
						if (child + 1 < heapLength && values[heap[child]] > values[heap[child + 1]])
						{
							child++;
						}
						heap[position] = heap[child];
						position = child;
						child = position * 2 + 1;
					}
					while ((child = position) > 0 && values[heap[position = (child - 1) / 2]] > values[last])
					{
						heap[child] = heap[position];
					}
					heap[child] = last;
				}
				while (heapLength > 1);
				// AssignLengths starts its depth walk at the last node, so any other root throws.
				if (heap[0] != children.Length / 2 - 1)
				{
					throw new Exception("Weird!");
				}
				AssignLengths(children);
			}

			/// <summary>
			/// Bits for this block's symbols under the current lengths, without extra bits.
			/// </summary>
			internal int ComputeCost()
			{
				int cost = 0;
				for (int i = 0; i < Frequencies.Length; i++)
				{
					cost += Frequencies[i] * CodeLengths[i];
				}
				return cost;
			}

			/// <summary>
			/// Must mirror WriteLengths step for step so the bit-length frequencies match the
			/// symbols later written.
			/// </summary>
			internal void ScanLengths(HuffmanTree bitLengthTree)
			{
				int previousLength = -1;
				int i = 0;
				while (i < CodeCount)
				{
					int count = 1;
					int length = CodeLengths[i];
					int minCount;
					int maxCount;
					if (length == 0)
					{
						maxCount = 138;
						minCount = 3;
					}
					else
					{
						maxCount = 6;
						minCount = 3;
						if (previousLength != length)
						{
							bitLengthTree.Frequencies[length]++;
							count = 0;
						}
					}
					previousLength = length;
					i++;
					while (i < CodeCount && previousLength == CodeLengths[i])
					{
						i++;
						if (++count >= maxCount)
						{
							break;
						}
					}
					if (count < minCount)
					{
						bitLengthTree.Frequencies[previousLength] += (short)count;
					}
					else if (previousLength != 0)
					{
						bitLengthTree.Frequencies[Repeat3To6]++;
					}
					else if (count <= 10)
					{
						bitLengthTree.Frequencies[Repeat3To10Zeros]++;
					}
					else
					{
						bitLengthTree.Frequencies[Repeat11To138Zeros]++;
					}
				}
			}

			/// <summary>
			/// Run-length codes CodeLengths[0..CodeCount). A changed nonzero length is written
			/// once, and later copies in runs of 3–6 use symbol 16. Zero runs use 17 or 18, and
			/// runs shorter than 3 are written as plain lengths. Example: five 5s give symbol 5,
			/// then 16 with 2 bits of value 1; twelve zeros give 18 with 7 bits of value 1.
			/// </summary>
			internal void WriteLengths(HuffmanTree bitLengthTree)
			{
				int previousLength = -1;
				int i = 0;
				while (i < CodeCount)
				{
					int count = 1;
					int length = CodeLengths[i];
					int minCount;
					int maxCount;
					if (length == 0)
					{
						maxCount = 138;
						minCount = 3;
					}
					else
					{
						maxCount = 6;
						minCount = 3;
						if (previousLength != length)
						{
							bitLengthTree.WriteSymbol(length);
							// count now counts repeats after this first copy. A run that continues
							// after hitting 6 keeps the same length, starts at 1 and writes no new
							// length.
							count = 0;
						}
					}
					previousLength = length;
					i++;
					while (i < CodeCount && previousLength == CodeLengths[i])
					{
						i++;
						if (++count >= maxCount)
						{
							break;
						}
					}
					if (count < minCount)
					{
						while (count-- > 0)
						{
							bitLengthTree.WriteSymbol(previousLength);
						}
					}
					else if (previousLength != 0)
					{
						bitLengthTree.WriteSymbol(Repeat3To6);
						encoder.output.WriteBits(count - 3, 2);
					}
					else if (count <= 10)
					{
						bitLengthTree.WriteSymbol(Repeat3To10Zeros);
						encoder.output.WriteBits(count - 3, 3);
					}
					else
					{
						bitLengthTree.WriteSymbol(Repeat11To138Zeros);
						encoder.output.WriteBits(count - 11, 7);
					}
				}
			}
		}
	}
}
