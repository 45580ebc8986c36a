using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.Forms;
using BelleTor.PageElements.Forms;

namespace RichText {
	/// <summary>
	/// The widget of a TextField: the text field's entries (value, maximum length), its place on
	/// the page and its appearance, drawn by TextFieldAppearance2. The short constructor makes
	/// the parent that holds same-named text fields as its kids.
	/// </summary>
	internal class TextFieldWidget : ComboBoxFormField {
		private static readonly byte[] MaxLengthKey = System.Text.Encoding.ASCII.GetBytes("MaxLen");
		private static readonly byte[] DefaultValueKey = System.Text.Encoding.ASCII.GetBytes("DV");

		private float rectLeft;
		private float rectRight;
		private float rectBottom;
		private float rectTop;
		private int pageNumber;
		private TextField textField;
		private Annotation parentField;
		private float width;
		private float height;
		private FormAppearance.TextFieldAppearance2 appearance;

		internal TextFieldWidget(string name, TextField field, float appearanceWidth, float appearanceHeight, float bottom, float left, float right, float top, int page) :
		base(name, field.Align, field.Flag, field.ReaderEvents) {
			if ( field.ToolTip != null ) {
				AlternateName = field.ToolTip;
			}
			if ( field.MappingName != null ) {
				MappingName = field.MappingName;
			}
			textField = field;
			width = appearanceWidth;
			height = appearanceHeight;
			rectTop = top;
			rectLeft = left;
			rectRight = right;
			rectBottom = bottom;
			pageNumber = page;
		}

		internal TextFieldWidget(string name, TextField field) :
		base(name, field.Align, field.Flag, field.ReaderEvents) {
			if ( field.ToolTip != null ) {
				AlternateName = field.ToolTip;
			}
			if ( field.MappingName != null ) {
				MappingName = field.MappingName;
			}
			textField = field;
		}

		/// <summary>
		/// The text field whose settings the field writes; the last one drawn under a name.
		/// </summary>
		internal TextField TextField {
			get {
				return textField;
			}
			set {
				textField = value;
				if ( value.ToolTip != null ) {
					AlternateName = value.ToolTip;
				}
				SetFlags(value.Flag);
			}
		}

		/// <summary>
		/// Takes this widget out from under its name: a parent of the same name is made once,
		/// added to fields, and this widget becomes its first kid.
		/// </summary>
		internal Annotation GetOrCreateChildField(FieldCollection fields) {
			if ( parentField == null ) {
				parentField = new TextFieldWidget(Name, textField);
				fields.Add(parentField);
				PrepareAsChildField();
				parentField.ChildFields.Add(this);
			}
			return parentField;
		}

		/// <summary>
		/// A kid that takes its name from its parent shows the parent's value.
		/// </summary>
		internal override string DefaultValue {
			get {
				if ( Parent is TextFieldWidget && InheritsName ) {
					return ((TextFieldWidget)Parent).TextField.DefaultValue;
				}
				return textField.DefaultValue;
			}
		}

		public override int MaximumLength {
			get {
				if ( Parent is TextFieldWidget && InheritsName ) {
					return ((TextFieldWidget)Parent).TextField.MaxLength;
				}
				return textField.MaxLength;
			}
		}

		protected override void DrawDictionary(PdfWriter writer) {
			base.DrawDictionary(writer);
			if ( !InheritsValue ) {
				if ( MaximumLength > 0 ) {
					writer.WriteName(MaxLengthKey);
					writer.WriteNumber(MaximumLength);
				}
				if ( DefaultValue != null ) {
					writer.WriteName(ValueKey);
					writer.WriteText(DefaultValue);
					writer.WriteName(DefaultValueKey);
					writer.WriteText(DefaultValue);
				}
			}
			// Widget entries go only on leaves; a parent carries the field data alone.
			if ( !HasChildFields ) {
				WriteWidgetEntries(writer, textField, rectLeft, rectBottom, rectRight, rectTop, pageNumber);
				Form.NewResources.AddFont(Font);
				Form.WriteDefaultResources(writer);
				Form.WriteDefaultAppearance(writer, Font, FontSize, TextColor);
				if ( !Form.NeedsAppearances && appearance != null ) {
					writer.WriteName(AppearanceKeyName);
					writer.WriteDictionaryOpen();
					writer.WriteName(NormalKeyName);
					writer.WriteReference(writer.Resources.Add(appearance));
					writer.WriteDictionaryClose();
				}
				WriteCharacteristics(writer, textField);
			}
			if ( writer.Document.Tag != null && StructParent != -1 && textField.Visible ) {
				StructureElement.WriteStructParent(writer, StructParent);
			}
		}

		internal override void CreateAppearanceStreams(PdfWriter writer) {
			if ( !HasChildFields ) {
				appearance = new FormAppearance.TextFieldAppearance2(this, width, height, writer, writer.AnnotationContentBuffer);
				appearance.GenerateAppearance();
				appearance.CompleteAppearance();
				appearance.Finish();
			}
		}

		/// <summary>
		/// Draws the field into the page content, for a field that is flattened.
		/// </summary>
		internal override void WriteAppearance(ContentWriter writer) {
			if ( textField.Visible ) {
				FormAppearance.TextFieldAppearance2 flat = new FormAppearance.TextFieldAppearance2(this, width, height, writer.DocumentWriter, writer.DocumentWriter.AnnotationContentBuffer);
				flat.GenerateAppearance();
				flat.CompleteAppearance();
				flat.Finish();
				writer.Write_q_();
				WriteTransformation(writer, textField, width, height);
				writer.Write_Do(flat);
				writer.Write_Q();
			}
		}

		public override BorderStyleInfo BorderStyle { get { return textField.BorderStyle; } }
		public override Color2 BorderColor { get { return textField.BorderColor; } }
		public override RgbColor BackgroundColor { get { return textField.BackgroundColor; } }
		public override Color2 TextColor { get { return textField.TextColor; } }
		public override int Rotate { get { return textField.Rotate; } }
		public override PdfFont Font { get { return textField.Font; } }
		public override float FontSize { get { return textField.FontSize; } }
	}
}
