using System.Collections.Generic;

namespace BelleTor.Forms
{
    /// <summary>
    /// The fields of a form, or the kids of one field. A field added to a field's collection gets
    /// that field as its parent; one added to a form's collection gets that form.
    /// </summary>
    internal class FieldCollection
    {
        private readonly List<Annotation> fields = new List<Annotation>();
        private readonly Annotation owner;
        private readonly Form form;

        internal FieldCollection()
        {
        }

        /// <summary>
        /// The top-level fields of form; a field added here belongs to that form.
        /// </summary>
        internal FieldCollection(Form form)
        {
            this.form = form;
        }

        internal FieldCollection(Annotation owner)
        {
            this.owner = owner;
        }

        internal int Count
        {
            get { return fields.Count; }
        }

        internal Annotation this[int index]
        {
            get { return fields[index]; }
        }

        /// <summary>
        /// The field with full name fullName ("parent.child" reaches a kid), or null.
        /// </summary>
        internal Annotation this[string fullName]
        {
            get
            {
                int dot = fullName.IndexOf('.');
                string first = dot < 0 ? fullName : fullName.Substring(0, dot);
                for (int i = 0; i < fields.Count; i++)
                {
                    if (fields[i].Name == first)
                    {
                        if (dot < 0)
                        {
                            return fields[i];
                        }
                        return fields[i].HasChildFields ? fields[i].ChildFields[fullName.Substring(dot + 1)] : null;
                    }
                }
                return null;
            }
        }

        internal void Remove(Annotation field)
        {
            fields.Remove(field);
        }

        internal void Add(Annotation field)
        {
            if (owner != null)
            {
                field.SetParent(owner);
            }
            if (form != null)
            {
                field.Form = form;
            }
            fields.Add(field);
        }
    }
}
