/*
 * Lays out the chosen Revit family instances in a single row and aims that row from a start point
 * toward a target point, all inside one transaction. OrderElements sorts the elements by up to two
 * named parameters, using GetValue to read each parameter's value. AlignSpaces then places each
 * instance edge to edge along the X axis from the origin and clears its rotation. It then turns
 * the whole set about the vertical axis through the origin and shifts it by the start point.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityClient.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClarityClient.Controllers.Space
{
    /// <summary>
    /// Holds one row's number, name, instances, start point and largest sizes. The constructor
    /// leaves MaxWidth and MaxHeight at zero.
    /// </summary>
    class FamilyLayoutRow
    {
        internal int RowNumber { get; set; }
        internal string Name { get; set; }
        internal List<FamilyInstance> Instances { get; set; }

        internal XYZ StartingPoint { get; set; }
        internal double MaxWidth { get; set; }
        internal double MaxHeight { get; set; }

        internal FamilyLayoutRow(int num, string name, XYZ start)
        {
            RowNumber = num;
            Name = name;
            Instances = new List<FamilyInstance>();
            StartingPoint = start;
        }

    }

    public class SpaceAlignController
    {
        private AlignSpacesOptions _options;
        private UIDocument _uiDocument;
        private Document _document;

        public SpaceAlignController(UIDocument doc, AlignSpacesOptions options)
        {
            _options = options;
            _document = doc.Document;
            _uiDocument = doc;
        }


        public void AlignSpaces(List<ElementId> references, XYZ startingPoint, XYZ targetPoint)
        {
            Transaction trans = new Transaction(_document, "Align Spaces");
            trans.Start();

            // Spacing is entered in the chosen unit, so it is converted to Revit internal units
            // before it is added to the widths.
            var spacing = UnitUtils.ConvertToInternalUnits(_options.Spacing,
                                                       _options.Unit);
            double x = 0;
            List<Element> families = OrderElements(references);
            List<ElementId> ids = new List<ElementId>();
            foreach (Element e in families)
            {
                ids.Add(e.Id);
                // The box is read before the element moves, so the width and depth reflect its
                // current orientation.
                BoundingBoxXYZ bb = e.get_BoundingBox(null);
                LocationPoint lp = e.Location as LocationPoint;

                // Elements without a point location still go into ids and are turned and moved
                // with the others. They do not advance x.
                if (lp != null)
                {
                    // The centre goes half a width past x. With width 4 and spacing 1, the first
                    // centre is at 2 and the next element starts at x = 5.
                    var w = bb.Max.X - bb.Min.X;
                    var h = bb.Max.Y - bb.Min.Y;
                    if (_options.Alignment == SpaceAlignment.Bottom)
                        h = -h;


                    double x1 = x + w / 2.0;
                    // The Y offset is half the depth, so one face lies on the X axis. When the
                    // target is left of the start, the row turns by more than 90 degrees and the
                    // sides swap, so the sign flips again.
                    if (targetPoint.X - startingPoint.X < 0)
                        h = -h;

                    lp.Point = new XYZ(x1, h / 2.0, 0);

                    // Turning by minus the current rotation about a vertical line through the
                    // point sets the rotation to zero.
                    lp.Rotate(Line.CreateBound(lp.Point, new XYZ(lp.Point.X, lp.Point.Y, 100)), -lp.Rotation);

                    x = x + spacing + w;
                }
            }

            double deltax = targetPoint.X - startingPoint.X;
            // A start of (0,0) and a target of (0,10) give π/2, so the row, built along +X, ends
            // up running along +Y.
            double angle = Math.Atan2(targetPoint.Y - startingPoint.Y, deltax);
            XYZ point1 = new XYZ(0, 0, 0);
            XYZ point2 = new XYZ(0, 0, 1);
            Line yaxis = Line.CreateBound(point1, point2);

            ElementTransformUtils.RotateElements(_document, ids, yaxis, angle);
            // The row was built around the origin, so moving by the start-point vector puts its
            // first end there.
            ElementTransformUtils.MoveElements(_document, ids, startingPoint);


            trans.Commit();

        }

        /// <summary>
        /// An empty sort name or "(None)" keeps the selection order. OrderBy and ThenBy are stable
        /// sorts, and null keys sort first.
        /// </summary>
        private List<Element> OrderElements(List<ElementId> references)
        {
            IEnumerable<Element> elements = references.Select(r => _document.GetElement(r)).Cast<Element>(); 
            if (!string.IsNullOrEmpty(_options.OrderBy) && _options.OrderBy != "(None)")
            {
                IOrderedEnumerable<Element> o = elements.OrderBy(e =>
                {
                    var p = e.LookupParameter(_options.OrderBy);
                    if (p != null)
                        return GetValue(p);
                    // Elements lacking the parameter get a null key.
                    return null;
                });
                if (!string.IsNullOrEmpty(_options.ThenBy) && _options.ThenBy != "(None)")
                    o = o.ThenBy(e =>
                    {
                        var p = e.LookupParameter(_options.ThenBy);
                        if (p != null)
                            return GetValue(p);
                        return null;
                    });

                elements = o;
            }

            return elements.ToList();
        }
        /// <summary>
        /// An ElementId value is compared by its integer value. Storage types not handled here
        /// return an empty string.
        /// </summary>
        private Object GetValue(Parameter p)
        {
            switch (p.StorageType)
            {
                case StorageType.Double:
                    return p.AsDouble();
                case StorageType.ElementId:
                    ElementId id = p.AsElementId();
                    return id.ToInt32();
                case StorageType.Integer:
                    return p.AsInteger();
                case StorageType.String:
                    return p.AsString();
            }
            return "";
        }
    }

}
