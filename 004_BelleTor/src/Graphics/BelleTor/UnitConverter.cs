// ReSharper disable CheckNamespace


namespace Graphics.BelleTor
{
	/// <summary>
	/// Provides methods that facilitate unit conversion.
	/// </summary>
	internal class UnitConverter
	{
		/// <summary>
		/// The private constructor for UnitConverter.
		/// </summary>
		private UnitConverter()
		{}

        /// <summary>
        /// Converts points to inches. 72 points equals 1 inch.
        /// </summary>
        /// <param name="size"></param>
		public static float PointsToInches( float size )
		{
			// 72 points per inch, so 144 points is 2 inches.
			return size / 72f;
		}

		/// <summary>
		/// Converts points to millimeters. A millimeter is approximately 2.8346457 points.
		/// </summary>
		/// <param name="size"></param>
		public static float PointsToMillimeters( float size )
		{
			// 2.8346457 is 72 / 25.4, the number of points per millimetre. 210 mm converts to
			// about 595.28 points.
			return size / 2.8346457f;
		}

		/// <summary>
		/// Converts inches to points. 1 inch equals 72 points.
		/// </summary>
		/// <param name="size"></param>
		public static float InchesToPoints( float size )
		{
			return size * 72f;
		}

		/// <summary>
		/// Converts millimeters to points. 1 mm equals approximately 2.8346457 points.
		/// </summary>
		/// <param name="size"></param>
		public static float MillimetersToPoints( float size )
		{
			return size * 2.8346457f;
		}
	}
}
