/*
 * Turns one template barcode into a page element during layout. The constructor copies position,
 * size, angle and bound value from the BarcodeElementInfo, registers the element with the document
 * layout, and hooks any aggregate functions of the value into the layout part. Arrange builds a
 * symbology-specific barcode through CreateBarcode and lets LayingOut cancel it. It then either
 * finishes the text at once (ValueSetting, alignment, ValueSet) or, when the value holds aggregate
 * functions, adds the element and queues an AggregatePageElement. Both paths end with
 * SetSupplementValue and the LaidOut event, and the float properties write the Length2 fields that
 * CreateBarcode reads on every call.
 */
using System;
using App.Pagination;
using DataBinding;
using BelleTor.PageElements.BarCoding;
using Native.Constants;
using ReportRendering;
using Units;

namespace BelleTor.LayoutEngine.LayoutElements
{
	
	
	/// <summary>
	/// Lays out one template barcode. It builds the symbology-specific BelleTor element from
	/// bound data, runs the value events, applies alignment and supplement digits, and adds the
	/// result to the page. A value that needs totals not yet known is added now and filled in
	/// later.
	/// </summary>
	internal class BarcodeLayoutElement : ReportElement
	{
		
		/// <summary>
		/// Bound value copied from the template at construction. CreateBarcode renders this field
		/// on every call, while Arrange reads the same parser again through barcodeInfo.
		/// </summary>
		private SegmentParser barcodeValue;
		
		/// <summary>
		/// Rotation copied from the template. The Angle property can replace it, and Arrange copies
		/// it onto each barcode it creates.
		/// </summary>
		private float angle;
		
		/// <summary>
		/// Kept as Length2 and converted to float only when a barcode is built. Some symbologies
		/// take it as a constructor argument, and the postal and UPC types set it through their
		/// Height property. EAN-13, EAN-8 and the ISBN, ISMN and ISSN families do not apply it at
		/// all.
		/// </summary>
		private Length2 height;
		
		/// <summary>
		/// No barcode constructor receives this width; Arrange's only use of it is as the box that
		/// AlignHorizontal aligns within.
		/// </summary>
		private Length2 width;
		
		/// <summary>
		/// Horizontal position passed to every barcode constructor after Length2.Convert.
		/// </summary>
		private Length2 x;
		
		/// <summary>
		/// Vertical position passed to every barcode constructor; it is also the start of the
		/// BottomY sum.
		/// </summary>
		private Length2 y;
		
		/// <summary>
		/// Template description kept for layout time. Arrange and CreateBarcode read symbology,
		/// alignment, colours, the ShowText flag, supplement value and XDimension from it.
		/// </summary>
		private BarcodeElementInfo barcodeInfo;
		
		/// <summary>
		/// Layout item that owns the element. On the deferred aggregate path Arrange casts it to
		/// FixedLayout, LayoutBody or AggregatePageLayout, so it must be of the type the chosen
		/// branch expects.
		/// </summary>
		private ILayoutItem scope;
		
		/// <summary>
		/// Starts at short.MinValue and changes only through the RelationshipId property.
		/// </summary>
		private short relationshipId = -32768;
		
		/// <summary>
		/// Raised before anything is added to the page; a handler that sets Layout to false on the
		/// args makes Arrange return without adding the barcode.
		/// </summary>
		public event BarcodeLayingOutHandler LayingOut;
		
		/// <summary>
		/// Raised as the last step of Arrange, after the supplement value is set.
		/// </summary>
		public event LaidOutHandler LaidOut;
		
		/// <summary>
		/// Lets a handler replace the rendered text before it is used. It is raised for the main
		/// value on the immediate path, in ApplyValueSetting, and for supplement text.
		/// </summary>
		public event BarcodeValueSettingHandler ValueSetting;
		
		/// <summary>
		/// Reports the text finally used, together with the BarcodeElement2 wrapper that carries
		/// it.
		/// </summary>
		public event BarcodeValueSetHandler ValueSet;
		
