/*
 * Holds the settings for a 3D view and writes them out as a PDF dictionary object of Type 3DView.
 * The properties only store values, and Draw emits each optional entry only when it differs from
 * its field default. BG appears when a color is set, RM when the style is not Solid and LS when
 * the scheme is not Primary. C2W appears when the matrix has at least 12 entries, CO when nonzero,
 * and a P projection dictionary once a scaling setter has run. MS and XN are always written. The
 * orthographic and perspective setters clear each other's flag, so the one assigned last decides
 * the projection. FormatReal writes every real number in invariant form.
 */
using System.Globalization;
using System.Text;
using Core.BelleTor.IO;
using Graphics.BelleTor;


namespace BelleTor.PageElements
{
	/// <summary>
	/// ThreeDView represents the initial view and rendering style of a 3D object.
	/// </summary>
	internal class ThreeDView : PdfObjectBase
	{

		/// <summary>
		/// This constructor leaves _Name null, and Draw still writes that field as the XN string.
		/// </summary>
		internal ThreeDView()
		{
		}

		/// <summary>
		/// ThreeDView constructor.
		/// </summary>
		/// <param name="name">Name of 3d View for binding.</param>
		internal ThreeDView(byte[] name)
		{
			_Name = name;
		}

		/// <summary>
		/// Transformation matrix to be premultiplied with the current model-view transform 
		/// when the 3d object to which this view dictionary is being attached is active 
		/// (initial visible). Basically all views should have a C2W transform. 
		/// If a C2W transform is not supplied for a view, the viewer may fall back to 
		/// using the the B0X transform. If neither C2W and not B0X is specified then 
		/// the default identity matrix should be used (i.e. the azimuth=90 and elevation=0 mode). 
		/// </summary>
		public float[] TransformationMatrix
		{
			get
			{
				return _TransformationMatrix;
			}
			set
			{
				_TransformationMatrix = value;
			}
		}

		/// <summary>
		/// Center of orbit. Applicable for all scene artwork defined relative to world space.
		/// </summary>
		public float CenterOfOrbit
		{
			get
			{
				return _CenterOfOrbit;
			}
			set
			{
				_CenterOfOrbit = value;
			}
		}

		/// <summary>
		/// Background color.
		/// </summary>
		public RgbColor BackgroundColor
		{
			get
			{
				return _BackgroundColor;
			}
			set
			{
				_BackgroundColor = value;
			}
		}

		/// <summary>
		/// RenderingStyle for this view.
		/// </summary>
		public ModelRenderMode RenderingStyle
		{
			get
			{
				return _RenderingStyle;
			}
			set
			{
				_RenderingStyle = value;
			}
		}

		/// <summary>
		/// LightingScheme for this view.
		/// </summary>
		public ColorTheme LightingScheme
		{
			get
			{
				return _LightingScheme;
			}
			set
			{
				_LightingScheme = value;
			}
		}

		/// <summary>
		/// Orthographic scaling for this view.
		/// </summary>
		public float OrthographicScaling
		{
			get
			{
				return _OrthographicScaling;
			}
			set
			{
				// The two scaling flags are kept exclusive, so assigning this after
				// PerspectiveScaling switches the P dictionary to orthographic.
				_OrthographicScalingSet = true;
				_PerspectiveScalingSet = false;
				_OrthographicScaling = value;
			}
		}

		/// <summary>
		/// Perspective scaling for this view.
		/// </summary>
		public ScalingValue PerspectiveScaling
		{
			get
			{
				return _PerspectiveScaling;
			}
			set
			{
				// This is the mirror of OrthographicScaling: setting it turns off the orthographic
				// flag.
				_PerspectiveScalingSet = true;
				_OrthographicScalingSet = false;
				_PerspectiveScaling = value;
			}
		}

		/// <summary>
		/// OrthographicBindingName for this view.
		/// </summary>
		public SizeConstraint OrthographicBindingName
		{
			get
			{
				return _OrthographicBindingName;
			}
			set
			{
				_OrthographicBindingName = value;
			}
		}

		/// <summary>
		/// Field of view for this view.
		/// </summary>
		public float FieldOfView
		{
			get
			{
				return _FieldOfView;
			}
			set
			{
				// FOV is written only inside the P dictionary. Setting this without setting either
				// scaling property writes nothing.
				_FieldOfViewSet = true;
				_FieldOfView = value;
			}
		}

