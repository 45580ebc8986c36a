/*
 * Holds the 3D annotation settings shared by subclasses: poster image, playback window size,
 * enable and disable triggers, border thickness and background transparency, as plain get and set
 * properties with no checks. DrawAnnotation is an empty virtual that Model3DAnnotation overrides
 * to write those settings.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor.Imaging;

namespace BelleTor.PageElements
{
	internal abstract class Model3DAnnotationBase : PageElement, IAnnotationDrawer
	{
		public ImageData2 PosterImage
		{
			get
			{
				return this.posterImage;
			}
			set
			{
				this.posterImage = value;
			}
		}

		public bool PlaybackWindow
		{
			get
			{
				return this.playbackWindow;
			}
			set
			{
				this.playbackWindow = value;
			}
		}

		public float PlaybackWindowHeight
		{
			get
			{
				return this.playbackWindowHeight;
			}
			set
			{
				this.playbackWindowHeight = value;
			}
		}

		public float PlaybackWindowWidth
		{
			get
			{
				return this.playbackWindowWidth;
			}
			set
			{
				this.playbackWindowWidth = value;
			}
		}

		public OpenTrigger Enable3D
		{
			get
			{
				return this.enable3D;
			}
			set
			{
				this.enable3D = value;
			}
		}

		public CloseTrigger Disable3D
		{
			get
			{
				return this.disable3D;
			}
			set
			{
				this.disable3D = value;
			}
		}

		public BorderWeight BorderThickness
		{
			get
			{
				return this.borderThickness;
			}
			set
			{
				this.borderThickness = value;
			}
		}

		public bool TransparentBackground
		{
			get
			{
				return this.transparentBackground;
			}
			set
			{
				this.transparentBackground = value;
			}
		}

		/// <summary>
		/// Empty default: a subclass that does not override it writes no entries.
		/// </summary>
		public virtual void DrawAnnotation(PdfWriter writer)
		{
		}

		private ImageData2 posterImage;

		private bool playbackWindow;

		/// <summary>
		/// Height 240 and width 320 are written only when PlaybackWindow is true.
		/// </summary>
		private float playbackWindowHeight = 240f;

		private float playbackWindowWidth = 320f;

		private OpenTrigger enable3D;

		/// <summary>
		/// Starts at OnPageInvisible, the value for which the subclass writes no disable entry;
		/// enable3D starts at its enum's zero value.
		/// </summary>
		private CloseTrigger disable3D = CloseTrigger.OnPageInvisible;

		private BorderWeight borderThickness;

		private bool transparentBackground;
	}
}
