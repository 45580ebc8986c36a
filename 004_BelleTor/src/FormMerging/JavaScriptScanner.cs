/*
 * Reads the dictionary held in the first entry of a given dictionary and records whether its S
 * entry names JavaScript and what script text its JS entry holds. The constructor does all the
 * work, so HasJavaScript and GetScriptName only report what it found.
 */
using System;
using System.Text;

namespace FormMerging
{
    internal class JavaScriptScanner
    {
        bool isJavaScript;
        string script;


        internal JavaScriptScanner(PdfMerging.PdfDictionary dictionary)
        {
            // Only the head entry is used, and its resolved value must be a dictionary or the cast
            // throws.
            PdfMerging.EntryNode current = dictionary.Head;
            if (current != null)
            {
                current = ((PdfMerging.PdfDictionary)current.Value.Resolve()).Head;
                while (current != null)
                {
                    // Entries are matched by key and any other key is skipped. A repeated key
                    // overwrites the earlier result.
                    switch (current.Key.GetObjectNumber())
                    {
                        case (int)PdfMerging.NameKey.S:
                            PdfMerging.PdfObject2 value = current.Value.Resolve();
                            // The flag is set only for a name exactly equal to JavaScript.
                            if (value.PdfObjectType == PdfMerging.PdfObjectKind.Name)
                            {
                                if (((PdfMerging.NameObjectBase)value).GetName().Equals("JavaScript"))
                                {
                                    isJavaScript = true;
                                }
                            }
                            break;
                        case (int)PdfMerging.NameKey.JS:
                            value = current.Value.Resolve();
                            if (value.PdfObjectType == PdfMerging.PdfObjectKind.String)
                            {
                                script = ((PdfMerging.StringObjectBase)value).GetText();
                            }
                            else if (value.PdfObjectType == PdfMerging.PdfObjectKind.Stream)
                            {
                                byte[] bytes = ((PdfMerging.StreamObject)value).GetRawData();

                                //Check for unicode BOM value
                                if (bytes.Length > 1 && bytes[0] == 254 && bytes[1] == 255)
                                {
                                    script = Encoding.BigEndianUnicode.GetString(bytes, 2, bytes.Length - 2);
                                }
                                else
                                {
                                    script = PdfMerging.PdfTextDecoder.DecodeText(bytes);
                                }
                            }
                            break;
                    }
                    current = current.Next;
                }
            }
        }

        /// <summary>
        /// Returns the script text, or null when no string or stream JS entry was found.
        /// </summary>
        internal string GetScriptName()
        {
            return script;
        }

        internal bool HasJavaScript
        {
            get
            {
                return isJavaScript;
            }
        }

    }
}
