/*
 * Event data holding one URL string, which handlers may replace through the setter.
 */
using System;

namespace BelleTor.LayoutEngine.LayoutElements
{
	class UrlEventArgs : EventArgs
	{
		private string url;
		internal UrlEventArgs(string url)
		{
			this.url = url;
		}

		public string Url
		{
			get
			{
				return url;
			}
			set
			{
				this.url =value;
			}
		}
	}
}
