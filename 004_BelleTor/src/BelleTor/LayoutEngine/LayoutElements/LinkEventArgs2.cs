/*
 * Event data that pairs a link target string with the layout link element it belongs to; both
 * values are fixed at construction.
 */
using System;

namespace BelleTor.LayoutEngine.LayoutElements
{
	class LinkEventArgs2 : EventArgs
	{
		private string url;
		private Layout.UrlLinkElement layoutLink;
		internal LinkEventArgs2(string url, Layout.UrlLinkElement layoutLink)
		{
			this.url = url;
			this.layoutLink = layoutLink;
		}
		public Layout.UrlLinkElement LayoutLink
		{
			get
			{
				return layoutLink;
			}
		}
		public string Url
		{
			get
			{
				return url;
			}
		}
	}
}
