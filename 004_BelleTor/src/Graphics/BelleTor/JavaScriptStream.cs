/*
 * Writes a script action as its own object. A script of up to 210 characters goes inline as a text
 * string, while a longer one gets a dictionary that references a second object holding the script
 * as a compressed stream. RequiredPdfObjects and Draw use the same threshold, so the object count
 * reported matches the objects Draw begins. Encoding first tries one byte per character and
 * restarts as big-endian UTF-16 with a byte order mark when any character cannot be encoded.
 */
using App.Pdf.Writing;
using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
  class JavaScriptStream : Graphics.BelleTor.PdfObjectBase
  {
    // Fields
    internal static byte[] JavaScriptName = new byte[] { 74, 97, 118, 97, 83, 99, 114, 105, 112, 116 };
    internal static byte[] JSName = new byte[] { 74, 83 };
    private static byte[] nextName = new byte[] { 78, 101, 120, 116 };
    #region Fields

    private string javaScript;
    private Graphics.BelleTor.PdfObject nextAction;

    #endregion
    #region Constructors

    /// <summary>
    /// Copies the action's script and next action at construction time, so later changes to the
    /// action are not seen by this stream.
    /// </summary>
    internal JavaScriptStream(Graphics.BelleTor.JavaScriptAction javaScript)
    {
        this.nextAction = javaScript.NextAction;
        this.javaScript = javaScript.GetScript();
    }

    internal JavaScriptStream(string javaScript)
    {
        this.javaScript = javaScript;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Must stay in step with the length test in Draw: a 211-character script counts 2 objects
    /// (dictionary plus stream), a 210-character one counts 1.
    /// </summary>
    public override int RequiredPdfObjects
    {
        get
        {
            if (this.javaScript.Length > 210)
            {
                return 2;
            }
            return 1;
        }
    }
    #endregion

    #region Methods

    public override void Draw(PdfWriter writer)
    {
        if (this.javaScript.Length > 210)
        {
            this.DrawWithStream(writer);
            return;
        }
        this.DrawInline(writer);
    }

    private void DrawInline(PdfWriter writer)
    {
        writer.WriteBeginObject();
        writer.WriteDictionaryOpen();
        writer.WriteName((byte) 83);
        writer.WriteName(JavaScriptName);
        writer.WriteName(JSName);
        writer.WriteText(this.javaScript);
        if (this.nextAction != null)
        {
            writer.WriteName(nextName);
            this.nextAction.Draw(writer);
        }
        writer.WriteDictionaryClose();
        writer.WriteEndObject();
    }

    /// <summary>
    /// The chained next action is written on this path as well as in the inline form.
    /// </summary>
    private void DrawWithStream(PdfWriter writer)
    {
        writer.WriteBeginObject();
        writer.WriteDictionaryOpen();
        writer.WriteName((byte) 83);
        writer.WriteName(JavaScriptName);
        writer.WriteName(JSName);
        // The dictionary refers to the stream by the number from GetObjectNumber(1); the stream
        // object itself is begun below, after this dictionary's object ends.
        writer.WriteReference(writer.GetObjectNumber(1));
        if (this.nextAction != null)
        {
            writer.WriteName(nextName);
            this.nextAction.Draw(writer);
        }
        writer.WriteDictionaryClose();
        writer.WriteEndObject();
        writer.WriteBeginObject();
        this.DrawStream(writer);
        writer.WriteEndObject();
    }

    private void DrawStream(PdfWriter writer)
    {
        writer.WriteDictionaryOpen();
        writer.WriteName(Graphics.BelleTor.PdfObjectBase.LengthKey);
        // Encoding runs before the length is written because the length is that of the encoded,
        // compressed result, not the character count.
        StreamSource stream = this.EncodeScript(this.javaScript, writer);
        writer.WriteStreamLength(stream.Length);
        writer.WriteName(Graphics.BelleTor.PdfObjectBase.FilterKey);
        writer.WriteName(Graphics.BelleTor.PdfObjectBase.FlateDecodeName);
        writer.WriteDictionaryClose();
        writer.WriteStream(stream);
    }

    private StreamSource EncodeScript(string strInput, PdfWriter utf7Writer)
    {
        ChunkedBufferWriter contentBuffer = utf7Writer.ContentBuffer;
        // Reserves one byte per character; if a character fails to encode, the Unicode fallback's
        // ResetChunks discards the bytes already written.
        BufferChunk concatenationBuffer = contentBuffer.ReserveSpace(strInput.Length);
        for (int i = 0; i < strInput.Length; i++)
        {
            byte num2 = utf7Writer.EncodeChar(strInput[i]);
            // An EncodeChar result of 0 marks a character with no single-byte form and switches
            // the whole script, not just that character, to the two-byte encoding.
            if (num2 == 0)
            {
                return this.EncodeScriptUnicode(strInput, utf7Writer);
            }
            concatenationBuffer.WriteByte(num2);
        }
        return contentBuffer.ProcessWith(utf7Writer.CompressedBuffer);
    }

    private StreamSource EncodeScriptUnicode(string strInput, PdfWriter utf7Writer)
    {
        ChunkedBufferWriter contentBuffer = utf7Writer.ContentBuffer;
        contentBuffer.ResetChunks();
        // Two bytes per character plus two for the byte order mark, so a 3-character script
        // reserves 8 bytes.
        BufferChunk concatenationBuffer = contentBuffer.ReserveSpace((strInput.Length * 2) + 2);
        concatenationBuffer.WriteByte(0xfe);
        concatenationBuffer.WriteByte(0xff);
        for (int i = 0; i < strInput.Length; i++)
        {
            // High byte first (big-endian): 'A' (U+0041) becomes 0x00 then 0x41.
            concatenationBuffer.WriteByte((byte) (strInput[i] >> 8));
            concatenationBuffer.WriteByte((byte) strInput[i]);
        }
        return contentBuffer.ProcessWith(utf7Writer.CompressedBuffer);
    }
    #endregion
  }
}