		/// <summary>
		/// Copies the template's geometry and value into fields and wires the element into its
		/// layout part, so it must run before Arrange. Page aggregate handling depends on the scope
		/// flag. Where page aggregates are allowed and the scope is a LayoutBody, the value's
		/// function list is tied to that body. Where they are not allowed, the barcode's id is
		/// recorded as a detail element.
		/// </summary>
		internal BarcodeLayoutElement(ILayoutItem scope, BarcodeElementInfo barcode)
			: 
				base()
		{
			this.angle = barcode.Angle;
			this.x = barcode.X;
			this.y = barcode.Y;
			this.width = barcode.Width;
			this.height = barcode.Height;
			this.barcodeInfo = barcode;
			this.barcodeValue = barcode.BarcodeValue;

			// Only a value with aggregate functions adds its list to the layout part's
			// AggregateFunctionLists; a null or plain value adds nothing.
			if (this.barcodeValue != null && (this.barcodeValue.HasAggregateFunctions))
			{
				scope.LayoutPart.AggregateFunctionLists.Add(this.barcodeValue.AggregateFunctions);
			}
			// Registration with the document layout happens whatever the value holds, even when it
			// is null.
			scope.LayoutPart.DocumentLayout.RegisterElement(barcode.Id, this);
			this.scope = scope;
			
			// The branch taken depends only on the scope flag and not on the value, so a null
			// value still reaches one of the two branches.
			if ((scope.AllowPageAggregateFunctions))
			{
				// Setting SubReport here matters later: Arrange treats a null SubReport as the
				// signal to queue page-level aggregates on the FixedLayout instead of the
				// LayoutBody.
				if ((scope is LayoutBody) && this.barcodeValue != null && this.barcodeValue.HasAggregateFunctions)
				{
					this.barcodeValue.AggregateFunctions.SubReport = ((LayoutBody)(scope));
				}
			}
			else
			{
				// Without page aggregates the template id joins FixedLayout's detail ids; this
				// also happens when the value is null.
				FixedLayout.AddDetailElementId(scope, barcode.Id);
			}

		}
		
		/// <summary>
		/// Builds and adds the barcode for the current context. The barcode is created before
		/// LayingOut is raised, so its value has already been rendered even when a handler then
		/// cancels. The supplement and LaidOut steps run for both the immediate and the deferred
		/// path.
		/// </summary>
		internal override void Arrange(ReportRendering.ElementCollection elements, LayoutContext context)
		{
			
			// A template without a bound value yields no element and raises none of the events.
			SegmentParser value = this.barcodeInfo.BarcodeValue;

			if (((value == null)))
			{
				return;
			}
			// CreateBarcode throws LayoutException for a symbology it has no branch for, so an
			// unsupported type stops Arrange here before any event fires.
			BarCodeElement barcode = this.CreateBarcode(context);
			// The angle is set straight after creation, so it applies on both paths, including the
			// element added early for aggregates.
			barcode.Angle = this.angle;

			BarcodeElement2 element;

			// LayingOut is optional; with no handler attached, layout always continues.
			if ((this.LayingOut != null))
			{
				// The args are built from the context, and only their Layout flag is read back.
				ElementOverflowArgs layingOutArgs = new ElementOverflowArgs(context);
				this.LayingOut(this, layingOutArgs);
				
				if ((layingOutArgs.Layout == false))
				{
					return;
				}
			}

			// Deferred path: no alignment and no ValueSetting or ValueSet event happen here. The
			// element is added to the page first, and each StoreValue call below is handed that
			// same element.
			if ((value.HasAggregateFunctions))
			{
				element = new BarcodeElement2(barcode, this);
				elements.AddElement(element);
				// The cursor collects the stored values of the aggregate segments. It is packed
				// into the AggregatePageElement and rewound afterwards.
				DataValueCursor cursor = new DataValueCursor();
				
				// Example: with three segments where only the second holds an aggregate function,
				// only i = 1 stores a value. The cast requires every segment with an aggregate
				// function to be a ColumnWrapper; any other type throws InvalidCastException.
				for (int i = 0; (i < value.Segments.Count); i = (i + 1))
				{
					if ((value.Segments[i].IsAggregateFunctionPresent))
					{
						((ColumnWrapper)(value.Segments[i])).Variable.StoreValue(context, cursor, element);
					}
				}
				
				// One slot per segment, not per aggregate segment, so the three-segment example
				// above gets three slots.
				SegmentValues values = new SegmentValues(value.Segments.Count);
				value.Render(context, values);
				
				// The list that receives the AggregatePageElement follows from aggregate level and
				// scope. Page-level functions go to the FixedLayout's list when SubReport is null,
				// or to the LayoutBody's list when the constructor linked one. Otherwise an
				// AggregatePageLayout scope takes it, and in every other case the context itself,
				// which must then be a ReportPart.
				if ((value.AggregateFunctions.ContainsPageLevelScope))
				{
					if ((value.AggregateFunctions.SubReport == null))
					{
						((FixedLayout)(this.scope)).PageAggregateFunctions.AggregatePageElements.Add(new AggregatePageElement(element, cursor, value, values));
					}
					else
					{
						((LayoutBody)(this.scope)).PageAggregateFunctions.AggregatePageElements.Add(new AggregatePageElement(element, cursor, value, values));
					}
				}
				else if ((this.scope is AggregatePageLayout))
				{
					((AggregatePageLayout)(this.scope)).AggregatePageElements.Add(new AggregatePageElement(element, cursor, value, values));
				}
				else
				{
					((ReportPart)(context)).AggregatePageElements.Add(new AggregatePageElement(element, cursor, value, values));
				}
				
				// Filling advanced the cursor. It is rewound only after the hand-off, and the
				// AggregatePageElement holds this same cursor object.
				cursor.Rewind();
			}
			else
			{
				// Immediate path: the value is rendered again from the same context, apart from
				// the text CreateBarcode already gave the barcode.
				char[] text = value.Render(context);
				
				// The boolean in the args is false here and true in RenderSupplementValue, which
				// tells main text and supplement text apart; the handler's returned Text replaces
				// the rendered characters.
				if ((this.ValueSetting != null))
				{
					BarcodeValueSettingEventArgs settingArgs = new BarcodeValueSettingEventArgs(new string(text), false);
					this.ValueSetting(this, settingArgs);
					text = settingArgs.Text.ToCharArray();
				}
				
				// The value is set before alignment, so AlignHorizontal works from the final text
				// after any handler change. The text sets the barcode's symbol width, and the
				// element's width is the box it is aligned within.
				barcode.Value = new string(text);
				
				// Alignment is skipped when Align holds its default value. Otherwise the element
				// width, converted to float, is passed to AlignHorizontal as the box width.
				if (this.barcodeInfo.Align != default)
				{
					this.AlignHorizontal(barcode, this.barcodeInfo.Align, ((float)(Length2.Convert(this.width))));
				}
				
				// The wrapper is built after alignment, so it carries the adjusted barcode, and
				// its Barcode.Value is assigned the same text once more.
				element = new BarcodeElement2(barcode, this);
				element.Barcode.Value = new string(text);
				
				// ValueSet reads the text back from the wrapper, so it reports exactly what the
				// barcode holds; the boolean is again false.
				if ((this.ValueSet != null))
				{
					BarcodeValueSetEventArgs setArgs = new BarcodeValueSetEventArgs(element.Barcode.Value, element, false);
					this.ValueSet(this, setArgs);
				}
				
				// On this path the element is added to the page only after both events, unlike the
				// deferred path, where it is added first.
				elements.AddElement(element);
			}
			
			// Supplement text is rendered from the current context on both paths. On the deferred
			// path this happens at once, although the main value is completed through the queued
			// AggregatePageElement.
			this.SetSupplementValue(context, element);
			
			if ((this.LaidOut != null))
			{
				// LaidOut receives the BelleTor barcode itself, not the BarcodeElement2 wrapper.
				LaidOutEventArgs laidOutArgs = new LaidOutEventArgs(context, barcode);
				this.LaidOut(this, laidOutArgs);
			}

		}
		
