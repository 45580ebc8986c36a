/*
 * Writes one annotation as its own PDF object. The dictionary holds a type entry, whatever the
 * IAnnotationDrawer adds, an optional structure-parent entry, and a Rect array. The rectangle is
 * fixed by the constructor and is read-only afterwards. The RotatableElement constructor uses the
 * element as both drawer and rotatable, and Draw passes it the right and bottom values before it
 * draws.
 */
using System.Drawing;

using BelleTor.PageElements;

namespace Graphics.BelleTor
{
	internal class PdfAnnotation : PdfObjectBase
    {

        private float left;


        private float right;


        private float top;


        private float bottom;


        private IAnnotationDrawer drawer;


        private PdfDocumentHelper tag;


        private RotatableElement rotatable;


        /// <summary>
        /// Stays -1 until assigned through StructParent, and is passed unchanged to
        /// WriteStructParent.
        /// </summary>
        private int structParent = -1;


        /// <summary>
        /// Read through IsStructParentRequired and changed only by SetStructParentRequired. Draw
        /// itself does not consult it.
        /// </summary>
        private bool structParentRequired = true;


        // constructor


        public PdfAnnotation(float left, float top, float right, float bottom, IAnnotationDrawer iAnnotation)
        {

            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
            this.drawer = iAnnotation;
        }

        internal PdfAnnotation(float left, float top, float right, float bottom, RotatableElement watermark)
        {


            this.left = left;


            this.right = right;


            this.top = top;


            this.bottom = bottom;

            this.drawer = watermark;

            this.rotatable = watermark;

        }

        // required pdf objects property
        public override int RequiredPdfObjects
        {
            get
            {
                // Draw emits exactly one object, between WriteBeginObject and WriteEndObject.
                return 1;
            }
        }

        public override ResourceKind ResourceType
        {
            get
            {
                return ResourceKind.Annotation;
            }
        }

        public float Left
        {
            get
            {
                return this.left;
            }
        }

        public float Right
        {
            get
            {
                return this.right;
            }
        }

        public float Top
        {
            get
            {
                return this.top;
            }
        }

        public float Bottom
        {
            get
            {
                return this.bottom;
            }
        }

        private static byte[] AnnotName = new byte[] { 0x41, 0x6e, 0x6e, 0x6f, 0x74 };

        private static byte[] RectName = new byte[] { 0x52, 0x65, 0x63, 0x74 };

        public override void Draw(Core.BelleTor.IO.PdfWriter writer)
        {


            writer.WriteBeginObject();


            writer.WriteDictionaryOpen();


            writer.WriteName(PdfObjectBase.TypeKey);


            writer.WriteName(AnnotName);


            // Runs before DrawAnnotation, so the same element already has the right and bottom
            // values when it writes its entries.
            if (this.rotatable != null)
            {

                this.rotatable.ApplyPageSize(this.right, this.bottom);
            }

            // draw annotation and action.
            drawer.DrawAnnotation(writer);


            // Needs both the document tag and this tag. The cast through object compiles for any
            // type but throws InvalidCastException at run time unless tag is a StructureElement.
            if (writer.Document.Tag != null && this.tag != null)
            {

                ((StructureElement)(object)this.tag).WriteStructParent(writer, this.structParent);
            }

            // The Rect array is written in the order left, top, right, bottom, matching the
            // constructor's parameter order.
            writer.WriteName(RectName);


            writer.WriteArrayOpen();


            writer.WriteNumber(left);


            writer.WriteNumber(top);


            writer.WriteNumber(right);


            writer.WriteNumber(bottom);


            writer.WriteArrayClose();


            writer.WriteDictionaryClose();


            writer.WriteEndObject();

        }

        internal override int StructParent
        {
            get
            {
                return this.structParent;
            }
            set
            {
                this.structParent = value;
            }
        }

        internal override bool IsStructParentRequired
        {
            get
            {
                return this.structParentRequired;
            }
        }

        internal void SetStructParentRequired(bool value)
        {
            this.structParentRequired = value;
        }

        internal PdfDocumentHelper Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                this.tag = value;
            }
        }

    }
}
