/*
 * Turns one QR code definition into a barcode element during layout. The constructor copies the
 * definition's position, size and angle. It also registers the element and any aggregate functions
 * in its value with the layout part, and records whether the element belongs to a body or to
 * detail. Arrange then builds the barcode and either encodes its value at once or, when the value
 * holds aggregate functions, hands the element with a cursor and segment values to an aggregate
 * page list instead. Events let handlers cancel layout, rewrite the value and observe the result.
 */
using Graphics.BelleTor;
using BelleTor.PageElements.BarCoding;
namespace BelleTor.LayoutEngine.LayoutElements
{
	internal class QrCodeLayoutElement : ReportElement
	{
		public event BarcodeLayingOutHandler LayingOut;

		public event ElementRenderHandler LaidOut;

		public event BarcodeValueSettingHandler ValueSetting;

		public event BarcodeValueSetHandler ValueSet;

		private float angle;

		private Units.Length2 height;

		private Units.Length2 width;

		private Units.Length2 x;

		private Units.Length2 y;

		/// <summary>
		/// Starts at short.MinValue and changes only through the RelationshipId setter.
		/// </summary>
		private short relationshipId = -32768;

		private Native.Constants.QrCodeElement dlexQrCode;

		private ILayoutItem layoutScope;

		internal QrCodeLayoutElement(ILayoutItem scope, Native.Constants.QrCodeElement QRCode)
		{
			angle = QRCode.Angle;
			x = QRCode.X;
			y = QRCode.Y;
			width = QRCode.Width;
			height = QRCode.Height;
			dlexQrCode = QRCode;
			// Adds the value's aggregate function list to the layout part's lists; a null value is
			// skipped.
			if (dlexQrCode.BarcodeValue != null && dlexQrCode.BarcodeValue.HasAggregateFunctions)
			{
				scope.LayoutPart.AggregateFunctionLists.Add(dlexQrCode.BarcodeValue.AggregateFunctions);
			}
			scope.LayoutPart.DocumentLayout.RegisterElement(dlexQrCode.Id, this);
			layoutScope = scope;
			if (scope.AllowPageAggregateFunctions)
			{
				// Setting SubReport to the body here is what Arrange later checks to send
				// page-level aggregate elements to the body's list rather than to the
				// FixedLayout's list.
				if (scope is LayoutBody && dlexQrCode.BarcodeValue != null && dlexQrCode.BarcodeValue.HasAggregateFunctions)
				{
					dlexQrCode.BarcodeValue.AggregateFunctions.SubReport = (LayoutBody)scope;
				}
			}
			else
			{
				// Scopes without page aggregate functions record the element's Id as a detail
				// element instead.
				FixedLayout.AddDetailElementId(scope, dlexQrCode.Id);
			}
		}

