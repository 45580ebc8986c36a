/*
 * Places a combo box form field on a page. The last segment of the dotted name selects an entry in
 * a parent field collection. CreateWidget turns position, size and rotation into a page-space
 * annotation. Draw then registers the widget in the collection and in the writer's annotations,
 * while AddField only draws its appearance. A same-named combo box becomes the parent of the
 * nameless new widget, and a same-named field of another kind raises an exception.
 */
using System;
using BelleTor.Forms;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using RichText;
using Units;

namespace BelleTor.PageElements.Forms
{
	/// <summary>
	/// Defines a combo box.
	/// </summary>
	internal class ComboBoxField : ChoiceField
	{
		private bool nRequired;
		private bool nEditable;

		private int nFlag;

		/// <summary>
		/// Initializes a new instance of the ComboBoxField class with the specified name,
		/// x-offset, y-offset, width and height.
		/// </summary>
		public ComboBoxField(string name, float x, float y, float width, float height) : base(name, x , y, width, height) 
		{
		}

		/// <summary>
		/// Gets and sets whether to enable the user to type a custom text that is not incldued in the list of items.
		/// </summary>
		public bool Editable 
		{
			get 
			{
				return nEditable;
			}
			set 
			{
				nEditable = value;
			}
		}
	
		/// <summary>
		/// Gets and sets whether a selection is required from the user.
		/// </summary>
		public bool Required
		{
			get 
			{
				return nRequired;
			}
			set 
			{
				nRequired = value;
			}
		}


		/// <summary>
		/// Draws a DocumentElement object to a specified Writer and Document
		/// objects.
		/// </summary>
		/// <param name="writer">A Writer object.</param>
		public override void Draw(ContentWriter writer)
		{

			// For the name "a.b.c", the widget is named "c" and the collection is looked up with
			// the two leading segments. A name without dots passes a count of zero.
			string[] names = Name.Split('.');
			string fieldName = names[names.Length - 1];
			FieldCollection pfields = writer.Document.GetFieldCollection(names, names.Length - 1);

			ComboBoxAnnotation ff = CreateWidget(fieldName, writer);
			Annotation pfield = pfields[fieldName];
			if (pfield != null)
			{
				if (pfield is ComboBoxAnnotation)
				{
					// A lone existing field is removed and replaced in the collection by whatever
					// GetOrCreateChildField returns. The new widget is added under that
					// replacement with an empty name.
					if (!pfield.HasChildFields)
					{
						pfields.Remove(pfield);
						Annotation tempField = ((ComboBoxAnnotation)pfield).GetOrCreateChildField(pfields);
						((ComboBoxAnnotation)tempField).ComboBox = this;
						ff.Name = "";
						tempField.ChildFields.Add(ff);
					}
					else
					{
						((ComboBoxAnnotation)pfield).ComboBox = this;
						ff.Name = "";
						pfield.ChildFields.Add(ff);
					}
				}
				else
				{
					throw new InvalidLineWidthException("Form Field with the same name already exist.");
				}
			} 
			else 
			{
				pfields.Add(ff);
			}	
			
			// This runs after every non-throwing branch, so the widget gets the output setting and
			// structure tag whether it became a child or a top-level field.
			ff.Output = Output;			
			
			writer.Annotations.Add(ff);
			TagAnnotation(writer, ff);			
			ff.StructureElement = (StructureElement)Tag;

		}

		internal override void AddField(ContentWriter writer) 
		{
			string[] names = Name.Split('.');
			string fieldName = names[names.Length-1];
			FieldCollection pfields = writer.Document.GetFieldCollection(names, names.Length-1);

			ComboBoxAnnotation ff = CreateWidget(fieldName, writer);
			Annotation pfield = pfields[fieldName];
			if (pfield != null) 
			{
				if (pfield is ComboBoxAnnotation) 
				{
					if (!pfield.HasChildFields) 
					{
						pfields.Remove(pfield);
						((ComboBoxAnnotation)((ComboBoxAnnotation)pfield).GetOrCreateChildField(pfields)).ComboBox = this;
						ff.Name = "";
						ff.DrawAppearance(writer);
					} 
					else 
					{
						((ComboBoxAnnotation)pfield).ComboBox = this;
						ff.Name = "";
						ff.DrawAppearance(writer);
					}
				}
				else 
				{
					throw new InvalidLineWidthException("Form Field with the same name already exist.");
				}
			} 
			else 
			{
				// Unlike Draw, no branch here adds ff to pfields or writer.Annotations.
				ff.DrawAppearance(writer);
			}	
		}

		internal int Flag
		{
			get 
			{
				// The value is built on the first read and then cached, so later changes to
				// Editable, Required, NoExport or ReadOnly do not alter it. Each option XORs a
				// distinct bit into 131072, which acts like OR. For example, Editable plus
				// Required gives 131072 ^ 262144 ^ 2 = 393218.
				if (nFlag == 0)
				{
					nFlag = 131072;
					if (nEditable)
						nFlag = nFlag ^ 262144;
					if (nRequired)
						nFlag = nFlag ^ 2;
					if (NoExport)
						nFlag = nFlag ^ 4;
					if (ReadOnly)
						nFlag = nFlag ^ 1;
				}
				return nFlag;
			}
		}

		private ComboBoxAnnotation CreateWidget(string fieldName, ContentWriter writer) 
		{
			float width = 0;
			float height = 0;
			float urx = 0; 
			float ury = 0;

			float llx = writer.Dimensions.GetPdfX(X, RelativeTo, IgnoreMargins);
			float lly = writer.Dimensions.GetPdfY(Y, RelativeTo, IgnoreMargins);
			// At a quarter-turn, width and height swap roles, so the corner is measured at X +
			// Height and Y + Width. For example, Rotate 450 gives 450 % 360 = 90.
			if (Rotate%360 == 90 || Rotate%360 == 270) 
			{
				urx = writer.Dimensions.GetPdfX(X + Height, RelativeTo, IgnoreMargins);
				ury = writer.Dimensions.GetPdfY(Y + Width, RelativeTo, IgnoreMargins);
			} 
			else 
			{
				urx = writer.Dimensions.GetPdfX(X + Width, RelativeTo, IgnoreMargins);
				ury = writer.Dimensions.GetPdfY(Y + Height, RelativeTo, IgnoreMargins);
			}
			BoundingBox2 rect = writer.Dimensions.GetBoundingBox(llx, lly, urx, ury);
			// The summed element, page and group angles decide orientation. At 90 or 270, the
			// widget width is maxY − minY.
			if ((Rotate + writer.Page.Rotate + writer.Dimensions.GetTransformationGroupAngle())%360 == 90 || (Rotate + writer.Page.Rotate + writer.Dimensions.GetTransformationGroupAngle())%360 == 270) 
			{
				width = rect.maxY - rect.minY;
				height = rect.maxX - rect.minX;
			} 
			else 
			{
				height = rect.maxY - rect.minY;
				width = rect.maxX - rect.minX;
			}
			ComboBoxAnnotation field = new ComboBoxAnnotation(fieldName, this, width, height, rect.minY, rect.minX, rect.maxX, rect.maxY, writer.PageNumber);
			field.PageAngle = writer.Page.Rotate;
			field.TransformationGroupAngle = writer.Dimensions.GetTransformationGroupAngle();

			return field;
		}

	}
}
