/*
 * Holds one ClearKind as passed to the constructor. ClearDeclaration fills it from keyword hashes
 * and may mark it Inherited.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal class ClearValue : ValueBase
	{
		private ClearKind clear;
		#region Constructors And Destructors
		internal ClearValue (ClearKind value)
		{
			clear = value;
		}
		#endregion

		#region Properties
		internal ClearKind Clear {
			get { return clear; }
		}
		#endregion
	}
}
