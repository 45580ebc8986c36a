/*
 * Turns a keyword hash from the StyleBlock into a CaptionHolder side. Four hashes choose Top,
 * Right, Bottom or Left. Hash 505607249 yields Top marked Inherited, and any unknown hash also
 * falls back to Top. The result is exposed both as SideValue and as CssValue under hash 275611842.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal class BoxSideDeclaration : AttributeSource
	{
		private CaptionHolder sideValue;
		#region Constructors And Destructors
		/// <summary>
		/// Leaves sideValue null, so SideValue and CssValue return null until Apply runs.
		/// </summary>
		internal BoxSideDeclaration ()
		{
		}

		internal BoxSideDeclaration (StyleBlock block)
		{
			Apply (block);
		}
		#endregion

		#region Methods
		internal override void Apply (StyleBlock block)
		{
			switch (block.ReadKeywordHash()) {
				case 136794: 
					sideValue = new CaptionHolder (BoxSide.Top);
					break;
				case 448574430: 
					sideValue = new CaptionHolder (BoxSide.Right);
					break;
				case 426354259: 
					sideValue = new CaptionHolder (BoxSide.Bottom);
					break;
				case 7021096: 
					sideValue = new CaptionHolder (BoxSide.Left);
					break;
				case 505607249: 
					sideValue = new CaptionHolder (BoxSide.Top);
					sideValue.Inherited = true;
					break;
				default: 
					sideValue = new CaptionHolder (BoxSide.Top);
					break;
			}
		}
		#endregion

		#region Properties
		internal CaptionHolder SideValue {
			get { return sideValue; }
		}

		internal override int HashName {
			get { return 275611842; }
		}

		internal override ValueBase CssValue {
			get { return sideValue; }
		}
		#endregion
	}
}
