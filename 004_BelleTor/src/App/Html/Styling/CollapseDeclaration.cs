/*
 * Maps a keyword hash to a CollapseHolder of Separate or Collapse, and hash 505607249 gives
 * Separate marked Inherited. There is no fallback case, so an unrecognized hash leaves
 * collapseValue unchanged. A new instance built without a block therefore reports null.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal class CollapseDeclaration : AttributeSource
	{
		private CollapseHolder collapseValue;
		#region Constructors And Destructors
		internal CollapseDeclaration ()
		{
		}

		internal CollapseDeclaration (StyleBlock block)
		{
			Apply (block);
		}
		#endregion

		#region Properties
		internal CollapseHolder CollapseValue {
			get { return collapseValue; }
		}

		internal override int HashName {
			get { return 1352615981; }
		}

		internal override ValueBase CssValue {
			get { return collapseValue; }
		}
		#endregion

		#region Methods
		internal override void Apply (StyleBlock block)
		{
			switch (block.ReadKeywordHash()) {
				case 503783202: 
					collapseValue = new CollapseHolder (BorderCollapseKind.Separate);
					return;
				case 27497991: 
					collapseValue = new CollapseHolder (BorderCollapseKind.Collapse);
					return;
				case 505607249: 
					collapseValue = new CollapseHolder (BorderCollapseKind.Separate);
					collapseValue.Inherited = true;
					return;
			}
		}
		#endregion
	}
}
