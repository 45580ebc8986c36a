using System;
using BelleTor.Forms;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using RichText;
using Units;

namespace BelleTor.PageElements.Forms
{
	/// <summary>
	/// Defines a push button form field.
	/// </summary>
	internal class ButtonField : FormFieldElement
	{
		private string fieldLabel;
		private Graphics.BelleTor.PdfObject nAction;
		
		private float nFontSize;
		/// <summary>
		/// A null font is ignored, so this default stays unless a real font is set.
		/// </summary>
		private Graphics.BelleTor.PdfFont nFont = Graphics.BelleTor.PdfFont.HelveticaBold;
		private ButtonBehavior nBehavior = ButtonBehavior.Invert;

		private int nFlag;

		private ButtonLayout nFitMode;
		private Graphics.BelleTor.Imaging.ImageData2 nImage = null;
		private IconAppearance nButtonImageAppearance;


		/// <summary>
		/// Initializes a new instance of the ButtonField class with the specified name,
		/// x-offset, y-offset, width and height.
		/// </summary>
		public ButtonField(string name, float x, float y, float width, float height) : base(name, x, y, width, height) {
			// Buttons get a light grey background unless the caller changes it.
			BackgroundColor = Graphics.BelleTor.RgbColor.LightGrey;
		}

		/// <summary>
		/// Gets and sets the button font.
		/// </summary>
		public Graphics.BelleTor.PdfFont Font {
			get {
				return nFont;
			}
			set {
				if (value != null)
					nFont = value;
			}
		}

		/// <summary>
		/// Gets and sets the button font size.
		/// </summary>
		public float FontSize {
			get {
				return nFontSize;
			}
			set {
				// Zero or negative sizes are ignored, so the size stays at 0 until a positive
				// value is set.
				if (value > 0)
					nFontSize = value;
			}
		}


		/// <summary>
		/// Gets the image properties.
		/// </summary>
		public Graphics.BelleTor.Imaging.ImageData2 Image {
			get {
				return nImage;
			}
			set {
				nImage = value;
			}
		}

		/// <summary>
		/// Gets and sets the appearance properties of the image.
		/// </summary>
		public IconAppearance ImageAppearance {
			get {
				// Created on first read, so reading this property always yields an object.
				if (nButtonImageAppearance == null)
					nButtonImageAppearance = new IconAppearance();
				return nButtonImageAppearance;
			}
		}

		/// <summary>
		/// Gets and sets the arrangement of the label and the image(icon) within the button image.
		/// </summary>
		public ButtonLayout LabelImageLayout {
			get {
				return nFitMode;
			}
			set {
				nFitMode = value;
			}
		}

		/// <summary>
		/// Gets and sets the text of the caption that is displayed in the push button. 
		/// </summary>
		public string Label {
			get {
				return fieldLabel;
			}
			set {
				fieldLabel = value;
			}
		}

		/// <summary>
		/// Gets and sets what occurs when the user mouses down on the push button.
		/// </summary>
		public ButtonBehavior Behavior {
			get {
				return nBehavior;
			}
			set {
				nBehavior = value;
			}
		}

		/// <summary>
		/// Gets and sets the button action.
		/// </summary>
		public Graphics.BelleTor.PdfObject Action {
			get {
				return nAction;
			}
			set {
				nAction = value;
			}
		}


