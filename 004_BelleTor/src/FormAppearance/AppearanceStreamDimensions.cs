/*
 * A PageBase frame for an appearance stream, with a box from the origin to the given width and
 * height. Coordinates pass through the base GetPdfX and GetPdfY at scale 1, and writing adds no
 * body or entries.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace FormAppearance
{
	internal class AppearanceStreamDimensions : PageBase
	{
		internal AppearanceStreamDimensions(float width, float height) : base(new Dimensions2(0f, 0f, width, height))
		{
		}

		/// <summary>
		/// Reading Parent throws ColorException, so code that walks up the parent chain has to stop
		/// at this frame.
		/// </summary>
		internal override PageBase Parent
		{
			get
			{
				throw new ColorException("AppearanceStreamDimensions do not have a Parent.");
			}
		}

		internal override float ToPdfX(float x)
		{
			return base.GetPdfX(x);
		}

		internal override float ToPdfY(float y)
		{
			return base.GetPdfY(y);
		}

		internal override float ScaleX
		{
			get
			{
				return 1f;
			}
		}

		internal override float ScaleY
		{
			get
			{
				return 1f;
			}
		}

		internal override void WriteAppearanceBody(ContentCanvas canvas)
		{
		}

		internal override void WriteAppearanceEntries(ContentCanvas canvas)
		{
		}
	}
}
