/*
 * Represents a link action paired with an annotation placed on the page. Both PlaceAnnotation
 * overloads take a rectangle from a position and an element's size, convert it to PDF coordinates,
 * normalise it to a bounding box, and add a PdfAnnotation that points back at this object to the
 * writer. The tagged variant converts without the relative-to or margin settings, does not
 * normalise, and ties the annotation to a structure element. When the annotation is written,
 * DrawAnnotation emits the subtype and a border array of three zeros, followed by the action from
 * Draw with the stored url.
 */
using Core.BelleTor.Text;
using Core.BelleTor.IO;
using BelleTor.PageElements;
using Graphics.BelleTor;
using Core.BelleTor.PageElements.Html;

namespace Layout{
	internal class LinkAnnotation : PdfAction,IAnnotationDrawer{

		#region private
		/// <summary>
		/// Left null by the parameterless constructor.
		/// </summary>
		private string url;
		private PdfAnnotation annotation;
		/// <summary>
		/// Corners of the last placed rectangle; each placement call overwrites them and the
		/// annotation.
		/// </summary>
		private float left;
		private float right;
		private float bottom;
		private float top;
		private byte[] actionName = new byte[]{0x41, 0x63, 0x74, 0x69, 0x6F, 0x6E};
		private byte[] uriName = new byte[]{0x55, 0x52, 0x49};
		private byte[] subtypeName = new byte[]{0x53, 0x75, 0x62, 0x74, 0x79, 0x70, 0x65};
		private byte[] linkName = new byte[]{0x4C, 0x69, 0x6E, 0x6B};
		private byte[] borderName = new byte[]{0x42, 0x6F, 0x72, 0x64, 0x65, 0x72};

		#endregion

		#region constructor
		internal LinkAnnotation():base(){}
		internal LinkAnnotation(string url):base(){
			this.url = url;
		}

		#endregion

		#region methods
		/// <summary>
		/// Writes a name followed by an action dictionary holding a type entry and the url as text,
		/// keyed by the name tokens held in the byte fields.
		/// </summary>
		public override void Draw(PdfWriter writer){

			writer.WriteName(0x41);
			writer.WriteDictionaryOpen();
			writer.WriteName(PdfObjectBase.TypeName);
			writer.WriteName(actionName);
			writer.WriteName(0x53);
			writer.WriteName(uriName);
			writer.WriteName(uriName);
			writer.WriteText(url);
			writer.WriteDictionaryClose();
		}

		/// <summary>
		/// Corners are converted in the writer's current relative-to and margin mode, then
		/// normalised by GetBoundingBox, because the PDF y axis runs the other way.
		/// </summary>
		internal void PlaceAnnotation(ContentWriter writer,float x,float y,HtmlLinkElement lnk){

			left=writer.Dimensions.GetPdfX(x, writer.CurrentRelativeTo, writer.CurrentIgnoreMargins);
			bottom=writer.Dimensions.GetPdfY(y,writer.CurrentRelativeTo,writer.CurrentIgnoreMargins);
			right=writer.Dimensions.GetPdfX(x + (float)Units.Length2.ToPoints(lnk.LinkWidth),writer.CurrentRelativeTo,writer.CurrentIgnoreMargins);
			top=writer.Dimensions.GetPdfY(y + (float)Units.Length2.ToPoints(lnk.Height),writer.CurrentRelativeTo,writer.CurrentIgnoreMargins);
			
			// GetBoundingBox orders the corners into minimum and maximum values.
			Units.BoundingBox2 temp=writer.Dimensions.GetBoundingBox(left, bottom, right, top);
			annotation=new PdfAnnotation(temp.minX,temp.minY,temp.maxX,temp.maxY,this);
			
			writer.Annotations.Add(annotation);

		}

		/// <summary>
		/// Same as the link overload, but the size comes from the anchor element's Width and Height
		/// instead of LinkWidth.
		/// </summary>
		internal void PlaceAnnotation(ContentWriter writer, float x, float y, AnchorElement image)
		{
			left = writer.Dimensions.GetPdfX(x, writer.CurrentRelativeTo, writer.CurrentIgnoreMargins);
			bottom = writer.Dimensions.GetPdfY(y, writer.CurrentRelativeTo, writer.CurrentIgnoreMargins);
			right = writer.Dimensions.GetPdfX(x + (float)Units.Length2.ToPoints(image.Width), writer.CurrentRelativeTo, writer.CurrentIgnoreMargins);
			top = writer.Dimensions.GetPdfY(y + (float)Units.Length2.ToPoints(image.Height), writer.CurrentRelativeTo, writer.CurrentIgnoreMargins);

			Units.BoundingBox2 actualDimensions = writer.Dimensions.GetBoundingBox(left, bottom, right, top);
			annotation = new PdfAnnotation(actualDimensions.minX, actualDimensions.minY, actualDimensions.maxX, actualDimensions.maxY, this);

			writer.Annotations.Add(annotation);

		}


		/// <summary>
		/// Converts with ToPdfX and ToPdfY only and passes the corners in the order given, then
		/// makes the parent structure element the annotation's Tag and opens marked content for it.
		/// </summary>
		internal void PlaceTaggedAnnotation(ContentWriter writer,float x,float y,HtmlLinkElement lnk,StructureElement parent){
			left = writer.Dimensions.ToPdfX( x);
			bottom = writer.Dimensions.ToPdfY(y);
			right = writer.Dimensions.ToPdfX(x + (float)Units.Length2.ToPoints(lnk.LinkWidth));
			top = writer.Dimensions.ToPdfY(y + (float)Units.Length2.ToPoints(lnk.Height));
			annotation = new PdfAnnotation(left,bottom,right,top,this);
			writer.Annotations.Add(annotation);
			// Tag must be set before the next line, which reads it back through a cast.
			annotation.Tag =parent;
			((StructureElement)annotation.Tag).BeginMarkedContent(writer, 0, annotation);
		}

		/// <summary>
		/// Adds the subtype, the border array of three zeros, and then the action written by Draw.
		/// </summary>
		public void DrawAnnotation(PdfWriter writer){
			writer.WriteName(subtypeName);
			writer.WriteName(linkName);
			writer.WriteName(borderName);
			writer.WriteArrayOpen();
			writer.WriteNumber0();
			writer.WriteNumber0();
			writer.WriteNumber0();
			writer.WriteArrayClose();
			if(this!=null){
				this.Draw(writer);
			}
		}

		#endregion
	}
}
