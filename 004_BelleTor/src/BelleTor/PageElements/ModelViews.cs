using System.Text;

namespace BelleTor.PageElements
{
	/// <summary>
	/// The views of a 3D model annotation. The default view is the one the annotation opens
	/// with (its /3DV entry) and is listed first in the 3D stream's views.
	/// </summary>
	internal class ModelViews
	{
		private ThreeDView defaultView;

		/// <summary>
		/// Made on first use, named "Default", when none was set.
		/// </summary>
		public ThreeDView Default
		{
			get
			{
				if (this.defaultView == null)
				{
					this.defaultView = new ThreeDView(Encoding.ASCII.GetBytes("Default"));
				}
				return this.defaultView;
			}
		}
	}
}
