using Graphics.BelleTor;
using Core.BelleTor.IO;

namespace BelleTor.PageElements.Charting
{
	/// <summary>
	/// The symbol drawn at each data point of a line, area or scatter series: a shape of the given
	/// size (its width and height), centred on the point, in Color.
	/// </summary>
	internal class Marker
	{
		private enum Shape { Circle, Diamond, Square, Triangle, Asterisk, Cross, Plus, Dash }

		/// <summary>Bezier control distance for a quarter circle of radius 1.</summary>
		private const float Kappa = 0.5523f;

		private readonly Shape shape;
		private readonly float size;
		private Color2 color;

		private Marker(Shape shape, float size)
		{
			this.shape = shape;
			this.size = size;
		}

		public static Marker GetCircle(float size) => new Marker(Shape.Circle, size);

		public static Marker GetDiamond(float size) => new Marker(Shape.Diamond, size);

		public static Marker GetSquare(float size) => new Marker(Shape.Square, size);

		public static Marker GetTriangle(float size) => new Marker(Shape.Triangle, size);

		public static Marker GetAsterisk(float size) => new Marker(Shape.Asterisk, size);

		public static Marker GetCross(float size) => new Marker(Shape.Cross, size);

		public static Marker GetPlus(float size) => new Marker(Shape.Plus, size);

		public static Marker GetDash(float size) => new Marker(Shape.Dash, size);

		public Color2 Color
		{
			get { return color; }
			set { color = value; }
		}

		/// <summary>
		/// Draws the marker centred on (x, y). Circle, diamond, square and triangle are filled; the
		/// line shapes are stroked one tenth of their size wide.
		/// </summary>
		internal void Draw(ContentWriter writer, float x, float y)
		{
			float r = size / 2f;
			writer.SetGraphicsMode();
			switch (shape)
			{
				case Shape.Circle:
					writer.SetFillColor(color);
					writer.Write_m_(x + r, y);
					writer.Write_c(x + r, y + r * Kappa, x + r * Kappa, y + r, x, y + r);
					writer.Write_c(x - r * Kappa, y + r, x - r, y + r * Kappa, x - r, y);
					writer.Write_c(x - r, y - r * Kappa, x - r * Kappa, y - r, x, y - r);
					writer.Write_c(x + r * Kappa, y - r, x + r, y - r * Kappa, x + r, y);
					writer.Write_f();
					break;
				case Shape.Diamond:
					writer.SetFillColor(color);
					writer.Write_m_(x, y - r);
					writer.Write_l_(x + r, y);
					writer.Write_l_(x, y + r);
					writer.Write_l_(x - r, y);
					writer.Write_h();
					writer.Write_f();
					break;
				case Shape.Square:
					writer.SetFillColor(color);
					writer.Write_re(x - r, y - r, size, size);
					writer.Write_f();
					break;
				case Shape.Triangle:
					// Point up: y grows down the page.
					writer.SetFillColor(color);
					writer.Write_m_(x, y - r);
					writer.Write_l_(x + r, y + r);
					writer.Write_l_(x - r, y + r);
					writer.Write_h();
					writer.Write_f();
					break;
				default:
					writer.SetStrokeColor(color);
					writer.SetLineWidth(size / 10f);
					if (shape == Shape.Cross || shape == Shape.Asterisk)
					{
						writer.Write_m_(x - r, y - r);
						writer.Write_l_(x + r, y + r);
						writer.Write_m_(x - r, y + r);
						writer.Write_l_(x + r, y - r);
					}
					if (shape == Shape.Plus || shape == Shape.Asterisk)
					{
						writer.Write_m_(x, y - r);
						writer.Write_l_(x, y + r);
					}
					if (shape != Shape.Cross)
					{
						writer.Write_m_(x - r, y);
						writer.Write_l_(x + r, y);
					}
					writer.Write_S();
					break;
			}
		}
	}
}
