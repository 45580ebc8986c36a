/*
 * Base for button-style form fields. It writes the field type for top-level fields and supplies
 * overridable defaults for label, size, layout, image and behavior, which subclasses replace with
 * values from their own button data. The byte arrays hold the PDF name keys used when drawing
 * button dictionaries.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Imaging.Bmp.Options;

namespace BelleTor.Forms
{
    internal abstract class WidgetFieldBase : Annotation
	{	
		private string label;
		private BelleTor.PageElements.Forms.ButtonBehavior behavior;
		internal WidgetFieldBase(string name, int flags, FieldActions actions) : 
		base(name, (FormFieldFlags)flags, actions) {}
		protected override void DrawDictionary(PdfWriter writer) {
			// The field type is written only when the field has no widget-field parent, because
			// kids under such a parent inherit the type from it.
			if (Parent == null || !(Parent is WidgetFieldBase))
			{
				writer.WriteName(FieldTypeKeyName);
				writer.WriteName(ButtonFieldTypeName);
			}
			// Subclass field entries are written before the base annotation entries.
			WriteFieldEntries(writer);
			base.DrawDictionary(writer);
		}
		internal virtual string Label { get { return label;} set { label = value; } }
		/// <summary>
		/// A value of -1 means no size is known here; subclasses override these with real
		/// dimensions.
		/// </summary>
		internal virtual float Width { get { return  -1;} }
		internal virtual float Height { get { return  -1;} }
		internal virtual BelleTor.PageElements.Forms.ButtonLayout LabelImageLayout {get{ return BelleTor.PageElements.Forms.ButtonLayout.LabelOnly;}}
		internal virtual BelleTor.PageElements.Forms.IconAppearance ImageAppearance { get{ return null;} }
		internal virtual BelleTor.PageElements.Forms.ButtonBehavior Behavior { get { return behavior; } set { behavior = value; } }
		
		internal override BmpBitsPerPixel FieldType
		{
			get
			{
				return BmpBitsPerPixel.None;
			} 
		}
		
		#region[ Static Declarations ]
		private static byte[] ButtonFieldTypeName = 
		{
			66,		//B
			116,	//t
			110};	//n
		internal static byte[] CaptionKeyName = 
		{
			67,	//C
			65	//A
		};
		internal static byte[] DownCaptionKeyName = 
		{	
            65,	//A
			67	//C
		};
		internal static byte[] RolloverCaptionKeyName = 
		{
            82,	//R
			67	//C
		};
		internal static byte[] RolloverImageKeyName = 
		{
            82,	//R
			73	//I
		};
		internal static byte[] DownImageKeyName = 
		{
            73,	//I
			88	//X
		};
		internal static byte[] ImageKeyName = 
		{
            73	//I
		};
		#endregion
	}
}
