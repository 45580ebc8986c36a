using System.Collections.Generic;
using System.IO;
using Core.BelleTor.IO;
using BelleTor.Forms;
using RichText;
using Units;

namespace BelleTor.PageElements.Forms
{
    /// <summary>
    /// Text field whose value is styled markup, parsed into tags when the field is constructed.
    /// </summary>
    internal class RichTextField : TextField
    {
        private MarkupDocument _tag;

        public RichTextField(string name, float x, float y, float width, float height, string xml) : base(name, x, y, width, height)
        {
            // An existing file path is read and its contents used as markup. Any other string is
            // taken as the markup itself.
            if (File.Exists(xml))
            {
                xml = File.ReadAllText(xml);
            }
            _tag = new MarkupDocument(xml);
            // Parsing starts from the root element's children with no parent tag.
            _tag.ParseNodes(_tag.Document.DocumentElement.ChildNodes, null, this);
            // The default value is the markup text, never the path.
            this.DefaultValue = xml;
        }

        internal string Text
        {
            get
            {
                return _tag.Text;
            }
        }

        internal List<TextTag> Tags
        {
            get
            {
                return _tag.Tags;
            }
        }

        internal ParagraphTag StartTag
        {
            get
            {
                return _tag.StartTag;
            }
        }

        /// <summary>
        /// Same rectangle rules as the list box. A quarter-turned field swaps Width and Height for
        /// the opposite corner, and the combined field, page and group angle decides which box
        /// extent is the width.
        /// </summary>
        internal FormFieldHost CreateRichTextWidget(string name, ContentWriter writer)
        {
            float _w = 0;
            float _h = 0;
            float _llx = 0;
            float _lly = 0;
            float llx = writer.Dimensions.GetPdfX(X, RelativeTo, IgnoreMargins);
            float lly = writer.Dimensions.GetPdfY(Y, RelativeTo, IgnoreMargins);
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
            BoundingBox2 _rect = writer.Dimensions.GetBoundingBox(llx, lly, _llx, _lly);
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
            FormFieldHost _txtDict = new FormFieldHost(name, this, _w, _h, _rect.minY, _rect.minX, _rect.maxX, _rect.maxY, writer.PageNumber);
            _txtDict.PageAngle = writer.Page.Rotate;
            _txtDict.TransformationGroupAngle = writer.Dimensions.GetTransformationGroupAngle();
            return _txtDict;
        }
        public override void Draw(ContentWriter writer)
        {

            string[] _nameObj = Name.Split('.');
            string _name = _nameObj[_nameObj.Length - 1];
            FieldCollection _node = writer.Document.GetFieldCollection(_nameObj, _nameObj.Length - 1);
            FormFieldHost _richText = CreateRichTextWidget(_name, writer);
            Annotation _obj = _node[_name];
            if (_obj != null)
            {
                if (_obj is FormFieldHost)
                {
                    // A lone same-named host is replaced by a parent field created from it. The
                    // new widget joins it as an unnamed kid, so the name lives only on the parent.
                    if (!_obj.HasChildFields)
                    {
                        _node.Remove(_obj);
                        Annotation _temp = ((FormFieldHost)_obj).CreateParentField(_node);
                        ((FormFieldHost)_temp).RichTextField = this;
                        _richText.Name = "";
                        _temp.ChildFields.Add(_richText);
                    }
                    else
                    {
                        ((TextFieldWidget)_obj).TextField = this;
                        _richText.Name = "";
                        _obj.ChildFields.Add(_richText);
                    }
                }
                else
                {
                    throw new InvalidLineWidthException("Form Field with the same name already exists.");
                }
            }
            else
            {
                _node.Add(_richText);
            }
            // Output is copied before the widget is added to the page's annotations.
            _richText.Output = Output;
            writer.Annotations.Add(_richText);
            SetAnnotationActionAndAddJavaScript(writer, _richText);
            _richText.StructureElement = (StructureElement)Tag;
        }

        /// <summary>
        /// Mirrors Draw's field-tree handling but only writes the appearance. Nothing is added to
        /// the page's annotations.
        /// </summary>
        internal override void ResolveAndDraw(ContentWriter writer)
        {
            string[] _nameObj = Name.Split('.');
            string _name = _nameObj[_nameObj.Length - 1];
            FieldCollection _node = writer.Document.GetFieldCollection(_nameObj, _nameObj.Length - 1);
            FormFieldHost _richText = CreateRichTextWidget(_name, writer);
            Annotation _obj = _node[_name];
            if (_obj != null)
            {
                if (_obj is FormFieldHost)
                {
                    if (!_obj.HasChildFields)
                    {
                        _node.Remove(_obj);
                        ((FormFieldHost)((FormFieldHost)_obj).CreateParentField(_node)).RichTextField = this;
                        _richText.Name = "";
                        _richText.WriteAppearance(writer);
                    }
                    else
                    {
                        ((FormFieldHost)_obj).RichTextField = this;
                        _richText.Name = "";
                        _richText.WriteAppearance(writer);
                    }
                }
                else
                {
                    throw new InvalidLineWidthException("Form Field with the same name already exists.");
                }
            }
            else
            {
                _richText.WriteAppearance(writer);
            }
        }
    }
}
