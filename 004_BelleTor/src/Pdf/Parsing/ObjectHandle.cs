/*
 * Base for readers of a MergeDocument. Subclasses implement Parse and ResolveObject, and override
 * MemReader, StmReader or Length to expose themselves; the defaults are null and 0.
 */
using Core.BelleTor.Merger;

namespace Pdf.Parsing
{
	//pdf を読み込むための元クラス
	internal abstract class ObjectHandle
	{
		private MergeDocument document;

		internal ObjectHandle(MergeDocument mergeDocument)
		{
			document = mergeDocument;
		}

		internal MergeDocument Document
		{
			get
			{
				return document;
			}
		}

		/// <summary>
		/// Initialize and Close do nothing unless overridden.
		/// </summary>
		internal virtual void Initialize()
		{
		}

		internal virtual long Length
		{
			get
			{
				return 0;
			}
		}

		internal virtual InMemoryTokenReader MemReader
		{
			get
			{
				return null;
			}
		}

		internal virtual PdfStreamParser StmReader
		{
			get
			{
				return null;
			}
		}

		//オブジェクト番号と位置より間接オブジェクトを返す
		internal abstract PdfMerging.PdfObject2 ResolveObject(PdfMerging.ObjectReference reference);

		internal abstract void Parse();

		internal virtual void Close()
		{
		}
	}
}