		public override void Draw(PdfWriter writer)
		{
			writer.WriteBeginObject();
			writer.WriteDictionaryOpen();

			// The background is written as a nested dictionary with Subtype SC and a C array
			// holding the R, G and B values.
			if (BackgroundColor != null)
			{
				writer.WriteName(_BG);
				writer.WriteDictionaryOpen();
				writer.WriteName(_Subtype);
				writer.WriteName(_SC);
				writer.WriteName((byte)'C');
				writer.WriteArrayOpen();
				writer.WriteNumber(BackgroundColor.R);
				writer.WriteNumber(BackgroundColor.G);
				writer.WriteNumber(BackgroundColor.B);
				writer.WriteArrayClose();
				writer.WriteDictionaryClose();
			}

			// The Subtype name is the enum member's name, so ModelRenderMode names become PDF
			// names exactly as spelled.
			if (RenderingStyle != ModelRenderMode.Solid)
			{
				writer.WriteName(_RM);
				writer.WriteDictionaryOpen();
				writer.WriteName(_Type);
				writer.WriteName(_3DRenderMode);
				writer.WriteName(_Subtype);
				writer.WriteName(RenderingStyle.ToString());
				writer.WriteDictionaryClose();
			}

			// Lighting follows the same pattern: the Primary default is omitted, and other members
			// are written by their enum name.
			if (LightingScheme != ColorTheme.Primary)
			{
				writer.WriteName(_LS);
				writer.WriteDictionaryOpen();
				writer.WriteName(_Type);
				writer.WriteName(_3DLightingScheme);
				writer.WriteName(_Subtype);
				writer.WriteName(LightingScheme.ToString());
				writer.WriteDictionaryClose();
			}

			// Type is written after the optional BG, RM and LS entries. Entry order inside a PDF
			// dictionary does not change its meaning.
			writer.WriteName(_Type);
            writer.WriteName(_3DView);

			// Only the first 12 values are written. A matrix with fewer than 12 entries is dropped
			// entirely rather than padded.
			if (_TransformationMatrix != null && _TransformationMatrix.Length >= 12)
			{
				writer.WriteName(_C2W);
				writer.WriteArrayOpen();
				writer.WriteReal(FormatReal(_TransformationMatrix[0]));
				writer.WriteReal(FormatReal(_TransformationMatrix[1]));
				writer.WriteReal(FormatReal(_TransformationMatrix[2]));
				writer.WriteReal(FormatReal(_TransformationMatrix[3]));
				writer.WriteReal(FormatReal(_TransformationMatrix[4]));
				writer.WriteReal(FormatReal(_TransformationMatrix[5]));
				writer.WriteReal(FormatReal(_TransformationMatrix[6]));
				writer.WriteReal(FormatReal(_TransformationMatrix[7]));
				writer.WriteReal(FormatReal(_TransformationMatrix[8]));
				writer.WriteReal(FormatReal(_TransformationMatrix[9]));
				writer.WriteReal(FormatReal(_TransformationMatrix[10]));
				writer.WriteReal(FormatReal(_TransformationMatrix[11]));
				writer.WriteArrayClose();
			}

			// Zero is treated as unset, so a center of orbit of exactly 0 is never written.
			if (_CenterOfOrbit != 0)
			{
				writer.WriteName(_CO);
				writer.WriteReal(FormatReal(_CenterOfOrbit));
			}

			if ((_OrthographicScalingSet || _PerspectiveScalingSet ))
			{
				writer.WriteName((byte)'P');
				writer.WriteDictionaryOpen();
				writer.WriteName(_Subtype);

				// Orthographic projection writes Subtype O, the OS scale and an OB entry naming
				// the size constraint.
				if (_OrthographicScalingSet)
				{
					writer.WriteName((byte)'O');
					writer.WriteName(_OS);
					writer.WriteReal(FormatReal(_OrthographicScaling));
					writer.WriteName(_BoundingBox);
					if (_OrthographicBindingName == SizeConstraint.Absoulte)
					{
						writer.WriteName(_Absolute);
					}
					else if (_OrthographicBindingName == SizeConstraint.Width)
					{
						writer.WriteName((byte)'W');
					}
					else if (_OrthographicBindingName == SizeConstraint.Height)
					{
						writer.WriteName((byte)'H');
					}
					else if (_OrthographicBindingName == SizeConstraint.Min)
					{
						writer.WriteName(_Min);
					}
					else if (_OrthographicBindingName == SizeConstraint.Max)
					{
						writer.WriteName(_Max);
					}
				}
				else
				{
					// Perspective projection writes Subtype P and a PS entry.
					writer.WriteName((byte)'P');
					writer.WriteName(_PS);
					// A nonzero number takes precedence over the named dimension; the name is
					// consulted only when the number is 0.
					if (_PerspectiveScaling.ScalingNumber != 0)
					{
						writer.WriteReal(FormatReal(_PerspectiveScaling.ScalingNumber));
					}
					else if (_PerspectiveScaling.ScalingName == SizeDimension.Width)
					{
						writer.WriteName((byte)'W');
					}
					else if (_PerspectiveScaling.ScalingName == SizeDimension.Height)
					{
						writer.WriteName((byte)'H');
					}
					else if (_PerspectiveScaling.ScalingName == SizeDimension.Min)
					{
						writer.WriteName(_Min);
					}
					else if (_PerspectiveScaling.ScalingName == SizeDimension.Max)
					{
						writer.WriteName(_Max);
					}
				}

                if (_FieldOfViewSet)
                {
                    writer.WriteName(_FOV);
                    writer.WriteReal(FormatReal(_FieldOfView));
                }

                writer.WriteDictionaryClose();
			}

			// MS M and the XN name are written on every call, whatever else was emitted.
			writer.WriteName(_MS);
			writer.WriteName((byte)'M');
			writer.WriteName(_XN);
			writer.WriteString(_Name);

			writer.WriteDictionaryClose();
			writer.WriteEndObject();
		}