		/// <summary>
		/// Renders a supplement parser to a string and runs it through the same two events as the
		/// main value, with the boolean set to true. The result is whatever ValueSetting left, and
		/// ValueSet receives that same string.
		/// </summary>
		private string RenderSupplementValue(SegmentParser parser, LayoutContext context, BarcodeElement2 element)
		{
			string text = new string(parser.Render(context));

			if ((this.ValueSetting != null))
			{
				BarcodeValueSettingEventArgs settingArgs = new BarcodeValueSettingEventArgs(text, true);
				this.ValueSetting(this, settingArgs);
				text = settingArgs.Text;
			}

			if ((this.ValueSet != null))
			{
				BarcodeValueSetEventArgs setArgs = new BarcodeValueSetEventArgs(text, element, true);
				this.ValueSet(this, setArgs);
			}
			return text;
		}

		/// <summary>
		/// Runs ValueSetting on main-value text held as characters rather than a string. With no
		/// handler the same array comes back untouched; otherwise the result is a new array built
		/// from the handler's Text.
		/// </summary>
		internal char[] ApplyValueSetting(char[] text)
		{
			if ((this.ValueSetting == null))
			{
				return text;
			}

			BarcodeValueSettingEventArgs settingArgs = new BarcodeValueSettingEventArgs(new string(text), false);
			this.ValueSetting(this, settingArgs);
			return settingArgs.Text.ToCharArray();
		}
		
		/// <summary>
		/// Raises ValueSet for main-value text with the boolean false, matching the immediate path
		/// in Arrange; with no handler it does nothing.
		/// </summary>
		internal void RaiseValueSet(char[] text, BarcodeElement2 element)
		{
			if ((this.ValueSet != null))
			{
				BarcodeValueSetEventArgs setArgs = new BarcodeValueSetEventArgs(new string(text), element, false);
				this.ValueSet(this, setArgs);
			}
		}

