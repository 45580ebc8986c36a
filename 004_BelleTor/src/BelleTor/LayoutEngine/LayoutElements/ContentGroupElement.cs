/*
 * Groups child report elements into one block that can be laid out only inside an expandable
 * record. The constructor builds the child collection, links children to the containers that
 * enclose them, and registers the group by Id. Arranging into a record wraps the children in a
 * PageRecordElement carrying the group's geometry, splittable flag and relationship data. It then
 * arranges each child into that element and adds it to the record as both an element and an
 * expander. Arranging into a plain element collection throws.
 */
using System;
using Graphics.BelleTor;
using Native.Constants;
using ReportRendering;
using Units;

namespace BelleTor.LayoutEngine.LayoutElements
{
    internal class ContentGroupElement: ReportElement
    {
        private Length2 height;
        private Length2 width;
        private Length2 x;
        private Length2 y;
        /// <summary>
        /// Passed unchanged to the PageRecordElement; the group itself never reads it.
        /// </summary>
        private bool splittable;
        private ElementCollection elements;
        /// <summary>
        /// Set by AssignRelationships once any child has been linked to an enclosing container. It
        /// is passed on to the PageRecordElement.
        /// </summary>
        private bool hasRelationships;
        private short relationshipId=short.MinValue;

		internal ContentGroupElement(ILayoutItem scope, ContentGroupData contentGroup)
		{
            x = contentGroup.X;
            y = contentGroup.Y;
            width = contentGroup.Width;
            height = contentGroup.Height;
            splittable = contentGroup.Splittable;
            elements = new ElementCollection(scope, contentGroup.Elements);
            // Relationships are assigned right after the children are built, since linking reads
            // their top and bottom edges.
            AssignRelationships();
            scope.LayoutPart.DocumentLayout.RegisterElement(contentGroup.Id, this); 
            if (!scope.AllowPageAggregateFunctions)
            {
                FixedLayout.AddDetailElementId(scope, contentGroup.Id);
            }
		}

        internal override void Arrange(ReportRendering.ElementCollection collection, LayoutContext context)
        {
            throw new LayoutException("A content group can only be placed in the detail of a report.");
        }

        internal override void Arrange(ExpandableRecord record, LayoutContext context)
        {
            if (elements != null)
            {
                // The record element is created before the children are arranged, because each
                // child arranges into pageRecord.Record rather than into the outer record.
                PageRecordElement pageRecord = new PageRecordElement(x, y, height, splittable, relationshipId, hasRelationships, elements);
                for (int i = 0; i < elements.Count; i++)
                {
                    elements[i].Arrange(pageRecord.Record, context);
                }
                pageRecord.SetRelationshipId = relationshipId;
                record.AddElement( (DocumentElement) ((object) pageRecord));
                record.Expanders.AddExpander(pageRecord);
            }
        }

        /// <summary>
        /// Links each child marked Container to every other ContainerElement child whose bottom
        /// edge lies below the container's top and at or above its bottom. For example, with a
        /// container from 0 to 100 and a child from 20 to 50, 0 &lt; 50 and 100 &gt;= 50 hold. The
        /// child gets id 0 if it had none, and the container receives 0 through Apply. A child's
        /// top is not checked, so one from -10 to 50 qualifies too.
        /// </summary>
        private void AssignRelationships()
        {
            short nextId = 0;
            for (int i = 0; i < elements.Count; i++)
            {
                if (elements[i].Container)
                {
                    for (int j = 0; j < elements.Count; j++)
                    {
                        if (elements[j].ContainerElement && ((Length2.LessThan(elements[i].TopY, elements[j].BottomY) && Length2.GreaterThanOrEqual(elements[i].BottomY, elements[j].BottomY)) && (i != j)))
                        {
                            // A child already numbered by an earlier container keeps its id, so
                            // two containers enclosing it share that id, and ids count up from 0
                            // only over children that get one.
                            if (elements[j].RelationshipId == short.MinValue)
                            {
                                elements[j].RelationshipId = ((short) (nextId++));
                            }
                            hasRelationships = true;
                            elements[i].Apply(elements[j].RelationshipId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always true, so a group nested among another group's children can itself be linked to an
        /// enclosing container.
        /// </summary>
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
                return relationshipId;
            }
            set
            {
                relationshipId = value;
            }
        }

        /// <summary>
        /// Group edges are y and y plus height, used when an enclosing group compares this group
        /// against its containers.
        /// </summary>
        internal override Length2 TopY
        {
            get
            {
                return y;
            }
        }

        internal override Length2 BottomY
        {
            get
            {
                return Length2.Add(y, height);
            }
        }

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

        public ElementCollection Elements
        {
            get
            {
                return elements;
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
    }
}
