/*
 * A page box whose getters return the base values, while each setter stores the value through the
 * base class and then calls the owner's UpdateBounds. Changing any edge or size therefore makes
 * the owning AutoPageDimensions recompute right away; setting Width and then Height triggers two
 * updates.
 */
namespace Graphics.BelleTor
{
	/// <summary>
	/// Represents the dimensions of the boundaries of a PDF page,
	/// including the visible portion which is defined by a CropBox.
	/// </summary>
	internal class ObservedPageBox : Dimensions2
	{
		/// <summary>
		/// Owner notified after each edit; each of the three constructors sets it after the base
		/// constructor has run.
		/// </summary>
		private AutoPageDimensions pageDimensions;

		public override float Left
		{
			get
			{
				return base.Left;
			}
			// The base value is stored first so that UpdateBounds sees the new Left; the other
			// five setters follow the same order.
			set
			{
				base.Left = value;
				pageDimensions.UpdateBounds();
			}
		}

		public override float Top
		{
			get
			{
				return base.Top;
			}
			set
			{
				base.Top = value;
				pageDimensions.UpdateBounds();
			}
		}

		public override float Right
		{
			get
			{
				return base.Right;
			}
			set
			{
				base.Right = value;
				pageDimensions.UpdateBounds();
			}
		}

		public override float Bottom
		{
			get
			{
				return base.Bottom;
			}
			set
			{
				base.Bottom = value;
				pageDimensions.UpdateBounds();
			}
		}

		public override float Width
		{
			get
			{
				return base.Width;
			}
			set
			{
				base.Width = value;
				pageDimensions.UpdateBounds();
			}
		}

		public override float Height
		{
			get
			{
				return base.Height;
			}
			set
			{
				base.Height = value;
				pageDimensions.UpdateBounds();
			}
		}

		internal ObservedPageBox(AutoPageDimensions owner, PageSize size, PageOrientation orientation) :
			base(size, orientation)
		{
			pageDimensions = owner;
		}

		internal ObservedPageBox(AutoPageDimensions owner, float width, float height) :
			base(width, height)
		{
			pageDimensions = owner;
		}

		internal ObservedPageBox(AutoPageDimensions owner, Dimensions2 dimensions) :
			base(dimensions.Left, dimensions.Top, dimensions.Right, dimensions.Bottom)
		{
			pageDimensions = owner;
		}

	}
}
