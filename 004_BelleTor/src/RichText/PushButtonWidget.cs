/*
 * Writes a push-button form field into the PDF as a field dictionary. When the field has no child
 * fields, it also writes a widget annotation with page, rectangle, action, appearance streams and
 * appearance characteristics, taking almost every value from the wrapped ButtonField.
 * CreateAppearanceStreams must run before DrawDictionary, because it builds the normal, down and
 * rollover appearance objects that DrawAppearanceDictionary registers with the writer's resources.
 * The object references recorded there are then reused by DrawAppearanceCharacteristics for its
 * image entries. DrawAppearance is a separate path that paints the normal appearance directly into
 * page content.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.Forms;
using BelleTor.PageElements.Forms;
using App.Pdf.Writing;

namespace RichText {
	internal class PushButtonWidget : WidgetFieldBase {
		/// <summary>
		/// Widget rectangle in page coordinates, written to the Rect array in left, bottom, right,
		/// top order.
		/// </summary>
		private float rectLeft;
		private float rectRight;
		private float rectBottom;
		private float rectTop;
		private int pageNumber;
		private ButtonField button;
		private Annotation parentField;
		private float width;
		private float height;
		/// <summary>
		/// Appearance objects built by CreateAppearanceStreams; down and rollover stay null unless
		/// the behavior is a push behavior, and rollover also needs a rollover label or image.
		/// </summary>
		private FormAppearance.PushButtonAppearance normalAppearance;
		private FormAppearance.PushButtonAppearance downAppearance;
		private FormAppearance.PushButtonAppearance rolloverAppearance;
		/// <summary>
		/// Object numbers assigned when the appearances are added to writer resources in
		/// DrawAppearanceDictionary; they stay zero if that method is skipped, so the image
		/// references also check Form.NeedsAppearances.
		/// </summary>
		private int normalAppearanceReference;
		private int downAppearanceReference;
		private int rolloverAppearanceReference;
		/// <summary>
		/// Constructor for a placed widget; it copies the tooltip and mapping name only when they
		/// are non-null, so inherited defaults are not overwritten with null.
		/// </summary>
		internal PushButtonWidget(string name, ButtonField field, float appearanceWidth, float appearanceHeight, float bottom, float left, float right, float top, int page) :
		base(name, field.Flag, field.ReaderEvents) {
			if ( field.ToolTip != null ) {
				base.AlternateName = field.ToolTip;
			}
			if ( field.MappingName != null ) {
				base.MappingName = field.MappingName;
			}
			button = field;
			width = appearanceWidth;
			height = appearanceHeight;
			rectTop = top;
			rectLeft = left;
			rectRight = right;
			rectBottom = bottom;
			pageNumber = page;
		}

		/// <summary>
		/// Geometry-free constructor whose rectangle, size and page keep their zero defaults;
		/// GetOrCreateChildField uses it to build the field node that owns this widget.
		/// </summary>
		internal PushButtonWidget(string name, ButtonField field) :
		base(name, field.Flag, field.ReaderEvents) {
			if ( field.ToolTip != null ) {
				base.AlternateName = field.ToolTip;
			}
			if ( field.MappingName != null ) {
				base.MappingName = field.MappingName;
			}
			button = field;
		}

		internal int Flag {
			set {
				SetFlags(value);
			}
		}

		internal string ToolTip {
			set {
				if ( value != null )
					AlternateName = value;
			}
		}
        internal override ButtonLayout LabelImageLayout { get { return button.LabelImageLayout; } }
		/// <summary>
		/// Lazily splits this widget into a field node plus kid: on the first call, a new
		/// PushButtonWidget with the same name and button is added to fields, and this object is
		/// prepared as a child and appended to the new object's ChildFields. Later calls return the
		/// same object without adding it again.
		/// </summary>
		internal Annotation GetOrCreateChildField(FieldCollection fields) {
			if ( parentField == null ) {
				parentField = new PushButtonWidget(Name, button);
				fields.Add(parentField);
				PrepareAsChildField();
				parentField.ChildFields.Add(this);
			}
			return parentField;
		}

		internal override IconAppearance ImageAppearance { get { return button.ImageAppearance; } }
		protected override void DrawDictionary(PdfWriter writer) {
			base.DrawDictionary(writer);
			// Only leaf widgets write the annotation entries; an object with child fields emits
			// just the field entries from the base class.
			if ( !HasChildFields ) {
				writer.WriteName(PdfObjectBase.TypeKeyName);
				writer.WriteName(AnnotTypeName);
				writer.WriteName(PdfObjectBase.SubtypeKeyName);
				writer.WriteName(WidgetSubtypeName);
				//Flags
				if ( button.AnnotationFlag != 0 ) {
					writer.WriteName(FlagsKeyName);
					writer.WriteNumber((int)button.AnnotationFlag);
				}
				writer.WriteName(PageKeyName);
				// Writes a shallow reference to the page object for pageNumber.
				writer.WriteReferenceShallow(writer.GetPageObject(pageNumber));

				writer.WriteName(RectKeyName);
				writer.WriteArrayOpen();
				writer.WriteNumber(rectLeft);
				writer.WriteNumber(rectBottom);
				writer.WriteNumber(rectRight);
				writer.WriteNumber(rectTop);
				writer.WriteArrayClose();

				if ( button.BorderStyle != null ) {
					button.BorderStyle.Draw(writer);
				}
				if ( button.Action != null ) {
					// For all but two action identifiers, a one-byte key name precedes the action;
					// for those two, the output of Action.Draw follows with no key written here.
					if ( button.Action.Identifier != 750795497 &&
					button.Action.Identifier != 514009796 ) {
						writer.WriteName((byte)65);
					}
					button.Action.Draw(writer);
				}
				if ( button.Behavior != null ) {
					writer.WriteName((byte)72);
					writer.WriteName((byte)button.Behavior.Type);
				}
				// The default appearance is always written for leaf widgets, while the appearance
				// dictionary is left out when the form asks viewers to regenerate appearances.
				DrawDefaultAppearance(writer);
				if ( !Form.NeedsAppearances ) {
					DrawAppearanceDictionary(writer);
				}
				DrawAppearanceCharacteristics(writer);
			}
			// The structure parent is written for leaf and parent alike, but only for tagged
			// documents with an assigned StructParent and a visible button.
			if ( writer.Document.Tag != null &&
			StructParent != -1
			&& button.Visible) {
				StructureElement.WriteStructParent(writer, StructParent);
			}
		}

		private void DrawAppearanceCharacteristics(PdfWriter writer) {
			writer.WriteName(CharacteristicsKeyName);
			writer.WriteDictionaryOpen();
			// The sum of three angles is reduced modulo 360: for example, 90 + 270 + 90 = 450
			// gives 90, which is written, while 0 or a full 360 gives 0 and the entry is omitted,
			// as is any negative result.
			int rotation = (button.Rotate + PageAngle + TransformationGroupAngle) % 360;
			if ( rotation > 0 ) {
				writer.WriteName(RKeyName);
				writer.WriteNumber(rotation);
			}

			if ( button.BorderColor != null ) {
				writer.WriteName(BorderColorKeyName);
				button.BorderColor.WriteColorArray(writer);
			}
			if ( button.BackgroundColor != null ) {
				writer.WriteName(BackgroundColorKeyName);
				button.BackgroundColor.WriteColorArray(writer);
			}
			if ( button.Label != null ) {
				writer.WriteName(CaptionKeyName);
				writer.WriteText(button.Label);
			}
			// This reads normalAppearanceReference, so it relies on DrawAppearanceDictionary
			// having run earlier in the same DrawDictionary call; both are skipped together when
			// NeedsAppearances is set.
			if ( button.Image != null && !Form.NeedsAppearances ) {
				writer.WriteName(ImageKeyName);
				writer.WriteReference(normalAppearanceReference);
			}
			if ( button.GetImageAppearanceIfSet() != null ) {
				button.GetImageAppearanceIfSet().WriteTo(writer);
			}
			// Down and rollover entries apply only to push behaviors; the cast assumes such a
			// behavior is a PushButtonAppearance and throws InvalidCastException otherwise.
			if ( button.Behavior != null && button.Behavior.Type == ButtonBehavior.PushCode ) {
				var pushAppearance = (PushButtonAppearance)button.Behavior;
				if ( pushAppearance.DownLabel != null ) {
					writer.WriteName(DownCaptionKeyName);
					writer.WriteText(pushAppearance.DownLabel);
				}
				if ( pushAppearance.RolloverLabel != null ) {
					writer.WriteName(RolloverCaptionKeyName);
					writer.WriteText(pushAppearance.RolloverLabel);
				}
				if ( pushAppearance.DownImage != null && !Form.NeedsAppearances ) {
					writer.WriteName(DownImageKeyName);
					writer.WriteReference(downAppearanceReference);
				}
				if ( pushAppearance.RolloverImage != null && !Form.NeedsAppearances ) {
					writer.WriteName(RolloverImageKeyName);
					writer.WriteReference(rolloverAppearanceReference);
				}
			}
			writer.WriteName(TextPositionKeyName);
			// Layout values map to the numbers 0 to 6 in the listed order; for example,
			// LabelRightImageLeft writes 4.
			switch ( button.LabelImageLayout ) {
				case ButtonLayout.LabelOnly:
				writer.WriteNumber(0);
				break;
				case ButtonLayout.ImageOnly:
				writer.WriteNumber(1);
				break;
				case ButtonLayout.LabelTopImageBottom:
				writer.WriteNumber(2);
				break;
				case ButtonLayout.LabelBottomImageTop:
				writer.WriteNumber(3);
				break;
				case ButtonLayout.LabelRightImageLeft:
				writer.WriteNumber(4);
				break;
				case ButtonLayout.LabelLeftImageRight:
				writer.WriteNumber(5);
				break;
				case ButtonLayout.OverlayImage:
				writer.WriteNumber(6);
				break;
			}
			writer.WriteDictionaryClose();
		}

		private static byte[] TextPositionKeyName = new byte[]{	//TP
        84,	//T
		80, };	//P

		/// <summary>
		/// The button font is added to the form's resources before they are written, so the default
		/// appearance string can name it.
		/// </summary>
		private void DrawDefaultAppearance(PdfWriter writer) {
			Form.NewResources.AddFont(button.Font);
			Form.WriteDefaultResources(writer);
			Form.WriteDefaultAppearance(writer, button.Font, button.FontSize, button.TextColor);
		}

		private void DrawAppearanceDictionary(PdfWriter writer) {
			writer.WriteName(AppearanceKeyName);
			writer.WriteDictionaryOpen();
			writer.WriteName(NormalKeyName);
			// Adding the appearance to writer resources returns the object number that is kept for
			// later image references.
			normalAppearanceReference = writer.Resources.Add(normalAppearance);
			writer.WriteReference(normalAppearanceReference);
			if ( button.Behavior != null && button.Behavior.Type == ButtonBehavior.PushCode ) {
				writer.WriteName(DownKeyName);
				downAppearanceReference = writer.Resources.Add(downAppearance);
				writer.WriteReference(downAppearanceReference);
				// This uses the same rollover condition as CreateAppearanceStreams, so
				// rolloverAppearance is non-null here exactly when it was built.
				if ( ((PushButtonAppearance)button.Behavior).RolloverLabel != null 
				|| ((PushButtonAppearance)button.Behavior).RolloverImage != null ) {
					writer.WriteName(RKeyName);
					rolloverAppearanceReference = writer.Resources.Add(rolloverAppearance);
					writer.WriteReference(rolloverAppearanceReference);
				}
			}
			writer.WriteDictionaryClose();
		}

		internal override float Width { get { return button.Width; } }
		internal override float Height { get { return button.Height; } }
		/// <summary>
		/// Builds each appearance with the stored width and height and draws its state into the
		/// writer's content buffer. The normal appearance is always built, the down appearance only
		/// for push behaviors, and the rollover appearance only when a rollover label or image is
		/// also set. Each image source may be null.
		/// </summary>
		internal override void CreateAppearanceStreams(PdfWriter writer) {
			normalAppearance = new FormAppearance.PushButtonAppearance(this, width, height, CheckStyle.Normal, writer, writer.ContentBuffer);
			normalAppearance.ImageData = button.Image;
			DrawAppearanceStream(normalAppearance);
			if ( button.Behavior != null && button.Behavior.Type == ButtonBehavior.PushCode ) {
				downAppearance = new FormAppearance.PushButtonAppearance(this, width, height, CheckStyle.Down, writer, writer.ContentBuffer);
				downAppearance.ImageData = ((PushButtonAppearance)button.Behavior).DownImage;
				DrawAppearanceStream(downAppearance);
				if ( ((PushButtonAppearance)button.Behavior).RolloverLabel != null 
				|| ((PushButtonAppearance)button.Behavior).RolloverImage != null ) {
					rolloverAppearance = new FormAppearance.PushButtonAppearance(this, width, height, CheckStyle.Rollover, writer, writer.ContentBuffer);
					rolloverAppearance.ImageData = ((PushButtonAppearance)button.Behavior).RolloverImage;
					DrawAppearanceStream(rolloverAppearance);
				}
			}
		}

		/// <summary>
		/// Paints the button into page content. A fresh normal appearance is built in the
		/// annotation buffer, completed and closed, then drawn with Do inside a q/Q pair so the
		/// WriteTransformation matrix does not leak into later content. Invisible buttons draw
		/// nothing.
		/// </summary>
		internal override void DrawAppearance(ContentWriter contentWriter) {
			if ( button.Visible ) {
				ChunkedBufferWriter buffer = contentWriter.DocumentWriter.AnnotationContentBuffer;
				FormAppearance.PushButtonAppearance appearance = null;
				appearance = new FormAppearance.PushButtonAppearance(this, width, height, CheckStyle.Normal, contentWriter.DocumentWriter, buffer);
				appearance.DrawByState();
				appearance.CompleteAppearance();
				appearance.Close();
				contentWriter.Write_q_();
				WriteTransformation(contentWriter, button, width, height);
				contentWriter.Write_Do(appearance);
				contentWriter.Write_Q();
			}
		}

		/// <summary>
		/// Draws and closes the appearance without calling CompleteAppearance, unlike
		/// DrawAppearance.
		/// </summary>
		private void DrawAppearanceStream(FormAppearance.PushButtonAppearance appearance) {
			appearance.DrawByState();
			appearance.Close();
		}

		/// <summary>
		/// The remaining overrides delegate to the wrapped button, so the base class and the
		/// appearance objects read the button's current values.
		/// </summary>
		internal override ButtonBehavior Behavior { get { return button.Behavior; } }
        internal override string Label { get { return button.Label; } }
        public override BorderStyleInfo BorderStyle { get { return button.BorderStyle; } }
        public override Color2 BorderColor { get { return button.BorderColor; } }
        public override RgbColor BackgroundColor { get { return button.BackgroundColor; } }
        public override Color2 TextColor { get { return button.TextColor; } }
        public override int Rotate { get { return button.Rotate; } }
        public override PdfFont Font { get { return button.Font; } }
        public override float FontSize { get { return button.FontSize; } }
    }
}
