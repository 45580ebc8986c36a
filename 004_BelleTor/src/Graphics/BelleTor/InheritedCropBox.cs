namespace Graphics.BelleTor
{
	/// <summary>
	/// Represents the dimensions of the visible portion of a PDF page.
	/// </summary>
	internal class InheritedCropBox : BoxBase
	{
		private AutoPageDimensions pageDimensions;
		private bool inherit = true;

		/// <summary>
		/// Inheritence status of this dimension.
		/// </summary>
		public override bool Inherit
		{
			get
			{
				return inherit;
			}
			set
			{
				inherit = value;
			}
		}

		public override Dimensions2 InheritsFrom
		{
			get
			{
				// The crop box checks the inherit flag on the page's current CropBox, not on its
				// own flag. When that flag is set, the media box is the source.
				if (pageDimensions.CropBox.Inherit)
				{
					return pageDimensions.MediaBox;
				}
				return pageDimensions.CropBox;
			}
		}

		/// <summary>
		/// This copies the owner's current crop box edges and leaves inherit set to true.
		/// </summary>
		internal InheritedCropBox(AutoPageDimensions owner) :
			base(owner.CropBox.Left, owner.CropBox.Top, owner.CropBox.Right, owner.CropBox.Bottom)
		{
			pageDimensions = owner;
		}

		/// <summary>
		/// An explicitly supplied box starts with inherit turned off.
		/// </summary>
		internal InheritedCropBox(AutoPageDimensions owner, Dimensions2 dimensions) :
			base(dimensions.Left, dimensions.Top, dimensions.Right, dimensions.Bottom)
		{
			inherit = false;
			pageDimensions = owner;
		}

	}
}
