/*
 * Defines a collection of child elements drawn inside a rectangle of its own, and the curve
 * segment types that each write one curve step of a path. PositionedBlock shifts the writer's
 * dimensions to its rectangle around drawing its children, reports its vertical extent for layout
 * and moves with MoveUp and ApplyState. The curve segments share the abstract CurveSegment base,
 * whose Draw each subclass implements by writing one control point and an end point.
 */
namespace BelleTor.PageElements
{
    internal class PositionedBlock : ElementCollection
    {
        private float x;
        private float y;
        private float width;
        private float height;
        /// <summary>
        /// Starts at -32768, the smallest short value; Clone carries it over and SetRelationshipId
        /// replaces it.
        /// </summary>
        private short relationshipId = -32768;

        internal PositionedBlock()
        {
        }
        public PositionedBlock(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
        /// <summary>
        /// Draws nothing when the collection is empty. Otherwise the dimension shift and
        /// ResetDimensions bracket the child drawing, so the shift applies only to it.
        /// </summary>
        public override void Draw(Core.BelleTor.IO.ContentWriter writer)
        {
            if (this.HasElements)
            {
                writer.SetDimensionsShift(this.x, this.y, this.width, this.height);
                base.Draw(writer);
                writer.ResetDimensions();
            }
        }
        public float X
        {
            get
            {
                return this.x;
            }
            set
            {
                this.x = value;
            }
        }
        public float Y
        {
            get
            {
                return this.y;
            }
            set
            {
                this.y = value;
            }
        }
        public float Width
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
        public float Height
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
        /// <summary>
        /// Top is the block's y and Bottom is y plus height, so a block at y 100 with height 40
        /// spans 100 to 140.
        /// </summary>
        internal override Units.Length2 Top
        {
            get
            {
                return Units.Length2.FromSingle(this.Y);
            }
        }
        internal override Units.Length2 Bottom
        {
            get
            {
                return Units.Length2.FromSingle(this.Y + this.height);
            }
        }
        /// <summary>
        /// Always returns the deferred split action rather than a height, whatever start is.
        /// </summary>
        internal override Units.Length2 AdjustHeight(Units.Length2 start)
        {
            return App.Pagination.LayoutPartBuilder.SplitActionDefer;
        }
        /// <summary>
        /// Subtracts the offset from y, moving the block towards smaller y, the side where Top
        /// lies.
        /// </summary>
        internal override void MoveUp(Units.Length2 offset)
        {
            this.y -= (float)Units.Length2.ToDouble(offset);
        }
        /// <summary>
        /// Adds the expansion that the DrawContext gives for the block's current y. For example, a
        /// block at y 150 with an entry (100, 20) moves to 170.
        /// </summary>
        internal override void ApplyState(App.Tables.DrawContext context)
        {
            this.y += (float)Units.Length2.ToDouble(context.GetExpansion(Units.Length2.FromSingle(this.y)));
        }
        /// <summary>
        /// Copies the position, the size and the relationship id into a new block.
        /// </summary>
        internal override Graphics.BelleTor.DocumentElement Clone()
        {
            return new PositionedBlock(this.x, this.y, this.width, this.height)
            {
                relationshipId = this.relationshipId
            };
        }
        internal override short RelationshipId
        {
            get
            {
                return this.relationshipId;
            }
        }
        internal short SetRelationshipId
        {
            set
            {
                this.relationshipId = value;
            }
        }
    }
    internal class CurveYSegment : CurveSegment
    {
        private float x;
        private float y;
        private float sourceControlPointX;
        private float sourceControlPointY;
        public CurveYSegment(float x, float y, float sourceControlPointX, float sourceControlPointY)
        {
            this.x = x;
            this.y = y;
            this.sourceControlPointX = sourceControlPointX;
            this.sourceControlPointY = sourceControlPointY;
        }
        public float X
        {
            get
            {
                return this.x;
            }
            set
            {
                this.x = value;
            }
        }
        public float Y
        {
            get
            {
                return this.y;
            }
            set
            {
                this.y = value;
            }
        }
        public float SourceControlPointX
        {
            get
            {
                return this.sourceControlPointX;
            }
            set
            {
                this.sourceControlPointX = value;
            }
        }
        public float SourceControlPointY
        {
            get
            {
                return this.sourceControlPointY;
            }
            set
            {
                this.sourceControlPointY = value;
            }
        }
        /// <summary>
        /// Writes the source control point first and then the end point through Write_y.
        /// </summary>
        public override void Draw(Core.BelleTor.IO.ContentWriter writer)
        {
            writer.Write_y(this.sourceControlPointX, this.sourceControlPointY, this.x, this.y);
        }
    }
    internal abstract class CurveSegment
    {
        public abstract void Draw(Core.BelleTor.IO.ContentWriter writer);
    }

    internal class CurveVSegment : CurveSegment
    {
        private float x;
        private float y;
        private float destinationControlPointX;
        private float destinationControlPointY;
        public CurveVSegment(float x, float y, float destinationControlPointX, float destinationControlPointY)
        {
            this.x = x;
            this.y = y;
            this.destinationControlPointX = destinationControlPointX;
            this.destinationControlPointY = destinationControlPointY;
        }
        public float X
        {
            get
            {
                return this.x;
            }
            set
            {
                this.x = value;
            }
        }
        public float Y
        {
            get
            {
                return this.y;
            }
            set
            {
                this.y = value;
            }
        }
        public float DestinationControlPointX
        {
            get
            {
                return this.destinationControlPointX;
            }
            set
            {
                this.destinationControlPointX = value;
            }
        }
        public float DestinationControlPointY
        {
            get
            {
                return this.destinationControlPointY;
            }
            set
            {
                this.destinationControlPointY = value;
            }
        }
        /// <summary>
        /// Writes the destination control point first and then the end point through Write_v.
        /// </summary>
        public override void Draw(Core.BelleTor.IO.ContentWriter writer)
        {
            writer.Write_v(this.destinationControlPointX, this.destinationControlPointY, this.x, this.y);
        }
    }
}
