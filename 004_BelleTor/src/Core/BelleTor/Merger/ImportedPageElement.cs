using System;
using Graphics.BelleTor;
using BelleTor.PageElements;
using Core.BelleTor.IO;
using Units;
using App.Pdf.Writing;

namespace Core.BelleTor.Merger
{
	/// <summary>
	/// Summary description for PdfPageImage.
	/// </summary>
	internal class ImportedPageElement : DocumentElement, ISizedElement, IPositionedElement
	{
        #region Variables

        #region Private Variables

        private float x;
        private float y;
        private float scaleX;
        private float scaleY;
        private float angle;

        ImportedPageContents contents;

        float cellX;
        float cellY;

        #endregion

        #endregion

        #region Constructors
 
        public ImportedPageElement( 
            string filePath,            //path to the source PDF document
            int pageNumber,       //Page number of the source document
            float x, 			//x coord of the image
            float y)			//y coord of the image
            : this(
				new ImportedPageContents(new MergeDocument(filePath).GetPage(pageNumber)),
				x, y, 1.0f)
        {
        }

        public ImportedPageElement( 
            string filePath,            //path to the source PDF document
            int pageNumber,       //Page number of the source document
            float x, 			//x coord of the image
            float y,			//y coord of the image
            float scale)		//scale of the image
            : this(
				new ImportedPageContents(new MergeDocument(filePath).GetPage(pageNumber)),
				x, y, scale)				
		{
        }

        public ImportedPageElement( 
            byte[] pdfData,            //the pdfData
            int pageNumber,       //Page number of the source document
            float x, 			//x coord of the image
            float y,			//y coord of the image
            float scale = 1.0f)		//scale of the image
            : this(
                new ImportedPageContents(new MergeDocument(pdfData).GetPage(pageNumber)),
                x, y, scale)
        {
        }

		public ImportedPageElement(            
			ConditionalPdfPage pdfPage,			//PdfPage object
			float x, 			//x coord of the image
			float y)			//y coord of the image
			: this(
				new ImportedPageContents(pdfPage), 
				x, y, 1.0f)
        {
        }


		public ImportedPageElement(            
			ConditionalPdfPage pdfPage,			//PdfPage object
			float x, 			//x coord of the image
			float y,			//y coord of the image
			float scale)		//scale of the image
			: this(new ImportedPageContents(pdfPage), x, y, scale)
        {
        }

		public ImportedPageElement(
			ImportedPageContents contents, 
			float x,
			float y)
			: this(contents, x, y, 1.0f)
		{
        }
		
		public ImportedPageElement(
			ImportedPageContents contents, 
			float x,
			float y,
			float scale)		//scale of the image
		{
			// A single scale is applied to both axes.
			this.x = x;
			this.y = y;

			this.contents = contents;

			this.scaleX = scale;
			this.scaleY = scale;

            this.AddLicenseLevel(contents.PdfPage.GetRequiredLicenseLevel());
        }

		#endregion

		#region Properties

		#region Overridden Properties

		internal override Length2 Top
		{
			get
			{
				return Length2.FromSingle(y);
			}
		}

		internal override Length2 Bottom
		{
			get
			{
				return Length2.FromSingle(y);
			}
		}

        #endregion

        #region Internal Properties

        /// <summary>
        /// These offsets are added to X and Y when the transform is written.
        /// </summary>
        internal float CellX
        {
            set
            {
                cellX = value;
            }
        }

        internal float CellY
        {
            set
            {
                cellY = value;
            }
        }

        #endregion

        #region Public Properties

        #region Position

        /// <summary>
        /// Gets or sets the X coordinate of the upper left corner of the image.
        /// </summary>
        public float X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }

