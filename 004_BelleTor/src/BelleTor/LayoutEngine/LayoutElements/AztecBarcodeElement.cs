/*
 * Turns an Aztec barcode description into a page element during layout, and lets subscribers watch
 * or change each step. The constructor copies geometry from the data and registers the element and
 * any aggregate functions with the layout part. It also decides whether this value's page-level
 * aggregates belong to a sub-report body. Arrange then follows one of two paths. It sets the
 * rendered value at once, raising ValueSetting and ValueSet around it. Or, when the value uses
 * aggregate functions, it adds a barcode with an empty value and queues it with its cursor and
 * segment values. LayingOut can veto placement before either path, and LaidOut follows both.
 */
using System;
using System.Threading;
using App.Pagination;
using DataBinding;
using BelleTor.PageElements.BarCoding;
using Graphics.BelleTor;
using Native.Constants;
using Units;

namespace BelleTor.LayoutEngine.LayoutElements
{
    internal class AztecBarcodeElement: ReportElement
    {
        /// <summary>
        /// Rotation passed to the barcode in Arrange. It is copied from the data in the constructor
        /// and can be changed through Angle afterwards.
        /// </summary>
        private float angle;
        /// <summary>
        /// Height is the box used for vertical alignment and for BottomY. Width is the box used for
        /// horizontal alignment.
        /// </summary>
        private Length2 height;
        private Length2 width;
        /// <summary>
        /// Top-left position of the barcode, stored as Length2 and converted to float each time
        /// Arrange builds the barcode.
        /// </summary>
        private Length2 x;
        private Length2 y;
        /// <summary>
        /// Source description. Arrange reads the value parser, colour, X dimension and alignments
        /// from it on every call, not from copies.
        /// </summary>
        private AztecBarcodeData aztecData;
        /// <summary>
        /// Scope given to the constructor, kept so Arrange can cast it to the layout that owns
        /// page-level aggregate elements.
        /// </summary>
        private ILayoutItem layoutScope;
        /// <summary>
        /// Handler lists for the four events. Each is null until a subscriber is added, and Arrange
        /// checks for null before raising.
        /// </summary>
        private BarcodeLayingOutHandler layingOut;		
        private AztecBarcodeLaidOutHandler laidOut;
        private BarcodeValueSettingHandler valueSetting;
        private BarcodeValueSetHandler valueSet;
        /// <summary>
        /// short.MinValue marks that no relationship id has been assigned.
        /// ContentGroupElement.AssignRelationships tests for this value before giving the element a
        /// number.
        /// </summary>
        private short relationshipId=short.MinValue;

        /// <summary>
        /// Raised by Arrange before any barcode element is added. If Layout is false on the
        /// arguments once the handlers have run, the element is not placed for the current context.
        /// </summary>
        public event BarcodeLayingOutHandler LayingOut
        {
            add
            {
                // Lock-free subscribe: combine onto a snapshot of the handler list and publish
                // with CompareExchange only if the field still holds that snapshot. Otherwise
                // retry with the newer list, so a concurrent add or remove is not lost.
                BarcodeLayingOutHandler handler = this.layingOut;
                BarcodeLayingOutHandler meSourceText;
                do
                {
                    meSourceText = handler;
                    BarcodeLayingOutHandler value2 = (BarcodeLayingOutHandler) Delegate.Combine(meSourceText, value);
                    handler = Interlocked.CompareExchange<BarcodeLayingOutHandler>(ref this.layingOut, value2, meSourceText);
                }
                while (handler != meSourceText);
            }

            remove
            {
                // Same compare-and-retry loop as add, using Delegate.Remove. Removing a handler
                // that is not subscribed leaves the list as it was.
                BarcodeLayingOutHandler handler = this.layingOut;
                BarcodeLayingOutHandler meSourceText;
                do
                {
                    meSourceText = handler;
                    BarcodeLayingOutHandler value2 = (BarcodeLayingOutHandler) Delegate.Remove(meSourceText, value);
                    handler = Interlocked.CompareExchange<BarcodeLayingOutHandler>(ref this.layingOut, value2, meSourceText);
                }
                while (handler != meSourceText);
            }
        }