		/// <summary>
		/// Builds the barcode at X and Y, then skips it, defers it or encodes it now. It is skipped
		/// when there is no value or when a LayingOut handler clears Layout. It is deferred when
		/// the value has aggregate functions. LaidOut fires after either of the last two paths.
		/// </summary>
		internal override void Arrange(ReportRendering.ElementCollection elements, LayoutContext layoutContext)
		{
			DataBinding.SegmentParser value = dlexQrCode.BarcodeValue;
			QrCodeBarcode barcode;
			// Without an XDimension the overload without one is used; both start with an empty
			// value, automatic encoding and error correction level L.
			if (!dlexQrCode.XDimension.HasValue)
			{
				barcode = new QrCodeBarcode("", (float)Units.Length2.ToDouble(x), (float)Units.Length2.ToDouble(y), QrEncoding.Auto, QrErrorCorrectionLevel.L, dlexQrCode.Version);
			}
			else
			{
				barcode = new QrCodeBarcode("", (float)Units.Length2.ToDouble(x), (float)Units.Length2.ToDouble(y), dlexQrCode.XDimension.Value, QrEncoding.Auto, QrErrorCorrectionLevel.L, dlexQrCode.Version);
			}
			barcode.Color = dlexQrCode.BarColor.GetColor(layoutContext);
			barcode.Angle = angle;
			// With no value the barcode is built but never added, and no events fire.
			if (value == null)
			{
				return;
			}
			ReportRendering.QrCodeElement qrCodeElement;
			ElementOverflowArgs layingOutArgs;
			// A LayingOut handler cancels the element by leaving Layout false on the args.
			if (LayingOut != null)
			{
				layingOutArgs = new ElementOverflowArgs(layoutContext);
				LayingOut(this, layingOutArgs);
				if (!layingOutArgs.Layout)
				{
					return;
				}
			}
			if (value.HasAggregateFunctions)
			{
				// The element is added before it has a value; aggregate segments store their
				// values against it through the shared cursor.
				qrCodeElement = new ReportRendering.QrCodeElement(barcode, this);
				elements.AddElement(qrCodeElement);
				DataBinding.DataValueCursor cursor = new DataBinding.DataValueCursor();
				App.Pagination.SegmentValues values;
				for (int i = 0; i < value.Segments.Count; i++)
				{
					if (value.Segments[i].IsAggregateFunctionPresent)
					{
						((App.Pagination.ColumnWrapper)value.Segments[i]).Variable.StoreValue(layoutContext, cursor, qrCodeElement);
					}
				}
				values = new App.Pagination.SegmentValues(value.Segments.Count);
				value.Render(layoutContext, values);
				// Page-level scope goes to the FixedLayout's list when SubReport is null, which
				// the constructor leaves null unless the scope is a LayoutBody, and otherwise to
				// the body's list. Other scopes go to an AggregatePageLayout scope if there is
				// one, or else to the context cast to ReportPart.
				if (value.AggregateFunctions.ContainsPageLevelScope)
				{
					if (value.AggregateFunctions.SubReport == null)
					{
						((FixedLayout)(object)layoutScope).PageAggregateFunctions.AggregatePageElements.Add(new DataBinding.AggregatePageElement(qrCodeElement, cursor, value, values));
					}
					else
					{
						((LayoutBody)(object)layoutScope).PageAggregateFunctions.AggregatePageElements.Add(new DataBinding.AggregatePageElement(qrCodeElement, cursor, value, values));
					}
				}
				else if (layoutScope is AggregatePageLayout)
				{
					((AggregatePageLayout)layoutScope).AggregatePageElements.Add(new DataBinding.AggregatePageElement(qrCodeElement, cursor, value, values));
				}
				else
				{
					((App.Pagination.ReportPart)layoutContext).AggregatePageElements.Add(new DataBinding.AggregatePageElement(qrCodeElement, cursor, value, values));
				}
				// Rewinds the cursor held by the AggregatePageElement after the values were stored
				// into it.
				cursor.Rewind();
			}
			else
			{
				char[] array = value.Render(layoutContext);
				string text;
				// A ValueSetting handler may replace the rendered text; the handler's Text is what
				// gets encoded.
				if (ValueSetting != null)
				{
					BarcodeValueSettingEventArgs settingArgs = new BarcodeValueSettingEventArgs(new string(array), false);
					ValueSetting(this, settingArgs);
					array = settingArgs.Text.ToCharArray();
				}
				qrCodeElement = new ReportRendering.QrCodeElement(barcode, this);
				text = new string(array);
				// The value is set before any alignment; horizontal alignment is skipped when
				// Align is zero, and vertical alignment when VAlign is Top.
				qrCodeElement.Barcode.SetValue(text, QrEncoding.Auto, dlexQrCode.Version);
				// Alignment uses this element's Width and Height.
				if (dlexQrCode.Align != 0)
				{
					AlignHorizontal(barcode, dlexQrCode.Align, (float)Units.Length2.ToDouble(width));
				}
				if (dlexQrCode.VAlign != VerticalAlign.Top)
				{
					AlignVertical(barcode, dlexQrCode.VAlign, (float)Units.Length2.ToDouble(height));
				}
				// ValueSet receives the final text and the element before the element is added to
				// the collection.
				if (ValueSet != null)
				{
					BarcodeValueSetEventArgs setArgs = new BarcodeValueSetEventArgs(text, qrCodeElement, false);
					ValueSet(this, setArgs);
				}
				elements.AddElement(qrCodeElement);
			}
			if (LaidOut != null)
			{
				// In the deferred path the barcode passed here still holds its empty initial
				// value.
				BarcodeLayoutEventArgs layoutArgs = new BarcodeLayoutEventArgs(layoutContext, barcode);
				LaidOut(this, layoutArgs);
			}
		}

		/// <summary>
		/// Repeats Arrange's ValueSetting step for a char array, returning the input unchanged when
		/// no handler is attached and the handler's Text otherwise.
		/// </summary>
		internal char[] ApplyValueSetting(char[] text)
		{
			if (ValueSetting == null)
			{
				return text;
			}
			BarcodeValueSettingEventArgs settingArgs = new BarcodeValueSettingEventArgs(new string(text), false);
			ValueSetting(this, settingArgs);
			return settingArgs.Text.ToCharArray();
		}

		/// <summary>
		/// Raises ValueSet with the text as a new string and the given element; does nothing when
		/// no handler is attached.
		/// </summary>
		internal void NotifyValueSet(char[] text, ReportRendering.QrCodeElement element)
		{
			if (ValueSet != null)
			{
				BarcodeValueSetEventArgs setArgs = new BarcodeValueSetEventArgs(new string(text), element, false);
				ValueSet(this, setArgs);
			}
		}

		public float Angle
		{
			get
			{
				return angle;
			}
			set
			{
				angle = value;
			}
		}

		/// <summary>
		/// These properties expose the Length2 fields as floats. Arrange reads X and Y for the
		/// barcode position and Width and Height for alignment, so setting them before Arrange
		/// moves or realigns the barcode.
		/// </summary>
		public float Height
		{
			get
			{
				return (float)Units.Length2.ToDouble(height);
			}
			set
			{
				height = Units.Length2.FromSingle(value);
			}
		}

		public float Width
		{
			get
			{
				return (float)Units.Length2.ToDouble(width);
			}
			set
			{
				width = Units.Length2.FromSingle(value);
			}
		}

		public float X
		{
			get
			{
				return (float)Units.Length2.ToDouble(x);
			}
			set
			{
				x = Units.Length2.FromSingle(value);
			}
		}

		public float Y
		{
			get
			{
				return (float)Units.Length2.ToDouble(y);
			}
			set
			{
				y = Units.Length2.FromSingle(value);
			}
		}

		/// <summary>
		/// Bottom edge is Y plus Height added as Length2 values; for example, Y of 100 and a height
		/// of 72 give 172.
		/// </summary>
		internal override Units.Length2 BottomY => Units.Length2.Add(y, height);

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

		internal override bool ContainerElement => true;

		/// <summary>
		/// The same definition object given to the constructor, whose BarcodeValue may have had
		/// SubReport set there.
		/// </summary>
		internal Native.Constants.QrCodeElement DlexQrCode => dlexQrCode;
	}
}
