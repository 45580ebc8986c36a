namespace BelleTor.LayoutEngine.LayoutElements
{
	/// <summary>
	/// Places a PDF417 barcode. Its value may hold bound fields or aggregate functions; an
	/// aggregate value is queued and filled in after arranging.
	/// </summary>
	internal class Pdf417Element : ReportElement
	{
		private float angle;
		private Units.Length2 height;
		private Units.Length2 width;
		private Units.Length2 x;
		private Units.Length2 y;

		private Native.Constants.AztecElement source;

		private ILayoutItem scope;

		private BarcodeLayingOutHandler layingOut;

		/// <summary>
		/// Occurs before a barcode is laid out, allowing you to disable the barcode 
		/// from being output to the page.
		/// </summary>
		public event BarcodeLayingOutHandler LayingOut
		{
			add { this.layingOut += value; }
			remove { this.layingOut -= value; }
		}

		private ElementActionHandler laidOut;

		/// <summary>
		/// Occurs after a barcode is laid out, allowing you access to the Barcode
		/// object associated with the barcode.
		/// </summary>
		public event ElementActionHandler LaidOut
		{
			add { this.laidOut += value; }
			remove { this.laidOut -= value; }
		}

		private BarcodeValueSettingHandler valueSetting;

		/// <summary>
		/// Occurs as the barcode value is determined, allowing you to set the exact 
		/// barcode value.
		/// </summary>
		public event BarcodeValueSettingHandler ValueSetting
		{
			add { this.valueSetting += value; }
			remove { this.valueSetting -= value; }
		}

		private BarcodeValueSetHandler valueSet;

		/// <summary>
		/// Occurs after the barcode value is set.
		/// </summary>
		public event BarcodeValueSetHandler ValueSet
		{
			add { this.valueSet += value; }
			remove { this.valueSet -= value; }
		}

		/// <summary>
		/// Starts at short.MinValue (-32768) and changes only through RelationshipId.
		/// </summary>
		private short relationshipId = (short)-32768;

		internal Pdf417Element(ILayoutItem scope, Native.Constants.AztecElement pdf417)
		{
			this.angle = pdf417.Angle;
			this.x = pdf417.X;
			this.y = pdf417.Y;
			this.width = pdf417.Width;
			this.height = pdf417.Height;
			this.source = pdf417;

			// Only a value with aggregate functions adds its function list to the layout part.
			if (this.source.BarcodeValue != null && this.source.BarcodeValue.HasAggregateFunctions)
				scope.LayoutPart.AggregateFunctionLists.Add(this.source.BarcodeValue.AggregateFunctions);

			scope.LayoutPart.DocumentLayout.RegisterElement(pdf417.Id, this);

			this.scope = scope;

			// In scopes that allow page aggregates, a body scope becomes the SubReport of the
			// value's functions. Other scopes record the element id as a detail element.
			if (scope.AllowPageAggregateFunctions)
			{
				if (this.scope is LayoutBody && this.source.BarcodeValue != null && this.source.BarcodeValue.HasAggregateFunctions)
					this.source.BarcodeValue.AggregateFunctions.SubReport = (LayoutBody)this.scope;
			}
			else
			{
				FixedLayout.AddDetailElementId(scope, pdf417.Id);
			}
		}

		internal override void Arrange(ReportRendering.ElementCollection fedSection, LayoutContext layoutWriter)
		{
			DataBinding.SegmentParser barcodeValue = this.source.BarcodeValue;

			// The barcode starts with an empty value and is positioned and turned from the element's
			// coordinates and angle. When XDimension is missing it falls back to 1.0.
			BelleTor.PageElements.BarCoding.Pdf417Barcode element =
				new BelleTor.PageElements.BarCoding.Pdf417Barcode(
					"", 
					(float)Units.Length2.ToDouble(this.x), 
					(float)Units.Length2.ToDouble(this.y),
					this.source.Columns, 
					this.source.XDimension == null ? 1.0f : (float)this.source.XDimension.Value); 
			// The colour is evaluated against the layout writer on each arrange.
			element.Color = this.source.BarColor.GetColor(layoutWriter);
			element.Angle = this.angle;
			if (this.source.XDimension != null)
				element.XDimension = this.source.XDimension.Value;
			
			// Without a value the barcode is built, but nothing is output and no events are
			// raised.
			if (barcodeValue == null)
				return;

			ReportRendering.BarcodeLinkElement fedBarcode;
			// A LayingOut handler cancels output by clearing Layout. LaidOut is then not raised
			// either.
			if (layingOut != null)
			{
				ElementOverflowArgs args = new ElementOverflowArgs(layoutWriter);
				layingOut(this, args);
				if (!args.Layout)
					return;
			}
			// An aggregate value is not known yet, so the barcode is added with an empty value and
			// queued with its rendered segments. Alignment, ValueSetting and ValueSet are skipped
			// on this path; ApplyValueSetting and RaiseValueSet raise the events separately.
			if (barcodeValue.HasAggregateFunctions)
			{
				fedBarcode = new ReportRendering.BarcodeLinkElement(element, this);
				fedSection.AddElement(fedBarcode);
				DataBinding.DataValueCursor aggregateFieldContainer = new DataBinding.DataValueCursor();
				for (int i = 0; i < barcodeValue.Segments.Count; i++)
				{
					// Only segments that hold an aggregate function register a field, and such
					// segments are cast to ColumnWrapper.
					if (barcodeValue.Segments[i].IsAggregateFunctionPresent)
						((App.Pagination.ColumnWrapper)barcodeValue.Segments[i]).Variable.StoreValue(
							layoutWriter,
							aggregateFieldContainer,
							fedBarcode
						);
				}
				App.Pagination.SegmentValues placeHolder = new App.Pagination.SegmentValues(barcodeValue.Segments.Count);
					barcodeValue.Render(layoutWriter, placeHolder);

				// Page-level aggregates go to the FixedLayout queue when SubReport is null and to
				// the LayoutBody queue otherwise. Other aggregates go to an AggregatePageLayout
				// scope if there is one, and otherwise to the layout writer as a ReportPart.
				if (barcodeValue.AggregateFunctions.ContainsPageLevelScope)
				{
					if (barcodeValue.AggregateFunctions.SubReport == null)
						((FixedLayout)this.scope).PageAggregateFunctions.AggregatePageElements.Add(
							new DataBinding.AggregatePageElement(
								fedBarcode,
								aggregateFieldContainer,
								barcodeValue,
								placeHolder
							)
						);
					else
						((LayoutBody)this.scope).PageAggregateFunctions.AggregatePageElements.Add(
							new DataBinding.AggregatePageElement(
								fedBarcode,
								aggregateFieldContainer,
								barcodeValue,
								placeHolder
							)
						);
				}
				else if (this.scope is AggregatePageLayout)
				{
					((AggregatePageLayout)this.scope).AggregatePageElements.Add(
						new DataBinding.AggregatePageElement(
							fedBarcode,
							aggregateFieldContainer,
							barcodeValue,
							placeHolder
						)
					);
				}
				else
				{
					((App.Pagination.ReportPart)layoutWriter).AggregatePageElements.Add(
						new DataBinding.AggregatePageElement(
							fedBarcode,
							aggregateFieldContainer,
							barcodeValue,
							placeHolder
						)
					);
				}
				aggregateFieldContainer.Rewind();
			}
			else
			{
				char[] valueChars = barcodeValue.Render(layoutWriter);
				// ValueSetting may replace the rendered text. A handler that leaves Text null
				// makes ToCharArray throw.
				if (this.valueSetting != null)
				{
					BarcodeValueSettingEventArgs args = new BarcodeValueSettingEventArgs(new string(valueChars), false);
					valueSetting(this, args);
					valueChars = args.Text.ToCharArray();
				}
				fedBarcode = new ReportRendering.BarcodeLinkElement(element, this);
				string value = new string(valueChars);
				fedBarcode.Barcode.Value = value;
				// Left and top alignment keep the given position. Other values align within the
				// element's width and height.
				if (this.source.Align != Graphics.BelleTor.HorizontalAlignment.Left)
					AlignHorizontal(element, this.source.Align, (float)Units.Length2.ToDouble(this.width));
				if (this.source.VAlign != Graphics.BelleTor.VerticalAlign.Top)
					AlignVertical(element, this.source.VAlign, (float)Units.Length2.ToDouble(this.height));
				// ValueSet receives the final value after alignment and before the barcode is
				// added.
				if (valueSet != null)
				{
					BarcodeValueSetEventArgs args = new BarcodeValueSetEventArgs(value, fedBarcode, false);
					valueSet(this, args);
				}
				fedSection.AddElement(fedBarcode);
			}

			// LaidOut is raised on both paths and receives the barcode element, not the wrapper.
			if (this.laidOut != null)
			{
				Pdf417BarcodeEventArgs args = new Pdf417BarcodeEventArgs(layoutWriter, element);
				laidOut(this, args);
			}
		}

		/// <summary>
		/// Runs ValueSetting over a rendered value. Without a handler the same array is returned.
		/// </summary>
		internal char[] ApplyValueSetting(char[] barcodeValueChars)
		{
			if (valueSetting == null)
				return barcodeValueChars;
			BarcodeValueSettingEventArgs args = new BarcodeValueSettingEventArgs(new string(barcodeValueChars), false);
			valueSetting(this, args);
			return args.Text.ToCharArray();
		}

		/// <summary>
		/// Raises ValueSet with the given value and wrapper, and does nothing when no handler is
		/// attached.
		/// </summary>
		internal void RaiseValueSet(char[] valueChars, ReportRendering.BarcodeLinkElement fedBarcode)
		{
			if (valueSet != null)
			{
				BarcodeValueSetEventArgs args = new BarcodeValueSetEventArgs(new string(valueChars), fedBarcode, false);
				valueSet(this, args);
			}
		}

		/// <summary>
		/// Gets or sets the angle.
		/// </summary>
		/// <value>
		/// The angle.
		/// </value>
		public float Angle
		{
			get{return this.angle;}
			set{this.angle = value;}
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
				return (float)Units.Length2.ToDouble(this.height);
			}
			set
			{
				this.height = Units.Length2.FromSingle(value);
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
				this.width = Units.Length2.FromSingle(value);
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
				this.x = Units.Length2.FromSingle(value);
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
				this.y = Units.Length2.FromSingle(value);
			}
		}

		internal override Units.Length2 BottomY
		{
			get
			{
				// The bottom edge is y plus height; for example, y 100 and height 40 give 140.
				return Units.Length2.Add(this.y, this.height);
			}
		}
		
		internal override short RelationshipId
		{
			get
			{
				return relationshipId;
			}
			set
			{
				relationshipId = value;
			}
		}

		internal override bool ContainerElement
		{
			get
			{
				return true;
			}
		}
	}
}