        /// <summary>
        /// Raised at the end of Arrange with the context and the AztecBarcode object, after the
        /// element has been added on either path.
        /// </summary>
        public event AztecBarcodeLaidOutHandler LaidOut
        {
            add
            {
                AztecBarcodeLaidOutHandler handler = this.laidOut;
                AztecBarcodeLaidOutHandler meSourceText;
                do
                {
                    meSourceText = handler;
                    AztecBarcodeLaidOutHandler value2 = (AztecBarcodeLaidOutHandler) Delegate.Combine(meSourceText, value);
                    handler = Interlocked.CompareExchange<AztecBarcodeLaidOutHandler>(ref this.laidOut, value2, meSourceText);
                }
                while (handler != meSourceText);
            }

            remove
            {
                AztecBarcodeLaidOutHandler handler = this.laidOut;
                AztecBarcodeLaidOutHandler meSourceText;
                do
                {
                    meSourceText = handler;
                    AztecBarcodeLaidOutHandler value2 = (AztecBarcodeLaidOutHandler) Delegate.Remove(meSourceText, value);
                    handler = Interlocked.CompareExchange<AztecBarcodeLaidOutHandler>(ref this.laidOut, value2, meSourceText);
                }
                while (handler != meSourceText);
            }
        }

        /// <summary>
        /// Raised on the immediate-value path of Arrange and by ApplyValueSetting, with the
        /// rendered text. Handlers may replace Text before it is encoded.
        /// </summary>
        public event BarcodeValueSettingHandler ValueSetting
        {
            add
            {
                BarcodeValueSettingHandler handler = this.valueSetting;
                BarcodeValueSettingHandler meSourceText;
                do
                {
                    meSourceText = handler;
                    BarcodeValueSettingHandler value2 = (BarcodeValueSettingHandler) Delegate.Combine(meSourceText, value);
                    handler = Interlocked.CompareExchange<BarcodeValueSettingHandler>(ref this.valueSetting, value2, meSourceText);
                }
                while (handler != meSourceText);
            }

            remove
            {
                BarcodeValueSettingHandler handler = this.valueSetting;
                BarcodeValueSettingHandler meSourceText;
                do
                {
                    meSourceText = handler;
                    BarcodeValueSettingHandler value2 = (BarcodeValueSettingHandler) Delegate.Remove(meSourceText, value);
                    handler = Interlocked.CompareExchange<BarcodeValueSettingHandler>(ref this.valueSetting, value2, meSourceText);
                }
                while (handler != meSourceText);
            }
        }

        /// <summary>
        /// Raised after the value is set and aligned, with the final text and the rendering
        /// element, before that element joins the collection.
        /// </summary>
        public event BarcodeValueSetHandler ValueSet
        {
            add
            {
                BarcodeValueSetHandler handler = this.valueSet;
                BarcodeValueSetHandler meSourceText;
                do
                {
                    meSourceText = handler;
                    BarcodeValueSetHandler value2 = (BarcodeValueSetHandler) Delegate.Combine(meSourceText, value);
                    handler = Interlocked.CompareExchange<BarcodeValueSetHandler>(ref this.valueSet, value2, meSourceText);
                }
                while (handler != meSourceText);
            }

            remove
            {
                BarcodeValueSetHandler handler = this.valueSet;
                BarcodeValueSetHandler meSourceText;
                do
                {
                    meSourceText = handler;
                    BarcodeValueSetHandler value2 = (BarcodeValueSetHandler) Delegate.Remove(meSourceText, value);
                    handler = Interlocked.CompareExchange<BarcodeValueSetHandler>(ref this.valueSet, value2, meSourceText);
                }
                while (handler != meSourceText);
            }
        }

        /// <summary>
        /// The aggregate list is registered with the layout part only when a value parser exists
        /// and reports aggregate functions. That registration happens before the element itself is
        /// registered by Id.
        /// </summary>
        internal AztecBarcodeElement(ILayoutItem scope, AztecBarcodeData aztec)
        {
            angle = aztec.Angle;
            x = aztec.X;
            y = aztec.Y;
            width = aztec.Width;
            height = aztec.Height;
            aztecData = aztec;
            if (aztecData.BarcodeValue != null && aztecData.BarcodeValue.HasAggregateFunctions)
            {
                scope.LayoutPart.AggregateFunctionLists.Add(aztecData.BarcodeValue.AggregateFunctions);
            }
            scope.LayoutPart.DocumentLayout.RegisterElement(aztec.Id, this);
            layoutScope = scope;
            // Scopes that allow page aggregates keep the element out of the detail id list. A
            // LayoutBody scope also becomes the SubReport of the aggregate functions, which
            // Arrange later uses to pick LayoutBody over FixedLayout as the owner.
            if (scope.AllowPageAggregateFunctions)
            {
                if ((scope is LayoutBody) && aztecData.BarcodeValue != null && aztecData.BarcodeValue.HasAggregateFunctions)
                {
                    aztecData.BarcodeValue.AggregateFunctions.SubReport = (LayoutBody) scope;
                } 
            }
            else
            {
                // Scopes without page aggregates record the element Id as a detail element.
                FixedLayout.AddDetailElementId(scope, aztec.Id);
            }        
        }

