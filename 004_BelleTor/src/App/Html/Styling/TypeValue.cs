/*
 * The Inherited flag comes from ValueBase, so a stretch value can be marked as inherited alongside
 * its kind. Type only reads, so the kind is fixed after construction.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109

using System;

namespace App.Html.Styling
{
	/// <summary>
	/// Holds one FontStretchKind value, stored as given.
	/// </summary>
	internal class TypeValue : ValueBase
	{
		private FontStretchKind type;
		#region Constructors And Destructors
		internal TypeValue (FontStretchKind value)
		{
			type = value;
		}
		#endregion

		#region Properties
		internal FontStretchKind Type {
			get { return type; }
		}
		#endregion
	}
}
