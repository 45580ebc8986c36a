/*
 * Describes one field transformation: a few string settings, an optional XPath condition tested
 * against an XML document, and an ordered list of operations that rewrite a value in turn.
 * TransformWithOperations feeds each operation's output into the next one and, if an operation
 * throws, returns the last good value. SubstringOperation is the operation defined here; it takes
 * Left, Right or Mid slices and is built from XML attributes by FromXml.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Clarity.FileAccessor
{
    // A class for parameter tranformations.
    internal class FieldTransform
    {
        public string Source { get; set; }

        public string From { get; set; }

        public string To { get; set; }

        public string StaticValue { get; set; }

        public string Condition { get; set; }

        /// <summary>
        /// An empty Condition always passes. Any other Condition is evaluated as XPath and passes
        /// when it selects at least one node.
        /// </summary>
        public bool ConditionMet(System.Xml.XmlDocument doc)
        {
            if (string.IsNullOrEmpty(Condition))
                return true;

            try
            {
                if (doc.SelectSingleNode(Condition) != null)
                    return true;

                System.Diagnostics.Trace.WriteLine("Condition was not met: " + Condition);
                return false;
            }
            catch (Exception e)
            {
                // An invalid XPath, or a null doc with a condition set, ends up here and counts as
                // not met rather than propagating.
                System.Diagnostics.Trace.WriteLine("Exception with condition definition: '" + Condition + "' Exception: " + e.GetType().Name + ": " + e.Message);
                return false;
            }
        }

        public bool HasOperations
        {
            get { return Operations.Count > 0; }
        }

        public List<TransformOperation> Operations { get; set; } = new List<TransformOperation>();

        public string TransformWithOperations(string from)
        {
            var result = from;
            // With no operations, the input comes back unchanged.
            try
            {
                foreach (var operation in Operations)
                {
                    result = operation.Execute(result);
                }

                return result;
            }
            catch (Exception)
            {
                // Returns the value from the last step that succeeded. Example on "ABCDEFGH": Left
                // 5 gives "ABCDE"; a following Mid with Start 10 and Length 2 throws because 10 >
                // 5, so "ABCDE" is returned.
                return result;
            }
        }
    }

    // base transform operation
    internal abstract class TransformOperation
    {
        public abstract string Execute(string from);
    }

    // some special operations to deal with the model names...
    internal class SubstringOperation : TransformOperation
    {
        public enum SubstringOperationType
        {
            Left,
            Right,
            Mid
        }

        public SubstringOperationType OperationType { get; set; }

        public int Start { get; set; }

        public int Length { get; set; }

        public override string Execute(string from)
        {
            // Null and empty input pass through untouched, so a chain never fails on an empty
            // value.
            if (string.IsNullOrEmpty(from))
                return from;

            switch (this.OperationType)
            {
                case SubstringOperationType.Left:

                    if (from.Length < Length)
                        throw new InvalidOperationException($"The {OperationType} substring operation is asking for a length of {Length} but the length of {from} is {from.Length}");
                    return from.Substring(0, Length);

                case SubstringOperationType.Right:

                    // Example: "MODEL123" with Length 3 returns "123".
                    if (from.Length >= Length)
                        return from.Substring(from.Length - Length);

                    throw new InvalidOperationException($"The {OperationType} substring operation is asking for a length from the right of {Length} but {from} is only {from.Length} long");

                case SubstringOperationType.Mid:

                    // Start is zero-based, as in String.Substring: Start 2 with Length 3 on
                    // "ABCDEFG" gives "CDE". Negative values pass this check, and Substring then
                    // throws ArgumentOutOfRangeException instead.
                    if (Start > from.Length || (Start + Length) > from.Length)
                        throw new InvalidOperationException($"The {OperationType} substring operation is asking for a substring from {Start} for {Length} but that doesn't work on text: {from}");

                    return from.Substring(Start, Length);

                default:
                    // Reached when the enum holds an undefined number, which Enum.TryParse in
                    // FromXml accepts from numeric text such as "7".
                    throw new InvalidOperationException("Unexpected Operation Type: " + OperationType.ToString());
            }
        }

        public static TransformOperation FromXml(System.Xml.Linq.XElement elem)
        {
            // These defaults apply to any missing attribute: Left, Length 1 and Start 0.
            SubstringOperation sf = new SubstringOperation();
            sf.OperationType = SubstringOperationType.Left;
            sf.Length = 1;
            if (elem != null)
            {
                if (elem.Attribute("Type") != null)
                {
                    SubstringOperationType type = SubstringOperationType.Right;
                    // Parsing ignores case. A Type that does not parse throws, while an unparsable
                    // Amount or Start below is skipped silently and keeps its default.
                    if (Enum.TryParse(elem.Attribute("Type").Value, true, out type))
                    {
                        sf.OperationType = type;
                    }
                    else
                        throw new InvalidOperationException("The XML configuration of the Substring Operation is invalid: " + elem.ToString());
                }

                if (elem.Attribute("Amount") != null)
                {
                    int amount = 1;
                    if (Int32.TryParse(elem.Attribute("Amount").Value, out amount))
                        sf.Length = amount;
                }

                if (elem.Attribute("Start") != null)
                {
                    int start = 1;
                    if (Int32.TryParse(elem.Attribute("Start").Value, out start))
                        sf.Start = start;
                }
                return sf;
            }
            // A null element is rejected instead of producing a default operation.
            throw new ArgumentNullException("elem");
        }
    }
}
