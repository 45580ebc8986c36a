using System;

namespace BelleTor.LayoutEngine
{
	/// <summary>
	/// The state that LayoutContext holds itself (see LayoutContext.cs); the abstract members over the
	/// report engine's data are there and join the build with it.
	/// </summary>
	internal abstract partial class LayoutContext
	{
		private Boolean isPageLevelFunctionPresent;

		internal Boolean IsPageLevelFunctionPresent {
			get {
				return this.isPageLevelFunctionPresent;
			}
			set {
				this.isPageLevelFunctionPresent = value;
			}
		}
	}
}