        /// <summary>
        /// Gets or sets the Y coordinate of the upper left corner of the image.
        /// </summary>
        public float Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }

        /// <summary>
        /// Gets or sets the Angle value.
        /// </summary>
        public float Angle
        {
            get
            {
                return angle;
            }
            set
            {
                angle = value;
            }
        }

		/// <summary>
		/// Gets or sets the ScaleX value.
		/// </summary>
		public float ScaleX
		{
			get
			{
				return scaleX;
			}
			set
			{
				scaleX = value;
			}
		}

		/// <summary>
		/// Gets or sets the ScaleY value.
		/// </summary>
		public float ScaleY
		{
			get
			{
				return scaleY;
			}
			set
			{
				scaleY = value;
			}
		}

        #endregion

        #region Sizing

        /// <summary>
        /// Gets or sets the width of the image.
        /// </summary>
        public float Width
        {			
            // Width and Height are derived from the scale and are not stored. For example,
            // contents.Width 612 with Width set to 306 gives scaleX 0.5. A zero content width
            // makes the setter divide by zero.
            get
            {
                return scaleX * contents.Width;
            }
            set
            {
                scaleX = value / contents.Width;
            }
        }

        /// <summary>
        /// Gets or sets the height of the image.
        /// </summary>
        public float Height
        {
            get
            {
				return scaleY * contents.Height;
            }
            set
            {
				scaleY = value / contents.Height;
            }
        }

		/// <summary>
		/// Gets the PdfContents.
		/// </summary>
		public ImportedPageContents Contents
		{
			get
			{
				return contents;
			}
		}

        #endregion

		#endregion

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Draws the imported page inside a q/Q pair. Any state set here is undone by Q, so it does
        /// not leak into elements drawn later.
        /// </summary>
        public override void Draw(ContentWriter writer)
		{
			writer.SetRelativeToState(RelativeTo, IgnoreMargins);
            this.AddLicenseLevel(13);

			writer.Write_q_(true);

			// Resets text and line state to the defaults so the imported page is not drawn with
			// state left by earlier elements.
			writer.SetCharacterSpacing(0f);
            writer.SetWordSpacing(0f);
            writer.SetHorizontalScaling(100f);
            writer.SetLeading(0f);
            writer.SetTextRenderingMode(PaintMode.Fill);
            writer.SetTextRise(0f);
            writer.SetLineWidth(1f);
            writer.SetLineCap(LineCapStyle.Butt);
            writer.SetLineJoin(LineJoinStyle.Miter);
            writer.SetMiterLimit(10f);
            writer.SetLineStyle(DashPattern.Solid);
            writer.SetStrokeColor(GrayColor.Black);
            writer.SetFillColor(GrayColor.Black);

			WriteTransform(writer);

            // The form is written only when this returns non-null. Otherwise only the empty q/Q
            // pair is written.
            if (contents.PdfPage.Contents != null)
            {
                writer.Write_Do(contents);
            }

            writer.Write_Q(true);

			// The page group is applied after Q and replaces any page group already set on the
			// writer.
			if(contents.PdfPage.PageGroup != null)
			{
				PageGroup grp = new PageGroup(contents.PdfPage.PageGroup);
				writer.PageGroup = grp;
			}
		}

		/// <summary>
		/// Writes the rotation transformation matrix to the PDF content stream.
		/// </summary>
		/// <param name="writer"></param>
		private void WriteTransform(ContentWriter writer)
		{				
			// The cm operators concatenate, so the content is scaled first, then rotated, then
			// moved. The translation takes out the page's own Left/Top offset so that its corner
			// lands on X/Y plus the cell offset.
			if(angle == 0)
			{				
				// Example: Left 10 and scaleX 2 shift the origin 20 units left of the anchor.
				float tx = writer.Dimensions.GetPdfX(x + cellX, RelativeTo, IgnoreMargins) - contents.Left * scaleX;
				float ty = writer.Dimensions.GetPdfY(y + cellY, RelativeTo, IgnoreMargins) - contents.Top * ScaleY;

				writer.Write_cm(tx, ty);

				// The scale is skipped at 1 because that matrix would be the identity.
				if(scaleX != 1f || scaleY != 1f)
                {
					writer.Write_cm(scaleX, 0, 0, scaleY);
                }
			}
			else
			{
                // The angle is negated, so a positive Angle turns the page clockwise in PDF's y-up
                // space. For example, 90 gives m11 ≈ 0, m12 = -1, m21 = 1 and m22 ≈ 0.
                double radians = -angle * System.Math.PI / 180.0;

				float m11 = (float)System.Math.Cos(radians);
                float m12 = (float)System.Math.Sin(radians);

                float m21 = -m12;
                float m22 = m11;

				// The Left/Top offset is rotated with the same matrix so that the corner still
				// lands on the anchor after rotation.
				float tx = writer.Dimensions.GetPdfX(x + cellX, RelativeTo, IgnoreMargins) - contents.Left * scaleX * m11 + contents.Top * scaleY * m12;
                float ty = writer.Dimensions.GetPdfY(y + cellY, RelativeTo, IgnoreMargins) + contents.Left * scaleX * m21 - contents.Top * scaleY * m22;

				writer.Write_cm(tx, ty);
				writer.Write_cm(m11, m12, m21, m22);

				if(scaleX != 1f || scaleY != 1f)
				{
					writer.Write_cm(scaleX, 0, 0, scaleY);
				}
			}
		}

        #endregion

        #region Methods

		/// <summary>
		/// Sets the Size of the image so that the image fits within the given size boundaries.
		/// </summary>
        public void SetBounds(
            float maximumWidth,
            float maximumHeight)
        {
			// The smaller ratio is used on both axes, so the aspect ratio is kept. For example,
			// 612x792 fitted into 306x306 gives 0.386 for both. On a tie, hScale is used.
			float hScale = maximumWidth / contents.Dimensions.Width;
			float vScale = maximumHeight / contents.Dimensions.Height;

			if (hScale > vScale)
			{
				scaleX = vScale;
				scaleY = vScale;

			}
			else
			{
				scaleX = hScale;
				scaleY = hScale;
			}
        }
		
		/// <summary>
		/// Sets the Size property of the image.
		/// </summary>
        public void SetSize(            
			float width, 
			float height)
        {
            // The axes are scaled independently, so the aspect ratio can change.
            scaleX = width / contents.Dimensions.Width;
            scaleY = height / contents.Dimensions.Height;
        }	

        #endregion

		#region Protected Methods

        internal override float GetRemainingHeight(float width)
        {
            // Sets scaleX as a side effect. scaleY is left unchanged.
            Width = width;
			return Height;
        }

        internal override void SetRemainingHeight(float top)
        {
            // Puts the element at the top-left of the flow with no rotation or margin override.
            y = top;
            X = 0.0f;
			RelativeTo = RelativeAnchor.TopLeft;
			IgnoreMargins = false;
			Angle = 0.0f;
        }

        #endregion

    }
}
