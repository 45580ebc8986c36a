/*
 * Holds a border width as a Units.Length2 plus the LengthUnit it was written in. BorderDeclaration
 * passes a width already converted by UnitResolver.GetValueInPoints and then copies the parsed
 * unit into MetricType separately.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal class BorderWidthValue : BorderValueBase
	{
		private Units.Length2 width;
		private LengthUnit metricType;
		#region Constructors And Destructors
		internal BorderWidthValue (Units.Length2 value)
		{
			width = value;
		}
		#endregion

		#region Properties
		internal Units.Length2 Width {
			get { return width; }
		}

		internal override BorderWidthValue CssBorderWidth {
			get { return this; }
		}

		internal LengthUnit MetricType {
			get { return metricType; }
			set { metricType = value; }
		}
		#endregion
	}
}
