#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	/// <summary>
	/// Holds one DisplayKind value, stored as given.
	/// </summary>
	internal class IntrinsicValue : ValueBase
	{
		private DisplayKind value;
		#region Constructors And Destructors
		internal IntrinsicValue (DisplayKind intrinsic)
		{
			value = intrinsic;
		}
		#endregion

		#region Properties
		internal DisplayKind Value {
			get { return value; }
		}
		#endregion
	}
}
