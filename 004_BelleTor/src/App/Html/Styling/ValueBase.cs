/*
 * Root of the style values in these files, adding only the Inherited flag. Declarations set that
 * flag for inherit, and BorderDeclaration.ResolveInherited clears it.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal abstract class ValueBase
	{
		#region Fields
		private bool inherited;
		#endregion

		#region Properties
		internal bool Inherited {
			get { return inherited; }
			set { inherited = value; }
		}
		#endregion
	}
}
