/*
 * Collects the box-level style of one layout element (size limits, position offsets, border,
 * margin, padding, background, float, clear, display, visibility, z-index and clip) from
 * declarations passed to AddNode with an integer code. Most codes take effect at once. Top, left,
 * right and bottom declarations are only buffered, and ApplyOffsets folds them in when a position
 * declaration with a non-static kind arrives, so the order of declarations matters. Layout code
 * then reads the results through properties and the combined edge sizes, and calls CanMergeWith,
 * CollapseMargin and Clone.
 */
namespace Layout
{
    using Units;
    using App.Html.Styling;
    using System;

    /// <summary>
    /// Each code in BodyAttributes has a matching case in AddNode; any other code falls through the
    /// switch and changes nothing.
    /// </summary>
    internal class BoxStyle : StyleBase
    {
        /// <summary>
        /// Offset lengths stay null until ApplyOffsets (or a setter or Clone) gives them a value,
        /// so they remain null while position is Static or no offset of that side was declared.
        /// </summary>
        private Length2? top;
        private Length2? left;
        /// <summary>
        /// Copy of bottom, made only when bottom is given in an absolute unit; auto and percentage
        /// bottoms leave it as it was.
        /// </summary>
        private Length2? totalBottom;
        /// <summary>
        /// Buffered top, left, right and bottom declarations in arrival order. Only the first
        /// pendingOffsetCount slots are filled, and the buffer is never cleared, so each later
        /// non-static position declaration replays all of them.
        /// </summary>
        private AttributeSource[] pendingOffsets;
        private CssBorder border;
        private BackgroundStyle background;
        private BoxMetrics margin;
        private BoxSpacing padding;
        /// <summary>
        /// Stays null unless a clip declaration with a non-null source arrives.
        /// </summary>
        private PaddingValues clip;
        private Length2? bottom;
        private PositionKind position;
        /// <summary>
        /// Records which axes carry offsets: left or right give Horizontal, top or bottom give
        /// Vertical, and a mix of the two axes gives Both, which is never lowered again.
        /// </summary>
        private PositionedOffsets positionOffset;
        private FloatKind floatValue;
        /// <summary>
        /// Null means no clear declaration was seen; display below follows the same rule.
        /// </summary>
        private ClearKind? clear;
        private Length2? right;
        private DisplayKind? display;
        private VisibilityKind visibility;
        private Length2? width;
        private Length2? height;
        private Length2 minWidth;
        private Length2 maxWidth;
        private Length2 minHeight;
        private Length2 maxHeight;
        /// <summary>
        /// Unit of each length: Auto or Percent when the declaration says so, otherwise the
        /// declaration's own unit. Each length must be read together with its unit.
        /// </summary>
        private LengthUnit widthMetricType;
        private LengthUnit minWidthMetricType;
        private LengthUnit maxWidthMetricType;
        private LengthUnit heightMetricType;
        private LengthUnit minHeightMetricType;
        private LengthUnit maxHeightMetricType;
        private LengthUnit leftMetricType;
        private LengthUnit rightMetricType;
        private LengthUnit topMetricType;
        private LengthUnit bottomMetricType;
        /// <summary>
        /// Flags record that a declaration arrived, apart from its value, since a declared value
        /// can equal the default.
        /// </summary>
        private bool heightPercentage;
        private bool widthPercentage;
        private bool widthAuto;
        private bool borderGiven;
        private bool isMargin;
        /// <summary>
        /// Stays 0 unless a numeric z-index arrives while position is Relative or Absolute.
        /// </summary>
        private int zIndex;
        private bool isZindex;
        private bool zindexAuto;
        private bool paddingGiven;
        private bool displayGiven;
        private bool isTop;
        private bool isFloatGiven;
        private bool isLeft;
        private bool isRight;
        /// <summary>
        /// Set only by the z-index case: auto makes the box a stacking child only, and a number
        /// makes it both child and parent.
        /// </summary>
        private bool isStackingParent;
        private bool isStackingChild;
        private bool isMaxwidthSet;
        private bool isMinwidthSet;
        private bool isMinHeightSet;
        private bool isMaxHeightSet;
        /// <summary>
        /// Number of filled slots in pendingOffsets; it also decides when the buffer must grow.
        /// </summary>
        private int pendingOffsetCount;