		private static string FormatReal(float value)
		{
			// The custom format never uses exponent notation, always uses '.' as the decimal point
			// and drops trailing zeros. For example, 2.5f is written as "2.5" and 3f as "3".
			return value.ToString("0.#############################################", CultureInfo.InvariantCulture);
		}

		private byte[] _Name;
		private float[] _TransformationMatrix;
		private float _CenterOfOrbit;
		private RgbColor _BackgroundColor;
		/// <summary>
		/// The defaults here match the states that Draw omits: Solid, Primary and no scaling flag
		/// set.
		/// </summary>
		private ModelRenderMode _RenderingStyle = ModelRenderMode.Solid;
		private ColorTheme _LightingScheme = ColorTheme.Primary;
		private float _OrthographicScaling = 1f;
		private ScalingValue _PerspectiveScaling = new ScalingValue(SizeDimension.Width);
		private SizeConstraint _OrthographicBindingName = SizeConstraint.Absoulte;
		private float _FieldOfView;
		private bool _PerspectiveScalingSet;
		private bool _OrthographicScalingSet;
		private bool _FieldOfViewSet;

		private static byte[] _3DView = Encoding.ASCII.GetBytes("3DView");
		private static byte[] _C2W = Encoding.ASCII.GetBytes("C2W");
		private static byte[] _CO = Encoding.ASCII.GetBytes("CO");
		private static byte[] _MS = Encoding.ASCII.GetBytes("MS");
		private static byte[] _XN = Encoding.ASCII.GetBytes("XN");
		private static byte[] _Type = Encoding.ASCII.GetBytes("Type");
		private static byte[] _Subtype = Encoding.ASCII.GetBytes("Subtype");
		private static byte[] _OS = Encoding.ASCII.GetBytes("OS");
		/// <summary>
		/// The field name differs from its content; the value written is "OB".
		/// </summary>
		private static byte[] _BoundingBox = Encoding.ASCII.GetBytes("OB");
		private static byte[] _Max = Encoding.ASCII.GetBytes("Max");
		private static byte[] _Min = Encoding.ASCII.GetBytes("Min");
		private static byte[] _PS = Encoding.ASCII.GetBytes("PS");
		private static byte[] _FOV = Encoding.ASCII.GetBytes("FOV");
		private static byte[] _BG = Encoding.ASCII.GetBytes("BG");
		private static byte[] _SC = Encoding.ASCII.GetBytes("SC");
		private static byte[] _RM = Encoding.ASCII.GetBytes("RM");
		private static byte[] _LS = Encoding.ASCII.GetBytes("LS");
		private static byte[] _Absolute = Encoding.ASCII.GetBytes("Absolute");
		private static byte[] _3DRenderMode = Encoding.ASCII.GetBytes("3DRenderMode");
		private static byte[] _3DLightingScheme = Encoding.ASCII.GetBytes("3DLightingScheme");
	}
}
