/*
 * Builds a PDF link annotation whose destination is a named anchor inside an HTML area. One of the
 * two SetBounds overloads, or AddTaggedAnnotation, converts the link's layout position and size to
 * PDF coordinates. It then creates a PdfAnnotation that refers back to this object and adds it to
 * the content writer's annotation list. DrawAnnotation, the IAnnotationDrawer method, looks up the
 * anchor and resolves its page through the writer's area-to-page map. It writes the link entries
 * and then calls Draw, which emits the destination array.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Units;

namespace Layout
{
	internal class AnchorLinkAnnotation : Graphics.BelleTor.PdfObject, BelleTor.PageElements.IAnnotationDrawer
	{
		private PdfAnnotation annotation;
		private float left;
		private float right;
		private float top;
		private float bottom;
		private float destinationX;
		private float destinationY;
		private byte[] subtypeName =  new byte[]{0x53, 0x75, 0x62, 0x74, 0x79, 0x70, 0x65};
		private byte[] linkName =  new byte[]{0x4C, 0x69, 0x6E, 0x6B};
		private byte[] borderName =  new byte[]{0x42, 0x6F, 0x72, 0x64,0x65, 0x72}; 
		private string anchorName;
		private Core.BelleTor.PageElements.Html.HtmlArea htmlArea;
		/// <summary>
		/// One-based target page. Draw indexes Pages[pageNumber-1] with it, and it stays 1 unless
		/// the anchor's area is found in the writer's page map.
		/// </summary>
		private int pageNumber = 1;
		private byte[] destName =  new byte[]{0x44, 0x65, 0x73, 0x74}; 
		internal AnchorLinkAnnotation()
		{
		}
		internal AnchorLinkAnnotation(string anchorName, Core.BelleTor.PageElements.Html.HtmlArea htmlArea)
		{
			this.anchorName = anchorName;
			this.htmlArea = htmlArea;
		}

		internal void SetBounds(ContentWriter contentWriter, float x1, float y1, HtmlLinkElement linkElement)
		{
			// Each edge goes through GetPdfX/GetPdfY with the writer's current relative-to setting
			// and ignore-margins flag. The right and bottom edges are taken from x1 + width and y1
			// + height.
			left = contentWriter.Dimensions.GetPdfX(x1, contentWriter.CurrentRelativeTo, contentWriter.CurrentIgnoreMargins);
			top = contentWriter.Dimensions.GetPdfY(y1, contentWriter.CurrentRelativeTo, contentWriter.CurrentIgnoreMargins);
			right = contentWriter.Dimensions.GetPdfX(x1 + (float)Length2.ToDouble(linkElement.Width), contentWriter.CurrentRelativeTo, contentWriter.CurrentIgnoreMargins);
			bottom = contentWriter.Dimensions.GetPdfY(y1 + (float)Length2.ToDouble(linkElement.Height), contentWriter.CurrentRelativeTo, contentWriter.CurrentIgnoreMargins);
			// The annotation rectangle is built from the min/max corners that GetBoundingBox
			// returns, not from left, top, right and bottom directly.
			BoundingBox2 bounds = contentWriter.Dimensions.GetBoundingBox(left , top , right , bottom);
			annotation = new PdfAnnotation(bounds.minX, bounds.minY, bounds.maxX, bounds.maxY, this);
			contentWriter.Annotations.Add(annotation);
		}		

		/// <summary>
		/// Same conversion as the HtmlLinkElement overload, but the size comes from the
		/// AnchorElement.
		/// </summary>
		internal void SetBounds(ContentWriter contentWriter, float x1, float y1, AnchorElement anchorElement)
		{
			left = contentWriter.Dimensions.GetPdfX(x1, contentWriter.CurrentRelativeTo, contentWriter.CurrentIgnoreMargins);
			top = contentWriter.Dimensions.GetPdfY(y1, contentWriter.CurrentRelativeTo, contentWriter.CurrentIgnoreMargins);
			right = contentWriter.Dimensions.GetPdfX(x1 + (float)Length2.ToDouble(anchorElement.Width), contentWriter.CurrentRelativeTo, contentWriter.CurrentIgnoreMargins);
			bottom = contentWriter.Dimensions.GetPdfY(y1 + (float)Length2.ToDouble(anchorElement.Height), contentWriter.CurrentRelativeTo, contentWriter.CurrentIgnoreMargins);
			BoundingBox2 bounds = contentWriter.Dimensions.GetBoundingBox(left , top , right , bottom);
			annotation = new PdfAnnotation(bounds.minX, bounds.minY, bounds.maxX, bounds.maxY, this);
			contentWriter.Annotations.Add(annotation);
		}		

		/// <summary>
		/// Unlike SetBounds, this uses ToPdfX/ToPdfY without the relative-to and margin settings,
		/// and it passes the edges to PdfAnnotation without normalizing them.
		/// </summary>
		internal void AddTaggedAnnotation(ContentWriter contentWriter, float x1, float y1, HtmlLinkElement linkElement, StructureElement tempTag)
		{	
			left = contentWriter.Dimensions.ToPdfX(x1);			
				
			top = contentWriter.Dimensions.ToPdfY(y1);			

			right = contentWriter.Dimensions.ToPdfX(x1 + (float)Length2.ToDouble(linkElement.Width));			

			bottom = contentWriter.Dimensions.ToPdfY(y1 + (float)Length2.ToDouble(linkElement.Height));			

			annotation = new PdfAnnotation(left , top , right , bottom, this);
			contentWriter.Annotations.Add(annotation);
			// Tag has to be set before BeginMarkedContent, because the next line reads it back
			// from the annotation to start marked content.
			annotation.Tag = tempTag;
			((StructureElement)annotation.Tag).BeginMarkedContent(contentWriter, 0, annotation);
		}		

		public void DrawAnnotation(PdfWriter writer)
		{
			// With no HTML area, nothing is written for this annotation, not even the entries
			// written below.
			if(this.htmlArea!=null)
			{
				if (this.htmlArea.AnchorNameList.ContainsKey(this.anchorName))
				{
					// The destination takes the AnchorTarget's Left and Top. htmlArea then
					// switches to the area that holds the target, and that area's page number is
					// read from the writer's map.
					this.destinationX = (float)Length2.ToDouble(((AnchorTarget)this.htmlArea.AnchorNameList[this.anchorName]).Left);
					this.destinationY = (float)Length2.ToDouble(((AnchorTarget)this.htmlArea.AnchorNameList[this.anchorName]).Top);					
					this.htmlArea = ((AnchorTarget)this.htmlArea.AnchorNameList[this.anchorName]).HtmlAreaRef;
					
					if(this.htmlArea!=null && writer.HtmlAreaToPageNumber.ContainsKey(this.htmlArea))
					{
						pageNumber = (int)writer.HtmlAreaToPageNumber[this.htmlArea];
					}
				}
				else
				{
					// For an unknown anchor name, the destination becomes (0, 0) on the current
					// pageNumber, which is 1 unless it was set before.
					this.destinationX = 0;
					this.destinationY = 0;
				}

				
				writer.WriteName(subtypeName);
				writer.WriteName(linkName);
				writer.WriteName(borderName);
				// The value written after borderName is an array of three zeros.
				writer.WriteArrayOpen();
				writer.WriteNumber0();
				writer.WriteNumber0();
				writer.WriteNumber0();
				writer.WriteArrayClose();
				Draw(writer);
			}
		}
		/// <summary>
		/// Writes destName followed by an array: the page object reference, "XYZ", the converted
		/// left and top, and a zoom of 0. In a PDF XYZ destination, a zoom of 0 keeps the viewer's
		/// current zoom.
		/// </summary>
		public override void Draw(PdfWriter writer)
		{	
			writer.WriteName(destName);
			writer.WriteArrayOpen();			
			writer.WriteReference(writer.GetPageObject(pageNumber));
			
			writer.WriteName("XYZ");

			// The coordinates are converted with the target page's Dimensions, not with those of
			// the page that holds the link.
			writer.WriteNumber(writer.Document.Pages[pageNumber-1].Dimensions.GetPdfX((float)this.destinationX));
			
			writer.WriteNumber(writer.Document.Pages[pageNumber-1].Dimensions.GetPdfY((float)this.destinationY));
			writer.WriteNumber(0);
			writer.WriteArrayClose();			
		}
	}
}
