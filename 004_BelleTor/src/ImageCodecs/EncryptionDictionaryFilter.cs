/*
 * Wraps a merged PDF dictionary so it can be written as one indirect object, adjusting it for
 * encryption on the way. The constructor walks the dictionary's entries once. It clears Include on
 * Crypt filter names, on dictionaries inside one array-valued entry that carry a Name key, and on
 * one further entry when the writer's document uses AES-256 with encrypt-only-file-attachments.
 * Draw then either writes the dictionary unchanged inside begin and end object markers, or, under
 * that same AES-256 condition, writes its entries followed by a fresh Filter and DecodeParms pair
 * naming the StdCF crypt filter.
 */
namespace ImageCodecs {

    using System;
    using Graphics.BelleTor;   
    using Core.BelleTor.IO;   
    

    internal class EncryptionDictionaryFilter: PdfObjectBase
    {
        /// <summary>
        /// Key and name bytes written by Draw: Crypt and StdCF are written as name values,
        /// DecodeParms and Name as keys.
        /// </summary>
        private static byte[] cryptName = {(byte)'C',(byte)'r',(byte)'y',(byte)'p',(byte)'t'};
        private static byte[] decodeParmsName = {(byte)'D',(byte)'e',(byte)'c',(byte)'o',(byte)'d',(byte)'e',(byte)'P',(byte)'a',(byte)'r',(byte)'m',(byte)'s'};
        internal static byte[] nameKey = {(byte)'N',(byte)'a',(byte)'m',(byte)'e'};
        private static byte[] stdCfName = {(byte)'S',(byte)'t',(byte)'d',(byte)'C',(byte)'F'};

        private PdfMerging.PdfDictionary dictionary;

        internal EncryptionDictionaryFilter(PdfMerging.PdfDictionary cete_dict, PdfWriter writer)
        {
            this.dictionary = cete_dict;
           
            // Entries are matched by the number their key reports from GetObjectNumber; keys not
            // covered by the switch keep their Include state.
            for (PdfMerging.EntryNode item = dictionary.Head; item != null; item = item.Next)
            {
                switch (item.Key.GetObjectNumber())
                {
                    case 111594775:
                        // The value may be a single name or an array of names; in either form only
                        // elements named Crypt are cleared, so other filters stay.
                        if (item.Value.PdfObjectType == PdfMerging.PdfObjectKind.Array)
                        {
                            PdfMerging.PdfArray ar = (PdfMerging.PdfArray)item.Value;
                            for (int i = 0; i < ar.Length; i++)
                            {
                                if (((PdfMerging.NameObjectBase)ar[i]).GetName() == "Crypt")
                                {
                                    ar[i].Include = false;
                                }
                            }
                        }
                        else if (item.Value.PdfObjectType == PdfMerging.PdfObjectKind.Name)
                        {
                            if (((PdfMerging.NameObjectBase)item.Value).GetName() == "Crypt")
                            {
                                item.Value.Include = false;
                            }
                        }
                        break;

               case 567551866:
                        if (item.Value.PdfObjectType == PdfMerging.PdfObjectKind.Array)
                        {
                            PdfMerging.PdfArray dpar = (PdfMerging.PdfArray)item.Value;
                            for (int i = 0; i < dpar.Length; i++) // For each Dictionary in the Array
                            {
                                if (dpar[i].PdfObjectType == PdfMerging.PdfObjectKind.Dictionary)
                                {
                                    // A dictionary is cleared once any of its keys is Name; a
                                    // later match in the same dictionary sets the same flag again
                                    // with no further effect.
                                    for (PdfMerging.EntryNode j = ((PdfMerging.PdfDictionary)dpar[i]).Head; j != null; j = j.Next) // For each Name value in the Dictionary
                                    {
                                        if (j.Key.GetName() == "Name")
                                        {
                                            dpar[i].Include = false;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case 211216860:
                        // This is the same test Draw uses, so this entry is cleared exactly when
                        // Draw appends its own Filter and DecodeParms; the two conditions must
                        // stay equal.
                        if (writer.Document.Security != null && writer.Document.Security.Encryption == App.Pdf.Writing.EncryptionMethod.AES256 && writer.Document.Security.IsEncryptOnlyFileAttachments)
                        {
                            item.Include = false;
                        }
                        break;
                    default:
                        // Here continue and break behave alike, since both just advance to the
                        // next entry.
                        continue; // If its not one of the above items in the dictionary leave it as is.
                }
            }
        }

        /// <summary>
        /// The wrapper always emits exactly one indirect object.
        /// </summary>
        public override int RequiredPdfObjects { get { return 1; } }

        public override void Draw(Core.BelleTor.IO.PdfWriter writer)
        {
            if (writer.Document.Security != null && (writer.Document.Security.Encryption == App.Pdf.Writing.EncryptionMethod.AES256) && writer.Document.Security.IsEncryptOnlyFileAttachments)
            {
                writer.WriteBeginObject();
                writer.WriteDictionaryOpen();

                for (PdfMerging.EntryNode item = dictionary.Head; item != null; item = item.Next)
                    item.WriteEntry(writer);

                //specialized code for enryptonlyembeddedfiles security
                writer.WriteName(Graphics.BelleTor.PdfObjectBase.FilterKey);
                // The Filter array lists Crypt first, then the stream filter, so Crypt is the
                // first decoding step.
                writer.WriteArrayOpen();
                writer.WriteName(cryptName); //Crypt
                writer.WriteName(Graphics.BelleTor.PdfObjectBase.StreamFilterName);
                writer.WriteArrayClose();

                writer.WriteName(decodeParmsName); //DecodeParms
                // DecodeParms parallels Filter entry by entry: the dictionary selects the StdCF
                // crypt filter for Crypt, and null gives the second filter default parameters.
                writer.WriteArrayOpen();
                writer.WriteDictionaryOpen();
                writer.WriteName(nameKey); //Name
                writer.WriteName(stdCfName); //StdCF
                writer.WriteDictionaryClose();
                writer.WriteNull();
                writer.WriteArrayClose();

                // For a stream object the remainder is left to its WriteContent; a plain
                // dictionary is just closed here.
                if (dictionary.PdfObjectType == PdfMerging.PdfObjectKind.StreamDictionary)
                    ((PdfMerging.StreamObject)dictionary).WriteContent(writer);
                else
                    writer.WriteDictionaryClose();

                writer.WriteEndObject();
            }
            else
            {
                // Without the AES-256 attachment-only setting, the dictionary writes itself.
                writer.WriteBeginObject();
                dictionary.WriteTo(writer);
                writer.WriteEndObject();
            }
        }
    }
}
