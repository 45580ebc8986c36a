/*
 * Maps a keyword hash to a ClearValue of Left, Right, Both or None. Hash 505607249 gives None
 * marked Inherited, and unknown hashes also give None. Every branch assigns before returning, so
 * each call replaces the previous Side. HashName reports 503613957.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal class ClearDeclaration : AttributeSource
	{
		private ClearValue side;
		#region Constructors And Destructors
		internal ClearDeclaration (StyleBlock block)
		{
			Apply (block);
		}
		#endregion

		#region Methods
		internal override void Apply (StyleBlock block)
		{
			switch (block.ReadKeywordHash()) {
				case 7021096: 
					side = new ClearValue (ClearKind.Left);
					return;
				case 448574430: 
					side = new ClearValue (ClearKind.Right);
					return;
				case 12428921: 
					side = new ClearValue (ClearKind.Both);
					return;
				case 2250341: 
					side = new ClearValue (ClearKind.None);
					return;
				case 505607249: 
					side = new ClearValue (ClearKind.None);
					side.Inherited = true;
					return;
				default: 
					side = new ClearValue (ClearKind.None);
					return;
			}
		}
		#endregion

		#region Properties
		internal ClearValue Side {
			get { return side; }
		}

		internal override int HashName {
			get { return 503613957; }
		}

		internal override ValueBase CssValue {
			get { return side; }
		}
		#endregion
	}
}
