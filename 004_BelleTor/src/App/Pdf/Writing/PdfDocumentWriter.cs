/*
 * Appends an incremental update to an existing PDF. Draw first copies the original document bytes
 * to the output stream. It then lets the merge content, the form and the resource registry emit
 * new or replacement objects through the Write methods. Last come the encryption dictionary, a
 * cross-reference table or stream, and the trailer. Small tokens collect in OutputBuffer and reach
 * the stream in FlushBuffer, and BytesWritten counts what already reached the stream, so each
 * object header records BytesWritten plus BufferPosition in xrefEntries, which the closing section
 * sorts and serializes. NeedsSeparator is shared by the token writers so that adjacent numbers,
 * names and keywords get a single space only when the previous token did not end in a delimiter.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Graphics.BelleTor;
using Core.BelleTor.IO;
using Core.BelleTor.Merger;
using ceTe.BelleTor.Cryptography;
using Pdf.Parsing;

namespace App.Pdf.Writing
{
  /// <summary>
  /// Writer for an incremental update of a MergeDocument. It numbers new objects after the
  /// document's existing ones, keeps the existing catalog as /Root, and links its trailer to the
  /// document's previous cross-reference section through /Prev.
  /// </summary>
  internal class PdfDocumentWriter : PdfWriter
  {
    /// <summary>
    /// One cross-reference record: an object number with either the output offset of its header or
    /// a free mark. Sorting compares only object numbers, and CompareTo throws a MergeException
    /// when two different entries carry the same number, so an object written twice in one update
    /// fails at the sort instead of producing two rows.
    /// </summary>
    private class XrefEntry : IComparable<XrefEntry>
    {
      private int objectNumber;
      private long position;
      private bool free;

      /// <summary>
      /// In-use entry; position is the output offset where the object's header begins.
      /// </summary>
      internal XrefEntry(int _objectNumber, long _position)
      {
        objectNumber = _objectNumber;
        position = _position;
        free = false;
      }

      /// <summary>
      /// Free entry with no offset; the constructor uses it for the object 0 row, which sorts to
      /// the head of the list.
      /// </summary>
      internal XrefEntry(int _objectNumber, bool _free)
      {
        objectNumber = _objectNumber;
        position = 0;
        free = _free;
      }

      internal int ObjectNumber
      {
        get
        {
          return objectNumber;
        }
      }


      internal long Position
      {
        get
        {
          return position;
        }
      }


      internal bool Free
      {
        get
        {
          return free;
        }
      }


      /// <summary>
      /// The this != other test keeps a comparison of an entry with itself from throwing; only two
      /// distinct entries sharing one number raise the exception.
      /// </summary>
      public int CompareTo(XrefEntry other)
      {
        if(ObjectNumber == other.ObjectNumber && this != other)
        {
          throw new MergeException("Duplicate object number in an incremental update.");
        }

        return ObjectNumber.CompareTo(other.ObjectNumber);
      }

    }
    /// <summary>
    /// Bytes already handed to OutputStream, including the copied original document. Draw seeds it
    /// from the stream position after that copy, and every path that writes to the stream outside
    /// the buffer has to add its own count here, or later offsets drift.
    /// </summary>
    internal long BytesWritten;
    /// <summary>
    /// Number the next WriteBeginObject assigns. It starts at the existing object count minus one
    /// and advances only when an object with exactly this number is closed.
    /// </summary>
    private int nextObjectNumber;
    /// <summary>
    /// Offset of the 'xref' keyword or of the cross-reference stream object, written later after
    /// startxref.
    /// </summary>
    private long xrefPosition;

    internal Stream OutputStream;

    /// <summary>
    /// Entries in the order objects were begun; they are sorted by object number only when the
    /// closing section is written.
    /// </summary>
    private List<XrefEntry> xrefEntries = new List<XrefEntry>();
    private ResourceRegistry resources;
    /// <summary>
    /// Bytes of the keyword line that opens a classic cross-reference table.
    /// </summary>
    internal static byte[] XrefKeyword = new byte[] {(byte)'x', (byte)'r', (byte)'e', (byte)'f', (byte)'\x000A'};
    /// <summary>
    /// Fixed 20-byte row written for each free entry in a classic table.
    /// </summary>
    internal static byte[] FreeXrefEntry = new byte[] {(byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)' ', (byte)'6', (byte)'5', (byte)'5', (byte)'3', (byte)'5', (byte)' ', (byte)'f', (byte)' ', (byte)'\x000A'};
    /// <summary>
    /// Fresh 16-byte identifier from a new Guid. It becomes the second /ID element, and also the
    /// first when the source document has no ID.
    /// </summary>
    private byte[] newId = Guid.NewGuid().ToByteArray();
    /// <summary>
    /// Staging buffer for small tokens; EnsureBufferCapacity may replace it with a larger array but
    /// never shrinks it.
    /// </summary>
    internal byte[] OutputBuffer = new byte[1024];
    /// <summary>
    /// Count of pending bytes in OutputBuffer, which is also the next write index.
    /// </summary>
    internal int BufferPosition;
    internal SecuritySettings SecurityHandler;
    internal Rc4Encryption Cipher;
    /// <summary>
    /// True after a token that needs a space before the next number, boolean, null or reference.
    /// Tokens ending in a delimiter such as ], &gt;&gt;, ) or a hex string's &gt; set it false.
    /// </summary>
    internal bool NeedsSeparator;
    /// <summary>
    /// Number of the object being written. Between objects, WriteEndObject sets it to the next
    /// number to be assigned, which is what GetObjectNumber reports.
    /// </summary>
    internal int CurrentObjectNumber = 1;
    /// <summary>
    /// First /ID element of the source document in its stored form, or null when the document has
    /// no ID.
    /// </summary>
    private byte[] existingId;
    private MergeDocument document;
    private MergeContent content;
    /// <summary>
    /// Only captures state; nothing is written until Draw.
    /// </summary>
    internal PdfDocumentWriter(Stream stream, MergeContent _in, WriterOptions writer, MergeDocument pdfDocument)
      : base(writer)
    {
      OutputStream = stream;
      content = _in;
      document = pdfDocument;
      // Objects begun with WriteBeginObject take their numbers from here upward.
      nextObjectNumber = pdfDocument.IndirectObjects.Length - 1;
      if(pdfDocument.IndirectObjects.IDString != null)
      {
        existingId = pdfDocument.IndirectObjects.IDString.GetUndecryptedBytes();
      }

      // The free object 0 entry sorts to position 0, and BuildPredictedXrefData relies on that
      // when it starts its loop at entry 1.
      xrefEntries.Add(new XrefEntry(0, true));
    }

    public override ResourceRegistry Resources
    {
      get
      {
        return resources;
      }
    }


    /// <summary>
    /// The order matters. The original bytes go first so BytesWritten matches the stream before new
    /// objects start. The cipher exists before content that may encrypt streams. Prepare runs
    /// before the registry is built. The encryption dictionary is written before the
    /// cross-reference section so its offset gets recorded.
    /// </summary>
    public override void Draw()
    {
      // Without encryption, or without the raw source bytes, the manager re-emits the document; an
      // encrypted document that has its raw bytes is copied verbatim.
      if(document.Security == null || document.Data == null)
      {
        document.Manager.WriteTo(OutputStream);
      }
      else
      {
        OutputStream.Write(document.Data,
          0, document.Data.Length);
      }

      // Offsets recorded for new objects continue from the stream position reached by this copy.
      BytesWritten = OutputStream.Position;
      // The cipher follows the source document's algorithm so new encrypted streams use the same
      // scheme; an algorithm other than these three leaves SecurityHandler and Cipher unset.
      if(document.Security != null)
      {
        if(document.SecurityInfo == EncryptionAlgorithm.Aes128)
        {
          this.SecurityHandler = new Aes128SecurityHandler();
          this.Cipher = ((Aes128SecurityHandler)this.SecurityHandler).CreateEncryption(document.Security);
        }
        else if(document.SecurityInfo == EncryptionAlgorithm.Aes256)
        {
          this.SecurityHandler = new Aes256SecurityHandler();
          this.Cipher = ((Aes256SecurityHandler)this.SecurityHandler).CreateEncryption(document.Security);
        }
        else if(document.SecurityInfo == EncryptionAlgorithm.RC4128)
        {
          this.SecurityHandler = new Rc4128SecurityHandler();
          this.Cipher = ((Rc4128SecurityHandler)this.SecurityHandler).CreateEncryption(document.Security);
        }
      }

      // The buffer starts with a line feed, so the first appended object begins on its own line
      // after the copied bytes.
      BufferPosition = 0;
      OutputBuffer[BufferPosition++] = (byte)'\x000A';
      // Prepare runs before any object is written and before the resource registry exists.
      content.Prepare(this);

      int numOfIndirectObjects = document.IndirectObjects.Length;

      // If there's an existing info dictionary, then it can be reused
      // when an incremental update save is applied...
      if(document.IndirectObjects.Info != null)
      {
        numOfIndirectObjects--;
      }

      // The registry gets this writer so that its objects go through the same buffer and
      // numbering.
      resources = new ResourceRegistry(numOfIndirectObjects);
      resources.Writer = this;

      // Set before content.Draw so content can refer to the existing catalog.
      RootObjectNumber = document.IndirectObjects.Root.ObjectNumber;
      content.Draw(this);

      if(content.Form != null)
      {
        content.Form.Draw(this);
      }

      // Registered resources are written after the content and form that registered them.
      resources.DrawAll(this);

      // The encryption dictionary may take a new number from nextObjectNumber, and its xref entry
      // must exist before the cross-reference section is built.
      WriteEncryptionDictionary();
      // XrefTable selects the classic table plus trailer; otherwise a cross-reference stream
      // carries the trailer keys in its own dictionary.
      if(document.XrefTable)
      {
        WriteXrefTable();
        WriteTrailer();
      }
      else
      {
        WriteXrefStream();
      }

      FinishDocument();
    }


    public override DateTime CreationDate
    {
      get
      {
        return document.GetCreationDate();
      }
    }


    /// <summary>
    /// Between objects this is the number the next WriteBeginObject will use.
    /// </summary>
    public override int GetObjectNumber()
    {
      return CurrentObjectNumber;
    }

    /// <summary>
    /// Predicts numbers of objects not yet begun. For example, with 40 current, an offset of 2
    /// gives 42, which matches only if those objects are begun in sequence.
    /// </summary>
    public override int GetObjectNumber(int offset)
    {
      return CurrentObjectNumber + offset;
    }

    /// <summary>
    /// Pages are 1-based; 0 or anything above Pages.Count throws before the document is asked for
    /// the page.
    /// </summary>
    public override int GetPageObject(int pageNumber)
    {
      if(pageNumber > document.Pages.Count || pageNumber < 1)
      {
        throw new ColorException("Invalid page number.");
      }

      var page = document.GetPage(pageNumber);
      return page.PageObjectNumber;
    }

    /// <summary>
    /// Payloads over 256 bytes skip the buffer. Pending bytes are flushed first to keep the output
    /// in order, then the array goes straight to the stream and BytesWritten takes its length.
    /// Smaller payloads are copied into the buffer.
    /// </summary>
    public override void Write(byte[] data)
    {
      if(data.Length > 256)
      {
        FlushBuffer();
        BytesWritten += data.Length;
        OutputStream.Write(data, 0, data.Length);
      }
      else
      {
        EnsureBufferCapacity(data.Length);
        data.CopyTo(OutputBuffer, BufferPosition);
        BufferPosition += data.Length;
      }
    }


    /// <summary>
    /// Same rule as Write(byte[]), applied to the first length bytes only.
    /// </summary>
    public override void Write(byte[] data, int length)
    {
      if(length > 256)
      {
        FlushBuffer();
        BytesWritten += length;
        OutputStream.Write(data, 0, length);
      }
      else
      {
        EnsureBufferCapacity(length);
        Array.Copy(data, 0, OutputBuffer, BufferPosition, length);
        BufferPosition += length;
      }
    }


    /// <summary>
    /// Same rule as Write(byte[]), applied to the slice starting at start.
    /// </summary>
    public override void Write(byte[] data, int start,
      int length)
    {
      if(length > 256)
      {
        FlushBuffer();
        BytesWritten += length;
        OutputStream.Write(data, start, length);
      }
      else
      {
        EnsureBufferCapacity(length);
        Array.Copy(data, start, OutputBuffer, BufferPosition,
          length);
        BufferPosition += length;
      }
    }


    /// <summary>
    /// Brackets are delimiters, so no space is needed after them.
    /// </summary>
    public override void WriteArrayClose()
    {
      EnsureBufferCapacity(1);
      OutputBuffer[BufferPosition++] = (byte)']';
      NeedsSeparator = false;
    }


    public override void WriteArrayOpen()
    {
      EnsureBufferCapacity(1);
      OutputBuffer[BufferPosition++] = (byte)'[';
      NeedsSeparator = false;
    }


    /// <summary>
    /// The header offset is recorded before any byte of the header is buffered, so the xref entry
    /// points at the first digit of the number. The 17 reserved bytes cover up to 10 digits plus
    /// the 7-byte object opening.
    /// </summary>
    public override int WriteBeginObject()
    {
      CurrentObjectNumber = nextObjectNumber;
      xrefEntries.Add(new XrefEntry(CurrentObjectNumber, BytesWritten + BufferPosition));
      EnsureBufferCapacity(17);
      WriteUnsignedNumber(CurrentObjectNumber);
      ObjectBeginBytes.CopyTo(OutputBuffer, BufferPosition);
      BufferPosition += 7;
      NeedsSeparator = true;
      return CurrentObjectNumber;
    }

    /// <summary>
    /// Begins an object under a given number instead of the next free one. Unless that number
    /// equals nextObjectNumber, WriteEndObject leaves the counter where it was.
    /// </summary>
    internal override void WriteObjectHeader(int _objectNumber)
    {
      xrefEntries.Add(new XrefEntry(_objectNumber, BytesWritten + BufferPosition));
      CurrentObjectNumber = _objectNumber;
      EnsureBufferCapacity(17);
      WriteUnsignedNumber(_objectNumber);
      ObjectBeginBytes.CopyTo(OutputBuffer, BufferPosition);
      BufferPosition += 7;
      NeedsSeparator = true;
    }

    /// <summary>
    /// The separator check keeps true or false from fusing with a preceding number or name.
    /// </summary>
    public override void WriteBoolean(bool value)
    {
      WriteSeparatorIfNeeded();
      if(value)
      {
        EnsureBufferCapacity(4);
        TrueBytes.CopyTo(OutputBuffer, BufferPosition);
        BufferPosition += 4;
      }
      else
      {
        EnsureBufferCapacity(5);
        FalseBytes.CopyTo(OutputBuffer, BufferPosition);
        BufferPosition += 5;
      }

      NeedsSeparator = true;
    }


    public override void WriteDictionaryClose()
    {
      EnsureBufferCapacity(2);
      OutputBuffer[BufferPosition++] = (byte)'>';
      OutputBuffer[BufferPosition++] = (byte)'>';
      NeedsSeparator = false;
    }


    public override void WriteDictionaryOpen()
    {
      EnsureBufferCapacity(2);
      OutputBuffer[BufferPosition++] = (byte)'<';
      OutputBuffer[BufferPosition++] = (byte)'<';
      NeedsSeparator = false;
    }


    /// <summary>
    /// The counter advances only when the closed object used it. For example, with nextObjectNumber
    /// 50, closing an object opened by WriteObjectHeader(7) leaves the counter at 50 and sets
    /// CurrentObjectNumber to 50.
    /// </summary>
    public override void WriteEndObject()
    {
      EnsureBufferCapacity(8);
      ObjectEndBytes.CopyTo(OutputBuffer, BufferPosition);
      BufferPosition += 8;
      NeedsSeparator = false;

      if(CurrentObjectNumber == nextObjectNumber)
      {
        nextObjectNumber++;
      }

      CurrentObjectNumber = nextObjectNumber;
    }


    /// <summary>
    /// Names start with the '/' delimiter, so no separator precedes them. The characters go out
    /// unescaped, each char cut to its low byte.
    /// </summary>
    public override void WriteName(string name)
    {
      EnsureBufferCapacity(1);
      OutputBuffer[BufferPosition++] = (byte)'/';
      WriteAsciiText(name);
      NeedsSeparator = true;
    }


    public override void WriteName(byte[] name)
    {
      EnsureBufferCapacity(name.Length + 1);
      OutputBuffer[BufferPosition++] = (byte)'/';
      name.CopyTo(OutputBuffer, BufferPosition);
      BufferPosition += name.Length;
      NeedsSeparator = true;
    }


    /// <summary>
    /// The suffix text is appended directly to the name bytes, so name bytes for 'Fm' with suffix
    /// '3' give /Fm3.
    /// </summary>
    public override void WriteName(byte[] name, string nameSufix)
    {
      EnsureBufferCapacity(name.Length + 1);
      OutputBuffer[BufferPosition++] = (byte)'/';
      name.CopyTo(OutputBuffer, BufferPosition);
      BufferPosition += name.Length;
      WriteAsciiText(nameSufix);
      NeedsSeparator = true;
    }


    public override void WriteName(byte nameByte)
    {
      EnsureBufferCapacity(2);
      OutputBuffer[BufferPosition++] = (byte)'/';
      OutputBuffer[BufferPosition++] = nameByte;
      NeedsSeparator = true;
    }


    /// <summary>
    /// Writes '/', the character, then the number in decimal without leading zeros. The number must
    /// be below 100,000,000, so at most eight digits. With 'F' and 305, the loop runs from
    /// 10,000,000 down, skips the leading zeros and emits /F305; a zero number gives /F0.
    /// </summary>
    public override void WriteName(byte nameCharacter, int nameNumber)
    {
      EnsureBufferCapacity(12);
      OutputBuffer[BufferPosition++] = (byte)'/';
      OutputBuffer[BufferPosition++] = nameCharacter;

      int value = 100000000;
      bool written = false;

      if(nameNumber >= value)
      {
        throw new Exception("Maximum Integer Value Exceeded.");
      }

      value /= 10;

      while(value >= 1)
      {
        byte byteValue = (byte)(nameNumber / value);
        if(written || byteValue > 0)
        {
          OutputBuffer[BufferPosition++] = (byte)(byteValue + '0');
          written = true;
        }

        nameNumber -= byteValue * value;
        value /= 10;
      }

      if(!written)
      {
        OutputBuffer[BufferPosition++] = (byte)'0';
      }

      NeedsSeparator = true;
    }


    /// <summary>
    /// Long counterpart of WriteName(byte, int). The divisor ladder picks the highest power of ten
    /// not above the id, up to 10^18, so the 19 digits of a long fit in the 21 reserved bytes
    /// together with '/' and the prefix.
    /// </summary>
    internal override void WriteNameWithLongNumber(byte _objectTypePrefix, long _objectId)
    {
      EnsureBufferCapacity(21);
      OutputBuffer[BufferPosition++] = (byte)'/';
      OutputBuffer[BufferPosition++] = _objectTypePrefix;

      long value;

      bool written = false;

      if(_objectId < 10)
      {
        value = 1;
      }
      else if(_objectId < 100)
      {
        value = 10;
      }
      else if(_objectId < 1000)
      {
        value = 100;
      }
      else if(_objectId < 10000)
      {
        value = 1000;
      }
      else if(_objectId < 100000)
      {
        value = 10000;
      }
      else if(_objectId < 1000000)
      {
        value = 100000;
      }
      else if(_objectId < 10000000)
      {
        value = 1000000;
      }
      else if(_objectId < 100000000)
      {
        value = 10000000;
      }
      else if(_objectId < 1000000000)
      {
        value = 100000000;
      }
      else if(_objectId < 10000000000)
      {
        value = 1000000000;
      }
      else if(_objectId < 100000000000)
      {
        value = 10000000000;
      }
      else if(_objectId < 1000000000000)
      {
        value = 100000000000;
      }
      else if(_objectId < 10000000000000)
      {
        value = 1000000000000;
      }
      else if(_objectId < 100000000000000)
      {
        value = 10000000000000;
      }
      else if(_objectId < 1000000000000000)
      {
        value = 100000000000000;
      }
      else if(_objectId < 10000000000000000)
      {
        value = 1000000000000000;
      }
      else if(_objectId < 100000000000000000)
      {
        value = 10000000000000000;
      }
      else if(_objectId < 1000000000000000000)
      {
        value = 100000000000000000;
      }
      else
      {
        value = 1000000000000000000;
      }

      while(value >= 1)
      {
        byte byteValue = (byte)(_objectId / value);
        if(written || byteValue > 0)
        {
          OutputBuffer[BufferPosition++] = (byte)(byteValue + '0');
          written = true;
        }

        _objectId -= byteValue * value;
        value /= 10;
      }

      if(!written)
      {
        OutputBuffer[BufferPosition++] = (byte)'0';
      }

      NeedsSeparator = true;
    }


    /// <summary>
    /// Writes the slice as it stands and adds no '/', so the slice has to hold the whole name
    /// token.
    /// </summary>
    public override void WriteName(byte[] name, int start,
      int length)
    {
      Write(name, start, length);
      NeedsSeparator = true;
    }


    public override void WriteNull()
    {
      WriteSeparatorIfNeeded();
      EnsureBufferCapacity(4);
      NullBytes.CopyTo(OutputBuffer, BufferPosition);
      BufferPosition += 4;
      NeedsSeparator = true;
    }

    /// <summary>
    /// Writes an optional minus sign and the decimal digits. The divisor ladder need not be exact,
    /// because a larger divisor only yields leading zeros, which the written flag suppresses. For
    /// example, 12345 gets divisor 100000, the first quotient 0 is skipped, and 12345 follows.
    /// </summary>
    public override void WriteNumber(int value)
    {
      WriteSeparatorIfNeeded();
      EnsureBufferCapacity(11);
      if(value < 0)
      {
        value = -value;
        OutputBuffer[BufferPosition++] = (byte)'-';
      }

      int div;
      if(value < 10)
      {
        div = 1;
      }
      else if(value < 100)
      {
        div = 10;
      }
      else if(value < 1000)
      {
        div = 100;
      }
      else if(value < 10000)
      {
        div = 1000;
      }
      else if(value < 1000000)
      {
        div = 100000;
      }
      else
      {
        div = 1000000000;
      }

      bool written = false;
      while(div >= 1)
      {
        byte b = (byte)(value / div);
        if(written || b > 0)
        {
          OutputBuffer[BufferPosition++] = (byte)(b + '0');
          written = true;
        }

        value -= b * div;
        div /= 10;
      }

      // Zero yields no digit in the loop, so a single 0 is written.
      if(!written)
      {
        OutputBuffer[BufferPosition++] = (byte)'0';
      }

      NeedsSeparator = true;
    }


    /// <summary>
    /// Long counterpart used for byte offsets such as /Prev and startxref; 20 bytes cover a sign
    /// and 19 digits.
    /// </summary>
    private void WriteLongNumber(long value)
    {
      WriteSeparatorIfNeeded();
      EnsureBufferCapacity(20);
      if(value < 0)
      {
        value = -value;
        OutputBuffer[BufferPosition++] = (byte)'-';
      }

      long div;
      if(value < 10)
      {
        div = 1;
      }
      else if(value < 100)
      {
        div = 10;
      }
      else if(value < 1000)
      {
        div = 100;
      }
      else if(value < 10000)
      {
        div = 1000;
      }
      else if(value < 100000)
      {
        div = 10000;
      }
      else if(value < 1000000)
      {
        div = 100000;
      }
      else if(value < 10000000000)
      {
        div = 1000000000;
      }
      else if(value < 100000000000)
      {
        div = 10000000000;
      }
      else
      {
        div = 1000000000000000000;
      }

      bool written = false;
      while(div >= 1)
      {
        byte b = (byte)(value / div);
        if(written || b > 0)
        {
          OutputBuffer[BufferPosition++] = (byte)(b + '0');
          written = true;
        }

        value -= b * div;
        div /= 10;
      }

      if(!written)
      {
        OutputBuffer[BufferPosition++] = (byte)'0';
      }

      NeedsSeparator = true;
    }

    /// <summary>
    /// The short is widened to int before negating, so -32768 becomes 32768 without overflow.
    /// </summary>
    public override void WriteNumber(short value)
    {
      WriteSeparatorIfNeeded();
      EnsureBufferCapacity(11);
      int shortVal = value;
      if(value < 0)
      {
        shortVal = -shortVal;
        OutputBuffer[BufferPosition++] = (byte)'-';
      }

      int div;
      if(shortVal < 10)
      {
        div = 1;
      }
      else if(shortVal < 100)
      {
        div = 10;
      }
      else if(shortVal < 1000)
      {
        div = 100;
      }
      else if(shortVal < 10000)
      {
        div = 1000;
      }
      else
      {
        div = 10000;
      }

      bool written = false;
      while(div >= 1)
      {
        byte b = (byte)(shortVal / div);
        if(written || b > 0)
        {
          OutputBuffer[BufferPosition++] = (byte)(b + '0');
          written = true;
        }

        shortVal -= b * div;
        div /= 10;
      }

      if(!written)
      {
        OutputBuffer[BufferPosition++] = (byte)'0';
      }

      NeedsSeparator = true;
    }


    /// <summary>
    /// Writes already formatted number text unchanged, with the usual separator before it.
    /// </summary>
    public override void WriteNumber(byte[] data, int start,
      int length)
    {
      WriteSeparatorIfNeeded();
      Write(data, start, length);
      NeedsSeparator = true;
    }

    /// <summary>
    /// Writes a value split across two arrays: first the bytes from start to the end of data, then
    /// the remaining length minus that head from the beginning of remainingStartData. For example,
    /// a 100-byte data array with start 90 and length 25 gives 10 bytes from data and 15 from
    /// remainingStartData. Unlike WriteSpacedWrappedBytes, no separator is written first.
    /// </summary>
    internal override void WriteWrappedBytes(byte[] data,
      int start, int length, byte[] remainingStartData)
    {
      int dataHead = data.Length - start;
      Write(data, start, dataHead);
      Write(remainingStartData,
        length - dataHead);
      NeedsSeparator = true;
    }

    internal override void WriteSpacedWrappedBytes(byte[] data,
      int start, int length, byte[] remainingStartData)
    {
      WriteSeparatorIfNeeded();
      int dataHead = data.Length - start;
      Write(data, start, dataHead);
      Write(remainingStartData,
        length - dataHead);
      NeedsSeparator = true;
    }

    /// <summary>
    /// Writes at most two decimals. The value is multiplied by 100 and truncated toward zero, the
    /// loop with divisor of at least 100 emits the integer digits, and the remainder follows a '.'
    /// only while it is nonzero, so trailing zeros vanish. Examples: 123.45 gives 12345 and 123.45,
    /// 12.5 gives 12.5, 0.05 gives .05 with no leading zero, and 0 gives 0. Magnitudes that scale
    /// to 1,000,000,000 or more throw.
    /// </summary>
    public override void WriteNumber(float value)
    {
      WriteSeparatorIfNeeded();
      EnsureBufferCapacity(10);
      int scaled = (int)(value * 100);
      bool written = false;
      if(scaled < 0)
      {
        scaled = -scaled;
        OutputBuffer[BufferPosition++] = (byte)'-';
      }

      int div;
      // Values below 100 keep divisor 10, so the integer loop does nothing and only the fraction
      // is written.
      if(scaled < 10)
      {
        div = 10;
      }
      else if(scaled < 100)
      {
        div = 10;
      }
      else if(scaled < 1000)
      {
        div = 100;
      }
      else if(scaled < 10000)
      {
        div = 1000;
      }
      else if(scaled < 100000)
      {
        div = 10000;
      }
      else if(scaled < 1000000)
      {
        div = 100000;
      }
      else if(scaled < 10000000)
      {
        div = 1000000;
      }
      else if(scaled < 100000000)
      {
        div = 10000000;
      }
      else if(scaled < 1000000000)
      {
        div = 100000000;
      }
      else
      {
        throw new Exception("Maximum Float Value Exceeded.");
      }

      while(div >= 100)
      {
        byte b = (byte)(scaled / div);

        if(written || b > 0)
        {
          OutputBuffer[BufferPosition++] = (byte)(b + '0');
          written = true;
        }

        scaled -= b * div;
        div /= 10;
      }

      // div is 10 when this branch starts, so the first digit written is tenths and the second is
      // hundredths.
      if(scaled > 0)
      {
        OutputBuffer[BufferPosition++] = (byte)'.';
        while(scaled > 0)
        {
          byte b = (byte)(scaled / div);

          OutputBuffer[BufferPosition++] = (byte)(b + '0');
          written = true;
          scaled -= b * div;
          div /= 10;
        }
      }

      if(!written)
      {
        OutputBuffer[BufferPosition++] = (byte)'0';
      }

      NeedsSeparator = true;
    }


    /// <summary>
    /// Same formatting and limits as WriteNumber(float).
    /// </summary>
    internal override void WriteFloatValue(float value)
    {
      WriteSeparatorIfNeeded();
      EnsureBufferCapacity(10);
      int scaled = (int)(value * 100);
      bool written = false;
      if(scaled < 0)
      {
        scaled = -scaled;
        OutputBuffer[BufferPosition++] = (byte)'-';
      }

      int div;
      if(scaled < 10)
      {
        div = 10;
      }
      else if(scaled < 100)
      {
        div = 10;
      }
      else if(scaled < 1000)
      {
        div = 100;
      }
      else if(scaled < 10000)
      {
        div = 1000;
      }
      else if(scaled < 100000)
      {
        div = 10000;
      }
      else if(scaled < 1000000)
      {
        div = 100000;
      }
      else if(scaled < 10000000)
      {
        div = 1000000;
      }
      else if(scaled < 100000000)
      {
        div = 10000000;
      }
      else if(scaled < 1000000000)
      {
        div = 100000000;
      }
      else
      {
        throw new Exception("Maximum Float Value Exceeded.");
      }

      while(div >= 100)
      {
        byte b = (byte)(scaled / div);

        if(written || b > 0)
        {
          OutputBuffer[BufferPosition++] = (byte)(b + '0');
          written = true;
        }

        scaled -= b * div;
        div /= 10;
      }

      if(scaled > 0)
      {
        OutputBuffer[BufferPosition++] = (byte)'.';
        while(scaled > 0)
        {
          byte b = (byte)(scaled / div);

          OutputBuffer[BufferPosition++] = (byte)(b + '0');
          written = true;
          scaled -= b * div;
          div /= 10;
        }
      }

      if(!written)
      {
        OutputBuffer[BufferPosition++] = (byte)'0';
      }

      NeedsSeparator = true;
    }


    public override void WriteNumber0()
    {
      WriteSeparatorIfNeeded();
      EnsureBufferCapacity(1);
      OutputBuffer[BufferPosition++] = (byte)'0';
      NeedsSeparator = true;
    }


    public override void WriteNumber1()
    {
      WriteSeparatorIfNeeded();
      EnsureBufferCapacity(1);
      OutputBuffer[BufferPosition++] = (byte)'1';
      NeedsSeparator = true;
    }


    /// <summary>
    /// Writes a color component with up to four decimals. The value is scaled by 10,000 and
    /// truncated; 0 or below becomes 0, and 10,000 or above becomes 1. Anything between becomes '.'
    /// followed by digits from tenths down, stopping once the remainder is zero. For example, 0.25
    /// gives 2500 and .25, and 0.0001 gives 1 and .0001.
    /// </summary>
    public override void WriteNumberColor(float value)
    {
      WriteSeparatorIfNeeded();

      int scaled = (int)(value * 10000);
      EnsureBufferCapacity(5);
      if(scaled <= 0)
      {
        OutputBuffer[BufferPosition++] = (byte)'0';
      }
      else if(scaled >= 10000)
      {
        OutputBuffer[BufferPosition++] = (byte)'1';
      }
      else
      {
        bool written = false;
        int div = 1000;
        OutputBuffer[BufferPosition++] = (byte)'.';
        while(scaled > 0)
        {
          byte b = (byte)(scaled / div);
          OutputBuffer[BufferPosition++] = (byte)(b + '0');
          written = true;
          scaled -= b * div;
          div /= 10;
        }

        if(!written)
        {
          --BufferPosition;
          OutputBuffer[BufferPosition++] = (byte)'0';
        }
      }

      NeedsSeparator = true;
    }


    public override void WriteNumberNeg1()
    {
      WriteSeparatorIfNeeded();
      EnsureBufferCapacity(2);
      OutputBuffer[BufferPosition++] = (byte)'-';
      OutputBuffer[BufferPosition++] = (byte)'1';
      NeedsSeparator = true;
    }


    /// <summary>
    /// Produces exactly the same output as WriteReference.
    /// </summary>
    public override void WriteReferenceShallow(int objectNumber)
    {
      WriteReference(objectNumber);
    }

    /// <summary>
    /// Writes the object number in decimal followed by the 4-byte ReferenceBytes suffix. The 18
    /// reserved bytes cover up to 10 digits plus that suffix.
    /// </summary>
    public override void WriteReference(int objectNumber)
    {
      WriteSeparatorIfNeeded();
      EnsureBufferCapacity(18);
      int div;
      if(objectNumber < 10)
      {
        div = 1;
      }
      else if(objectNumber < 100)
      {
        div = 10;
      }
      else if(objectNumber < 1000)
      {
        div = 100;
      }
      else if(objectNumber < 10000)
      {
        div = 1000;
      }
      else if(objectNumber < 100000)
      {
        div = 10000;
      }
      else if(objectNumber < 1000000)
      {
        div = 100000;
      }
      else
      {
        div = 1000000000;
      }

      bool written = false;
      while(div >= 1)
      {
        byte b = (byte)(objectNumber / div);
        if(written || b > 0)
        {
          OutputBuffer[BufferPosition++] = (byte)(b + '0');
          written = true;
        }

        objectNumber -= b * div;
        div /= 10;
      }

      if(!written)
      {
        OutputBuffer[BufferPosition++] = (byte)'0';
      }

      ReferenceBytes.CopyTo(OutputBuffer, BufferPosition);
      BufferPosition += 4;
      NeedsSeparator = true;
    }


    public override void WriteStream(byte[] data,
      int length)
    {
      WriteStream(data, 0, length);
    }

    public override void WriteStream(byte[] data, int start, int length)
    {
      WriteUnencryptedStream(data, start, length);
    }

    /// <summary>
    /// The buffer is flushed after the 7-byte stream opening so that stream.CopyTo, which receives
    /// this writer, writes after it. The 10-byte closing goes into the buffer afterwards.
    /// </summary>
    internal override void WriteNestedContentBody(PdfStreamParser stream, int length)
    {
      EnsureBufferCapacity(7);
      StreamBeginBytes.CopyTo(OutputBuffer, BufferPosition);
      BufferPosition += 7;
      FlushBuffer();
      stream.CopyTo(this, length);
      EnsureBufferCapacity(10);
      StreamEndBytes.CopyTo(OutputBuffer, BufferPosition);
      BufferPosition += 10;
    }


    internal override void WriteNestedContent(PdfStreamParser stream,
      int length)
    {
      WriteNestedContentBody(stream, length);
    }

    /// <summary>
    /// The source writes straight to OutputStream, bypassing the buffer, so BytesWritten is
    /// advanced by its Length here. The closing bytes are then placed at buffer index 0, which is
    /// correct only because the flush just emptied the buffer.
    /// </summary>
    internal override void WriteStreamContent(StreamSource stream)
    {
      EnsureBufferCapacity(7);
      StreamBeginBytes.CopyTo(OutputBuffer, BufferPosition);
      BufferPosition += 7;
      FlushBuffer();
      stream.WriteTo(OutputStream);
      BytesWritten += stream.Length;
      StreamEndBytes.CopyTo(OutputBuffer, 0);
      BufferPosition = 10;
    }


    internal override void WriteEncryptedStream(byte[] data, int length)
    {
      WriteEncryptedStream(data, 0, length);
    }


    /// <summary>
    /// Resets the cipher with CurrentObjectNumber, so it has to be called inside the object that
    /// owns the stream. The encrypted bytes go straight to OutputStream, so the buffer is flushed
    /// first to keep the stream keyword ahead of them. BytesWritten is then advanced by the
    /// expected cipher output length.
    /// </summary>
    internal override void WriteEncryptedStream(byte[] data,
      int start, int length)
    {
      EnsureBufferCapacity(7);
      StreamBeginBytes.CopyTo(OutputBuffer, BufferPosition);
      BufferPosition += 7;
      FlushBuffer();
      Cipher.Reset(CurrentObjectNumber);
      Cipher.Encrypt(OutputStream, data, start, length);
      // RC4 output is as long as its input. AES output is the 16-byte IV plus the data padded up
      // to the next multiple of 16; a full extra block is counted when length is already a
      // multiple of 16.
      BytesWritten += Cipher.Encryption == EncryptionMethod.Rc4 ? length : length + 16 + (16 - (length % 16));
      EnsureBufferCapacity(10);
      StreamEndBytes.CopyTo(OutputBuffer, BufferPosition);
      BufferPosition += 10;
    }

    internal override void WriteUnencryptedStream(byte[] data, int length)
    {
      WriteUnencryptedStream(data, 0, length);
    }

    internal override void WriteUnencryptedStream(byte[] data, int start,
      int length)
    {
      EnsureBufferCapacity(7);
      StreamBeginBytes.CopyTo(OutputBuffer, BufferPosition);
      BufferPosition += 7;
      FlushBuffer();
      Write(data, start, length);
      EnsureBufferCapacity(10);
      StreamEndBytes.CopyTo(OutputBuffer, BufferPosition);
      BufferPosition += 10;
    }

    /// <summary>
    /// Compresses length bytes into the stream and returns the compressed size, the value a caller
    /// needs for the stream's /Length. The bytes bypass the buffer, so BytesWritten is updated here
    /// and the closing bytes are placed at index 0 of the just flushed buffer.
    /// </summary>
    public override int WriteStreamWithCompression(byte[] data,
      int length)
    {
      EnsureBufferCapacity(7);
      StreamBeginBytes.CopyTo(OutputBuffer, BufferPosition);
      BufferPosition += 7;
      FlushBuffer();

      int compressedLength = 0;

      Compression.Filters.ByteAccumulator compressor = new Compression.Filters.ByteAccumulator();
      compressor.Write(data, 0, length);
      compressor.Finish();
      compressedLength = compressor.WriteTo(OutputStream);
      BytesWritten += compressedLength;

      StreamEndBytes.CopyTo(OutputBuffer, 0);
      BufferPosition = 10;
      return compressedLength;
    }

    /// <summary>
    /// Tries the single-byte encoding first. If ToPdfDocByte returns 0 for any character, that
    /// attempt is abandoned, the position rewinds to just after '(' and the whole string is
    /// rewritten as UTF-16 big-endian behind an FE FF marker, with each byte escaped. So one
    /// unmappable character switches the entire string, not just that character.
    /// </summary>
    public override void WriteText(string text)
    {
      // Allocate space in the buffer for the worst-case where the string
      // only contains the special characters.
      EnsureBufferCapacity(text.Length * 4 + 4);
      OutputBuffer[BufferPosition++] = (byte)'(';
      // Start of the string body; the UTF-16 fallback rewinds to this point.
      int index = BufferPosition;
      bool writeUtf16 = false;
      for(int i = 0; i < text.Length; ++i)
      {
        byte b = ToPdfDocByte(text[i]);
        if(b == 0)
        {
          writeUtf16 = true;
          break;
        }
        WriteEscapedTextByte(b);
      }

      if(writeUtf16)
      {
        BufferPosition = index;
        OutputBuffer[BufferPosition++] = (byte)0xFE;
        OutputBuffer[BufferPosition++] = (byte)0xFF;
        for(int i = 0; i < text.Length; ++i)
        {
          WriteEscapedTextByte((byte)(text[i] >> 8));
          WriteEscapedTextByte((byte)(text[i]));
        }
      }

      OutputBuffer[BufferPosition++] = (byte)')';
      NeedsSeparator = false;
    }

    /// <summary>
    /// Writes the bytes in parentheses after an FE FF marker. Each element is a byte, so data[i]
    /// &gt;&gt; 8 is 0 and every input byte becomes the pair 00 and itself; for example, 0x41
    /// becomes 00 41. Both bytes pass through escaping, which the fourfold capacity covers.
    /// </summary>
    internal override void WriteUtf16Bytes(byte[] data, bool unicodeString)
    {
      EnsureBufferCapacity(data.Length * 4 + 4);
      OutputBuffer[BufferPosition++] = (byte)'(';
      OutputBuffer[BufferPosition++] = (byte)0xFE;
      OutputBuffer[BufferPosition++] = (byte)0xFF;
      for(int i = 0; i < data.Length; i++)
      {
        WriteEscapedTextByte((byte)(data[i] >> 8));
        WriteEscapedTextByte(data[i]);
      }
      OutputBuffer[BufferPosition++] = (byte)')';
      NeedsSeparator = false;
    }

    internal override void WriteIntegerValue(int value)
    {
      WriteNumber(value);
    }


    /// <summary>
    /// Escaping turns each byte into at most two, hence the length times 2 plus two bytes for the
    /// parentheses.
    /// </summary>
    public override void WriteText(byte[] text)
    {
      EnsureBufferCapacity(text.Length * 2 + 2);
      OutputBuffer[BufferPosition++] = (byte)'(';
      for(int i = 0; i < text.Length; ++i)
      {
        WriteEscapedTextByte(text[i]);
      }
      OutputBuffer[BufferPosition++] = (byte)')';
      NeedsSeparator = false;
    }


    /// <summary>
    /// Writes the bytes with no parentheses or escaping, so they have to form a complete string
    /// token already.
    /// </summary>
    public override void WriteTextRawWithoutEncryption(byte[] text, int startIndex, int count)
    {
      Write(text, startIndex, count);
      NeedsSeparator = false;
    }

    /// <summary>
    /// Same output as WriteText(byte[]).
    /// </summary>
    public override void WriteTextWithoutEncryption(byte[] text)
    {
      EnsureBufferCapacity(text.Length * 2 + 2);
      OutputBuffer[BufferPosition++] = (byte)'(';
      for(int i = 0; i < text.Length; ++i)
      {
        WriteEscapedTextByte(text[i]);
      }
      OutputBuffer[BufferPosition++] = (byte)')';
      NeedsSeparator = false;
    }

    /// <summary>
    /// Always true, because this writer only appends updates to an existing file.
    /// </summary>
    internal override bool IncrementalUpdate
    {
      get
      {
        return true;
      }
    }

    internal override void FinishPendingOutput()
    {
      FlushBuffer();
    }


    internal override void WriteRawByte(byte b)
    {
      EnsureBufferCapacity(1);
      OutputBuffer[BufferPosition++] = b;
    }


    /// <summary>
    /// Fixed at 2 whatever the source document is.
    /// </summary>
    internal override int PagesObjectNumber
    {
      get
      {
        return 2;
      }
    }

    /// <summary>
    /// Reads the stream's own position and adds the pending buffer bytes.
    /// </summary>
    internal override int RelativePosition
    {
      get
      {
        return BufferPosition + (OutputStream != null ? (int)OutputStream.Position : 0);
      }
    }

    /// <summary>
    /// Escapes only CR, parentheses and backslash, and cuts each char to its low byte. Unlike
    /// WriteText, it sets NeedsSeparator, so a following number gets a space.
    /// </summary>
    internal override void WriteLiteralString(string text)
    {
      EnsureBufferCapacity(1);
      OutputBuffer[BufferPosition++] = (byte)'(';
      WriteEscapedText(text);
      EnsureBufferCapacity(1);
      OutputBuffer[BufferPosition++] = (byte)')';
      NeedsSeparator = true;
    }


    /// <summary>
    /// Copies the bytes between parentheses with no escaping, so they have to be valid
    /// literal-string content already.
    /// </summary>
    internal override void WriteLiteralString(byte[] content)
    {
      EnsureBufferCapacity(content.Length + 2);
      OutputBuffer[BufferPosition++] = (byte)'(';
      content.CopyTo(OutputBuffer, BufferPosition);
      BufferPosition += content.Length;
      OutputBuffer[BufferPosition++] = (byte)')';

      NeedsSeparator = true;
    }


    /// <summary>
    /// Writes no separator and leaves NeedsSeparator unchanged, so the caller handles spacing.
    /// </summary>
    internal override void WriteTrueLiteral()
    {
      EnsureBufferCapacity(4);
      OutputBuffer[BufferPosition++] = (byte)'t';
      OutputBuffer[BufferPosition++] = (byte) 'r';
      OutputBuffer[BufferPosition++] = (byte)'u';
      OutputBuffer[BufferPosition++] = (byte)'e';
    }


    private void WriteSpace()
    {
      EnsureBufferCapacity(1);
      OutputBuffer[BufferPosition++] = (byte)' ';
    }


    /// <summary>
    /// Each char is cut to its low byte, so only characters below 256 come out unchanged.
    /// </summary>
    private void WriteAsciiText(string text)
    {
      EnsureBufferCapacity(text.Length);
      for(int i = 0; i < text.Length; ++i)
      {
        OutputBuffer[BufferPosition++] = ((byte)text[i]);
      }
    }

    /// <summary>
    /// Reserves two bytes per character because every escape written here is a backslash plus one
    /// byte.
    /// </summary>
    private void WriteEscapedText(string text)
    {
      EnsureBufferCapacity(text.Length * 2);
      for(int i = 0; i < text.Length; ++i)
      {
        byte c = (byte)text[i];

        switch(c)
        {
          case (byte)'\r':
            OutputBuffer[BufferPosition++] = (byte)'\\';
            OutputBuffer[BufferPosition++] = (byte)'r';
            break;

          case (byte)'(':
          case (byte)')':
          case (byte)'\\':
            OutputBuffer[BufferPosition++] = (byte)'\\';
            OutputBuffer[BufferPosition++] = c;
            break;

          default:
            OutputBuffer[BufferPosition++] = c;
            break;
        }
      }
    }


    /// <summary>
    /// Central spacing rule: a space is emitted only when the previous token set NeedsSeparator.
    /// For example, two numbers come out as 1 0, but a number after an array open comes out as [1.
    /// </summary>
    private void WriteSeparatorIfNeeded()
    {
      if(NeedsSeparator)
      {
        WriteSpace();
      }
    }

    /// <summary>
    /// Flushes when the request does not fit behind the pending bytes. If the request is larger
    /// than the whole buffer, a bigger array replaces the emptied one. Callers then write into
    /// OutputBuffer without bounds checks, so each direct write has to be covered by an earlier
    /// call here.
    /// </summary>
    internal void EnsureBufferCapacity(int count)
    {
      if(count + BufferPosition > OutputBuffer.Length)
      {
        FlushBuffer();
        if(count > OutputBuffer.Length)
        {
          OutputBuffer = new byte[count];
        }
      }
    }

    /// <summary>
    /// BytesWritten moves in step with the stream write, so recorded offsets stay continuous. With
    /// nothing pending, zero bytes are written.
    /// </summary>
    internal void FlushBuffer()
    {
      BytesWritten += BufferPosition;
      OutputStream.Write(OutputBuffer, 0, BufferPosition);
      BufferPosition = 0;
    }


    /// <summary>
    /// Builds the cross-reference stream as an object of its own. Its offset is taken before
    /// WriteBeginObject so that its entry and startxref agree. WriteBeginObject adds that entry
    /// before the sort, so the stream lists itself. /W is one type byte, offsetSize offset bytes
    /// and no generation field.
    /// </summary>
    private void WriteXrefStream()
    {
      xrefPosition = BytesWritten + BufferPosition;
      WriteBeginObject();

      // Sorting also throws on duplicate object numbers, through XrefEntry.CompareTo.
      xrefEntries.Sort();
      // The field width comes from the position of the entry with the highest object number.
      int offsetSize = GetOffsetSize(xrefEntries[xrefEntries.Count - 1].Position);

      WriteDictionaryOpen();
      WriteName(Units.PdfNames.Type);
      WriteName(Units.PdfNames.XRef);
      WriteName(Units.PdfNames.Index);
      WriteArrayOpen();
      WriteXrefIndex();
      WriteArrayClose();
      WriteName((byte)'W');

      WriteArrayOpen();
      WriteNumber1();
      WriteNumber(offsetSize);
      WriteNumber0();
      WriteArrayClose();

      byte[] indirectData = null;
      // Up to 13 entries go out raw. From 14 on, the rows are predicted and compressed, and
      // DecodeParms declare predictor 12 with rows of offsetSize + 1 columns.
      if(xrefEntries.Count < 14)
      {
        indirectData = BuildXrefData(offsetSize);
      }
      else
      {
        indirectData = BuildPredictedXrefData(offsetSize);
        WriteName(Units.PdfNames.DecodeParms);
        WriteDictionaryOpen();
        WriteName(Units.PdfNames.Columns);
        WriteNumber(offsetSize + 1);
        WriteName(Units.PdfNames.Predictor);
        WriteNumber(12);
        WriteDictionaryClose();
        WriteName(Units.PdfNames.Filter);
        WriteName(Units.PdfNames.FlateDecode);
      }

      WriteName(Units.PdfNames.Length);
      WriteNumber(indirectData.Length);

      // /Size is one past this stream's own number, which is CurrentObjectNumber while the object
      // is open.
      WriteTrailerEntries(GetObjectNumber() + 1);

      WriteDictionaryClose();
      // The cross-reference stream itself is written unencrypted, as the PDF format requires.
      WriteUnencryptedStream(indirectData, indirectData.Length);

      WriteEndObject();

      Write(StartXrefBytes);
      WriteLongNumber(xrefPosition);
      Write(EndOfFileBytes);

      FlushBuffer();
    }


    /// <summary>
    /// Encodes rows for the PNG Up predictor. Each row is a filter byte 2, a type byte and
    /// offsetSize big-endian offset bytes, each stored as the byte-wise difference from the row
    /// above, wrapping modulo 256. Row 0 is the free object 0 entry and stays zero apart from its
    /// filter byte. The loop starts at entry 1 and treats each later entry as in use. With
    /// offsetSize 2, offsets 1000 (03 E8) then 1300 (05 14) give rows 2 1 03 E8 and 2 0 02 2C.
    /// </summary>
    private byte[] BuildPredictedXrefData(int offsetSize)
    {
      byte[] indirectData = new byte[(xrefEntries.Count + 1) * (offsetSize + 2)];

      // Filter byte of row 0; the rest of that row is zero, matching initValue.
      indirectData[0] = (byte)2;
      int index = offsetSize + 2;
      byte[] initValue = new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
      bool first = false;

      for(int i = 1; i < xrefEntries.Count; i++)
      {
        XrefEntry entry = xrefEntries[i];

        indirectData[index++] = 2;

        // The first data row's type differs from row 0 by 1. Every later type is also 1, so its
        // difference is 0 and the byte is left as allocated.
        if(first)
        {
          index++;
        }
        else
        {
          indirectData[index++] = 1;
          first = true;
        }

        // On a little-endian machine BitConverter puts the low byte first, so reading from index
        // offsetSize - 1 down emits big-endian order.
        byte[] newValue = BitConverter.GetBytes(entry.Position);

        switch(offsetSize)
        {
          case 8:
            indirectData[index++] = (byte)(newValue[7] - initValue[7]);
            indirectData[index++] = (byte)(newValue[6] - initValue[6]);
            indirectData[index++] = (byte)(newValue[5] - initValue[5]);
            indirectData[index++] = (byte)(newValue[4] - initValue[4]);
            indirectData[index++] = (byte)(newValue[3] - initValue[3]);
            indirectData[index++] = (byte)(newValue[2] - initValue[2]);
            indirectData[index++] = (byte)(newValue[1] - initValue[1]);
            indirectData[index++] = (byte)(newValue[0] - initValue[0]);
            break;
          case 7:
            indirectData[index++] = (byte)(newValue[6] - initValue[6]);
            indirectData[index++] = (byte)(newValue[5] - initValue[5]);
            indirectData[index++] = (byte)(newValue[4] - initValue[4]);
            indirectData[index++] = (byte)(newValue[3] - initValue[3]);
            indirectData[index++] = (byte)(newValue[2] - initValue[2]);
            indirectData[index++] = (byte)(newValue[1] - initValue[1]);
            indirectData[index++] = (byte)(newValue[0] - initValue[0]);
            break;
          case 6:
            indirectData[index++] = (byte)(newValue[5] - initValue[5]);
            indirectData[index++] = (byte)(newValue[4] - initValue[4]);
            indirectData[index++] = (byte)(newValue[3] - initValue[3]);
            indirectData[index++] = (byte)(newValue[2] - initValue[2]);
            indirectData[index++] = (byte)(newValue[1] - initValue[1]);
            indirectData[index++] = (byte)(newValue[0] - initValue[0]);
            break;
          case 5:
            indirectData[index++] = (byte)(newValue[4] - initValue[4]);
            indirectData[index++] = (byte)(newValue[3] - initValue[3]);
            indirectData[index++] = (byte)(newValue[2] - initValue[2]);
            indirectData[index++] = (byte)(newValue[1] - initValue[1]);
            indirectData[index++] = (byte)(newValue[0] - initValue[0]);
            break;
          case 4:
            indirectData[index++] = (byte)(newValue[3] - initValue[3]);
            indirectData[index++] = (byte)(newValue[2] - initValue[2]);
            indirectData[index++] = (byte)(newValue[1] - initValue[1]);
            indirectData[index++] = (byte)(newValue[0] - initValue[0]);
            break;
          case 3:
            indirectData[index++] = (byte)(newValue[2] - initValue[2]);
            indirectData[index++] = (byte)(newValue[1] - initValue[1]);
            indirectData[index++] = (byte)(newValue[0] - initValue[0]);
            break;
          case 2:
            indirectData[index++] = (byte)(newValue[1] - initValue[1]);
            indirectData[index++] = (byte)(newValue[0] - initValue[0]);
            break;
        }

        // The next row is differenced against this offset.
        initValue = newValue;
      }

      return Compression.Filters.ByteAccumulator.Compress(indirectData, 0, indirectData.Length);
    }


    /// <summary>
    /// Unpredicted rows of one type byte plus offsetSize big-endian offset bytes. For example, with
    /// offsetSize 2, offset 1000 gives 01 03 E8.
    /// </summary>
    private byte[] BuildXrefData(int offsetSize)
    {
      byte[] indirectData = new byte[xrefEntries.Count * (offsetSize + 1)];
      int index = 0;

      foreach(XrefEntry entry in xrefEntries)
      {
        // Skipping leaves the row zero, which reads as type 0, a free entry.
        if(entry.Free)
        {
          index += offsetSize + 1;
          continue;
        }

        indirectData[index++] = 1;
        byte[] value = BitConverter.GetBytes(entry.Position);

        switch(offsetSize)
        {
          case 8:
            indirectData[index++] = value[7];
            indirectData[index++] = value[6];
            indirectData[index++] = value[5];
            indirectData[index++] = value[4];
            indirectData[index++] = value[3];
            indirectData[index++] = value[2];
            indirectData[index++] = value[1];
            indirectData[index++] = value[0];
            break;
          case 7:
            indirectData[index++] = value[6];
            indirectData[index++] = value[5];
            indirectData[index++] = value[4];
            indirectData[index++] = value[3];
            indirectData[index++] = value[2];
            indirectData[index++] = value[1];
            indirectData[index++] = value[0];
            break;
          case 6:
            indirectData[index++] = value[5];
            indirectData[index++] = value[4];
            indirectData[index++] = value[3];
            indirectData[index++] = value[2];
            indirectData[index++] = value[1];
            indirectData[index++] = value[0];
            break;
          case 5:
            indirectData[index++] = value[4];
            indirectData[index++] = value[3];
            indirectData[index++] = value[2];
            indirectData[index++] = value[1];
            indirectData[index++] = value[0];
            break;
          case 4:
            indirectData[index++] = value[3];
            indirectData[index++] = value[2];
            indirectData[index++] = value[1];
            indirectData[index++] = value[0];
            break;
          case 3:
            indirectData[index++] = value[2];
            indirectData[index++] = value[1];
            indirectData[index++] = value[0];
            break;
          case 2:
            indirectData[index++] = value[1];
            indirectData[index++] = value[0];
            break;
        }
      }

      return indirectData;
    }


    /// <summary>
    /// Writes /Index as first-number and count pairs, one pair per run of consecutive object
    /// numbers in the sorted entries. lastIndex holds the number that would continue the current
    /// run. For example, numbers 0, 5, 6, 7, 12 give 0 1 5 3 12 1.
    /// </summary>
    private void WriteXrefIndex()
    {
      int lastIndex = -1;
      int count = 0;

      foreach(XrefEntry entry in xrefEntries)
      {
        if(lastIndex != entry.ObjectNumber)
        {
          if(count > 0)
          {
            WriteNumber(count);
          }

          WriteNumber(entry.ObjectNumber);
          lastIndex = entry.ObjectNumber + 1;
          count = 1;
        }
        else
        {
          lastIndex++;
          count++;
        }
      }

      WriteNumber(count);
    }



    /// <summary>
    /// The offset is taken before the keyword so that startxref points at 'xref'. Each
    /// WriteXrefSection call consumes one run of consecutive numbers and returns the index after
    /// it, which drives the loop.
    /// </summary>
    private void WriteXrefTable()
    {
      xrefPosition = BytesWritten + BufferPosition;
      Write(XrefKeyword);

      xrefEntries.Sort();

      for(int i = 0; i < xrefEntries.Count;)
      {
        i = WriteXrefSection(i);
      }
    }


    /// <summary>
    /// Counts how many entries from index on have consecutive numbers, writes the subsection header
    /// as first number and count, then one row each. For example, numbers 0, 5, 6 give 0 1 with one
    /// row, and on the next call 5 2 with two rows.
    /// </summary>
    private int WriteXrefSection(int index)
    {
      int count = 1;
      int number = index + 1;
      int next = xrefEntries[index].ObjectNumber + 1;

      while(number < xrefEntries.Count && next == xrefEntries[number].ObjectNumber)
      {
        next++;
        number++;
        count++;
      }

      WriteUnsignedNumber(xrefEntries[index].ObjectNumber);
      WriteSpaceByte();
      WriteUnsignedNumber(count);
      WriteLineFeed();

      number = index;
      for(int i = 0; i < count; ++i)
      {
        WriteXrefEntry(xrefEntries[number++]);
      }

      return number;
    }


    /// <summary>
    /// /Size here is GetObjectNumber, which after the last WriteEndObject is the next number that
    /// would be assigned.
    /// </summary>
    private void WriteTrailer()
    {
      Write(TrailerBytes);
      WriteDictionaryOpen();
      WriteTrailerEntries(GetObjectNumber());
      WriteDictionaryClose();
      Write(StartXrefBytes);
      WriteLongNumber(xrefPosition);
      Write(EndOfFileBytes);
      FlushBuffer();
    }


    /// <summary>
    /// /Prev chains this section to the source document's last cross-reference section, and /Root
    /// keeps the existing catalog number.
    /// </summary>
    private void WriteTrailerEntries(int objectNumber)
    {
      WriteName(Units.PdfNames.Size);
      WriteNumber(objectNumber);
      WriteName(Units.PdfNames.Prev);
      WriteLongNumber(document.IndirectObjects.LastXRefPosition);
      WriteName(Units.PdfNames.Root);
      WriteReference(document.IndirectObjects.Root.ObjectNumber);
      WriteName(Units.PdfNames.Info);
      WriteReference(InfoObjectNumber);

      if(document.Security != null)
      {
        WriteName(Units.PdfNames.Encrypt);
        WriteReference(EncryptObjectNumber);
      }

      // The first /ID element is the source's when present; the new identifier always comes
      // second, so a document without an ID gets the new identifier twice.
      WriteName(Units.PdfNames.ID);
      WriteArrayOpen();
      if(this.existingId == null)
      {
        WriteHexString(newId);
      }
      else
      {
        WriteHexString(existingId);
      }

      WriteHexString(newId);
      WriteArrayClose();
    }


    /// <summary>
    /// Free entries use the fixed FreeXrefEntry row. In-use rows carry a ten-digit zero-padded
    /// offset followed by InUseEntrySuffix; for example, 1234 becomes 0000001234. Offsets above
    /// 9,999,999,999 do not fit in ten digits and throw.
    /// </summary>
    private void WriteXrefEntry(XrefEntry entry)
    {
      if(entry.Free)
      {
        Write(FreeXrefEntry);
        return;
      }

      long position = entry.Position;
      if(position > 9999999999)
      {
        throw new MergeException("Cross-reference table entry's 10-digit byte offset maximum value exceeded.");
      }

      EnsureBufferCapacity(10);
      // Unlike the other number writers, this loop keeps leading zeros, so it always emits exactly
      // ten digits.
      for(long value = 1000000000; value >= 1; value /= 10)
      {
        byte b = (byte)(position / value);
        OutputBuffer[BufferPosition++] = (byte)(b + '0');
        position -= b * value;
      }

      Write(InUseEntrySuffix);
    }


    /// <summary>
    /// Digits only: no sign, no separator, and NeedsSeparator is left untouched. It is used for
    /// object headers and subsection headers, where the spacing is written explicitly.
    /// </summary>
    private void WriteUnsignedNumber(int value)
    {
      EnsureBufferCapacity(10);
      int div;
      if(value < 10)
      {
        div = 1;
      }
      else if(value < 100)
      {
        div = 10;
      }
      else if(value < 1000)
      {
        div = 100;
      }
      else if(value < 10000)
      {
        div = 1000;
      }
      else if(value < 1000000)
      {
        div = 100000;
      }
      else
      {
        div = 1000000000;
      }

      bool written = false;
      while(div >= 1)
      {
        byte b = (byte)(value / div);
        if(written || b > 0)
        {
          OutputBuffer[BufferPosition++] = (byte)(b + '0');
          written = true;
        }

        value -= b * div;
        div /= 10;
      }

      if(!written)
      {
        OutputBuffer[BufferPosition++] = (byte)'0';
      }
    }


    private void WriteLineFeed()
    {
      EnsureBufferCapacity(1);
      OutputBuffer[BufferPosition++] = (byte)'\n';
    }

    private void WriteSpaceByte()
    {
      EnsureBufferCapacity(1);
      OutputBuffer[BufferPosition++] = (byte)' ';
    }

    /// <summary>
    /// When the document's encryption entry is an indirect reference, its object number is reused
    /// so that the rewritten dictionary replaces it. The dictionary is written only when Draw chose
    /// a security handler.
    /// </summary>
    private void WriteEncryptionDictionary()
    {
      PdfMerging.PdfObject2 securityHandler = document.IndirectObjects.Security;
      if(securityHandler is PdfMerging.IndirectReference)
      {
        EncryptObjectNumber = ((PdfMerging.IndirectReference)securityHandler).ObjectNumber;
      }

      if(this.SecurityHandler != null)
      {
        // A direct encryption dictionary has no number of its own, so it takes a new one.
        if(EncryptObjectNumber < 0)
        {
          EncryptObjectNumber = WriteBeginObject();
        }
        else
        {
          WriteObjectHeader(EncryptObjectNumber);
        }
        // The handler writes the dictionary contents through this writer with the same cipher that
        // the content uses.
        this.SecurityHandler.Draw(this, Cipher);
        WriteEndObject();
      }
    }

    /// <summary>
    /// Writes two hex digits per byte between angle brackets; the closing '&gt;' is a delimiter, so
    /// NeedsSeparator is cleared.
    /// </summary>
    private void WriteHexString(byte[] data)
    {
      EnsureBufferCapacity(data.Length * 2 + 2);
      OutputBuffer[BufferPosition++] = (byte)'<';
      for(int i = 0; i < data.Length; ++i)
      {
        WriteHexByte(data[i]);
      }
      OutputBuffer[BufferPosition++] = (byte)'>';
      NeedsSeparator = false;
    }


    private void WriteHexByte(byte data)
    {
      WriteHexDigit((byte)(data / 16));
      WriteHexDigit((byte)(data % 16));
    }

    private void WriteHexDigit(byte data)
    {
      if(data < 10)
      {
        OutputBuffer[BufferPosition++] = (byte)(data + '0');
      }
      else
      {
        // 'W' plus 10 is 'a', so digits 10 to 15 come out as lowercase a to f; for example, 0x3C
        // gives 3c.
        OutputBuffer[BufferPosition++] = (byte)(data + 'W');
      }
    }

    /// <summary>
    /// Turns one byte into at most two output bytes. Control characters become backslash escapes
    /// and a backslash is doubled. It reserves no space, so callers have to have covered two bytes
    /// per input byte.
    /// </summary>
    internal void WriteEscapedTextByte(byte b)
    {
      switch(b)
      {
        case 0x0D:
          {
            // Carriage Return
            OutputBuffer[BufferPosition++] = (byte)'\\';
            OutputBuffer[BufferPosition++] = (byte)'r';
            return;
          }
        case 0x0A:
          {
            // Line Feed
            OutputBuffer[BufferPosition++] = (byte)'\\';
            OutputBuffer[BufferPosition++] = (byte)'n';
            return;
          }
        case 0x09:
          {
            // Horizontal Tab
            OutputBuffer[BufferPosition++] = (byte)'\\';
            OutputBuffer[BufferPosition++] = (byte)'t';
            return;
          }
        case 0x08:
          {
            // Backspace
            OutputBuffer[BufferPosition++] = (byte)'\\';
            OutputBuffer[BufferPosition++] = (byte)'b';
            return;
          }
        case 0x0c:
          {
            // Form Feed
            OutputBuffer[BufferPosition++] = (byte)'\\';
            OutputBuffer[BufferPosition++] = (byte)'f';
            return;
          }
        // break rather than return, so the final write appends the parenthesis after its
        // backslash.
        case (byte)'(':
        case (byte)')':
          {
            OutputBuffer[BufferPosition++] = (byte)'\\';
            break;
          }
        case (byte)'\\':
          {
            OutputBuffer[BufferPosition++] = (byte)'\\';
            OutputBuffer[BufferPosition++] = (byte)'\\';
            return;
          }
      }
      OutputBuffer[BufferPosition++] = b;
    }

    /// <summary>
    /// Gives access to the document being updated.
    /// </summary>
    internal MergeDocument PdfDocument
    {
      get
      {
        return document;
      }
    }
  }
}
