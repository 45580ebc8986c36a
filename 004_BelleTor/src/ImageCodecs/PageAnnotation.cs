/*
 * Wraps a dictionary from the source document together with a reference to the page it belongs to,
 * and writes it back out through PdfWriter. When writing, each class finds the output page whose
 * object index equals the source page's object index and stores its zero-based position in Page.
 * The writer's page objects are looked up one-based, hence i+1. PageAnnotation rewrites the
 * dictionary's entries inside its own brackets and appends the object-name key. XObjectAnnotation
 * writes its object unchanged.
 */
using PdfMerging;
using Units;
using Core.BelleTor.IO;
using Core.BelleTor.Merger;

namespace ImageCodecs
{
	internal class PageAnnotation : XObjectReference
	{
		PdfDictionary dictionary;
		IndirectReference postPageReference;

		internal PageAnnotation(IndirectReference postPageReference, PdfDictionary dictionary): base(0,0)
		{
			this.dictionary = dictionary;
			this.postPageReference = postPageReference;
		}

		internal override IndirectReference PageReference
		{
			get
			{
				return postPageReference;
			}
		}

		internal override void WriteTo(PdfWriter writer, int startPage)
		{
			if(this.dictionary != null)
			{
				writer.WriteDictionaryOpen();
				this.dictionary.WriteEntries(writer);

				ConditionalPdfPage page = this.postPageReference.IndirectObject.GetPage();
				int no = writer.GetObjectIndex(page);
				// If no output page matches, the loop ends without a match and Page keeps its
				// earlier value.
				for(int i=0; i<writer.Document.Pages.Count;i++)
				{
					if(no == writer.GetPageObject(i+1))
					{
						this.Page = i;
						break;
					}
				}

				writer.WriteName(XObjectReference.ObjName);
				// A shallow reference to the structure-tree entry is written only when a structure
				// parent has been assigned.
				if(this.XObjectStructParent != null)
				{
					writer.WriteReferenceShallow(writer.Document.StructureTreeRoot.PageMcidValueList[this.XObjectStructParent.StructParent].ObjectNumber);
				}
				writer.WriteDictionaryClose();
			}
		}

		internal override bool MatchesPage(int originalPage)
		{
			// Compares the page index held by the source page reference with the given index.
			if(this.postPageReference.IndirectObject.GetPage().PageIndex == originalPage)
			{
				return true;
			}
			return false;
		}
	}

	internal class XObjectAnnotation : McidReference
	{
		PdfObject2 dictionary;
		IndirectReference postPageReference;
		bool stmObjectPresent;

		internal XObjectAnnotation(IndirectReference postPageReference, PdfObject2 dictionary): base(0,0,0,0)
		{
			this.dictionary = dictionary;
			this.postPageReference = postPageReference;
		}

		internal override void WriteTo(PdfWriter writer, int startPage)
		{
			if(this.dictionary != null)
			{
				// A missing page reference is tolerated here: the page search is skipped and only
				// the object is written.
				if(this.postPageReference != null && this.postPageReference.IndirectObject != null)
				{
					ConditionalPdfPage page = this.postPageReference.IndirectObject.GetPage();
					int no = writer.GetObjectIndex(page);
					for(int i=0; i<writer.Document.Pages.Count;i++)
					{
						if(no == writer.GetPageObject(i+1))
						{
							this.Page = i;
							break;
						}
					}
				}
				this.dictionary.WriteTo(writer);
			}
		}

		internal override bool StmObjectPresent
		{
			get
			{
				return stmObjectPresent;
			}
			set
			{
				this.stmObjectPresent = value;
			}
		}

		internal override IndirectReference PageReference
		{
			get
			{
				return postPageReference;
			}
		}

	}
}
