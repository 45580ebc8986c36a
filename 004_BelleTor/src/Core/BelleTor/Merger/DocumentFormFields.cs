using System;
using System.Collections.Generic;

using BelleTor.Forms;

namespace Core.BelleTor.Merger
{
	/// <summary>
	/// Represents a form field in the document.
	/// </summary>
	internal class FormFieldItem
	{
		/// <summary>
		/// The wrapped annotation is the document's own field object, so changes made through this
		/// item act on that field.
		/// </summary>
		private Annotation fieldObj;
		
		/// <summary>
		/// Initializes a new instance of the FormFieldItem class using the specified field.
		/// </summary>
		/// <param name="field">Field object.</param>
		internal FormFieldItem(Annotation field)
		{
			this.fieldObj = field;
		}

		/// <summary>
		/// Gets or sets the value for the field.
		/// </summary>
		public string Value
		{
			get
			{
				return this.fieldObj.Value;
			}
			set
			{
				this.fieldObj.Value = value;
			}
		}

		/// <summary>
		/// Returns the field object.
		/// </summary>
		/// <returns></returns>
		internal Annotation GetFormField()
		{
			return fieldObj;
		}
		
	}

	/// <summary>
	/// Represents all fomr fields in the document.
	/// </summary>
	internal class FormFieldCollection	
	{
		List<FormFieldItem> list;

		/// <summary>
		/// Initializes a new instance of the FormFieldCollection class.
		/// </summary>
		internal FormFieldCollection()
		{
			list = new List<FormFieldItem>();
		}
		
		/// <summary>
		/// Return the count for the fields.
		/// </summary>
		public int Count
		{
			get
			{
				return this.list.Count;
			}
		}

		/// <summary>
		/// Gets the field with the specified name from the document.
		/// </summary>
		public FormFieldItem this [string name]
		{
			get
			{
				FormFieldItem field;

				// Linear scan on the full field name with case-sensitive Equals. If names repeat,
				// the first match wins. A missing name throws instead of returning null.
				foreach(FormFieldItem iterField in this.list)
				{
					if(iterField.GetFormField().FullName.Equals(name))
					{
						field = iterField;
						return field;
					}					
				}
				throw new MergeException("Form field not present in the list.");
			}
		}
		/// <summary>
		/// Gets the field with the specified index from the document.
		/// </summary>
		public FormFieldItem this [int index]
		{
			get
			{
				// An index at or past Count throws MergeException. A negative index reaches the
				// list indexer, which throws ArgumentOutOfRangeException.
				if(index<this.list.Count)
				{
					return this.list[index];
				}
				else
				{
					throw new MergeException("FormField index range is outside the list bounds");
				}
			}
		}

		/// <summary>
		/// Add a form field to the list of form fields.
		/// </summary>
		/// <param name="field"></param>
		internal void Add(FormFieldItem field)
		{
			this.list.Add(field);
		}
	}
}
