#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	/// <summary>
	/// Holds one EnumP value, stored as given.
	/// </summary>
	internal class IntrinsicValue : ValueBase
	{
		private EnumP value;
		#region Constructors And Destructors
		internal IntrinsicValue (EnumP intrinsic)
		{
			value = intrinsic;
		}
		#endregion

		#region Properties
		internal EnumP Value {
			get { return value; }
		}
		#endregion
	}
}
