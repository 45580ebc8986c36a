/*
 * Loads an object that lives inside an object stream: it finds the container by number among the
 * document's indirect objects, asks it for its object-stream reader and reads the object at the
 * recorded position, returning null when the container or its reader is missing.
 */
using System;
using Core.BelleTor.Merger;
using Core.BelleTor.IO;

namespace PdfMerging
{
	internal class CompressedObject: ObjectStore
	{
		private int streamObjectNumber;
		private int streamPosition;

		internal CompressedObject(Pdf.Parsing.ObjectHandle reader, int objectNumber, int objectStreamNumber, int positionInObjectStream): base(reader, objectNumber)
		{
			streamObjectNumber=objectStreamNumber;
			streamPosition=positionInObjectStream;
		}

		internal override PdfObject2 Load()
		{
			// An object cannot be its own container, so this case throws MergeException rather
			// than reading.
			if (streamObjectNumber == ObjectNumber) 
			{
				throw new Core.BelleTor.Merger.MergeException("Object number and stream object number are same in the compressed object.");
			}
			if (Reader.Document.IndirectObjects[streamObjectNumber] == null) 
			{
				return null;
			}
			Pdf.Parsing.ObjectStreamReader stream=Reader.Document.IndirectObjects[streamObjectNumber].GetObjectStream();
			if (stream != null) 
			{
				// A fresh base reader is passed, which decrypts nothing and reports data as
				// unencrypted.
				return stream.ReadObjectAt(new DocumentReaderBase(Reader.Document), streamPosition);
			}
			return null;
		}
	}
}
