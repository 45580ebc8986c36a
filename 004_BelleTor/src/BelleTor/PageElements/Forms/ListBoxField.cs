/*
 * Places a list box form field on the page as a widget annotation and merges it into the
 * document's field tree. Draw and ResolveAndDraw both split the dotted Name and look up the field
 * collection for its parent path. Both then build a widget through GetListDictionary and check for
 * an existing entry with the same last name part. Draw registers the widget in the tree and in the
 * page's annotations, while ResolveAndDraw only writes its appearance. Flag packs Multiselect,
 * NoExport and ReadOnly into a cached bit mask.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;
using BelleTor.Forms;
using RichText;
using Units;

namespace BelleTor.PageElements.Forms
{
    internal class ListBoxField : ChoiceField
    {
        private bool _multiselect;
        private int _flag;

        public ListBoxField(string name, float x, float y, float width, float height) : base(name, x, y, width, height)
        { }

        public bool Multiselect
        {
            get
            {
                return _multiselect;
            }
            set
            {
                _multiselect = value;
            }
        }

        public override void Draw(ContentWriter writer)
        {

            // For "order.items.choice" the last part "choice" is the widget's own name, and the
            // first two parts select the parent collection; a name with no dot gives a parent path
            // of zero parts.
            string[] _nameObj = Name.Split('.');
            string _name = _nameObj[_nameObj.Length - 1];
            FieldCollection _node = writer.Document.GetFieldCollection(_nameObj, _nameObj.Length - 1);
            ListBoxWidget _list = GetListDictionary(_name, writer);
            Annotation _obj = _node[_name];
            // A same-named ListBoxWidget turns the new widget into an unnamed child of a shared
            // parent; any other annotation with that name throws.
            if (_obj != null)
            {
                if (_obj is ListBoxWidget)
                {
                    if (!_obj.HasChildFields)
                    {
                        // An existing leaf widget is taken out of the collection, and
                        // GetParentFormField supplies the annotation that will hold both; this
                        // field becomes its ListBox and the new widget joins its children.
                        _node.Remove(_obj);
                        Annotation _temp = ((ListBoxWidget)_obj).GetParentFormField(_node);
                        ((ListBoxWidget)_temp).ListBox = this;
                        _list.Name = "";
                        _temp.ChildFields.Add(_list);
                    }
                    else
                    {
                        ((ListBoxWidget)_obj).ListBox = this;
                        _list.Name = "";
                        _obj.ChildFields.Add(_list);
                    }
                }
                else
                {
                    throw new InvalidLineWidthException("Form Field with the same name already exist.");
                }
            }
            else
            {
                _node.Add(_list);
            }
            _list.Output = Output;

            writer.Annotations.Add(_list);
            SetAnnotationActionAndAddJavaScript(writer, _list);
            // Tag must be null or a StructureElement, or the cast throws.
            _list.StructureElement = (StructureElement)Tag;
        }

        /// <summary>
        /// Makes the same lookup and merge choices as Draw but adds nothing to the collection, the
        /// child list or the page annotations; every branch ends by writing only the widget's
        /// appearance.
        /// </summary>
        internal override void ResolveAndDraw(ContentWriter writer)
        {
            string[] _nameObj = Name.Split('.');
            string _name = _nameObj[_nameObj.Length - 1];
            FieldCollection _node = writer.Document.GetFieldCollection(_nameObj, _nameObj.Length - 1);
            ListBoxWidget _list = GetListDictionary(_name, writer);
            Annotation _obj = _node[_name];
            if (_obj != null)
            {
                if (_obj is ListBoxWidget)
                {
                    if (!_obj.HasChildFields)
                    {
                        _node.Remove(_obj);
                        ((ListBoxWidget)((ListBoxWidget)_obj).GetParentFormField(_node)).ListBox = this;
                        _list.Name = "";
                        _list.WriteAppearance(writer);
                    }
                    else
                    {
                        ((ListBoxWidget)_obj).ListBox = this;
                        _list.Name = "";
                        _list.WriteAppearance(writer);
                    }
                }
                else
                {
                    throw new InvalidLineWidthException("Form Field with the same name already exist.");
                }
            }
            else
            {
                _list.WriteAppearance(writer);
            }
        }

        /// <summary>
        /// The shift binds tighter than XOR, so each line flips one bit of a mask that starts at
        /// zero. Multiselect plus ReadOnly gives (1 &lt;&lt; 21) ^ 1 = 2097153. Once non-zero the
        /// mask is kept, so later changes to the three options are not reflected; a zero mask is
        /// rebuilt on every read.
        /// </summary>
        internal int Flag
        {
            get
            {
                if (_flag == 0)
                {
                    if (_multiselect)
                    {
                        _flag = _flag ^ 1 << 21;
                    }
                    if (NoExport)
                    {
                        _flag = _flag ^ 1 << 2;
                    }
                    if (ReadOnly)
                    {
                        _flag = _flag ^ 1;
                    }
                }
                return _flag;
            }
        }
        /// <summary>
        /// Converts the corner at X, Y and the far corner at X plus Width, Y plus Height to PDF
        /// coordinates, swapping Width and Height when the field's own Rotate is 90 or 270.
        /// </summary>
        private ListBoxWidget GetListDictionary(string name, ContentWriter writer)
        {
            float _w = 0;
            float _h = 0;
            float _llx = 0;
            float _lly = 0;
            float _urx = writer.Dimensions.GetPdfX(X, RelativeTo, IgnoreMargins);
            float _ury = writer.Dimensions.GetPdfY(Y, RelativeTo, IgnoreMargins);
            // C# % keeps the sign, so a Rotate of -90 gives -90 and takes the unrotated branch.
            if (Rotate % 360 == 90 || Rotate % 360 == 270)
            {
                _llx = writer.Dimensions.GetPdfX(X + Height, RelativeTo, IgnoreMargins);
                _lly = writer.Dimensions.GetPdfY(Y + Width, RelativeTo, IgnoreMargins);
            }
            else
            {
                _llx = writer.Dimensions.GetPdfX(X + Width, RelativeTo, IgnoreMargins);
                _lly = writer.Dimensions.GetPdfY(Y + Height, RelativeTo, IgnoreMargins);
            }
            BoundingBox2 _rect = writer.Dimensions.GetBoundingBox(_urx, _ury, _llx, _lly);
            // The combined angle of field, page and transformation group decides the widget size:
            // at 90 or 270 the width is the box's y extent, otherwise its x extent.
            if ((Rotate + writer.Page.Rotate + writer.Dimensions.GetTransformationGroupAngle()) % 360 == 90 || (Rotate + writer.Page.Rotate + writer.Dimensions.GetTransformationGroupAngle()) % 360 == 270)
            {
                _w = _rect.maxY - _rect.minY;
                _h = _rect.maxX - _rect.minX;
            }
            else
            {
                _h = _rect.maxY - _rect.minY;
                _w = _rect.maxX - _rect.minX;
            }
            // The box edges are passed in the order minY, minX, maxX, maxY, after the size.
            ListBoxWidget _list = new ListBoxWidget(name, this, _w, _h, _rect.minY, _rect.minX, _rect.maxX, _rect.maxY, writer.PageNumber);
            _list.PageAngle = writer.Page.Rotate;
            _list.TransformationGroupAngle = writer.Dimensions.GetTransformationGroupAngle();
            return _list;
        }

    }
}
