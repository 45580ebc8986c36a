/*
 * Turns an image element of the report layout into a placed picture for each record. Arrange gets
 * the picture data from GetImage and adds nothing when there is none. Otherwise it sizes the
 * picture, fits and aligns it in the element's box, and adds a ReportImage to the output
 * collection, which later draws it in graphics mode.
 */
using System;
using Graphics.BelleTor;
using Graphics.BelleTor.Imaging;
using ReportRendering;
using Units;

namespace BelleTor.LayoutEngine.LayoutElements
{
	/// <summary>
	/// A picture of a report: the layout's image, or for each record the image a data field
	/// holds (image bytes or a file path) or the file its path template names. The picture is
	/// scaled by ScaleX/ScaleY, or fitted into its box (grown with ExpandToFit, shrunk with
	/// ShrinkToFit) keeping its proportions, and aligned in the box.
	/// </summary>
	internal class ImageLayoutElement : SimpleLayoutElement
	{
		private Native.Constants.ImageElement2 image;

		internal ImageLayoutElement(ILayoutItem scope, Native.Constants.ImageElement2 image) : base(scope, image.Id)
		{
			this.image = image;
		}

		internal override Length2 TopY
		{
			get { return this.image.Y; }
		}

		internal override Length2 BottomY
		{
			get { return this.image.Y + this.image.Height; }
		}

		/// <summary>
		/// Sources are tried in order: fixed image data, then the DataName value, then the rendered
		/// DynamicFilePath. A byte array is decoded at once, a string is taken as a path, and any
		/// other value leaves no path. A null or empty path gives null, and a path goes to the
		/// document's ResourceProvider when one is set.
		/// </summary>
		private ImageData2 GetImage(LayoutContext context)
		{
			if (this.image.ImageData != null)
			{
				return this.image.ImageData;
			}
			string path = null;
			if (this.image.DataName != null)
			{
				object value = this.image.DataName.Variable.GetObject(context);
				byte[] bytes = value as byte[];
				if (bytes != null)
				{
					return ImageData2.GetImage(bytes);
				}
				path = value as string;
			}
			else if (this.image.DynamicFilePath != null)
			{
				path = new string(this.image.DynamicFilePath.Render(context));
				// A relative rendered path is joined to BasePath, so "logo.png" with BasePath
				// "img" becomes img, a separator, then logo.png; a rooted path stays as rendered.
				if (this.image.DynamicFilePath.BasePath != null && !System.IO.Path.IsPathRooted(path))
				{
					path = System.IO.Path.Combine(this.image.DynamicFilePath.BasePath, path);
				}
			}
			if (path == null || path.Length == 0)
			{
				return null;
			}
			if (context.DocumentLayout.DlexDocument.ResourceProvider != null)
			{
				return context.DocumentLayout.DlexDocument.ResourceProvider.GetImageData(path);
			}
			return ImageData2.GetImage(path);
		}

		internal override void Arrange(ReportRendering.ElementCollection outputDevice, LayoutContext context)
		{
			ImageData2 data = this.GetImage(context);
			if (data == null)
			{
				return;
			}
			float boxX = (float)Length2.Convert(this.image.X);
			float boxY = (float)Length2.Convert(this.image.Y);
			float boxWidth = (float)Length2.Convert(this.image.Width);
			float boxHeight = (float)Length2.Convert(this.image.Height);
			// This is the natural size times the scale factors; if either product is zero or
			// negative, the natural size is used unscaled.
			float width = data.Width * (float)Length2.Convert(this.image.ScaleX);
			float height = data.Height * (float)Length2.Convert(this.image.ScaleY);
			if (width <= 0f || height <= 0f)
			{
				width = data.Width;
				height = data.Height;
			}
			bool tooLarge = width > boxWidth || height > boxHeight;
			// Fitting keeps proportions by taking the smaller ratio. With ShrinkToFit, a 200×50
			// picture in a 100×50 box gets scale min(0.5, 1) = 0.5 and becomes 100×25; with
			// ExpandToFit, a 20×10 picture becomes 100×50.
			if ((tooLarge && this.image.ShrinkToFit) || (!tooLarge && this.image.ExpandToFit))
			{
				float scale = Math.Min(boxWidth / width, boxHeight / height);
				width *= scale;
				height *= scale;
			}
			float x = boxX;
			// Left and top alignment keep the box corner. The other cases place the leftover
			// space, which is negative for an oversize picture, so a centred one overhangs both
			// sides equally.
			if (this.image.Align == HorizontalAlignment.Center)
			{
				x += (boxWidth - width) / 2f;
			}
			else if (this.image.Align == HorizontalAlignment.Right)
			{
				x += boxWidth - width;
			}
			float y = boxY;
			if (this.image.VAlign == VerticalAlign.Center)
			{
				y += (boxHeight - height) / 2f;
			}
			else if (this.image.VAlign == VerticalAlign.Bottom)
			{
				y += boxHeight - height;
			}
			ReportImage element = new ReportImage(data, x, y, width, height);
			element.Angle = this.image.Angle;
			outputDevice.AddElement(element);
		}
	}
}

namespace ReportRendering
{
	using Core.BelleTor.IO;
	using Graphics.BelleTor;
	using Graphics.BelleTor.Imaging;

	/// <summary>
	/// A picture placed by a report, drawn into its box.
	/// </summary>
	internal class ReportImage : BelleTor.PageElements.PageElementBase
	{
		private ImageData2 image;
		private float width;

		/// <summary>
		/// The height goes to the base element, and only the width is kept here.
		/// </summary>
		internal ReportImage(ImageData2 image, float x, float y, float width, float height) : base(x, y, height)
		{
			this.image = image;
			this.width = width;
		}

		private ReportImage(ReportImage source) : base(source.X, source.Y, source.Height, source.Angle)
		{
			this.image = source.image;
			this.width = source.width;
		}

		protected override void DrawRotated(ContentWriter writer)
		{
			writer.SetGraphicsMode();
			writer.DrawImage(this.image, this.X, this.Y, this.width, this.Height);
		}

		/// <summary>
		/// The copy refers to the same image data as the source.
		/// </summary>
		internal override DocumentElement Clone()
		{
			return new ReportImage(this);
		}
	}
}
