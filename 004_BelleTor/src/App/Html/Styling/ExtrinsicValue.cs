#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	/// <summary>
	/// Holds one EnumR value, stored as given.
	/// </summary>
	internal class ExtrinsicValue : ValueBase
	{
		private EnumR value;
		#region Constructors And Destructors
		internal ExtrinsicValue (EnumR extrinsic)
		{
			value = extrinsic;
		}
		#endregion

		#region Properties
		internal EnumR Value {
			get { return value; }
		}
		#endregion
	}
}
