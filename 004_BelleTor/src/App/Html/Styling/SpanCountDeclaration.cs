/*
 * Carries a single integer span count under declaration hash 9705568. The value is read and
 * written only through the SpanCount property, and the public parameterless constructor leaves it
 * at 0.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109

using System;

namespace App.Html.Styling
{
	internal class SpanCountDeclaration : AttributeSource
	{
		private int spanCount;
		internal override void Apply (StyleBlock block)
		{
			throw new System.Exception ("The method or operation is not implemented.");
		}

		#region Constructors And Destructors
		public SpanCountDeclaration ()
		{
		}
		#endregion

		#region Properties
		internal int SpanCount {
			get { return spanCount; }
			set { spanCount = value; }
		}

		internal override int HashName {
			get { return 9705568; }
		}

		internal override ValueBase CssValue {
			get { throw new System.Exception ("The method or operation is not implemented."); }
		}
		#endregion
	}
}
