namespace App.Pdf.Writing
{
    /// <summary>
    /// The cipher an output encrypter uses. AES streams and strings carry a 16-byte initialization
    /// vector and are padded to a 16-byte boundary (AESV2 is the PDF name of the same method).
    /// </summary>
    internal enum EncryptionMethod
    {
        Rc4,
        Aes,
        AESV2 = Aes,
        AES256
    }
}
