/*
 * Tracks the boxes placed in a layout area and answers geometric questions about the floats among
 * them so lines can be fitted around those floats. AddElement stores every box in the flow list
 * and fills reserved holder slots in first-in-first-out order. It also puts left and right floats
 * into their own lists, each kept in ascending order of bottom (Y + Height). Several query methods
 * scan those float lists for floats whose vertical span covers a given Y, and return an edge, a
 * width to avoid, or the next Y at which floats end. ProcessFloatsAt moves leftStartIndex and
 * rightStartIndex past floats that end above the line, and the methods that start their loops at
 * those indices then ignore those floats, so their results depend on which lines were processed
 * earlier.
 */
using System;
using System.Collections.Generic;
using Units;
using App.Html.Styling;

namespace Layout
{
    /// <summary>
    /// Class which holds flow elements and float elements
    /// </summary>
    internal class FloatLayoutManager
    {
        /// <summary>
        /// Number of leading entries of leftFloats and rightFloats to skip. ProcessFloatsAt raises
        /// them, and GetRightFloatEdge, GetRightFloatLeftEdge, ProcessFloatsAt, GetMaxBottom and
        /// GetMaxRight start their loops there. Nothing here lowers them, and a Clone starts them
        /// at zero.
        /// </summary>
        private int leftStartIndex;
        private int rightStartIndex;
        private int lastHolderIndex;

        /// <summary>
        /// All flow elements
        /// </summary>
        private List<ElementRef> elements = new List<ElementRef>();

        /// <summary>
        /// Left floated elements
        /// </summary>
        private List<ElementRef> leftFloats = new List<ElementRef>();

        /// <summary>
        /// Right floated elements
        /// </summary>
        private List<ElementRef> rightFloats = new List<ElementRef>();

        /// <summary>
        /// Positions of the flow element holders in the element list
        /// </summary>
        private List<int> holderIndices = new List<int>();

        /// <summary>
        /// All flow elements
        /// </summary>
        internal List<ElementRef> BoundingElementList
        {
            // The getter hands out the internal list itself, so callers see later additions and
            // any change they make alters this manager's flow list.
            get { return elements; }
        }

        /// <summary>
        /// Store right alligned floated elements
        /// </summary>
        internal List<ElementRef> BoundingRightElementList
        {
            get { return rightFloats; }
        }

        /// <summary>
        /// Get the depth of the float region
        /// </summary>
        /// <param name="maxBoundry">current boundry of line</param>
        /// <param name="isDepthAvailable">Available height for float</param>
        private Length2 GetFloatDepth(LayoutElement floatBox, Length2 maxBoundry, bool isDepthAvailable)
        {
            // Only a float whose bottom lies strictly past maxBoundry has depth, and one ending at
            // or before it gives zero. The result is the float's Height, or its bottom (Y +
            // Height) when isDepthAvailable is set, plus a 0.0001 margin. Example: Y 10, Height 20
            // and maxBoundry 15 give 20.0001, or 30.0001 with isDepthAvailable; maxBoundry 30
            // gives zero.
            Length2 currentRegionHeight = Length2.Zero;
            //check where our element lies in stack elements

            if (Length2.LessThan(maxBoundry, (Length2.Add(floatBox.Y , floatBox.Height) )))
            {
                currentRegionHeight = floatBox.Height;

                if (isDepthAvailable)
                {
                    //Get available height
                    currentRegionHeight = Length2.Add(currentRegionHeight , floatBox.Y );
                }
                return Length2.Add(currentRegionHeight , Length2.Convert(0.0001));
            }
            return Length2.Zero;
        }