        /// <summary>
        /// Offsets, width and height start with Auto units and the min/max limits with Pixel units.
        /// The min/max lengths keep the Length2 default, and nullable values stay null until
        /// declared.
        /// </summary>
        internal BoxStyle()
        {
            this.border = new CssBorder();
            this.background = new BackgroundStyle();
            this.margin = new BoxMetrics();
            this.padding = new BoxSpacing();
            this.clip = null;
            this.position = PositionKind.Static;
            this.positionOffset = PositionedOffsets.None;
            this.display = null;
            this.floatValue = FloatKind.None;
            this.clear = null;
            this.visibility = VisibilityKind.Visible;
            this.heightPercentage = false;
            this.widthPercentage = false;
            this.widthAuto = false;
            this.widthMetricType = LengthUnit.Auto;
            this.minWidthMetricType = LengthUnit.Pixel;
            this.maxWidthMetricType = LengthUnit.Pixel;
            this.heightMetricType = LengthUnit.Auto;
            this.minHeightMetricType = LengthUnit.Pixel;
            this.maxHeightMetricType = LengthUnit.Pixel;
            this.leftMetricType = LengthUnit.Auto;
            this.rightMetricType = LengthUnit.Auto;
            this.topMetricType = LengthUnit.Auto;
            this.bottomMetricType = LengthUnit.Auto;
            this.borderGiven = false;
            this.isMargin = false;
            this.paddingGiven = false;
            this.displayGiven = false;
            this.width = null;
            this.height = null;
            this.zIndex = 0;
            this.zindexAuto = false;
            this.isZindex = false;
            this.isTop = false;
            this.isFloatGiven = false;
            this.isLeft = false;
            this.isRight = false;
            this.isStackingParent = false;
            this.isStackingChild = false;
            this.isMaxwidthSet = false;
            this.isMaxHeightSet = false;
            this.isMinHeightSet = false;
            this.isMinwidthSet = false;
        }

        /// <summary>
        /// Returns the shared BodyAttributes array, which lists exactly the codes that AddNode
        /// handles.
        /// </summary>
        internal override int[] AttributeCodes
        {
            get
            {
                return BodyAttributes;
            }
        }

