/*
 * Base for page elements placed at x, y and height, with an optional rotation angle. y and height
 * are kept as Length2 so layout passes can grow and move them: ApplyState and TransformBounds add
 * expansion from a DrawContext, ShiftVertical and ShiftTop move the top, and ApplyFormatting
 * reports the vertical span. Draw sets the relative-to state, then calls the subclass's
 * DrawRotated, wrapped in a simple rotation when angle is non-zero and, for elements reporting
 * IsCreateLabel, between a saved and restored page rotation state.
 */
using System;
using App.Tables;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;

namespace BelleTor.PageElements
{
	internal abstract class PageElementBase : PageElement, IPositionedElement
	{
		/// <summary>
		/// Angle 0 means Draw takes the unrotated path.
		/// </summary>
		protected PageElementBase(float x, float y, float height) : this(x, y, height, 0f)
		{
		}

		protected PageElementBase(float x, float y, float height, float angle)
		{
			this.x = x;
			this.y = Length2.FromSingle(y);
			this.height = Length2.FromSingle(height);
			this.angle = angle;
		}

		/// <summary>
		/// Takes y and height already as Length2, so no float conversion is involved.
		/// </summary>
		internal PageElementBase(float x, Length2 y, Length2 height, float angle)
		{
			this.x = x;
			this.y = y;
			this.height = height;
			this.angle = angle;
		}

		protected abstract void DrawRotated(ContentWriter writer);

		public virtual float Angle
		{
			get
			{
				return this.angle;
			}
			set
			{
				this.angle = value;
			}
		}

		public virtual float X
		{
			get
			{
				return this.x;
			}
			set
			{
				this.x = value;
			}
		}

		public virtual float Y
		{
			get
			{
				return (float)Length2.ToDouble(this.y);
			}
			set
			{
				this.y = Length2.FromSingle(value);
			}
		}

		public virtual float Height
		{
			get
			{
				return (float)Length2.ToDouble(this.height);
			}
			set
			{
				this.height = Length2.FromSingle(value);
			}
		}

		public override void Draw(ContentWriter writer)
		{
			writer.SetRelativeToState(this.RelativeTo, this.IgnoreMargins);
			// Tagged documents call RequireLicense(3) before anything is drawn.
			if (writer.Document.Tag != null)
			{
				writer.Document.RequireLicense(3);
			}
			// IsCreateLabel is false here; only overriding subclasses take this path, and the
			// casts below throw for any that is not a TextBlockElement.
			if (this.IsCreateLabel)
			{
				writer.Page.Dimensions.WriteSaveRotation(writer);
				// Absolute rotation change; only 90 or 270, a quarter turn either way, swaps
				// height and width.
				int num = Math.Abs(writer.Page.Rotate - writer.Page.OriginalRotate);
				if (!PageSettings.UseLegacyPageDimensions && ((TextBlockElement)this).UpdateCreateLabelY && (num == 90 || num == 270))
				{
					// Shifts Y by the height minus width difference so the label keeps its place
					// after the swap. For example, a 792 high by 612 wide edge adds 180. The
					// stored Y is changed once, so drawing again keeps it.
					this.Y += writer.Page.Dimensions.Edge.Height - writer.Page.Dimensions.Edge.Width;
					((TextBlockElement)this).UpdateCreateLabelY = false;
				}
				// Rotation about (X, Y) is undone by ResetDimensions before the rotation state is
				// restored.
				if (this.angle != 0f)
				{
					writer.SetDimensionsSimpleRotate(this.X, this.Y, this.angle);
					this.DrawRotated(writer);
					writer.ResetDimensions();
				}
				else
				{
					this.DrawRotated(writer);
				}
				// Must pair with WriteSaveRotation above. The return skips the unlabelled path
				// below.
				writer.Page.Dimensions.WriteRestoreState(writer);
				return;
			}
			// Unlabelled path: same rotation wrapping, without the save and restore.
			if (this.angle != 0f)
			{
				writer.SetDimensionsSimpleRotate(this.X, this.Y, this.angle);
				this.DrawRotated(writer);
				writer.ResetDimensions();
				return;
			}
			this.DrawRotated(writer);
		}

		internal override void ApplyState(DrawContext context)
		{
			// Only the top moves by the expansion at y; height is unchanged, so the bottom moves
			// by the same amount.
			this.y = Length2.Add(this.y, context.GetExpansion(this.y));
		}

		internal void TransformBounds(DrawContext context)
		{
			// Top and bottom expansions are measured apart: y 100, height 50, expansion 10 at 100
			// and 30 at 150 gives y 110, height 70, bottom 180.
			Length2 topExpansion = context.GetExpansion(this.y);
			Length2 bottomExpansion = context.GetExpansion(Length2.Add(this.y, this.height));
			this.y = Length2.Add(this.y, topExpansion);
			this.height = Length2.Add(this.height, Length2.Subtract(bottomExpansion, topExpansion));
		}

		internal override void ApplyFormatting(App.Pagination.LayoutContext context)
		{
			context.ReportVerticalBounds(this.y, Length2.Add(this.y, this.height));
		}

		internal override Length2 Top
		{
			get
			{
				return this.y;
			}
		}

		internal override Length2 Bottom
		{
			get
			{
				return Length2.Add(this.y, this.height);
			}
		}

		/// <summary>
		/// The setter takes Length2 directly, bypassing the float conversion in Y.
		/// </summary>
		internal Length2 TPointY
		{
			get
			{
				return this.y;
			}
			set
			{
				this.y = value;
			}
		}

		internal Length2 TPointHeight
		{
			get
			{
				return this.height;
			}
		}

		internal virtual bool IsCreateLabel
		{
			get
			{
				return false;
			}
		}

		internal virtual void ShiftVertical(Length2 offset)
		{
			// Moves the top up while adding the same amount to height, so the bottom stays: y 100,
			// height 50, offset 20 gives y 80, height 70, bottom 150.
			this.y = Length2.Subtract(this.y, offset);
			this.height = Length2.Add(this.height, offset);
		}

		internal virtual void ShiftTop(Length2 offset)
		{
			// Unlike ShiftVertical, height is unchanged, so the bottom moves with the top.
			this.y = Length2.Subtract(this.y, offset);
		}

		/// <summary>
		/// The height the element takes in a flow layout (PageLayout): its own height, whatever the
		/// width.
		/// </summary>
		internal override float GetRemainingHeight(float width)
		{
			return this.Height;
		}

		internal override void SetRemainingHeight(float y)
		{
			// Resets placement for flow layout: anchored top-left at y, with x 0, margins
			// respected and no rotation.
			this.Y = y;
			this.X = 0f;
			this.RelativeTo = RelativeAnchor.TopLeft;
			this.IgnoreMargins = false;
			this.Angle = 0f;
		}

		private float x;

		private Length2 y;

		private Length2 height;

		private float angle;
	}
}