        /// <summary>
        /// Builds the barcode at the element's X, Y and angle with an empty value; the value is set
        /// either here or later when aggregates resolve.
        /// </summary>
        internal override void Arrange(ReportRendering.ElementCollection collection, LayoutContext context)
        {
            // The barcode is built before the value is known, so position, X dimension, colour and
            // angle are fixed first and shared by both paths.
            SegmentParser barcodeValue = aztecData.BarcodeValue;
            AztecBarcode barcode = new AztecBarcode("", (float) Length2.Convert(x), (float) Length2.Convert(y), AztecSymbolSize.Auto);
            // XDimension is overridden only when the data supplies one; otherwise the barcode
            // keeps its own setting.
            if (aztecData.XDimension.HasValue)
            {
                barcode.XDimension = aztecData.XDimension.Value;
            }
            barcode.Color = aztecData.BarColor.GetColor(context);
            barcode.Angle = angle;
            // Without a value parser Arrange stops here. Nothing is added to the collection, and
            // neither LayingOut nor LaidOut is raised.
            if (barcodeValue == null)
            {
                return;
            }
            ReportRendering.BarcodeElement element;
            // A new ElementOverflowArgs is built per call. Returning on a veto also skips LaidOut.
            if (layingOut != null)
            {
                ElementOverflowArgs layingOutArgs = new ElementOverflowArgs(context);
                layingOut(this, layingOutArgs);
                if (!layingOutArgs.Layout)
                {
                    return;
                }
            }
            // Aggregate path: the element is added with the empty value straight away, so it holds
            // its place in the collection while its text comes through the queued
            // AggregatePageElement.
            if (barcodeValue.HasAggregateFunctions)
            {
                element = new ReportRendering.BarcodeElement(barcode, this);
                collection.AddElement( (DocumentElement) ((object) element));
                // Only segments flagged with an aggregate function store their current value
                // through the shared cursor, tied to this element. Every segment is rendered into
                // SegmentValues below.
                DataValueCursor cursor = new DataValueCursor();
                for (int i = 0; i < barcodeValue.Segments.Count; i++)
                {
                    if (barcodeValue.Segments[i].IsAggregateFunctionPresent)
                    {
                        ((ColumnWrapper) ((object) barcodeValue.Segments[i])).Variable.StoreValue(context, cursor, element);
                    }
                }
                // SegmentValues has one slot per segment. For example, a value made of text, an
                // aggregate and more text gets 3 slots, which Render fills from the context.
                SegmentValues values = new SegmentValues(barcodeValue.Segments.Count);
                barcodeValue.Render(context, values);
                // Owner of the queued element: page-level aggregates go to the FixedLayout when
                // the constructor set no SubReport, otherwise to the LayoutBody. Other aggregates
                // go to an AggregatePageLayout scope, or else to the report part reached through
                // the context.
                if (barcodeValue.AggregateFunctions.ContainsPageLevelScope)
                {
                    if (barcodeValue.AggregateFunctions.SubReport == null)
                    {
                        ((FixedLayout) ((object) layoutScope)).PageAggregateFunctions.AggregatePageElements.Add(new AggregatePageElement(element, cursor, barcodeValue, values));
                    }
                    else
                    {
                        ((LayoutBody) ((object) layoutScope)).PageAggregateFunctions.AggregatePageElements.Add(new AggregatePageElement(element, cursor, barcodeValue, values));
                    }
                }
                else if ((((object) layoutScope) is AggregatePageLayout))
                {
                    ((AggregatePageLayout) ((object) layoutScope)).AggregatePageElements.Add(new AggregatePageElement(element, cursor, barcodeValue, values));
                }
                else
                {
                    ((ReportPart) ((object) context)).AggregatePageElements.Add(new AggregatePageElement(element, cursor, barcodeValue, values));
                }
                cursor.Rewind();
            }
            else
            {
                // Immediate path: the value is rendered to characters now. Several ValueSetting
                // handlers share one argument object, so each sees the Text left by the one before
                // and the last one wins. Handlers must leave Text non-null because ToCharArray is
                // called on it.
                char[] characters = barcodeValue.Render(context);
                if (valueSetting != null)
                {
                    BarcodeValueSettingEventArgs settingArgs = new BarcodeValueSettingEventArgs(new string(characters), false);
                    valueSetting(this, settingArgs);
                    characters = settingArgs.Text.ToCharArray();
                }
                element = new ReportRendering.BarcodeElement(barcode, this);
                element.Barcode.SetValue(new string(characters));
                // Alignment moves the barcode only for non-default settings. Left and Top keep the
                // X and Y already given; other values pass the box width or height to the base
                // class.
                if (aztecData.Align != Graphics.BelleTor.HorizontalAlignment.Left)
                {
                    base.AlignHorizontal(barcode, aztecData.Align, (float) Length2.Convert(width));
                }
                if (aztecData.VAlign != VerticalAlign.Top)
                {
                    base.AlignVertical(barcode, aztecData.VAlign, (float) Length2.Convert(height));
                }
                // ValueSet reports element.Barcode.Value, the text as held after SetValue.
                if (valueSet != null)
                {
                    BarcodeValueSetEventArgs setArgs = new BarcodeValueSetEventArgs(element.Barcode.Value, element, false);
                    valueSet(this, setArgs);
                }
                // The element is added only after alignment and ValueSet, so handlers see it
                // before it joins the collection.
                collection.AddElement( (DocumentElement) ((object) element));
            }
            // LaidOut hands out the AztecBarcode itself rather than the wrapping element.
            if (laidOut != null)
            {
                AztecBarcodeLaidOutEventArgs laidOutArgs = new AztecBarcodeLaidOutEventArgs(context, barcode);
                laidOut(this, laidOutArgs);
            }
        }