        /// <summary>
        /// Walks the buffered declarations in arrival order and dispatches on each one's own
        /// HashName, not on the code given to AddNode, so a later entry for a side overwrites an
        /// earlier one. Only the first pendingOffsetCount entries of offsets are read.
        /// </summary>
        private void ApplyOffsets(AttributeSource[] offsets)
        {
            // The count bounds the loop rather than offsets.Length, because the trailing slots of
            // the grown buffer are still null.
            for (int i = 0; i < this.pendingOffsetCount; i++)
            {
                AttributeSource declaration = offsets[i];
                switch (declaration.HashName)
                {
                    case 7021096:
                        // AddNode stored an OffsetProperty under this code, so the cast holds for
                        // entries it buffered.
                        OffsetProperty leftProperty = (OffsetProperty)declaration;
                        // An auto left only records the unit and keeps any earlier left length.
                        if (leftProperty.LeftLength.Auto)
                        {
                            this.leftMetricType = LengthUnit.Auto;
                        }
                        else if (leftProperty.LeftLength.Percentage)
                        {
                            this.leftMetricType = LengthUnit.Percent;
                            this.left = new Length2?(leftProperty.LeftLength.Length);
                        }
                        else
                        {
                            this.leftMetricType = leftProperty.LeftLength.MetricType;
                            this.left = new Length2?(leftProperty.LeftLength.Length);
                        }
                        // From None this gives Horizontal; from Vertical (a top or bottom came
                        // first) it gives Both.
                        if (this.positionOffset != PositionedOffsets.Both)
                        {
                            if (this.positionOffset != PositionedOffsets.Vertical)
                            {
                                this.positionOffset = PositionedOffsets.Horizontal;
                            }
                            else
                            {
                                this.positionOffset = PositionedOffsets.Both;
                            }
                        }
                        // Set for any non-static position, unlike IsTop, which also depends on the
                        // position kind.
                        this.isLeft = true;
                        continue;
                    case 136794:
                        TopRule topRule = (TopRule)declaration;
                        // Unlike the other sides, an auto top also stores its length.
                        if (topRule.TopLength.Auto)
                        {
                            this.topMetricType = LengthUnit.Auto;
                            this.top = new Length2?(topRule.TopLength.Length);
                        }
                        else if (topRule.TopLength.Percentage)
                        {
                            this.topMetricType = LengthUnit.Percent;
                            this.top = new Length2?(topRule.TopLength.Length);
                        }
                        else
                        {
                            this.topMetricType = topRule.TopLength.MetricType;
                            this.top = new Length2?(topRule.TopLength.Length);
                        }
                        if (this.positionOffset != PositionedOffsets.Both)
                        {
                            if (this.positionOffset != PositionedOffsets.Horizontal)
                            {
                                this.positionOffset = PositionedOffsets.Vertical;
                            }
                            else
                            {
                                this.positionOffset = PositionedOffsets.Both;
                            }
                        }
                        // ApplyOffsets runs for any non-static position, but IsTop becomes true
                        // only for Relative or Absolute; any other kind resets it to false.
                        if (this.position == PositionKind.Relative || this.position == PositionKind.Absolute)
                        {
                            this.isTop = true;
                        }
                        else
                        {
                            this.isTop = false;
                        }
                        continue;
                    case 448574430:
                        LengthProperty rightProperty = (LengthProperty)declaration;
                        // An auto right records only the unit and keeps any earlier right length.
                        if (rightProperty.RightLength.Auto)
                        {
                            this.rightMetricType = LengthUnit.Auto;
                        }
                        else if (rightProperty.RightLength.Percentage)
                        {
                            this.rightMetricType = LengthUnit.Percent;
                            this.right = new Length2?(rightProperty.RightLength.Length);
                        }
                        else
                        {
                            this.rightMetricType = rightProperty.RightLength.MetricType;
                            this.right = new Length2?(rightProperty.RightLength.Length);
                        }
                        // Same axis folding as left: None becomes Horizontal, and Vertical becomes
                        // Both.
                        if (this.positionOffset != PositionedOffsets.Both)
                        {
                            if (this.positionOffset != PositionedOffsets.Vertical)
                            {
                                this.positionOffset = PositionedOffsets.Horizontal;
                            }
                            else
                            {
                                this.positionOffset = PositionedOffsets.Both;
                            }
                        }
                        // Marks that a right offset was applied; Clone carries this flag over.
                        this.isRight = true;
                        continue;
                    case 426354259:
                        BottomLengthDeclaration bottomDeclaration = (BottomLengthDeclaration)declaration;
                        // An auto bottom records only the unit and keeps any earlier bottom
                        // length.
                        if (bottomDeclaration.BottomLength.Auto)
                        {
                            this.bottomMetricType = LengthUnit.Auto;
                        }
                        else if (bottomDeclaration.BottomLength.Percentage)
                        {
                            this.bottomMetricType = LengthUnit.Percent;
                            this.bottom = new Length2?(bottomDeclaration.BottomLength.Length);
                        }
                        else
                        {
                            this.bottomMetricType = bottomDeclaration.BottomLength.MetricType;
                            this.bottom = new Length2?(bottomDeclaration.BottomLength.Length);
                            // Only this absolute-unit branch copies into TotalBottom, so a
                            // percentage bottom leaves TotalBottom at its earlier value.
                            this.totalBottom = this.bottom;
                        }
                        // Vertical axis: None becomes Vertical, and Horizontal becomes Both.
                        if (this.positionOffset != PositionedOffsets.Both)
                        {
                            if (this.positionOffset != PositionedOffsets.Horizontal)
                            {
                                this.positionOffset = PositionedOffsets.Vertical;
                            }
                            else
                            {
                                this.positionOffset = PositionedOffsets.Both;
                            }
                        }
                        continue;
                    // Entries with any other hash are skipped without effect.
                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// Each case casts source to the declaration type its code carries, so a mismatched pair
        /// throws InvalidCastException. The case labels are literal values equal to StyleBase's
        /// named codes (TopCode, LeftCode and so on), so they must be kept in step with those
        /// constants by hand.
        /// </summary>
        internal override void AddNode(int code, AttributeSource source)
        {
            switch (code)
            {
                // Top is only buffered here; it takes effect once a non-static position
                // declaration replays the buffer.
                case 136794:
                    {
                        // Array.Resize on a null reference allocates a new array, so the first
                        // offset needs no separate allocation.
                        if (this.pendingOffsets == null || this.pendingOffsetCount == this.pendingOffsets.Length)
                        {
                            // The buffer starts with four slots and grows by four whenever it is
                            // full.
                            Array.Resize(ref this.pendingOffsets, this.pendingOffsetCount + 4);
                        }
                        TopRule topRule = (TopRule)source;
                        this.pendingOffsets[this.pendingOffsetCount++] = topRule;
                        break;
                    }
                case 7021096:
                    {
                        if (this.pendingOffsets == null || this.pendingOffsetCount == this.pendingOffsets.Length)
                        {
                            Array.Resize(ref this.pendingOffsets, this.pendingOffsetCount + 4);
                        }
                        OffsetProperty offsetProperty = (OffsetProperty)source;
                        this.pendingOffsets[this.pendingOffsetCount++] = offsetProperty;
                        break;
                    }
                // A null source is ignored, so clip keeps its earlier value, which is null by
                // default.
                case 8714757:
                    {
                        if (source != null)
                        {
                            this.clip = new PaddingValues();
                            this.clip.LoadPropertyLengths(((ClipDeclaration)source).ClipArray);
                        }
                        break;
                    }
                // BorderGiven is what CanMergeWith checks, so any border declaration blocks
                // merging, whatever its values.
                case 148235845:
                    {
                        this.borderGiven = true;
                        this.border.ApplyStyleEntries(((BorderDeclaration)source).ArrayValues);
                        break;
                    }
                // IsMargin marks that a margin declaration arrived, even if its values leave the
                // margin unchanged.
                case 254664735:
                    {
                        this.isMargin = true;
                        this.margin.ApplyBoxProperties(((MarginArrayRule)source).Array);
                        break;
                    }
                // PaddingGiven gates the padding terms in TopHeight, BottomHeight and the
                // collapsed heights.
                case 265770411:
                    {
                        this.paddingGiven = true;
                        this.padding.ApplyProperties(((PaddingArrayRule)source).Array);
                        break;
                    }
                // Bottom is buffered like top, left and right and is applied only through
                // ApplyOffsets.
                case 426354259:
                    {
                        if (this.pendingOffsets == null || this.pendingOffsetCount == this.pendingOffsets.Length)
                        {
                            Array.Resize(ref this.pendingOffsets, this.pendingOffsetCount + 4);
                        }
                        BottomLengthDeclaration bottomDeclaration = (BottomLengthDeclaration)source;
                        this.pendingOffsets[this.pendingOffsetCount++] = bottomDeclaration;
                        break;
                    }
                // A rule without a value changes nothing; percentage is checked first and wins
                // over the value's own unit.
                case 445130693:
                    {
                        MaxHeightRule maxHeightRule = (MaxHeightRule)source;
                        if (maxHeightRule.HeightValue != null)
                        {
                            if (maxHeightRule.HeightValue.Percentage)
                            {
                                this.maxHeightMetricType = LengthUnit.Percent;
                                this.maxHeight = maxHeightRule.HeightValue.Length;
                            }
                            else
                            {
                                this.maxHeightMetricType = maxHeightRule.HeightValue.MetricType;
                                this.maxHeight = maxHeightRule.HeightValue.Length;
                            }
                            // A value that reports None still stores its length and unit, but
                            // IsMaxHeightSet stays false.
                            if (!maxHeightRule.HeightValue.None)
                            {
                                this.isMaxHeightSet = true;
                            }
                        }
                        break;
                    }
                // Unlike the max limits and min-width, IsMinHeightSet becomes true even when the
                // rule carries no value.
                case 445330501:
                    {
                        MinHeightRule minHeightRule = (MinHeightRule)source;
                        if (minHeightRule.HeightValue != null)
                        {
                            if (minHeightRule.HeightValue.Percentage)
                            {
                                this.minHeightMetricType = LengthUnit.Percent;
                                this.minHeight = minHeightRule.HeightValue.Length;
                            }
                            else
                            {
                                this.minHeightMetricType = minHeightRule.HeightValue.MetricType;
                                this.minHeight = minHeightRule.HeightValue.Length;
                            }
                        }
                        this.isMinHeightSet = true;
                        break;
                    }
                // IsFloatGiven is set for any float value, including None, and CanMergeWith treats
                // it as a block.
                case 436574770:
                    {
                        FloatRule floatRule = (FloatRule)source;
                        this.floatValue = floatRule.FloatValue.Value;
                        this.isFloatGiven = true;
                        break;
                    }
                // Only a non-static kind replays the buffer. A Static position leaves the offsets
                // unapplied, and offsets that arrive after this point stay buffered until another
                // position declaration arrives.
                case 440052479:
                    {
                        PositionProperty positionProperty = (PositionProperty)source;
                        this.position = positionProperty.PositionValue.Type;
                        if (this.position != PositionKind.Static)
                        {
                            // The buffer is null when no offset has been declared yet, so there is
                            // nothing to replay.
                            if (this.pendingOffsets != null)
                            {
                                this.ApplyOffsets(this.pendingOffsets);
                            }
                        }
                        break;
                    }
                // Right is buffered like the other sides and is applied only through ApplyOffsets.
                case 448574430:
                    {
                        if (this.pendingOffsets == null || this.pendingOffsetCount == this.pendingOffsets.Length)
                        {
                            Array.Resize(ref this.pendingOffsets, this.pendingOffsetCount + 4);
                        }
                        LengthProperty lengthProperty = (LengthProperty)source;
                        this.pendingOffsets[this.pendingOffsetCount++] = lengthProperty;
                        break;
                    }
                // Stored as a nullable value so that readers can tell an explicit clear from none
                // declared.
                case 503613957:
                    {
                        ClearDeclaration clearDeclaration = (ClearDeclaration)source;
                        this.clear = new ClearKind?(clearDeclaration.Side.Clear);
                        break;
                    }
                // MinWidth has no None check: any present value sets IsMinwidthSet.
                case 663292235:
                    {
                        MinWidthRule minWidthRule = (MinWidthRule)source;
                        if (minWidthRule.WidthValue != null)
                        {
                            if (minWidthRule.WidthValue.Percentage)
                            {
                                this.minWidthMetricType = LengthUnit.Percent;
                                this.minWidth = minWidthRule.WidthValue.Length;
                            }
                            else
                            {
                                this.minWidthMetricType = minWidthRule.WidthValue.MetricType;
                                this.minWidth = minWidthRule.WidthValue.Length;
                            }
                            this.isMinwidthSet = true;
                        }
                        break;
                    }
                case 663362251:
                    {
                        MaxWidthRule maxWidthRule = (MaxWidthRule)source;
                        // As with max-height, a None value stores its length and unit but leaves
                        // IsMaxwidthSet false.
                        if (maxWidthRule.WidthValue != null)
                        {
                            if (maxWidthRule.WidthValue.Percentage)
                            {
                                this.maxWidthMetricType = LengthUnit.Percent;
                                this.maxWidth = maxWidthRule.WidthValue.Length;
                            }
                            else
                            {
                                this.maxWidthMetricType = maxWidthRule.WidthValue.MetricType;
                                this.maxWidth = maxWidthRule.WidthValue.Length;
                            }
                            if (!maxWidthRule.WidthValue.None)
                            {
                                this.isMaxwidthSet = true;
                            }
                        }
                        break;
                    }
                // A rule without a value leaves both Display and DisplayGiven untouched.
                case 679876343:
                    {
                        DisplayRule displayRule = (DisplayRule)source;
                        if (displayRule.TextDisplay != null)
                        {
                            this.display = new DisplayKind?(displayRule.TextDisplay.Value);
                            this.displayGiven = true;
                        }
                        break;
                    }
                // An auto height only switches the unit, so Height keeps its earlier value (null
                // when none was declared), which is the case CollapseMargin tests with HasValue.
                case 791474715:
                    {
                        HeightRule heightRule = (HeightRule)source;
                        if (heightRule.HeightValue != null)
                        {
                            if (heightRule.HeightValue.Auto)
                            {
                                this.heightMetricType = LengthUnit.Auto;
                            }
                            else if (heightRule.HeightValue.Percentage)
                            {
                                this.heightMetricType = LengthUnit.Percent;
                                this.height = new Length2?(heightRule.HeightValue.Length);
                                this.heightPercentage = true;
                            }
                            else
                            {
                                this.height = new Length2?(heightRule.HeightValue.Length);
                                this.heightMetricType = heightRule.HeightValue.MetricType;
                            }
                        }
                        break;
                    }
                // An auto width sets WidthAuto and the unit but leaves Width as it was, null by
                // default.
                case 795562982:
                    {
                        ColumnWidth columnWidth = (ColumnWidth)source;
                        if (columnWidth.WidthValue != null)
                        {
                            if (columnWidth.WidthValue.Auto)
                            {
                                this.widthMetricType = LengthUnit.Auto;
                                this.widthAuto = true;
                            }
                            else if (columnWidth.WidthValue.Percentage)
                            {
                                this.widthMetricType = LengthUnit.Percent;
                                this.width = new Length2?(columnWidth.WidthValue.Length);
                                this.widthPercentage = true;
                            }
                            else
                            {
                                this.widthMetricType = columnWidth.WidthValue.MetricType;
                                this.width = new Length2?(columnWidth.WidthValue.Length);
                            }
                        }
                        break;
                    }
                // Depends on declaration order: position must already be Relative or Absolute when
                // the z-index arrives.
                case 898954496:
                    {
                        ZIndexRule zIndexRule = (ZIndexRule)source;
                        // If no position has been declared yet, position is still Static, and the
                        // z-index is dropped entirely.
                        if (this.position == PositionKind.Absolute || this.position == PositionKind.Relative)
                        {
                            // Auto keeps zIndex at 0 but records ZindexAuto, so callers can tell
                            // auto from an explicit 0.
                            if (zIndexRule.IndexValue.Auto)
                            {
                                this.zIndex = 0;
                                this.zindexAuto = true;
                                this.isStackingChild = true;
                                this.isStackingParent = false;
                            }
                            else
                            {
                                this.zIndex = zIndexRule.IndexValue.Length;
                                this.isStackingChild = this.isStackingParent = true;
                            }
                            this.isZindex = true;
                        }
                        break;
                    }
                case 1617181893:
                    {
                        BackgroundRule backgroundRule = (BackgroundRule)source;
                        this.background.ApplyCssProperties(backgroundRule.BackgroundArray);
                        break;
                    }
                case 1844443081:
                    {
                        VisibilityRule visibilityRule = (VisibilityRule)source;
                        this.visibility = visibilityRule.VisibilityValue.Type;
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns false if either style is absolutely positioned or has a border, if other
        /// declares a float or has a non-None float, or if this style declares a float. A null
        /// other always yields true, even when this style carries a border.
        /// </summary>
        internal bool CanMergeWith(BoxStyle other)
        {
            if (other != null)
            {
                // Example: this has no border and is static, other has float None but IsFloatGiven
                // true; the first condition matches and the method returns false.
                if (other.IsFloatGiven || other.Position == PositionKind.Absolute || other.BorderGiven || other.Float != FloatKind.None
                    || this.Position == PositionKind.Absolute || this.BorderGiven || this.IsFloatGiven)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Border and Background go through their own Clone, and Margin and Padding through Copy,
        /// but Clip is assigned, so both styles refer to the same clip object. Min/max limits, the
        /// z-index and stacking flags, PositionOffset, IsTop, IsFloatGiven, WidthAuto and the
        /// offset buffer are not set, so the clone keeps constructor defaults for them.
        /// </summary>
        internal override StyleBase Clone()
        {
            return new BoxStyle
            {
                Border = this.Border.Clone(),
                BorderGiven = this.BorderGiven,
                Background = this.Background.Clone(),
                Margin = this.Margin.Copy(),
                IsMargin = this.IsMargin,
                Padding = this.Padding.Copy(),
                PaddingGiven = this.PaddingGiven,
                Clip = this.Clip,
                Position = this.Position,
                Display = this.Display,
                DisplayGiven = this.DisplayGiven,
                Float = this.Float,
                Visibility = this.Visibility,
                Clear = this.Clear,
                Height = this.Height,
                HeightMetricType = this.HeightMetricType,
                HeightPercentage = this.HeightPercentage,
                Left = this.Left,
                LeftMetricType = this.LeftMetricType,
                isLeft = this.isLeft,
                Right = this.Right,
                RightMetricType = this.RightMetricType,
                isRight = this.isRight,
                Bottom = this.Bottom,
                BottomMetricType = this.BottomMetricType,
                Top = this.Top,
                TopMetricType = this.TopMetricType,
                Width = this.Width,
                WidthMetricType = this.WidthMetricType,
                WidthPercentage = this.WidthPercentage,
                ZIndex = this.ZIndex
            };
        }

        /// <summary>
        /// Merges the child's margin into this box on the requested side. Bottom merges only when
        /// the child has no bottom border style and this box has no height value; top merges only
        /// when the child has no top border style. Both runs the two checks independently. child
        /// must be non-null.
        /// </summary>
        internal void CollapseMargin(MarginCollapseKind side, BoxStyle child)
        {
            switch (side)
            {
                case MarginCollapseKind.Bottom:
                    if (!child.Border.IsBottomStyle)
                    {
                        // Height is null both when undeclared and when declared auto, so an
                        // auto-height parent still takes the child's bottom margin.
                        if (!this.Height.HasValue)
                        {
                            this.Margin.MergeBottom(child.Margin);
                        }
                    }
                    break;
                case MarginCollapseKind.Top:
                    if (!child.Border.IsTopStyle)
                    {
                        this.Margin.MergeTop(child.Margin);
                    }
                    break;
                // Example: a child with a top border style and no bottom border style under a
                // parent without a height gets only its bottom margin merged.
                case MarginCollapseKind.Both:
                    if (!child.Border.IsBottomStyle)
                    {
                        if (!this.Height.HasValue)
                        {
                            this.Margin.MergeBottom(child.Margin);
                        }
                    }
                    if (!child.Border.IsTopStyle)
                    {
                        this.Margin.MergeTop(child.Margin);
                    }
                    break;
            }
        }

        internal Length2? Top
        {
            get
            {
                return this.top;
            }
            set
            {
                this.top = value;
            }
        }

        internal Length2? Left
        {
            get
            {
                return this.left;
            }
            set
            {
                this.left = value;
            }
        }

        internal CssBorder Border
        {
            get
            {
                return this.border;
            }
            set
            {
                this.border = value;
            }
        }

        internal bool BorderGiven
        {
            get
            {
                return this.borderGiven;
            }
            set
            {
                this.borderGiven = value;
            }
        }

        internal BoxMetrics Margin
        {
            get
            {
                return this.margin;
            }
            set
            {
                this.margin = value;
            }
        }

        internal BoxSpacing Padding
        {
            get
            {
                return this.padding;
            }
            set
            {
                this.padding = value;
            }
        }

        internal bool PaddingGiven
        {
            get
            {
                return this.paddingGiven;
            }
            set
            {
                this.paddingGiven = value;
            }
        }

        internal Length2? Bottom
        {
            get
            {
                return this.bottom;
            }
            set
            {
                this.bottom = value;
            }
        }

        /// <summary>
        /// Holds a value only after an absolute-unit bottom has been applied, or after an explicit
        /// set.
        /// </summary>
        internal Length2? TotalBottom
        {
            get
            {
                return this.totalBottom;
            }
            set
            {
                this.totalBottom = value;
            }
        }

        /// <summary>
        /// Read-only; only the float case in AddNode sets the flag, so assigning Float directly
        /// leaves it false.
        /// </summary>
        internal bool IsFloatGiven
        {
            get
            {
                return this.isFloatGiven;
            }
        }

        internal FloatKind Float
        {
            get
            {
                return this.floatValue;
            }
            set
            {
                // Setting Float here does not mark IsFloatGiven, which CanMergeWith checks
                // separately.
                this.floatValue = value;
            }
        }

        internal ClearKind? Clear
        {
            get
            {
                return this.clear;
            }
            set
            {
                this.clear = value;
            }
        }

        internal PaddingValues Clip
        {
            get
            {
                return this.clip;
            }
            set
            {
                this.clip = value;
            }
        }

        internal PositionKind Position
        {
            get
            {
                return this.position;
            }
            set
            {
                this.position = value;
            }
        }

        /// <summary>
        /// Read-only; only ApplyOffsets changes it.
        /// </summary>
        internal PositionedOffsets PositionOffset
        {
            get
            {
                return this.positionOffset;
            }
        }

        internal Length2? Right
        {
            get
            {
                return this.right;
            }
            set
            {
                this.right = value;
            }
        }

        internal DisplayKind? Display
        {
            get
            {
                return this.display;
            }
            set
            {
                this.display = value;
            }
        }

        internal bool DisplayGiven
        {
            get
            {
                return this.displayGiven;
            }
            set
            {
                this.displayGiven = value;
            }
        }

        internal Length2? Height
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }

        internal int ZIndex
        {
            get
            {
                return this.zIndex;
            }
            set
            {
                this.zIndex = value;
            }
        }

        /// <summary>
        /// True only when a top was applied while position was Relative or Absolute.
        /// </summary>
        internal bool IsTop
        {
            get
            {
                return this.isTop;
            }
        }

        internal bool IsLeft
        {
            get
            {
                return this.isLeft;
            }
        }

        /// <summary>
        /// True once a z-index was accepted, meaning position was Relative or Absolute at that
        /// moment.
        /// </summary>
        internal bool IsZindex
        {
            get
            {
                return this.isZindex;
            }
        }

        internal bool ZindexAuto
        {
            get
            {
                return this.zindexAuto;
            }
        }

        internal bool HeightPercentage
        {
            get
            {
                return this.heightPercentage;
            }
            set
            {
                this.heightPercentage = value;
            }
        }

        internal bool IsMaxwidthSet
        {
            get
            {
                return this.isMaxwidthSet;
            }
        }

        internal bool IsMinwidthSet
        {
            get
            {
                return this.isMinwidthSet;
            }
        }

        internal bool IsMaxHeightSet
        {
            get
            {
                return this.isMaxHeightSet;
            }
        }

        /// <summary>
        /// Set by any min-height declaration, even one without a value.
        /// </summary>
        internal bool IsMinHeightSet
        {
            get
            {
                return this.isMinHeightSet;
            }
        }

        internal LengthUnit HeightMetricType
        {
            get
            {
                return this.heightMetricType;
            }
            set
            {
                this.heightMetricType = value;
            }
        }

        internal Length2 MaxHeight
        {
            get
            {
                return this.maxHeight;
            }
            set
            {
                this.maxHeight = value;
            }
        }

        internal LengthUnit MaxHeightMetricType
        {
            get
            {
                return this.maxHeightMetricType;
            }
            set
            {
                this.maxHeightMetricType = value;
            }
        }

        internal Length2 MinHeight
        {
            get
            {
                return this.minHeight;
            }
            set
            {
                this.minHeight = value;
            }
        }

        internal LengthUnit MinHeightMetricType
        {
            get
            {
                return this.minHeightMetricType;
            }
            set
            {
                this.minHeightMetricType = value;
            }
        }

        internal Length2? Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }

        /// <summary>
        /// True only after an auto width declaration; Width itself is left unchanged by it.
        /// </summary>
        internal bool WidthAuto
        {
            get
            {
                return this.widthAuto;
            }
        }

        internal bool WidthPercentage
        {
            get
            {
                return this.widthPercentage;
            }
            set
            {
                this.widthPercentage = value;
            }
        }

        internal LengthUnit WidthMetricType
        {
            get
            {
                return this.widthMetricType;
            }
            set
            {
                this.widthMetricType = value;
            }
        }

        internal Length2 MaxWidth
        {
            get
            {
                return this.maxWidth;
            }
            set
            {
                this.maxWidth = value;
            }
        }

        internal LengthUnit MaxWidthMetricType
        {
            get
            {
                return this.maxWidthMetricType;
            }
            set
            {
                this.maxWidthMetricType = value;
            }
        }

        internal Length2 MinWidth
        {
            get
            {
                return this.minWidth;
            }
            set
            {
                this.minWidth = value;
            }
        }

        internal LengthUnit MinWidthMetricType
        {
            get
            {
                return this.minWidthMetricType;
            }
            set
            {
                this.minWidthMetricType = value;
            }
        }

        internal LengthUnit TopMetricType
        {
            get
            {
                return this.topMetricType;
            }
            set
            {
                this.topMetricType = value;
            }
        }

        internal LengthUnit RightMetricType
        {
            get
            {
                return this.rightMetricType;
            }
            set
            {
                this.rightMetricType = value;
            }
        }

        internal LengthUnit BottomMetricType
        {
            get
            {
                return this.bottomMetricType;
            }
            set
            {
                this.bottomMetricType = value;
            }
        }

        internal LengthUnit LeftMetricType
        {
            get
            {
                return this.leftMetricType;
            }
            set
            {
                this.leftMetricType = value;
            }
        }

        internal BackgroundStyle Background
        {
            get
            {
                return this.background;
            }
            set
            {
                this.background = value;
            }
        }

        internal VisibilityKind Visibility
        {
            get
            {
                return this.visibility;
            }
            set
            {
                this.visibility = value;
            }
        }

        /// <summary>
        /// Margin counts only when it is greater than zero, and padding and the border's right
        /// width always count. Example: margin 5, padding 3, border 2 gives 10; margin -4, padding
        /// 3, border 2 gives 5. The border check covers a null assigned through the setter.
        /// </summary>
        internal Length2 RightWidth
        {
            get
            {
                Length2 width = Length2.GreaterThan(this.margin.Right, Length2.Zero) ? Length2.Add(this.margin.Right, this.padding.Right) : this.padding.Right;
                if (this.border != null)
                {
                    return Length2.Add(this.border.RightWidth, width);
                }
                return width;
            }
        }

        /// <summary>
        /// Mirrors RightWidth on the left edge: margin only when positive, plus padding, plus the
        /// border's left width.
        /// </summary>
        internal Length2 LeftWidth
        {
            get
            {
                Length2 width = Length2.GreaterThan(this.margin.Left, Length2.Zero) ? Length2.Add(this.margin.Left, this.padding.Left) : this.padding.Left;
                if (this.border != null)
                {
                    return Length2.Add(this.border.LeftWidth, width);
                }
                return width;
            }
        }

        /// <summary>
        /// Top margin counts even when negative, padding only when padding was declared with a top
        /// value, plus the border's top width. Example: margin 10, declared top padding 4, border 1
        /// gives 15; without padding it gives 11.
        /// </summary>
        internal Length2 TopHeight
        {
            get
            {
                Length2 height = this.margin.Top;
                if (this.PaddingGiven && this.Padding.TopGiven)
                {
                    height = Length2.Add(height, this.padding.Top);
                }
                if (this.border != null)
                {
                    return Length2.Add(this.border.TopWidth, height);
                }
                return height;
            }
        }

        /// <summary>
        /// Mirrors TopHeight on the bottom edge: margin always, padding only when declared with a
        /// bottom value, plus the border's bottom width.
        /// </summary>
        internal Length2 BottomHeight
        {
            get
            {
                Length2 height = this.margin.Bottom;
                if (this.PaddingGiven && this.Padding.BottomGiven)
                {
                    height = Length2.Add(height, this.padding.Bottom);
                }
                if (this.border != null)
                {
                    return Length2.Add(this.border.BottomWidth, height);
                }
                return height;
            }
        }

        /// <summary>
        /// Unlike BottomHeight, padding counts whenever any padding was declared, without checking
        /// BottomGiven, and the border term is OriginalBottomWidth instead of BottomWidth.
        /// </summary>
        internal Length2 CollapsedBottomHeight
        {
            get
            {
                Length2 height = this.margin.Bottom;
                height = Length2.Add(height, this.PaddingGiven ? this.padding.Bottom : Length2.Zero);
                if (this.border != null)
                {
                    return Length2.Add(this.border.OriginalBottomWidth, height);
                }
                return height;
            }
        }

        /// <summary>
        /// Top counterpart of CollapsedBottomHeight: padding counts whenever any padding was
        /// declared, and the border term is OriginalTopWidth.
        /// </summary>
        internal Length2 CollapsedTopHeight
        {
            get
            {
                Length2 height = this.margin.Top;
                height = Length2.Add(height, this.PaddingGiven ? this.padding.Top : Length2.Zero);
                if (this.border != null)
                {
                    return Length2.Add(this.border.OriginalTopWidth, height);
                }
                return height;
            }
        }

        internal bool IsMargin
        {
            get
            {
                return this.isMargin;
            }
            set
            {
                this.isMargin = value;
            }
        }

        /// <summary>
        /// Both stacking flags come only from the z-index case in AddNode and stay false if
        /// position was not Relative or Absolute then.
        /// </summary>
        internal bool IsStackingParent
        {
            get
            {
                return this.isStackingParent;
            }
        }

        internal bool IsStackingChild
        {
            get
            {
                return this.isStackingChild;
            }
        }
    }
}
