#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109

using System;

namespace App.Html.Styling
{
	/// <summary>
	/// Holds one EnumAc value, stored as given.
	/// </summary>
	internal class TypeValue : ValueBase
	{
		private EnumAc type;
		#region Constructors And Destructors
		internal TypeValue (EnumAc value)
		{
			type = value;
		}
		#endregion

		#region Properties
		internal EnumAc Type {
			get { return type; }
		}
		#endregion
	}
}
