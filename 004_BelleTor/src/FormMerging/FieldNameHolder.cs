/*
 * Pairs a PDF name object with an optional text value so that a display string can come from the
 * text when it exists and from the name otherwise.
 */
using System;
using PdfMerging;

namespace FormMerging
{
    internal class FieldNameHolder
    {
        internal FieldNameHolder(NameObjectBase name) : this(name, null)
        {
        }

        internal FieldNameHolder(NameObjectBase name, StringObjectBase value)
        {
            this.name = name;
            this.value = value;
        }

        internal NameObjectBase NameValue
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// A null value, as set by the one-argument constructor, falls back to the name's own
        /// string.
        /// </summary>
        internal String GetDisplayName()
        {
            if (this.value == null)
            {
                return this.name.GetName();
            }
            return this.value.GetText();
        }

        private NameObjectBase name;

        private StringObjectBase value;
    }
}