		/// <summary>
		/// Only the supplement symbologies are handled here, and every other type passes through
		/// unchanged. If a template has no supplement value, the placeholder supplement given at
		/// construction stays in place. Each cast matches the type that CreateBarcode builds for
		/// the same BarcodeSymbology.
		/// </summary>
		private void SetSupplementValue(LayoutContext context, BarcodeElement2 element)
		{
			// Read back through the wrapper, which holds the instance CreateBarcode built for this
			// symbology.
			BarCodeElement barcode = element.Barcode;
			// Example: for EAN13Supplement5 with a supplement value, the text from
			// RenderSupplementValue becomes the Ean13Sup5Barcode's SupplementalValue. For EAN13 or
			// Code128 no case matches and the barcode is left as it was.
			switch (this.barcodeInfo.BarcodeSymbology)
			{
				case BarcodeSymbology.EAN13Supplement2:
					if (this.barcodeInfo.SupplementValue != null)
					{
						((Ean13Sup2Barcode)(barcode)).SupplementalValue = this.RenderSupplementValue(this.barcodeInfo.SupplementValue, context, element);
					}
					break;

				case BarcodeSymbology.EAN13Supplement5:
					if (this.barcodeInfo.SupplementValue != null)
					{
						((Ean13Sup5Barcode)(barcode)).SupplementalValue = this.RenderSupplementValue(this.barcodeInfo.SupplementValue, context, element);
					}

					break;
				case BarcodeSymbology.EAN8Supplement2:
					if (this.barcodeInfo.SupplementValue != null)
					{
						((Ean8Sup2Barcode)(barcode)).SupplementalValue = this.RenderSupplementValue(this.barcodeInfo.SupplementValue, context, element);
					}

					break;

				case BarcodeSymbology.EAN8Supplement5:
					if (this.barcodeInfo.SupplementValue != null)
					{
						((Ean8Sup5Barcode)(barcode)).SupplementalValue = this.RenderSupplementValue(this.barcodeInfo.SupplementValue, context, element);
					}

					break;

				case BarcodeSymbology.ISBNSupplement2:
					if (this.barcodeInfo.SupplementValue != null)
					{
						((IsbnSup2Barcode)(barcode)).SupplementalValue = this.RenderSupplementValue(this.barcodeInfo.SupplementValue, context, element);
					}

					break;

				case BarcodeSymbology.ISBNSupplement5:
					if (this.barcodeInfo.SupplementValue != null)
					{
						((IsbnSup5Barcode)(barcode)).SupplementalValue = this.RenderSupplementValue(this.barcodeInfo.SupplementValue, context, element);
					}

					break;

				case BarcodeSymbology.ISMNSupplement2:
					if (this.barcodeInfo.SupplementValue != null)
					{
						((IsmnSup2Barcode)(barcode)).SupplementalValue = this.RenderSupplementValue(this.barcodeInfo.SupplementValue, context, element);
					}

					break;

				case BarcodeSymbology.ISMNSupplement5:
					if (this.barcodeInfo.SupplementValue != null)
					{
						((IsmnSup5Barcode)(barcode)).SupplementalValue = this.RenderSupplementValue(this.barcodeInfo.SupplementValue, context, element);
					}

					break;

				case BarcodeSymbology.ISSNSupplement2:
					if (this.barcodeInfo.SupplementValue != null)
					{
						((IssnSup2Barcode)(barcode)).SupplementalValue = this.RenderSupplementValue(this.barcodeInfo.SupplementValue, context, element);
					}

					break;

				case BarcodeSymbology.ISSNSupplement5:
					if (this.barcodeInfo.SupplementValue != null)
					{
						((IssnSup5Barcode)(barcode)).SupplementalValue = this.RenderSupplementValue(this.barcodeInfo.SupplementValue, context, element);
					}

					break;
				case BarcodeSymbology.UPCVersionASupplement2:
					if (this.barcodeInfo.SupplementValue != null)
					{
						((UpcVersionASup2Barcode)(barcode)).SupplementalValue = this.RenderSupplementValue(this.barcodeInfo.SupplementValue, context, element);
					}
					break;
				case BarcodeSymbology.UPCVersionASupplement5:
					if (this.barcodeInfo.SupplementValue != null)
					{
						((UpcVersionASup5Barcode)(barcode)).SupplementalValue = this.RenderSupplementValue(this.barcodeInfo.SupplementValue, context, element);
					}
					break;
				case BarcodeSymbology.UPCVersionESupplement2:
					if (this.barcodeInfo.SupplementValue != null)
					{
						((UpcVersionESup2Barcode)(barcode)).SupplementalValue = this.RenderSupplementValue(this.barcodeInfo.SupplementValue, context, element);
					}
					break;
				case BarcodeSymbology.UPCVersionESupplement5:
					if (this.barcodeInfo.SupplementValue != null)
					{
						((UpcVersionESup5Barcode)(barcode)).SupplementalValue = this.RenderSupplementValue(this.barcodeInfo.SupplementValue, context, element);
					}
					break;
			}
		}
		
