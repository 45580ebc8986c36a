namespace BelleTor.LayoutEngine.LayoutElements
{
	using LayoutLink = BelleTor.LayoutEngine.Layout.UrlLinkElement;

	/// <summary>
	/// Places a URL link area on the page. The URL may hold bound fields or aggregate functions; an
	/// aggregate URL is queued and filled in after arranging.
	/// </summary>
	internal class UrlLinkElement : ReportElement
	{
		private ILayoutItem scope;
		private Units.Length2 height;
		private Units.Length2 width;
		private Units.Length2 x;
		private Units.Length2 y;

		private DataBinding.SegmentParser urlParser;

		private BarcodeLayingOutHandler layingOut;

		/// <summary>
		/// Occurs before a link is laid out, allowing you to disable the link
		/// from being output to the page.
		/// </summary>
		public event BarcodeLayingOutHandler LayingOut
		{
			add { this.layingOut += value; }
			remove { this.layingOut -= value; }
		}

		private ElementStyleHandler laidOut;

		/// <summary>
		/// Occurs after a link is laid out, allowing you access to the Link
		/// object associated with the link.
		/// </summary>
		public event ElementStyleHandler LaidOut
		{
			add { this.laidOut += value; }
			remove { this.laidOut -= value; }
		}

		private ElementResetHandler urlSetting;

		/// <summary>
		/// Occurs when the link URL is determined.  This provides an opportunity to
		/// set the final URL before the link is laid out.
		/// </summary>
		public event ElementResetHandler UrlSetting
		{
			add { this.urlSetting += value; }
			remove { this.urlSetting -= value; }
		}

		private ElementBlurHandler urlSet;

		/// <summary>
		/// Occurs after the link URL is set.
		/// </summary>
		public event ElementBlurHandler UrlSet
		{
			add { this.urlSet += value; }
			remove { this.urlSet -= value; }
		}

		/// <summary>
		/// Starts at short.MinValue (-32768) and changes only through RelationshipId.
		/// </summary>
		private short relationshipId = (short)-32768;

		internal UrlLinkElement(ILayoutItem scope, Native.Constants.SymbolElement dlexLink)
		{
			this.scope = scope;

			this.x = dlexLink.X;
			this.y = dlexLink.Y;

			this.width = dlexLink.Width;
			this.height = dlexLink.Height;

			this.urlParser = dlexLink.Url;

			// Only a URL with aggregate functions adds its function list to the layout part.
			if (this.urlParser.HasAggregateFunctions)
				scope.LayoutPart.AggregateFunctionLists.Add(this.urlParser.AggregateFunctions);

			scope.LayoutPart.DocumentLayout.RegisterElement(dlexLink.Id, this);

			this.scope = scope;

			// In scopes that allow page aggregates, a body scope becomes the SubReport of the
			// URL's functions. Other scopes record the element id as a detail element.
			if (scope.AllowPageAggregateFunctions)
			{
				if (this.scope is LayoutBody && this.urlParser.HasAggregateFunctions)
					this.urlParser.AggregateFunctions.SubReport = (LayoutBody)this.scope;
			}
			else
			{
				FixedLayout.AddDetailElementId(scope, dlexLink.Id);
			}
		}

		internal override void Arrange(ReportRendering.ElementCollection fedSection, LayoutContext layoutWriter)
		{
			// Without a URL parser nothing is output and no events are raised.
			if (urlParser == null)
				return;

			LayoutLink fedLink;
			// A LayingOut handler cancels output by clearing Layout. LaidOut is then not raised
			// either.
			if (layingOut != null)
			{
				ElementOverflowArgs args = new ElementOverflowArgs(layoutWriter);
				layingOut(this, args);
				if (!args.Layout)
					return;
			}
			// An aggregate URL is not known yet, so the link is added with a null URL and queued
			// with its rendered segments. UrlSetting and UrlSet are not raised on this path;
			// ResolveUrl and RaiseUrlSet raise them separately.
			if (urlParser.HasAggregateFunctions)
			{
				fedLink = new LayoutLink(this, null);
				fedSection.AddElement(fedLink);
				DataBinding.DataValueCursor aggregateFieldContainer = new DataBinding.DataValueCursor();
				for (int i = 0; i < urlParser.Segments.Count; i++)
				{
					// Only segments that hold an aggregate function register a field, and such
					// segments are cast to ColumnWrapper.
					if (urlParser.Segments[i].IsAggregateFunctionPresent)
						((App.Pagination.ColumnWrapper)urlParser.Segments[i]).Variable.StoreValue(
							layoutWriter,
							aggregateFieldContainer,
							fedLink
						);
				}
				App.Pagination.SegmentValues placeHolder = new App.Pagination.SegmentValues(urlParser.Segments.Count);
					urlParser.Render(layoutWriter, placeHolder);

				// Page-level aggregates go to the FixedLayout queue when SubReport is null and to
				// the LayoutBody queue otherwise. Other aggregates go to an AggregatePageLayout
				// scope if there is one, and otherwise to the layout writer as a ReportPart.
				if (urlParser.AggregateFunctions.ContainsPageLevelScope)
				{
					if (urlParser.AggregateFunctions.SubReport == null)
						((FixedLayout)this.scope).PageAggregateFunctions.AggregatePageElements.Add(
							new DataBinding.AggregatePageElement(
								fedLink,
								aggregateFieldContainer,
								this.urlParser,
								placeHolder
							)
						);
					else
						((LayoutBody)this.scope).PageAggregateFunctions.AggregatePageElements.Add(
							new DataBinding.AggregatePageElement(
								fedLink,
								aggregateFieldContainer,
								this.urlParser,
								placeHolder
							)
						);
				}
				else if (this.scope is AggregatePageLayout)
				{
					((AggregatePageLayout)this.scope).AggregatePageElements.Add(
						new DataBinding.AggregatePageElement(
							fedLink,
							aggregateFieldContainer,
							this.urlParser,
							placeHolder
						)
					);
				}
				else
				{
					((App.Pagination.ReportPart)layoutWriter).AggregatePageElements.Add(
						new DataBinding.AggregatePageElement(
							fedLink,
							aggregateFieldContainer,
							this.urlParser,
							placeHolder
						)
					);
				}
				aggregateFieldContainer.Rewind();
			}
			else
			{
				char[] urlChars = this.urlParser.Render(layoutWriter);
				fedLink = new LayoutLink(this, new string(urlChars));
				// For a plain URL, UrlSetting may replace the rendered text. UrlSet then receives
				// the final URL before the link is added.
				if (urlSetting != null)
				{
					UrlEventArgs args = new UrlEventArgs(fedLink.Url);
					urlSetting(this, args);
					fedLink.Url = args.Url;
				}
				if (urlSet != null)
				{
					LinkEventArgs2 args = new LinkEventArgs2(fedLink.Url, fedLink);
					urlSet(this, args);
				}
				fedSection.AddElement(fedLink);
			}
			
			if (laidOut != null)
			{
				LinkEventArgs args = new LinkEventArgs(layoutWriter, fedLink);
				laidOut(this, args);
			}
		}

		/// <summary>
		/// Applies UrlSetting to a rendered URL. Without a handler the characters come back
		/// unchanged as a string.
		/// </summary>
		internal string ResolveUrl(char[] urlChars)
		{
			if (urlSetting != null)
			{
				UrlEventArgs args = new UrlEventArgs(new string(urlChars));
				urlSetting(this, args);
				return args.Url;
			}
			return new string(urlChars);
		}

		/// <summary>
		/// Raises UrlSet with the given URL and link, and does nothing when no handler is attached.
		/// </summary>
		internal void RaiseUrlSet(string url, LayoutLink fedLink)
		{
			if (urlSet != null)
			{
				LinkEventArgs2 args = new LinkEventArgs2(url, fedLink);
				urlSet(this, args);
			}
		}

		internal override bool ContainerElement
		{
			get
			{
				return true;
			}
		}

		internal override short RelationshipId
		{
			get
			{
				return this.relationshipId;
			}
			set
			{
				this.relationshipId = value;
			}
		}

		/// <summary>
		/// Gets or sets the URL.
		/// </summary>
		/// <value>
		/// The URL to set for a link.
		/// </value>
		public string Url
		{
			get
			{
				return this.urlParser.ToString();
			}
			set
			{
				// A new parser is built from the text; the aggregate registration done in the
				// constructor is not repeated.
				this.urlParser = new DataBinding.SegmentParser(value);
			}
		}

		/// <summary>
		/// Gets or sets the height.
		/// </summary>
		/// <value>
		/// The height.
		/// </value>
		public float Height
		{
			get
			{
				// Sizes and positions are stored as Length2 and converted to and from float only
				// at these properties.
				return (float)Units.Length2.ToDouble(this.height);
			}
			set
			{
				height = Units.Length2.FromSingle(value);
			}
		}

		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		/// <value>
		/// The width.
		/// </value>
		public float Width
		{
			get
			{
				return (float)Units.Length2.ToDouble(this.width);
			}
			set
			{
				width = Units.Length2.FromSingle(value);
			}
		}

		/// <summary>
		/// Gets or sets the x-coordinate.
		/// </summary>
		/// <value>
		/// The x-coordinate.
		/// </value>
		public float X
		{
			get
			{
				return (float)Units.Length2.ToDouble(this.x);
			}
			set
			{
				x = Units.Length2.FromSingle(value);
			}
		}

		/// <summary>
		/// Gets or sets the y-coordinate.
		/// </summary>
		/// <value>
		/// The y-coordinate.
		/// </value>
		public float Y
		{
			get
			{
				return (float)Units.Length2.ToDouble(this.y);
			}
			set
			{
				y = Units.Length2.FromSingle(value);
			}
		}
	}
}
