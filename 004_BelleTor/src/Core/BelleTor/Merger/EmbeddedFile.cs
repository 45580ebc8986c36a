/*
 * Reads a file name and file bytes from a dictionary taken from a parsed PDF object. The
 * constructor chooses the name and keeps a nested dictionary of streams. GetData and MimeType both
 * look up the entry numbered 6 in that nested dictionary, and each caches what it finds. GetData
 * does this by calling ReadData once.
 */
using PdfMerging;

namespace Core.BelleTor.Merger
{
    internal class EmbeddedFile
    {
        private string filename;
        private string fallbackName;
        private string specifiedName;
        private string mimeType;
        private byte[] data;
        /// <summary>
        /// Nested dictionary that ReadData and MimeType both search. Both expect the constructor to
        /// have set it.
        /// </summary>
        private PdfDictionary fileStreams;
        
        /// <summary>
        /// Resolves an indirect reference first, and casts any other object straight to a
        /// dictionary. Keys are matched by object number: keys 6 and 1350 hold names, and key 326
        /// holds the nested dictionary.
        /// </summary>
        internal EmbeddedFile(PdfObject2 pdfobject)
        {
            PdfDictionary dictionary = null;
            if (pdfobject.GetType() == typeof(IndirectReference))
            {
                dictionary = (PdfDictionary)pdfobject.Resolve();
            }
            else
            {
                dictionary = (PdfDictionary)pdfobject;
            }
            for (EntryNode entry = dictionary.Head; entry != null; entry = entry.Next)
            {
                switch (entry.Key.GetObjectNumber())
                {
                    case 6:
                        specifiedName = ((StringObjectBase)entry.Value.Resolve()).GetText();
                        break;
                    case 1350:
                        fallbackName = ((StringObjectBase)entry.Value.Resolve()).GetText();
                        break;
                    case 326:
                        fileStreams = (PdfDictionary)entry.Value.Resolve();
                        break;
                }
            }

            // The name under key 6 wins over the one under key 1350. If neither key is present,
            // Filename stays null.
            if (specifiedName != null)
            {
                filename = specifiedName;
            }
            else
            {
                filename = fallbackName;
            }
        }

        /// <summary>
        /// Stops at the first key numbered 6. If none is found, data is left as it was, so the
        /// result stays null.
        /// </summary>
        internal byte[] ReadData()
        {
            for (EntryNode entry = fileStreams.Head; entry != null; entry = entry.Next)
            {
                if (entry.Key.GetObjectNumber() == 6)
                {
                    StreamObject stream = (StreamObject)entry.Value.Resolve();
                    data = stream.GetRawData();
                    break;
                }
            }
            return data;
        }

        public string Filename
        {
            get
            {
                return filename;
            }
            set
            {
                filename = value;
            }
        }

        public string MimeType
        {
            get
            {
                if (mimeType == null)
                {
                    for (EntryNode entry = fileStreams.Head; entry != null; entry = entry.Next)
                    {
                        if (entry.Key.GetObjectNumber() != 6)
                        {
                            continue;
                        }
                        // Reads the matched entry as a dictionary. Because the loop never breaks,
                        // the last matching name wins if several are present.
                        for (EntryNode streamEntry = ((PdfDictionary)entry.Value.Resolve()).Head; streamEntry != null; streamEntry = streamEntry.Next)
                        {
                            if (streamEntry.Key.GetObjectNumber() == 332800284)
                            {
                                mimeType = ((NameObjectBase)streamEntry.Value).GetName();
                            }
                        }
                    }
                }
                return mimeType;
            }
        }

        /// <summary>
        /// ReadData stores into data, so later calls return the cached array. A null result makes
        /// each call search fileStreams again.
        /// </summary>
        public byte[] GetData()
        {
            if (data == null)
            {
                return ReadData();
            }
            return data;
        }
    }
}
