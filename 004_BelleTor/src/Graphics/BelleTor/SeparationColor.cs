using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
	internal class SeparationColor : Color2
	{
		private float tint;
		private SeparationColorSpace ink;

		///<summary>
		///Constructor utilized to initialize a named color space.
		///</summary>
		public SeparationColor(float tint, SeparationColorSpace ink)
		{
			this.tint = tint;
			this.ink = ink;
		}

		///<summary>
		///Gets the color space.
		///</summary>
		public override ColorSpaceModel ColorSpace
		{
			get
			{
				return ink;
			}
		}

		///<summary>
		///Gets the tint of the color.
		///</summary>
		public float Tint
		{
			get
			{
				return tint;
			}
		}
		
		///<summary>
		///Override of Object Equals.
		///</summary>
		///<param name="obj">Object to compare equality.</param>
		public override bool Equals(object obj)
		{
			// Equality compares the ink's name and alternate color, not the color-space instance,
			// so two separately created inks with the same values are equal.
			return obj is SeparationColor
				&& tint == ((SeparationColor)obj).tint
				&& ink.Name == ((SeparationColor)obj).ink.Name
				&& ink.AlternateColor.Equals(((SeparationColor)obj).ink.AlternateColor);
		}

		///<summary>
		///Override of Object GetHashCode.
		///</summary>
		public override int GetHashCode()
		{
			return tint.GetHashCode() ^ (ink.Name == null ? 0 : ink.Name.GetHashCode());
		}

		///<summary>
		///Internal.
		///</summary>
		public override void DrawStroke(ContentWriter writer)
		{
			// The color space must be set before the color operator, which takes its operands in
			// that space.
			writer.SetStrokeColorSpace(ink);
			writer.Write_SCN(this);
		}		

		///<summary>
		///Internal.
		///</summary>
		public override void DrawFill(ContentWriter writer)
		{
			writer.SetFillColorSpace(ink);
			writer.Write_scn_(this);
		}

		internal override RgbColor ToRgb()
		{
			float c = ink.AlternateColor.C;
			float m = ink.AlternateColor.M;
			float y = ink.AlternateColor.Y;
			float k = ink.AlternateColor.K;
			
			float t = tint;

			// Tint is clamped to 0..1 only for this RGB conversion; the stored tint is unchanged.
			if (t <= 0)
			{
				t = 0;
			}
			else if (t >= 1)
			{
				t = 1;
			}

			// Scales the full-ink alternate by tint. CMYK (1, 0.5, 0, 0) at tint 0.4 gives (0.4,
			// 0.2, 0, 0).
			c *= t;
			m *= t;
			y *= t;
			k *= t;

			return new CmykColor(c, m, y, k).ToRgb();
		}
	}
}
