#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	/// <summary>
	/// Holds one FloatKind value, stored as given.
	/// </summary>
	internal class ExtrinsicValue : ValueBase
	{
		private FloatKind value;
		#region Constructors And Destructors
		internal ExtrinsicValue (FloatKind extrinsic)
		{
			value = extrinsic;
		}
		#endregion

		#region Properties
		internal FloatKind Value {
			get { return value; }
		}
		#endregion
	}
}