		/// <summary>
		/// Draws a DocumentElement object to a specified Writer and Document
		/// objects.
		/// </summary>
		/// <param name="writer">A Writer object.</param>
		public override void Draw(ContentWriter writer)
		{

			// The last dot-separated segment is the field's own name, and the segments before it
			// find the parent collection. Example: "Form.Submit" looks up "Submit" in the
			// collection for "Form".
			string[] names = Name.Split('.');
			string fieldName = names[names.Length - 1];
			FieldCollection pfields = writer.Document.GetFieldCollection(names, names.Length - 1);

			PushButtonWidget ff = CreateWidget(fieldName, writer);
			Annotation pfield = pfields[fieldName];
			// A push button already holding this name becomes a parent, and the new widget joins
			// it as an unnamed child. A field of any other type with this name is rejected.
			if (pfield != null)
			{
				if (pfield is PushButtonWidget)
				{
					if (!pfield.HasChildFields)
					{
						// A field with no children is taken out, and GetOrCreateChildField
						// supplies the parent that will hold both widgets.
						pfields.Remove(pfield);
						PushButtonWidget tempField = (PushButtonWidget)((PushButtonWidget)pfield).GetOrCreateChildField(pfields);
						// The parent takes Flag and ToolTip from this element, so the last button
						// drawn under a name sets them.
						tempField.Flag = Flag;
						tempField.ToolTip = ToolTip;
						// The name belongs to the parent, so the child widget is left unnamed.
						ff.Name = "";
						tempField.ChildFields.Add(ff);
					}
					else
					{
						PushButtonWidget tempField = (PushButtonWidget)pfield;
						tempField.Flag = Flag;
						tempField.ToolTip = ToolTip;
						ff.Name = "";
						tempField.ChildFields.Add(ff);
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

			// Output, annotation registration and tagging happen whether or not the widget was
			// merged into a parent.
			ff.Output = Output;			
			
			writer.Annotations.Add(ff);
			TagAnnotation(writer, ff);			
			ff.StructureElement = (StructureElement)Tag;

		}

		/// <summary>
		/// Resolves the name the same way as Draw but only renders the widget's appearance. The
		/// widget is not added to the field collection or to a parent's ChildFields.
		/// </summary>
		internal override void AddField(ContentWriter writer) 
		{
			string[] names = Name.Split('.');
			string fieldName = names[names.Length-1];
			FieldCollection pfields = writer.Document.GetFieldCollection(names, names.Length-1);

			PushButtonWidget ff = CreateWidget(fieldName, writer);
			Annotation pfield = pfields[fieldName];
			if (pfield != null) 
			{
				if (pfield is PushButtonWidget) 
				{
					if (!pfield.HasChildFields) 
					{
						pfields.Remove(pfield);
						PushButtonWidget tempField = (PushButtonWidget)((PushButtonWidget)pfield).GetOrCreateChildField(pfields);
						tempField.Flag = Flag;
						tempField.ToolTip = ToolTip;
						ff.Name = "";
						ff.DrawAppearance(writer);
					} 
					else 
					{
						PushButtonWidget tempField = (PushButtonWidget)pfield;
						tempField.Flag = Flag;
						tempField.ToolTip = ToolTip;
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
				ff.DrawAppearance(writer);
			}	
		}

		internal int Flag
		{
			get 
			{
				// Worked out on first read and cached. Changing ReadOnly afterwards does not
				// change the value returned.
				if (nFlag == 0)
				{
					nFlag = 65536;
					if (ReadOnly)
						nFlag = nFlag ^ 1;
				}
				return nFlag;
			}
		}

		/// <summary>
		/// Returns null if ImageAppearance was never read, unlike the property, which creates one.
		/// </summary>
		internal IconAppearance GetImageAppearanceIfSet()
		{
			return nButtonImageAppearance;
		}

		private PushButtonWidget CreateWidget(string fieldName, ContentWriter writer) 
		{
			float width = 0;
			float height = 0;
			float urx = 0; 
			float ury = 0;

			float llx = writer.Dimensions.GetPdfX(X, RelativeTo, IgnoreMargins);
			float lly = writer.Dimensions.GetPdfY(Y, RelativeTo, IgnoreMargins);
			// At 90 or 270 degrees the button's height runs along x, so width and height swap for
			// the far corner. Example: Width 100, Height 20 uses X+20 and Y+100. In C#, -90 % 360
			// is -90, so only non-negative angles match.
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
			// The element, page and transformation-group angles combine to decide whether the
			// widget's width comes from the y or the x extent of the box.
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
			PushButtonWidget field = new PushButtonWidget(fieldName, this, width, height, rect.minY, rect.minX, rect.maxX, rect.maxY, writer.PageNumber);
			field.PageAngle = writer.Page.Rotate;
			field.TransformationGroupAngle = writer.Dimensions.GetTransformationGroupAngle();

			return field;
		}

	}

	/// <summary>
	/// Icon fit settings for a push button. Only values that differ from the defaults are written.
	/// </summary>
	internal class IconAppearance
	{
		private bool	nBorderDrawn;
		private ImageScaleOptions		nScaleValue;

		private bool	nScaleProportionally = true;
		private float	nLowerLeft_Y_Margin = 0.5f;
		private float	nLowerLeft_X_Margin = 0.5f;
		private static byte[] NameIF = new byte[] {73, 70};
		private static byte[] NameSW = new byte[] {83, 87};
		private static byte[] NameS = new byte[] {83};
		private static byte[] NameA = new byte[] {65};
		private static byte[] NameB = new byte[] {66};
		private static byte[] NameFB = new byte[] {70, 66};
		

		internal IconAppearance()
		{
		}

		
		/// <summary>
		/// Gets and sets whether to scale the image to fit inside the Text Boxs borders.
		/// </summary>
		public bool FitToBounds {
			get {
				return nBorderDrawn;
			}
			set {
				nBorderDrawn = value;
			}
		}

		/// <summary>
		/// Gets and sets the ScaleProportionally setting of the button image.
		/// </summary>
		public bool ScaleProportionally {
			get {
				return nScaleProportionally;
			}
			set {
				nScaleProportionally = value;
			}
		}

		/// <summary>
		/// Gets and sets an option to disable scaling when the annotation
		/// is smaller or larger than the images bounds.
		/// </summary>
		public ImageScaleOptions ScaleOptions {
			get {
				return nScaleValue;
			}
			set {
				nScaleValue = value;
			}
		}

		/// <summary>
		/// Gets and sets how the leftover space the icon will be positioned vertically.
		/// </summary>
		public float VerticalAdjustment {
			get {
				return nLowerLeft_Y_Margin;
			}
			set {
				nLowerLeft_Y_Margin = value;
			}
		}

		/// <summary>
		/// Gets and sets how the leftover space the icon will be positioned horizontally.
		/// </summary>
		public float HorizontalAdjustment {
			get {
				return nLowerLeft_X_Margin;
			}
			set {
				nLowerLeft_X_Margin = value;
			}
		}

		internal void WriteTo(PdfWriter stringBuilder) 
		{
			stringBuilder.WriteName(NameIF);
			stringBuilder.WriteDictionaryOpen();
			// Value 0 writes no scale entry.
			if (nScaleValue != 0) 
			{
				stringBuilder.WriteName(NameSW);
				switch (nScaleValue) 
				{
					case ImageScaleOptions.Never:
						stringBuilder.WriteName(Annotation.NameN);
						break;
					case ImageScaleOptions.ExpandToFit:
						stringBuilder.WriteName(NameS);
						break;
					case ImageScaleOptions.ShrinkToFit:
						stringBuilder.WriteName(NameB);
						break;
				}
			}
			// An entry is written only when proportional scaling is turned off.
			if (!nScaleProportionally) 
			{
				stringBuilder.WriteName(NameS);
				stringBuilder.WriteName(NameA);
			}
			// When both adjustments are 0.5, no array is written. 0.5 is exact as a float, so this
			// comparison is reliable.
			if (nLowerLeft_Y_Margin != 0.5 || nLowerLeft_X_Margin != 0.5) 
			{
				stringBuilder.WriteName(NameA);
				stringBuilder.WriteArrayOpen();
				stringBuilder.WriteNumber(nLowerLeft_X_Margin);
				stringBuilder.WriteNumber(nLowerLeft_Y_Margin);
				stringBuilder.WriteArrayClose();
			}
			// Written only when true.
			if (nBorderDrawn) 
			{
				stringBuilder.WriteName(NameFB);
				stringBuilder.WriteBoolean(nBorderDrawn);
			}
			stringBuilder.WriteDictionaryClose();
		}
	}
}