		/// <summary>
		/// Maps the template's BarcodeSymbology to a BelleTor barcode, converting Length2 positions
		/// and sizes to float. The value is rendered from the current context. For aggregate values
		/// this text is provisional and is replaced once totals are known.
		/// </summary>
		private BarCodeElement CreateBarcode(LayoutContext context)
		{
			// Rendered once before the switch and handed unchanged to whichever constructor runs;
			// the default branch has also rendered it before it throws.
			string value = new string(this.barcodeValue.Render(context));
			switch (this.barcodeInfo.BarcodeSymbology)
			{
				// Postal-style constructors take only a position, so height is applied afterwards
				// through the Height property.
				case BarcodeSymbology.AustraliaPost:
					AustraliaPostBarcode australiaPost = new AustraliaPostBarcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					australiaPost.Height = ((float)(Length2.Convert(this.height)));
					// XDimension is cast to float as stored, without Length2.Convert, unlike
					// position and height. When it has no value, the barcode's property is left
					// unset.
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						australiaPost.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					australiaPost.Color = this.barcodeInfo.BarColor.GetColor(context);
					australiaPost.ShowText = this.barcodeInfo.ShowText;
					australiaPost.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return australiaPost;

				// From here, linear codes take height as a fourth constructor argument and set bar
				// colour, ShowText and TextColor.
				case BarcodeSymbology.Codabar:
					CodabarBarcode codabar = new CodabarBarcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))), ((float)(Length2.Convert(this.height))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						codabar.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					codabar.Color = this.barcodeInfo.BarColor.GetColor(context);
					codabar.ShowText = this.barcodeInfo.ShowText;
					codabar.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return codabar;

				case BarcodeSymbology.Code128:
					Code128Barcode code128 = new Code128Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))), ((float)(Length2.Convert(this.height))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						code128.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					code128.Color = this.barcodeInfo.BarColor.GetColor(context);
					code128.ShowText = this.barcodeInfo.ShowText;
					code128.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return code128;

				case BarcodeSymbology.Code2of5:
					Code25Barcode code25 = new Code25Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))), ((float)(Length2.Convert(this.height))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						code25.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					code25.Color = this.barcodeInfo.BarColor.GetColor(context);
					code25.ShowText = this.barcodeInfo.ShowText;
					code25.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return code25;

				case BarcodeSymbology.Code3of9:
					Code39Barcode code39 = new Code39Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))), ((float)(Length2.Convert(this.height))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						code39.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					code39.Color = this.barcodeInfo.BarColor.GetColor(context);
					code39.ShowText = this.barcodeInfo.ShowText;
					code39.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return code39;

				case BarcodeSymbology.Code11:
					Code11Barcode code11 = new Code11Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))), ((float)(Length2.Convert(this.height))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						code11.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					code11.Color = this.barcodeInfo.BarColor.GetColor(context);
					code11.ShowText = this.barcodeInfo.ShowText;
					code11.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return code11;

				case BarcodeSymbology.Code93:
					Code93Barcode code93 = new Code93Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))), ((float)(Length2.Convert(this.height))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						code93.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					code93.Color = this.barcodeInfo.BarColor.GetColor(context);
					code93.ShowText = this.barcodeInfo.ShowText;
					code93.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return code93;

				case BarcodeSymbology.DeutschePostIdentcode:
					DeutschePostIdentcodeBarcode identcode = new DeutschePostIdentcodeBarcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))), ((float)(Length2.Convert(this.height))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						identcode.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					identcode.Color = this.barcodeInfo.BarColor.GetColor(context);
					identcode.ShowText = this.barcodeInfo.ShowText;
					identcode.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return identcode;

				case BarcodeSymbology.DeutschePostLeitcode:
					DeutschePostLeitcodeBarcode leitcode = new DeutschePostLeitcodeBarcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))), ((float)(Length2.Convert(this.height))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						leitcode.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					leitcode.Color = this.barcodeInfo.BarColor.GetColor(context);
					leitcode.ShowText = this.barcodeInfo.ShowText;
					leitcode.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return leitcode;

				// EAN-13 gets neither height nor ShowText nor TextColor; only position, XDimension
				// and bar colour are set.
				case BarcodeSymbology.EAN13:
					Ean13Barcode ean13 = new Ean13Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						ean13.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					ean13.Color = this.barcodeInfo.BarColor.GetColor(context);
					return ean13;

				// The EAN-13 supplement constructors take no supplement text; SetSupplementValue
				// assigns it later in Arrange when the template has one.
				case BarcodeSymbology.EAN13Supplement2:
					Ean13Sup2Barcode ean13Sup2 = new Ean13Sup2Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						ean13Sup2.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					ean13Sup2.Color = this.barcodeInfo.BarColor.GetColor(context);
					return ean13Sup2;

				case BarcodeSymbology.EAN13Supplement5:
					Ean13Sup5Barcode ean13Sup5 = new Ean13Sup5Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						ean13Sup5.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					ean13Sup5.Color = this.barcodeInfo.BarColor.GetColor(context);
					return ean13Sup5;

				// Unlike EAN-13, EAN-14 follows the linear pattern with height, ShowText and
				// TextColor.
				case BarcodeSymbology.EAN14:
					Ean14Barcode ean14 = new Ean14Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))), ((float)(Length2.Convert(this.height))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						ean14.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					ean14.Color = this.barcodeInfo.BarColor.GetColor(context);
					ean14.ShowText = this.barcodeInfo.ShowText;
					ean14.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return ean14;

				// EAN-8 and its supplement forms are set up like EAN-13: position, XDimension and
				// bar colour only.
				case BarcodeSymbology.EAN8:
					Ean8Barcode ean8 = new Ean8Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						ean8.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					ean8.Color = this.barcodeInfo.BarColor.GetColor(context);
					return ean8;

				case BarcodeSymbology.EAN8Supplement2:
					Ean8Sup2Barcode ean8Sup2 = new Ean8Sup2Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						ean8Sup2.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					ean8Sup2.Color = this.barcodeInfo.BarColor.GetColor(context);
					return ean8Sup2;

				case BarcodeSymbology.EAN8Supplement5:
					Ean8Sup5Barcode ean8Sup5 = new Ean8Sup5Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						ean8Sup5.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					ean8Sup5.Color = this.barcodeInfo.BarColor.GetColor(context);
					return ean8Sup5;

				case BarcodeSymbology.GS1Databar:
					// The only constructor here with a fifth argument, the DataBar type taken from
					// the template.
					GS1DataBarBarcode gs1DataBar = new GS1DataBarBarcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))), ((float)(Length2.Convert(this.height))), this.barcodeInfo.GS1DataBarType);
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						gs1DataBar.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					gs1DataBar.Color = this.barcodeInfo.BarColor.GetColor(context);
					gs1DataBar.ShowText = this.barcodeInfo.ShowText;
					gs1DataBar.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return gs1DataBar;

				case BarcodeSymbology.IATA2of5:
					Iata25Barcode iata25 = new Iata25Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))), ((float)(Length2.Convert(this.height))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						iata25.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					iata25.Color = this.barcodeInfo.BarColor.GetColor(context);
					iata25.ShowText = this.barcodeInfo.ShowText;
					iata25.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return iata25;

				// Height goes through the property, as for the other postal-style codes.
				case BarcodeSymbology.IntelligentMailBarcode:
					IntelligentMailBarcode intelligentMail = new IntelligentMailBarcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					intelligentMail.Height = ((float)(Length2.Convert(this.height)));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						intelligentMail.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					intelligentMail.Color = this.barcodeInfo.BarColor.GetColor(context);
					intelligentMail.ShowText = this.barcodeInfo.ShowText;
					intelligentMail.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return intelligentMail;

				case BarcodeSymbology.Interleaved2of5:
					Interleaved25Barcode interleaved25 = new Interleaved25Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))), ((float)(Length2.Convert(this.height))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						interleaved25.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					interleaved25.Color = this.barcodeInfo.BarColor.GetColor(context);
					interleaved25.ShowText = this.barcodeInfo.ShowText;
					interleaved25.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return interleaved25;

				// ISBN, ISMN and ISSN set ShowText but neither TextColor nor height.
				case BarcodeSymbology.ISBN:
					IsbnBarcode isbn = new IsbnBarcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						isbn.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					isbn.Color = this.barcodeInfo.BarColor.GetColor(context);
					isbn.ShowText = this.barcodeInfo.ShowText;
					return isbn;

				case BarcodeSymbology.ISBNSupplement2:
					// The supplement forms of ISBN, ISMN and ISSN start with a single-space
					// supplement, which stays in place when the template has no supplement value.
					IsbnSup2Barcode isbnSup2 = new IsbnSup2Barcode(value, " ", ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						isbnSup2.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					isbnSup2.Color = this.barcodeInfo.BarColor.GetColor(context);
					isbnSup2.ShowText = this.barcodeInfo.ShowText;
					return isbnSup2;

				case BarcodeSymbology.ISBNSupplement5:
					IsbnSup5Barcode isbnSup5 = new IsbnSup5Barcode(value, " ", ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						isbnSup5.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					isbnSup5.Color = this.barcodeInfo.BarColor.GetColor(context);
					isbnSup5.ShowText = this.barcodeInfo.ShowText;
					return isbnSup5;

				case BarcodeSymbology.ISMN:
					IsmnBarcode ismn = new IsmnBarcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						ismn.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					ismn.Color = this.barcodeInfo.BarColor.GetColor(context);
					ismn.ShowText = this.barcodeInfo.ShowText;
					return ismn;

				case BarcodeSymbology.ISMNSupplement2:
					IsmnSup2Barcode ismnSup2 = new IsmnSup2Barcode(value, " ", ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						ismnSup2.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					ismnSup2.Color = this.barcodeInfo.BarColor.GetColor(context);
					ismnSup2.ShowText = this.barcodeInfo.ShowText;
					return ismnSup2;

				case BarcodeSymbology.ISMNSupplement5:
					IsmnSup5Barcode ismnSup5 = new IsmnSup5Barcode(value, " ", ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						ismnSup5.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					ismnSup5.Color = this.barcodeInfo.BarColor.GetColor(context);
					ismnSup5.ShowText = this.barcodeInfo.ShowText;
					return ismnSup5;

				case BarcodeSymbology.ISSN:
					IssnBarcode issn = new IssnBarcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						issn.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					issn.Color = this.barcodeInfo.BarColor.GetColor(context);
					issn.ShowText = this.barcodeInfo.ShowText;
					return issn;

				case BarcodeSymbology.ISSNSupplement2:
					IssnSup2Barcode issnSup2 = new IssnSup2Barcode(value, " ", ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						issnSup2.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					issnSup2.Color = this.barcodeInfo.BarColor.GetColor(context);
					issnSup2.ShowText = this.barcodeInfo.ShowText;
					return issnSup2;
				case BarcodeSymbology.ISSNSupplement5:
					IssnSup5Barcode issnSup5 = new IssnSup5Barcode(value, " ", ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						issnSup5.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					issnSup5.Color = this.barcodeInfo.BarColor.GetColor(context);
					issnSup5.ShowText = this.barcodeInfo.ShowText;
					return issnSup5;

				case BarcodeSymbology.ITF14:
					Itf14Barcode itf14 = new Itf14Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))), ((float)(Length2.Convert(this.height))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						itf14.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					itf14.Color = this.barcodeInfo.BarColor.GetColor(context);
					itf14.ShowText = this.barcodeInfo.ShowText;
					itf14.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return itf14;

				case BarcodeSymbology.KIX:
					KixBarcode kix = new KixBarcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					kix.Height = ((float)(Length2.Convert(this.height)));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						kix.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					kix.Color = this.barcodeInfo.BarColor.GetColor(context);
					kix.ShowText = this.barcodeInfo.ShowText;
					kix.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return kix;

				case BarcodeSymbology.MSIBarcode:
					MsiBarcode msi = new MsiBarcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))), ((float)(Length2.Convert(this.height))));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						msi.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					msi.Color = this.barcodeInfo.BarColor.GetColor(context);
					msi.ShowText = this.barcodeInfo.ShowText;
					msi.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return msi;

				// Postnet sets height and bar colour but neither ShowText nor TextColor.
				case BarcodeSymbology.Postnet:
					PostnetBarcode postnet = new PostnetBarcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					postnet.Height = ((float)(Length2.Convert(this.height)));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						postnet.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					postnet.Color = this.barcodeInfo.BarColor.GetColor(context);
					return postnet;

				case BarcodeSymbology.RM4SCCBarcode:
					Rm4sccBarcode rm4scc = new Rm4sccBarcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					rm4scc.Height = ((float)(Length2.Convert(this.height)));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						rm4scc.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					rm4scc.Color = this.barcodeInfo.BarColor.GetColor(context);
					rm4scc.ShowText = this.barcodeInfo.ShowText;
					rm4scc.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return rm4scc;

				case BarcodeSymbology.SingaporePost:
					SingaporePostBarcode singaporePost = new SingaporePostBarcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					singaporePost.Height = ((float)(Length2.Convert(this.height)));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						singaporePost.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					singaporePost.Color = this.barcodeInfo.BarColor.GetColor(context);
					singaporePost.ShowText = this.barcodeInfo.ShowText;
					singaporePost.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return singaporePost;

				case BarcodeSymbology.StackedGS1Databar:
					SingaporePostBarcode stackedGs1DataBar = new SingaporePostBarcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					stackedGs1DataBar.Height = ((float)(Length2.Convert(this.height)));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						stackedGs1DataBar.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					stackedGs1DataBar.Color = this.barcodeInfo.BarColor.GetColor(context);
					stackedGs1DataBar.ShowText = this.barcodeInfo.ShowText;
					stackedGs1DataBar.TextColor = this.barcodeInfo.TextColor.GetColor(context);
					return stackedGs1DataBar;
				// The UPC types, with or without supplement, set height through the property and,
				// like EAN, skip ShowText and TextColor.
				case BarcodeSymbology.UPCVersionA:
					UpcVersionABarcode upcA = new UpcVersionABarcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					upcA.Height = ((float)(Length2.Convert(this.height)));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						upcA.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					upcA.Color = this.barcodeInfo.BarColor.GetColor(context);
					return upcA;
				case BarcodeSymbology.UPCVersionASupplement2:
					UpcVersionASup2Barcode upcASup2 = new UpcVersionASup2Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					upcASup2.Height = ((float)(Length2.Convert(this.height)));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						upcASup2.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					upcASup2.Color = this.barcodeInfo.BarColor.GetColor(context);
					return upcASup2;
				case BarcodeSymbology.UPCVersionASupplement5:
					UpcVersionASup5Barcode upcASup5 = new UpcVersionASup5Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					upcASup5.Height = ((float)(Length2.Convert(this.height)));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						upcASup5.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					upcASup5.Color = this.barcodeInfo.BarColor.GetColor(context);
					return upcASup5;
				case BarcodeSymbology.UPCVersionE:
					UpcVersionEBarcode upcE = new UpcVersionEBarcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					upcE.Height = ((float)(Length2.Convert(this.height)));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						upcE.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					upcE.Color = this.barcodeInfo.BarColor.GetColor(context);
					return upcE;
				case BarcodeSymbology.UPCVersionESupplement2:
					UpcVersionESup2Barcode upcESup2 = new UpcVersionESup2Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					upcESup2.Height = ((float)(Length2.Convert(this.height)));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						upcESup2.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					upcESup2.Color = this.barcodeInfo.BarColor.GetColor(context);
					return upcESup2;
				case BarcodeSymbology.UPCVersionESupplement5:
					UpcVersionESup5Barcode upcESup5 = new UpcVersionESup5Barcode(value, ((float)(Length2.Convert(this.x))), ((float)(Length2.Convert(this.y))));
					upcESup5.Height = ((float)(Length2.Convert(this.height)));
					if ((this.barcodeInfo.XDimension.HasValue))
					{
						upcESup5.XDimension = ((float)(this.barcodeInfo.XDimension.Value));
					}
					upcESup5.Color = this.barcodeInfo.BarColor.GetColor(context);
					return upcESup5;
				default:
					// Any BarcodeSymbology without a branch stops layout with a LayoutException that
					// names the type.
					throw new LayoutException((("Barcode type " + this.barcodeInfo.BarcodeSymbology.ToString()) + " not supported."));
			}
		}
		
		/// <summary>
		/// Changing Angle after construction affects the next Arrange, which copies the field onto
		/// each new barcode.
		/// </summary>
		public float Angle {
			get {
				return this.angle;
			}
			set {
				this.angle = value;
			}
		}
		
		/// <summary>
		/// Float view of the Length2 height; the setter converts back, so later barcodes and
		/// BottomY use the new value.
		/// </summary>
		public float Height {
			get {
				return ((float)(Length2.Convert(this.height)));
			}
			set {
				this.height = Length2.Convert(value);
			}
		}
		
		/// <summary>
		/// Changing Width only affects alignment, because no barcode constructor takes a width.
		/// </summary>
		public float Width {
			get {
				return ((float)(Length2.Convert(this.width)));
			}
			set {
				this.width = Length2.Convert(value);
			}
		}
		
		/// <summary>
		/// The setter stores a Length2 that CreateBarcode converts back to float on every call.
		/// </summary>
		public float X {
			get {
				return ((float)(Length2.Convert(this.x)));
			}
			set {
				this.x = Length2.Convert(value);
			}
		}
		
		public float Y {
			get {
				return ((float)(Length2.Convert(this.y)));
			}
			set {
				this.y = Length2.Convert(value);
			}
		}

		/// <summary>
		/// Lower edge computed as y plus height in Length2. Example: y of 2 and height of 1.5 in
		/// the same unit give 3.5.
		/// </summary>
		internal override Length2 BottomY {
			get {
				return Length2.Add(this.y, this.height);
			}
		}
		
		/// <summary>
		/// Plain storage for the id; nothing in this class reads it apart from the getter.
		/// </summary>
		internal override short RelationshipId {
			get {
				return this.relationshipId;
			}
			set {
				this.relationshipId = value;
			}
		}
		
		/// <summary>
		/// Returns true for every symbology and value.
		/// </summary>
		internal override bool ContainerElement {
			get {
				return true;
			}
		}
	}
}
