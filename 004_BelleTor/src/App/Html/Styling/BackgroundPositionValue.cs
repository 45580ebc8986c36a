/*
 * Records a background position as a BackgroundPositionKind plus a horizontal and a vertical
 * length, each with its own LengthUnit. The constructor takes each length followed by its unit.
 * The kind and both lengths are fixed once built, but XUnit and YUnit have setters, so a caller
 * can relabel a unit later without changing the stored number. CssBackgroundPosition returns this
 * instance for callers holding a BackgroundValueBase.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal class BackgroundPositionValue : BackgroundValueBase
	{
		private BackgroundPositionKind positionType;
		private Units.Length2 x;
		private Units.Length2 y;
		private LengthUnit xUnit;
		private LengthUnit yUnit;
		#region Constructors And Destructors
		internal BackgroundPositionValue (BackgroundPositionKind type, Units.Length2 horizontal, LengthUnit horizontalUnit, Units.Length2 vertical, LengthUnit verticalUnit)
		{
			positionType = type;
			x = horizontal;
			y = vertical;
			xUnit = horizontalUnit;
			yUnit = verticalUnit;
		}
		#endregion

		#region Properties
		internal Units.Length2 X {
			get { return x; }
		}

		internal LengthUnit XUnit {
			get { return xUnit; }
			set { xUnit = value; }
		}

		internal Units.Length2 Y {
			get { return y; }
		}

		internal LengthUnit YUnit {
			get { return yUnit; }
			set { yUnit = value; }
		}

		internal BackgroundPositionKind PositionType {
			get { return positionType; }
		}

		internal override BackgroundPositionValue CssBackgroundPosition {
			get { return this; }
		}
		#endregion
	}
}