        /// <summary>
        /// Runs the ValueSetting step for text produced outside Arrange. With no subscribers the
        /// same array comes back; otherwise a new array is built from the handlers' final Text.
        /// </summary>
        internal char[] ApplyValueSetting(char[] text)
        {
            if (valueSetting == null)
            {
                return text;
            }
            BarcodeValueSettingEventArgs settingArgs = new BarcodeValueSettingEventArgs(new string(text), false);
            valueSetting(this, settingArgs);
            return settingArgs.Text.ToCharArray();
        }

        /// <summary>
        /// Raises ValueSet for a value set outside Arrange, pairing the text with its rendering
        /// element. Does nothing without subscribers.
        /// </summary>
        internal void RaiseValueSet(char[] text, ReportRendering.BarcodeElement si)
        {
            if (valueSet != null)
            {
                BarcodeValueSetEventArgs setArgs = new BarcodeValueSetEventArgs(new string(text), si, false);
                valueSet(this, setArgs);
            }
        }

        /// <summary>
        /// A new angle affects only barcodes built by later Arrange calls, since Arrange reads the
        /// field each time.
        /// </summary>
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
        /// Height, Width, X and Y expose the stored Length2 values as floats, converting with
        /// Length2.Convert in both directions.
        /// </summary>
        public float Height
        {
            get
            {
                return (float) Length2.Convert(height);
            }
            set
            {
                height = Length2.Convert(value);
            }
        }

        public float Width
        {
            get
            {
                return (float) Length2.Convert(width);
            }

            set
            {
                width = Length2.Convert(value);
            }
        }

        public float X
        {
            get
            {
                return (float) Length2.Convert(x);
            }
            set
            {
                x = Length2.Convert(value);
            }
        }

        public float Y
        {
            get
            {
                return (float) Length2.Convert(y);
            }
            set
            {
                y = Length2.Convert(value);
            }
        }

        /// <summary>
        /// Bottom edge is y plus height. ContentGroupElement compares it against a container's top
        /// and bottom when linking elements.
        /// </summary>
        internal override Length2 BottomY
        {
            get
            {
                return Length2.Add(y, height);
            }
        }


        /// <summary>
        /// Assigned by ContentGroupElement.AssignRelationships when a container in the same group
        /// encloses this element's bottom edge.
        /// </summary>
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

        /// <summary>
        /// Always true, so an enclosing container in a content group can link to this barcode.
        /// </summary>
        internal override bool ContainerElement
        {
            get
            {
                return true;
            }
        }
    }
}