        /// <summary>
        /// Keeps a region sorted according to increasing y+height values.
        /// </summary>
        private void SortByBottom(List<ElementRef> targetList)
        {
            // A single insertion step: only the last entry may be out of place, so it is swapped
            // toward the front while its predecessor's bottom (Y + Height) is larger, stopping at
            // index 0. This keeps the list ascending by bottom provided it was sorted before the
            // append, and AddElement calls this after each append. Equal bottoms are not swapped,
            // so the earlier float stays first. Example: bottoms [30, 80] with 50 appended become
            // [30, 50, 80].
            int srcActionNum = targetList.Count - 1;
            ElementRef tempObj;
            // With zero or one entry there is nothing to compare, and srcActionNum - 1 would fall
            // outside the list.
            if (targetList.Count > 1)
            {
                while (Length2.GreaterThan(Length2.Add(targetList[srcActionNum - 1].Element.Y , targetList[srcActionNum - 1].Element.Height), Length2.Add(targetList[srcActionNum].Element.Y , targetList[srcActionNum].Element.Height)))
                {
                    tempObj = targetList[srcActionNum];
                    targetList[srcActionNum] = targetList[srcActionNum - 1];
                    targetList[srcActionNum - 1] = tempObj;
                    --srcActionNum;
                    if (srcActionNum == 0)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Add floatbox to stack
        /// </summary>
        internal void AddElement(LayoutElement floatBox)
        {
            // check For Float Binding
            if (floatBox.IsInFlowElementHolder)
            {
                //Store ID only for FlowElementHolder
                lastHolderIndex = elements.Count;
                // A holder reserves a slot: its position is queued in holderIndices so that a
                // later in-flow element can take its place.
                holderIndices.Add(lastHolderIndex);
                elements.Add(new ElementRef(floatBox));
            }
            else if (floatBox.IsInFlowElement)//Store ID for the Spilled FlowElements
            {
                // An in-flow element fills the oldest reserved slot first (the head of the queue).
                // Removing and then inserting at that same position leaves every other entry, and
                // so every other queued index, where it was. Example: elements [H1, B, H2] with
                // queue [0, 2]; adding D gives [D, B, H2] and queue [2].
                if (holderIndices.Count > 0)
                {
                    int FlowElementHolder = holderIndices[0];
                    holderIndices.RemoveAt(0);
                    //Remove list from elements at id
                    elements.RemoveAt(FlowElementHolder);
                    //Insert the item with new bounding Element at old Place
                    elements.Insert(FlowElementHolder, new ElementRef(floatBox));

                }
                else
                {
                    // When no slot is reserved, the in-flow element goes to the end like any other
                    // box.
                    elements.Add(new ElementRef(floatBox));
                }
            }

            else
            {
                elements.Add(new ElementRef(floatBox));
            }
            // Whichever branch ran above, a box floated left or right is also recorded in that
            // side's list and re-sorted by bottom. A holder can therefore appear in a float list
            // too, and other float kinds are kept only in the flow list.
            switch (floatBox.BoxStyles.Float)
            {

                case FloatKind.Left:

                    leftFloats.Add(new ElementRef(floatBox));
                    SortByBottom(leftFloats);
                    break;

                case FloatKind.Right:

                    rightFloats.Add(new ElementRef(floatBox));
                    SortByBottom(rightFloats);
                    break;
            }
        }

        /// <summary>
        /// Find maximum extent X of any element which lies in the line given.
        /// </summary>
        /// <param name="maxBoundry">Y of the line</param>		
        /// <returns>Maximum extent x, of the either floatbox defined as left or no float at all</returns>
        internal Length2 GetLeftClearance(Length2 maxBoundry)
        {
            // Returns the largest right edge (X + Width) among left floats whose span [Y, Y +
            // Height) contains maxBoundry, or zero when none does. A float ending exactly at
            // maxBoundry is excluded. Every left float is scanned, regardless of leftStartIndex.
            Length2 maximumBoundry = Length2.Zero;
            LayoutElement sourceFloatBox = null;
            //Get the float location and float start.

            for (int sourceActionId = 0; sourceActionId < leftFloats.Count; sourceActionId++)
            {
                sourceFloatBox = leftFloats[sourceActionId].Element;
                if (Length2.LessThanOrEqual(sourceFloatBox.Y, maxBoundry) && Length2.GreaterThan(Length2.Add(sourceFloatBox.Y, sourceFloatBox.Height), maxBoundry))
                {
                    if (Length2.LessThan(maximumBoundry, Length2.Add(sourceFloatBox.X, sourceFloatBox.Width)))
                    {
                        maximumBoundry = Length2.Add(sourceFloatBox.X, sourceFloatBox.Width);

                        //Check for partition
                        if (sourceFloatBox.Index >= 1)
                        {
                            // For a float whose Index is 1 or more, ParentLeftBoxAreaWidth is
                            // subtracted from that candidate, and the reduced value is what later
                            // floats must beat. Example: a covering float with X 40 and Width 60
                            // gives 100 at Index 0, and 70 at Index 1 with ParentLeftBoxAreaWidth
                            // 30.
                            maximumBoundry = Length2.Subtract(maximumBoundry, sourceFloatBox.ParentLeftBoxAreaWidth);
                        }
                    }

                }
            }

            return maximumBoundry;
        }

        /// <summary>
        /// Find minimum extent X of any element which lies in the line given.
        /// </summary>
        /// <param name="maxBoundry">Y of the line</param>
        /// <returns>Maximum extent x, of the either floatbox defined as left or no float at all</returns>
        internal Length2 GetRightClearance(Length2 maxBoundry, LayoutElement boxElement)
        {
            // Starts from the box's MaximumWidth and lowers it to the smallest X of a right float
            // covering the line. The difference is the width those floats take from the right, and
            // tempBoundry keeps the caller's line value for each float.
            Length2 minimumBoundry = boxElement.MaximumWidth;
            Length2 maximumBoundry = minimumBoundry;

            Length2 yetAnotherBoundry = Length2.Zero;
            LayoutElement sourceFloatBox = null;
            //Get the float location

            Length2 tempBoundry = maxBoundry;
            for (int sourceActionId = 0; sourceActionId < rightFloats.Count; sourceActionId++)
            {
                sourceFloatBox = rightFloats[sourceActionId].Element;

                // The float's Y and the line are converted to a number, truncated to three decimal
                // places and converted back before the top comparison. A top that differs from the
                // line only after the third decimal therefore counts as starting on it. The bottom
                // check uses the float's untruncated bottom.
                Length2 truncate1000 = Length2.Convert(Math.Truncate(((float)Length2.Convert(sourceFloatBox.Y) * 1000.0))/1000.0);
                maxBoundry = Length2.Convert(Math.Truncate(((float)Length2.Convert(maxBoundry) * 1000.0))/1000.0);

                if (Length2.LessThanOrEqual(truncate1000, maxBoundry) && Length2.GreaterThan(Length2.Add(sourceFloatBox.Y , sourceFloatBox.Height), maxBoundry) && Length2.GreaterThan(minimumBoundry, sourceFloatBox.X ))
                {
                    minimumBoundry = sourceFloatBox.X;
                }
                maxBoundry = tempBoundry;
            }

            // A result of zero means no right float covers the line or none starts left of
            // MaximumWidth. Otherwise the result is MaximumWidth minus the leftmost covering X,
            // less 0.0001. Example: MaximumWidth 200 and a covering float at X 150 give 49.9999.
            if (Length2.NotEqual(minimumBoundry , maximumBoundry))
            {
                yetAnotherBoundry = Length2.Subtract(Length2.Subtract(maximumBoundry, minimumBoundry) , Length2.Convert( 0.0001));
            }
            return yetAnotherBoundry;
        }

        /// <summary>
        /// Find minimum extent X of any element which lies in the line given.
        /// </summary>
        /// <param name="maxBoundry">Y of the line</param>
        /// <returns>Maximum extent x, of the either floatbox defined as left or no float at all</returns>
        internal Length2 GetRightFloatEdge(Length2 maxBoundry, Length2 maxWidth)
        {
            // Same measure as GetRightClearance, but taken against the given maxWidth. It skips
            // floats before rightStartIndex, also counts a float whose bottom equals the line, and
            // truncates only the float's Y, not the line. Example: maxWidth 300 and a covering
            // float at X 220 give 79.9999; with none it returns zero.
            Length2 minimumBoundry = maxWidth;
            Length2 maximumBoundry = minimumBoundry;

            Length2 yetAnotherBoundry = Length2.Zero;
            LayoutElement sourceFloatBox = null;
            //Get the float location

            for (int sourceActionId = rightStartIndex; sourceActionId < rightFloats.Count; sourceActionId++)
            {
                sourceFloatBox = rightFloats[sourceActionId].Element;

                if (Length2.LessThanOrEqual(Length2.Convert(Math.Truncate(((float)Length2.Convert(sourceFloatBox.Y) * 1000.0))/1000.0) , maxBoundry) && Length2.GreaterThanOrEqual(Length2.Add(sourceFloatBox.Y , sourceFloatBox.Height), maxBoundry) && Length2.GreaterThan(minimumBoundry, sourceFloatBox.X ))
                {
                    minimumBoundry = sourceFloatBox.X ;
                }
            }

            if (Length2.NotEqual(minimumBoundry, maximumBoundry))
            {
                yetAnotherBoundry = Length2.Subtract(Length2.Subtract(maximumBoundry, minimumBoundry) , Length2.Convert(0.0001));
            }
            return yetAnotherBoundry;
        }

        /// <summary>
        /// Find minimum extent X of any element which lies in the line given.
        /// </summary>
        /// <param name="maxBoundry">Y of the line</param>
        /// <returns>Maximum extent x, of the either floatbox defined as left or no float at all</returns>
        internal Length2 GetRightFloatLeftEdge(Length2 maxBoundry, Length2 maxWidth)
        {
            // Returns the largest X of a right float that covers the line (bottom inclusive, from
            // rightStartIndex on) and does not start past maxWidth, or zero when none qualifies. A
            // float at X 0 is never chosen, because X must exceed the running value. Example:
            // covering floats at X 120 and 160 with maxWidth 150 give 120.
            Length2 minimumBoundry = Length2.Zero;
            LayoutElement sourceFloatBox = null;

            //search the stack elements for right float and check last right float element which is <= maxWidth
            for (int sourceActionId = rightStartIndex; sourceActionId < rightFloats.Count; sourceActionId++)
            {
                sourceFloatBox = rightFloats[sourceActionId].Element;
                if (Length2.LessThanOrEqual(Length2.Convert(Math.Truncate(((float)Length2.Convert(sourceFloatBox.Y) * 1000.0))/1000.0), maxBoundry) && Length2.GreaterThanOrEqual(Length2.Add(sourceFloatBox.Y , sourceFloatBox.Height), maxBoundry) && Length2.GreaterThan(sourceFloatBox.X , minimumBoundry) && Length2.LessThanOrEqual(sourceFloatBox.X , maxWidth))
                {
                    minimumBoundry = sourceFloatBox.X ;
                }

            }

            return minimumBoundry;
        }

        /// <summary>
        /// Find maximum extent X of any left float element which lies on the line given
        /// </summary>
        /// <param name="line1">Line1</param>			
        /// <returns>Maximum extent X, of the either floatbox defined as left or no float at all</returns>
        internal Length2 GetLeftFloatRightEdge(Length2 line1)
        {
            // Works like GetLeftClearance without the Index adjustment. A float whose top Y
            // exceeds line1 by up to 0.001 still counts as on the line. Example: line1 50 and a
            // float at Y 50.0005, X 0, Width 80 and positive height give 80.
            Length2 maximumBoundry = Length2.Zero;
            LayoutElement sourceFloatBox = null;
            //Get the float location
            for (int sourceActionId = 0; sourceActionId < leftFloats.Count; sourceActionId++)
            {
                sourceFloatBox = leftFloats[sourceActionId].Element;

                if (Length2.LessThanOrEqual(sourceFloatBox.Y, Length2.Add(line1, Length2.Convert(.001))) && Length2.GreaterThan(Length2.Add(sourceFloatBox.Y , sourceFloatBox.Height), line1) && Length2.LessThan(maximumBoundry, Length2.Add(sourceFloatBox.X , sourceFloatBox.Width)))
                {
                    maximumBoundry = Length2.Add(sourceFloatBox.X , sourceFloatBox.Width);
                }
            }

            return maximumBoundry;
        }

        /// <summary>
        /// Get the width taken by left floats at the given line and the width that remains between the floats
        /// </summary>
        internal Length2 ProcessFloatsAt(Length2 maxBoundry, ref Length2 boundry, Length2 maxBound, LayoutElement boxElement)
        {
            // Unlike the other queries, floats are chosen here by their top being at or past the
            // line (Y >= maxBoundry), not by covering it. floatWidth becomes the largest right
            // edge of such left floats. For right floats, maximumBoundry starts at maxBound and
            // keeps the smallest such X.
            Length2 floatWidth = Length2.Zero;
            Length2 minimumBoundry = Length2.Zero;

            Length2 maximumBoundry = maxBound;
            LayoutElement sourceFloatBox = null;
            //Get the float location
            for (int sourceActionId = leftStartIndex; sourceActionId < leftFloats.Count; sourceActionId++)
            {
                sourceFloatBox = leftFloats[sourceActionId].Element;
                if (Length2.GreaterThanOrEqual(sourceFloatBox.Y, maxBoundry) && Length2.LessThan(floatWidth, Length2.Add(sourceFloatBox.X , sourceFloatBox.Width)))
                {
                    floatWidth = Length2.Add(sourceFloatBox.X , sourceFloatBox.Width);
                }

                // When the box does not have IsFloatEnable set, each left float ending at or
                // before the line advances leftStartIndex. Because leftFloats is sorted by bottom,
                // those floats form a run starting at the old index, so later scans skip exactly
                // them. The loop's start was read once on entry, so the increment does not change
                // this loop.
                if (!(boxElement.IsFloatEnable) && Length2.LessThanOrEqual(Length2.Add(sourceFloatBox.Y, sourceFloatBox.Height), maxBoundry))
                {
                    ++leftStartIndex;
                }

            }

            for (int sourceActionId = rightStartIndex; sourceActionId < rightFloats.Count; sourceActionId++)
            {
                sourceFloatBox = rightFloats[sourceActionId].Element;
                if (Length2.GreaterThanOrEqual(sourceFloatBox.Y, maxBoundry) && Length2.GreaterThan(maximumBoundry, sourceFloatBox.X ))
                {
                    maximumBoundry = sourceFloatBox.X ;
                }

                // Right floats that end at or before the line are skipped in later scans in the
                // same way, through rightStartIndex.
                if (!(boxElement.IsFloatEnable) && Length2.LessThanOrEqual(Length2.Add(sourceFloatBox.Y, sourceFloatBox.Height), maxBoundry))
                {
                    ++rightStartIndex;
                }
            }


            // The right-side width is maxBound minus the leftmost chosen right X, or zero if none
            // was chosen. The ref parameter boundry receives the width left between the two sides.
            // Example: maxBound 300, a left edge of 80 and a right float at X 250 give boundry =
            // 300 - 80 - 50 = 170, and the method returns 80.
            if (Length2.NotEqual(maximumBoundry, maxBound))
            {
                minimumBoundry = Length2.Subtract(maxBound, maximumBoundry);
            }

            boundry = Length2.Subtract(Length2.Subtract(maxBound, floatWidth) , minimumBoundry);
            return floatWidth;
        }

        /// <summary>
        /// Gets the next Y boundry based on the current CanGrow and Float heights
        /// </summary>
        internal Length2 GetFloatClearanceBottom(Length2 maxBoundry, Length2 maxBound, ref bool targetStackHasElements)
        {
            //Get Lowest next (boundry) element boundry for float elements

            Length2 leftNextBoundry = Length2.MaxValue;
            // maximumBoundry collects the left-side bottom and minimumBoundry the right-side
            // bottom. Both stay zero when no float qualifies.
            Length2 maximumBoundry = Length2.Zero;
            Length2 minimumBoundry = Length2.Zero;
            LayoutElement sourceFloatBox = null;
            //1
            for (int lefBoundryDest = leftFloats.Count - 1; lefBoundryDest >= 0; lefBoundryDest--)
            {
                sourceFloatBox = leftFloats[lefBoundryDest].Element;

                // A float qualifies when it covers maxBoundry (bottom inclusive) and its right
                // edge X + Width reaches at least maxBound. Scanning from the end visits floats
                // from the deepest bottom upward, so the first qualifying float whose bottom lies
                // strictly past the line is the deepest one, and the loop stops there.
                if (Length2.LessThanOrEqual(sourceFloatBox.Y , maxBoundry) && Length2.GreaterThanOrEqual(Length2.Add(sourceFloatBox.Y , sourceFloatBox.Height), maxBoundry) && Length2.LessThanOrEqual(maxBound, Length2.Add(sourceFloatBox.X , sourceFloatBox.Width)))
                {
                    leftNextBoundry = Length2.Add(sourceFloatBox.Y, sourceFloatBox.Height);

                    if (Length2.GreaterThan(leftNextBoundry, maximumBoundry) && Length2.GreaterThan(leftNextBoundry, maxBoundry))
                    {
                        maximumBoundry = leftNextBoundry;
                        // targetStackHasElements is only ever set to true, here and in the
                        // right-side loop, so the caller's initial value remains when nothing
                        // qualifies.
                        targetStackHasElements = true;
                        break;
                    }
                }
            }

            //2
            for (int rightBoundryDest = rightFloats.Count - 1; rightBoundryDest >= 0; rightBoundryDest--)
            {
                sourceFloatBox = rightFloats[rightBoundryDest].Element;


                if (Length2.LessThanOrEqual(sourceFloatBox.Y , maxBoundry) && Length2.GreaterThanOrEqual(Length2.Add(sourceFloatBox.Y , sourceFloatBox.Height), maxBoundry) && Length2.LessThanOrEqual(maxBound, Length2.Add(sourceFloatBox.X , sourceFloatBox.Width)))
                {
                    leftNextBoundry = Length2.Add(sourceFloatBox.Y, sourceFloatBox.Height);
                    if (Length2.GreaterThan(leftNextBoundry, minimumBoundry) && Length2.GreaterThan(leftNextBoundry, maxBoundry))
                    {
                        minimumBoundry = leftNextBoundry;
                        targetStackHasElements = true;
                        break;
                    }
                }
            }

            //3
            leftNextBoundry = Length2.GreaterThan(maximumBoundry, minimumBoundry) ? maximumBoundry : minimumBoundry;

            if (Length2.Equal(leftNextBoundry, Length2.MaxValue) || Length2.Equal(leftNextBoundry, Length2.Zero))
            {
                return Length2.Add(maxBoundry, Length2.Convert(0.0001));

            }

            return Length2.Add(leftNextBoundry , Length2.Convert(0.0001));

        }

        /// <summary>
        /// Get next boundry based on the values of canGrow and canShrink
        /// </summary>
        internal Length2 GetNextClearPosition(Length2 maxBoundry)
        {
            // Finds the nearest float bottom at or past maxBoundry and returns it plus 0.001, or
            // returns maxBoundry unchanged when no float reaches it. Tops are not checked, so a
            // float lying wholly past the line also counts. All floats are scanned, regardless of
            // the start indices.
            LayoutElement floatBoxLeft = null;

            // minimumBoundryRight holds the smallest qualifying bottom among left floats, and
            // minimumBoundryLeft the smallest among right floats. MaxValue marks a side with no
            // qualifying float.
            Length2 minimumBoundryRight = Length2.MaxValue;
            Length2 minimumBoundryLeft = Length2.MaxValue;

            for (int sourceActionId = 0; sourceActionId < leftFloats.Count; sourceActionId++)
            {
                floatBoxLeft = leftFloats[sourceActionId].Element;

                if (Length2.GreaterThan(minimumBoundryRight, (Length2.Add(floatBoxLeft.Y, floatBoxLeft.Height))) && Length2.LessThanOrEqual(maxBoundry, Length2.Add(floatBoxLeft.Y, floatBoxLeft.Height)))
                {
                    minimumBoundryRight = Length2.Add(floatBoxLeft.Y, floatBoxLeft.Height);
                }
            }

            for (int sourceActionId = 0; sourceActionId < rightFloats.Count; sourceActionId++)
            {
                floatBoxLeft = rightFloats[sourceActionId].Element;

                if (Length2.GreaterThan(minimumBoundryLeft, (Length2.Add(floatBoxLeft.Y, floatBoxLeft.Height))) && Length2.LessThanOrEqual(maxBoundry, Length2.Add(floatBoxLeft.Y, floatBoxLeft.Height)))
                {
                    minimumBoundryLeft = Length2.Add(floatBoxLeft.Y, floatBoxLeft.Height);
                }
            }

            if (Length2.NotEqual(minimumBoundryLeft, Length2.MaxValue))
            {
                if (Length2.NotEqual(minimumBoundryRight, Length2.MaxValue) && Length2.LessThan(minimumBoundryRight, minimumBoundryLeft))
                {
                    maxBoundry = Length2.Add(minimumBoundryRight, Length2.Convert(0.001));
                }
                else
                {
                    maxBoundry = Length2.Add(minimumBoundryLeft, Length2.Convert(0.001));
                }
            }
            else if (Length2.NotEqual(minimumBoundryRight, Length2.MaxValue))
            {
                maxBoundry = Length2.Add(minimumBoundryRight, Length2.Convert(0.001));
            }

            return maxBoundry;
        }

        /// <summary>
        /// Scans every flow element, floats or not. For each element whose Id equals 1946 and whose
        /// bottom is at or past maxBoundry, it keeps that element's Height, so the last match in
        /// list order wins. Returns MaxValue when nothing matches.
        /// </summary>
        internal Length2 GetPendingHeight(Length2 maxBoundry)
        {
            LayoutElement floatBoxLeft = null;

            Length2 minimumBoundryRight = Length2.MaxValue;

            for (int sourceActionId = 0; sourceActionId < elements.Count; sourceActionId++)
            {
                floatBoxLeft = elements[sourceActionId].Element;

                if (floatBoxLeft.Id == 1946 && Length2.LessThanOrEqual(maxBoundry, Length2.Add(floatBoxLeft.Y, floatBoxLeft.Height)))
                {
                    minimumBoundryRight = floatBoxLeft.Height;
                }
            }

            return minimumBoundryRight;
        }

        /// <summary>
        /// Calculate the left & right boundry with the given left & right Y boundry
        /// </summary>
        /// <param name="leftEnable">Left active</param>
        /// <param name="rightEnable">Right Active</param>
        /// <param name="maxBoundry">Y boundry</param>
        /// <param name="isDepthAvailable">Available height of the active elements</param>
        internal Length2 ComputeClearance(bool leftEnable, bool rightEnable, Length2 maxBoundry, bool isDepthAvailable)
        {
            // For each enabled side, takes the largest GetFloatDepth among floats covering
            // maxBoundry (bottom inclusive), then returns the larger of the two sides. The result
            // is zero when nothing qualifies or neither side is enabled. A float ending exactly at
            // the line passes the cover test but has zero depth. Every float is scanned,
            // regardless of the start indices.
            int leftCount = leftFloats.Count;
            int rightCount = rightFloats.Count;

            LayoutElement floatbox = null;

            Length2 minimumBoundryLeft = Length2.Zero;
            Length2 minimumBoundryRight = Length2.Zero;
            Length2 maximumBoundry = Length2.Zero;

            // With both sides enabled, the three branches differ only in which side holds floats.
            // If neither side holds one, every value stays zero.
            if ((leftEnable & rightEnable))
            {
                if (leftCount >= 1 && rightCount >= 1)
                {
                    for (int count = leftCount - 1; count >= 0; count--)
                    {
                        floatbox = leftFloats[count].Element;
                        if (Length2.LessThanOrEqual(floatbox.Y, maxBoundry) && Length2.GreaterThanOrEqual(Length2.Add(floatbox.Y, floatbox.Height), maxBoundry))
                        {
                            minimumBoundryLeft = GetFloatDepth(floatbox, maxBoundry, isDepthAvailable);
                            if (Length2.GreaterThan(minimumBoundryLeft, maximumBoundry))
                            {
                                maximumBoundry = minimumBoundryLeft;
                            }
                        }
                    }

                    minimumBoundryLeft = maximumBoundry;
                    maximumBoundry = Length2.Zero;

                    for (int count = rightCount - 1; count >= 0; count--)
                    {
                        floatbox = rightFloats[count].Element;
                        if (Length2.LessThanOrEqual(floatbox.Y, maxBoundry) && Length2.GreaterThanOrEqual(Length2.Add(floatbox.Y, floatbox.Height), maxBoundry))
                        {

                            minimumBoundryRight = GetFloatDepth(floatbox, maxBoundry, isDepthAvailable);
                            if (Length2.GreaterThan(minimumBoundryRight, maximumBoundry))
                            {
                                maximumBoundry = minimumBoundryRight;
                            }
                        }
                    }

                    minimumBoundryRight = maximumBoundry;
                    maximumBoundry = Length2.Zero;
                    maxBoundry = Length2.GreaterThan(minimumBoundryLeft, minimumBoundryRight) ? minimumBoundryLeft : minimumBoundryRight;
                }
                else if (leftCount >= 1 && rightCount == 0)
                {
                    for (int count = leftCount - 1; count >= 0; count--)
                    {
                        floatbox = leftFloats[count].Element;
                        if (Length2.LessThanOrEqual(floatbox.Y, maxBoundry) && Length2.GreaterThanOrEqual(Length2.Add(floatbox.Y, floatbox.Height), maxBoundry))
                        {
                            minimumBoundryLeft = GetFloatDepth(floatbox, maxBoundry, isDepthAvailable);
                            if (Length2.GreaterThan(minimumBoundryLeft, maximumBoundry))
                            {
                                maximumBoundry = minimumBoundryLeft;
                            }
                        }
                    }

                    minimumBoundryLeft = maximumBoundry;
                    maximumBoundry = Length2.Zero;

                }
                else if (rightCount >= 1 && leftCount == 0)
                {
                    for (int count = rightCount - 1; count >= 0; count--)
                    {
                        floatbox = rightFloats[count].Element;
                        if (Length2.LessThanOrEqual(floatbox.Y, maxBoundry) && Length2.GreaterThanOrEqual(Length2.Add(floatbox.Y, floatbox.Height), maxBoundry))
                        {
                            minimumBoundryRight = GetFloatDepth(floatbox, maxBoundry, isDepthAvailable);
                            if (Length2.GreaterThan(minimumBoundryRight, maximumBoundry))
                            {
                                maximumBoundry = minimumBoundryRight;
                            }
                        }
                    }

                    minimumBoundryRight = maximumBoundry;
                    maximumBoundry = Length2.Zero;
                }
            }
            else
            {
                // With at most one side enabled, only that side is measured, and the other side
                // contributes zero.
                if (leftEnable)
                {
                    if (leftCount >= 1)
                    {
                        for (int count = leftCount - 1; count >= 0; count--)
                        {
                            floatbox = leftFloats[count].Element;
                            if (Length2.LessThanOrEqual(floatbox.Y, maxBoundry) && Length2.GreaterThanOrEqual(Length2.Add(floatbox.Y, floatbox.Height), maxBoundry))
                            {
                                minimumBoundryLeft = GetFloatDepth(floatbox, maxBoundry, isDepthAvailable);
                                if (Length2.GreaterThan(minimumBoundryLeft, maximumBoundry))
                                {
                                    maximumBoundry = minimumBoundryLeft;
                                }
                            }
                        }
                        minimumBoundryLeft = maximumBoundry;
                        maximumBoundry = Length2.Zero;
                    }
                    else
                    {
                        maxBoundry = Length2.Zero;
                    }
                }

                if (rightEnable)
                {
                    for (int count = rightCount - 1; count >= 0; count--)
                    {
                        floatbox = rightFloats[count].Element;
                        if (Length2.LessThanOrEqual(floatbox.Y, maxBoundry) && Length2.GreaterThanOrEqual(Length2.Add(floatbox.Y, floatbox.Height), maxBoundry))
                        {
                            minimumBoundryRight = GetFloatDepth(floatbox, maxBoundry, isDepthAvailable);
                            if (Length2.GreaterThan(minimumBoundryRight, maximumBoundry))
                            {
                                maximumBoundry = minimumBoundryRight;
                            }
                        }
                    }

                    minimumBoundryRight = maximumBoundry;
                    maximumBoundry = Length2.Zero;
                }
            }


            Length2 width = Length2.GreaterThan(minimumBoundryLeft, minimumBoundryRight) ? minimumBoundryLeft : minimumBoundryRight;

            maxBoundry = width;
            return width;
        }

        /// <summary>
        /// Get the maximum bottom of the active floats
        /// </summary>
        internal Length2 GetMaxBottom()
        {
            // Returns the deepest bottom (Y + Height) among floats from the start indices on, or
            // zero when none remain. Floats that ProcessFloatsAt has moved past are therefore left
            // out.
            Length2 boundry = Length2.Zero;
            LayoutElement floatBox = null;

            //Check left boundry height
            for (int count = leftStartIndex; count < leftFloats.Count; count++)
            {
                floatBox = leftFloats[count].Element;
                if (Length2.GreaterThan(Length2.Add(floatBox.Y, floatBox.Height), boundry))
                {
                    boundry = Length2.Add(floatBox.Y, floatBox.Height);
                }
            }

            //Check right boundry height
            for (int count = rightStartIndex; count < rightFloats.Count; count++)
            {
                floatBox = rightFloats[count].Element;
                if (Length2.GreaterThan(Length2.Add(floatBox.Y, floatBox.Height), boundry))
                {
                    boundry = Length2.Add(floatBox.Y, floatBox.Height);
                }
            }

            return boundry;
        }

        /// <summary>
        /// Get the maxleft boundry
        /// </summary>
        internal Length2 GetMaxRight()
        {
            // Returns the largest right edge (X + Width) among both left and right floats from the
            // start indices on, or zero if none remain.
            Length2 leftBoundry = Length2.Zero;
            LayoutElement floatBox = null;

            //Check left boundry width
            for (int count = leftStartIndex; count < leftFloats.Count; count++)
            {
                floatBox = leftFloats[count].Element;
                if (Length2.GreaterThan(Length2.Add(floatBox.X, floatBox.Width), leftBoundry))
                {
                    leftBoundry = Length2.Add(floatBox.X, floatBox.Width);
                }
            }

            //Check right boundry width
            for (int count = rightStartIndex; count < rightFloats.Count; count++)
            {
                floatBox = rightFloats[count].Element;
                if (Length2.GreaterThan(Length2.Add(floatBox.X, floatBox.Width), leftBoundry))
                {
                    leftBoundry = Length2.Add(floatBox.X, floatBox.Width);
                }
            }
            return leftBoundry;
        }


        /// <summary>
        /// Get copy of stack memories
        /// </summary>
        internal FloatLayoutManager Clone()
        {
            // The new manager keeps only the holder slots still waiting for an in-flow element.
            // Its float lists stay empty and both start indices are zero.
            FloatLayoutManager ar = new FloatLayoutManager();
            // The clone gets its own copy of holderIndices, so renumbering it below leaves this
            // manager's indices as they are.
            ar.holderIndices = new List<int>(holderIndices);
            // The entries at the queued positions are appended in queue order, so position k of
            // the copy holds the k-th pending holder. Example: queue [2, 5] copies elements[2] and
            // elements[5], and the queue becomes [0, 1].
            foreach (int i in holderIndices)
            {
                ar.elements.Add(elements[i]);
            }
            // The renumbering makes each queued index point into the compact list just built
            // rather than into this manager's list.
            for (int i = 0; i < ar.holderIndices.Count; i++)
            {
                ar.holderIndices[i] = i;
            }
            return ar;
        }

        /// <summary>
        /// Walks every flow element and tracks three candidates. For a box with a Top style the
        /// candidate is Top + Height, taken only when Y + Top + Height beats the running value. For
        /// a box with a Bottom style it is footnotePlaceEstimation, and for any other box whose
        /// bottom passes toBeCompared it is its Height. At most one candidate is promoted per
        /// element, in that order of priority.
        /// </summary>
        internal Length2 GetFloatTopOffset(Length2 footnotePlaceEstimation, ref bool isBoundryNotAvailable)
        {
            Length2 toBeCompared = Length2.Zero;
            Length2 minimumPageHeight = Length2.Zero;
            Length2 maximumPageHeight = Length2.Zero;
            Length2 topFootNoteY = Length2.Zero;

            Length2 greatestHeight = Length2.Zero;
            Length2 currentHeight = Length2.Zero;
            bool needingBound = false;

            LayoutElement currentObject = null;
            for (int count = 0; count < elements.Count; count++)
            {
                currentObject = elements[count].Element;
                if (currentObject.BoxStyles.Top != null)
                {
                    if (Length2.GreaterThan(Length2.Add(Length2.Add(currentObject.Y, currentObject.BoxStyles.Top.Value) , currentObject.Height), minimumPageHeight))
                    {
                        minimumPageHeight = Length2.Add(currentObject.BoxStyles.Top.Value , currentObject.Height);
                        needingBound = true;
                    }
                }
                else if (currentObject.BoxStyles.Bottom != null)
                {
                    topFootNoteY = footnotePlaceEstimation;
                }
                else if (Length2.GreaterThan(Length2.Add(currentObject.Y, currentObject.Height), toBeCompared))
                {
                    currentHeight = currentObject.Height;
                }

                if (Length2.GreaterThan(minimumPageHeight, maximumPageHeight))
                {
                    maximumPageHeight = minimumPageHeight;
                    minimumPageHeight = Length2.Zero;
                }
                else if (Length2.GreaterThan(topFootNoteY, greatestHeight))
                {
                    greatestHeight = topFootNoteY;
                    topFootNoteY = Length2.Zero;
                }
                else if (Length2.GreaterThan(currentHeight, toBeCompared))
                {
                    toBeCompared = currentHeight;
                    currentHeight = Length2.Zero;
                    isBoundryNotAvailable = true;
                }

                // Once an unpositioned box's height has been taken, isBoundryNotAvailable becomes
                // true, and a true value passed in has the same effect. From then on the
                // positioned values no longer overwrite toBeCompared. Otherwise it follows the
                // Top-based maximum, or the footnote estimate when no Top style was seen. Example:
                // one element with Y 5, Top 10 and Height 30 gives 40.
                if (!isBoundryNotAvailable)
                {
                    if (needingBound)
                    {
                        toBeCompared = maximumPageHeight;
                    }
                    else if (Length2.GreaterThan(greatestHeight, Length2.Zero))
                    {
                        toBeCompared = greatestHeight;
                    }
                }
            }
            return toBeCompared;
        }
    }

}
