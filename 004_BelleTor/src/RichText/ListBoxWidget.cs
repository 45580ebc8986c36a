using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.Forms;
using BelleTor.PageElements.Forms;

namespace RichText {
	/// <summary>
	/// The widget of a ListBoxField: the field's entries, its place on the page and its
	/// appearance (the visible items, the selected ones highlighted). The short constructor makes the parent
	/// that holds same-named list boxes as its kids.
	/// </summary>
	internal class ListBoxWidget : ListBoxFormField {
		private float rectLeft;
		private float rectRight;
		private float rectBottom;
		private float rectTop;
		private int pageNumber;
		private ListBoxField listBox;
		private Annotation parentField;
		private float width;
		private float height;
		private FormAppearance.ListBoxAppearance normalAppearance;

		internal ListBoxWidget(string name, ListBoxField field, float appearanceWidth, float appearanceHeight, float bottom, float left, float right, float top, int page) :
		base(name, field.Flag, field.ReaderEvents) {
			if ( field.ToolTip != null ) {
				AlternateName = field.ToolTip;
			}
			if ( field.MappingName != null ) {
				MappingName = field.MappingName;
			}
			listBox = field;
			width = appearanceWidth;
			height = appearanceHeight;
			rectTop = top;
			rectLeft = left;
			rectRight = right;
			rectBottom = bottom;
			pageNumber = page;
		}

		internal ListBoxWidget(string name, ListBoxField field) :
		base(name, field.Flag, field.ReaderEvents) {
			if ( field.ToolTip != null ) {
				AlternateName = field.ToolTip;
			}
			if ( field.MappingName != null ) {
				MappingName = field.MappingName;
			}
			listBox = field;
		}

		/// <summary>
		/// The list box whose settings the field writes; the last one drawn under a name.
		/// </summary>
		internal ListBoxField ListBox {
			set {
				listBox = value;
			}
		}

		internal override ChoiceItemCollection Items { get { return listBox.Items; } }

		/// <summary>
		/// Takes this widget out from under its name: a parent of the same name is made once,
		/// added to fields, and this widget becomes its first kid.
		/// </summary>
		internal Annotation GetParentFormField(FieldCollection fields) {
			if ( parentField == null ) {
				parentField = new ListBoxWidget(Name, listBox);
				fields.Add(parentField);
				PrepareAsChildField();
				parentField.ChildFields.Add(this);
			}
			return parentField;
		}

		protected override void DrawDictionary(PdfWriter writer) {
			base.DrawDictionary(writer);
			// Widget entries go only on leaves; a parent carries the field data alone.
			if ( !HasChildFields ) {
				WriteWidgetEntries(writer, listBox, rectLeft, rectBottom, rectRight, rectTop, pageNumber);
				Form.NewResources.AddFont(Font);
				Form.WriteDefaultResources(writer);
				Form.WriteDefaultAppearance(writer, Font, FontSize, TextColor);
				if ( !Form.NeedsAppearances && normalAppearance != null ) {
					writer.WriteName(AppearanceKeyName);
					writer.WriteDictionaryOpen();
					writer.WriteName(NormalKeyName);
					writer.WriteReference(writer.Resources.Add(normalAppearance));
					writer.WriteDictionaryClose();
				}
				WriteCharacteristics(writer, listBox);
			}
			if ( writer.Document.Tag != null && StructParent != -1 && listBox.Visible ) {
				StructureElement.WriteStructParent(writer, StructParent);
			}
		}

		internal override void CreateAppearanceStreams(PdfWriter writer) {
			if ( !HasChildFields ) {
				normalAppearance = new FormAppearance.ListBoxAppearance(this, width, height, writer, writer.ContentBuffer);
				normalAppearance.DrawAppearance();
				normalAppearance.CompleteAppearance();
				normalAppearance.Close();
			}
		}

		/// <summary>
		/// Draws the list into the page content, for a field that is flattened.
		/// </summary>
		internal override void WriteAppearance(ContentWriter contentWriter) {
			if ( listBox.Visible ) {
				FormAppearance.ListBoxAppearance appearance = new FormAppearance.ListBoxAppearance(this, width, height, contentWriter.DocumentWriter, contentWriter.DocumentWriter.AnnotationContentBuffer);
				appearance.DrawAppearance();
				appearance.CompleteAppearance();
				appearance.Close();
				contentWriter.Write_q_();
				WriteTransformation(contentWriter, listBox, width, height);
				contentWriter.Write_Do(appearance);
				contentWriter.Write_Q();
			}
		}

		public override BorderStyleInfo BorderStyle { get { return listBox.BorderStyle; } }
		public override Color2 BorderColor { get { return listBox.BorderColor; } }
		public override RgbColor BackgroundColor { get { return listBox.BackgroundColor; } }
		public override Color2 TextColor { get { return listBox.TextColor; } }
		public override int Rotate { get { return listBox.Rotate; } }
		public override PdfFont Font { get { return listBox.Font ?? PdfFont.Helvetica; } }
		public override float FontSize { get { return listBox.FontSize; } }
	}
}
