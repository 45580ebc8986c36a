/*
 * Collects the form's signature fields by walking the field tree depth first, starting from the
 * top-level collection. The result therefore holds each signature field in tree order, with a
 * parent ahead of its kids.
 */
using System.Collections.Generic;

namespace BelleTor.Forms
{
    internal partial class Form
    {
        /// <summary>
        /// The signature fields of the form, kids included, in field-tree order.
        /// </summary>
        internal List<SignatureField> GetSignatureFields()
        {
            List<SignatureField> result = new List<SignatureField>();
            AddSignatureFields(fields, result);
            return result;
        }

        private static void AddSignatureFields(FieldCollection collection, List<SignatureField> result)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                if (collection[i] is SignatureField)
                {
                    result.Add((SignatureField)collection[i]);
                }
                // This check is separate from the one above, so a signature field with kids is
                // both added and descended into, and any signature kids follow it in the list.
                if (collection[i].HasChildFields)
                {
                    AddSignatureFields(collection[i].ChildFields, result);
                }
            }
        }
    }
}
