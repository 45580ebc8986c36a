using System.Collections;

using PdfMerging;

namespace BelleTor.Merger.Forms
{
	/// <summary>
	/// Represents a collection of form fields.
	/// </summary>
    internal class AcroFieldCollection
	{
        private ArrayList fieldList = new ArrayList();

        private Hashtable fieldsByName = new Hashtable();

        /// <summary>
        /// Non-reference entries are ignored. A referenced object that has already loaded a field
        /// is skipped, so one field object is never added twice.
        /// </summary>
        internal AcroFieldCollection(AcroForm form, AnnotationField owner, PdfArray fields)
		{
			for(int i = 0; i < fields.Length; i++)
			{
				if(fields[i].PdfObjectType == PdfObjectKind.IndirectReference)
				{
					IndirectReference reference = (IndirectReference) fields[i];
					if(reference.IndirectObject == null
						|| !reference.IndirectObject.FieldLoaded)
					{
						AddField(form, owner, reference);
					}
				}
			}
		}

    private void AddField(AcroForm form, AnnotationField owner, IndirectReference reference)
    {
      if (reference.IndirectObject != null)
      {
        AnnotationField field = reference.IndirectObject.CreateWidget(reference, form, owner);

        if (field != null)
        {
          this.fieldList.Add(field);
          // Unnamed fields are reachable only by index. A later field with the same name replaces
          // the earlier one in the name table but stays in the list.
          if (field.T != null)
          {
            this.fieldsByName[field.T.GetText()] = field;
          }
        }
      }
    }

		/// <summary> 
		/// Returns the number of form fields in the collection.
		/// </summary>
		/// <returns>
		/// The number of form fields in the collection.
		///</returns>
		public int Count
		{
			get
			{
				return this.fieldList.Count;
			}
		}

		/// <summary>
		/// Indexer to get a form field by index.
		/// </summary>
		public AnnotationField this[int index]
		{
			get
			{
				return (AnnotationField) this.fieldList[index];
			}
		}

		/// <summary>
		/// Indexer to get a form field by name.
		/// </summary>
		public AnnotationField this[string name]
		{
			get
			{
				// Only the first dot splits the name. For "a.b.c", "a" is looked up here and "b.c"
				// is passed to its child fields.
				int index = name.IndexOf('.');
				if(index < 0)
				{
					return (AnnotationField) this.fieldsByName[name];
				}
				else
				{
					AnnotationField parent = (AnnotationField) this.fieldsByName[name.Substring(0, index)];
					if(parent == null || parent.ChildFields == null)
					{
						return null;
					}
					return parent.ChildFields[name.Substring(index+1)];
				}
			}
        }
	}
}
