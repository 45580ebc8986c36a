/*
 * Wraps one Units.Length2. ClipDeclaration stores these per side in points, and the Inherited mark
 * from ValueBase travels with the length.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal class LengthValue : ValueBase
	{
		private Units.Length2 length;
		#region Constructors And Destructors
		internal LengthValue (Units.Length2 value)
		{
			length = value;
		}
		#endregion

		#region Properties
		internal Units.Length2 Length {
			get { return length; }
		}
		#endregion
	}
}
