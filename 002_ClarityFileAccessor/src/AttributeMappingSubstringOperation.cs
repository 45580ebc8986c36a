/*
 * Cuts a fixed-size piece from the left, right or middle of a value, as configured by Type, Amount
 * and Start XML attributes. Execute throws InvalidOperationException when the input is too short
 * for the requested piece, instead of truncating.
 */
using System;
using System.Xml.Linq;

namespace Clarity.FileAccessor
{
    public class AttributeMappingSubstringOperation : AttributeMappingOperation
    {
        public enum SubstringOperationType { Left, Right, Mid };

        public SubstringOperationType OperationType { get; set; }
        public int Start { get; set; }
        public int Length { get; set; }

        public override string Execute(string from)
        {
            // Null or empty input is returned unchanged and is never range-checked.
            if (string.IsNullOrEmpty(from))
                return from;
            switch (OperationType)
            {
                case SubstringOperationType.Left:
                    if (from.Length < Length)
                        throw new InvalidOperationException(string.Format("The {0} substring operation is asking for a length of {1} but the length of {2} is {3}", this.OperationType, Length, from, from.Length));
                    // For example, Length 3 on "ABCDE" gives "ABC".
                    return from.Substring(0, Length);

                case SubstringOperationType.Right:
                    // For example, Length 3 on "ABCDE" gives "CDE"; a 2-character input throws
                    // instead.
                    if (from.Length >= Length)
                        return from.Substring(from.Length - Length);
                    else
                        throw new InvalidOperationException(string.Format("The {0} substring operation is asking for a length from the right of {1} but {2} is only {3} long", this.OperationType, this.Length, from, from.Length));

                case SubstringOperationType.Mid:
                    // Start is zero-based: Start 1 with Length 3 on "ABCDE" gives "BCD", while
                    // Start 3 with Length 3 throws because 6 > 5.
                    if (Start > from.Length || Start + Length > from.Length)
                        throw new InvalidOperationException(string.Format("The {0} substring operation is asking for a substring from {1} for {2} but that doesn't work on text: {3}",
                            this.OperationType, this.Start, this.Length, from));
                    return from.Substring(this.Start, this.Length);
            }
            throw new InvalidOperationException("Unexpected Operation Type: " + this.OperationType.ToString());
        }

        public static AttributeMappingOperation FromXml( XElement elem)
        {
            // Defaults when attributes are absent: Left with a length of 1, and Start 0.
            AttributeMappingSubstringOperation operation = new AttributeMappingSubstringOperation() { OperationType= SubstringOperationType.Left, Length=1};
            if (elem != null)
            {
                if (elem.Attribute("Type") != null)
                {
                    SubstringOperationType typeVal = SubstringOperationType.Right;
                    // Type matches case-insensitively ("mid" works); an unknown type makes the
                    // whole configuration fail.
                    if (Enum.TryParse<SubstringOperationType>(elem.Attribute("Type").Value, true, out typeVal))
                        operation.OperationType = typeVal;
                    else
                        throw new InvalidOperationException("The XML configuration of the Substring Operation is invalid: " + elem.ToString());
                }


                if (elem.Attribute("Amount") != null)
                {
                    int val = 1;
                    // An Amount or Start that is not an integer is ignored, and the default is
                    // kept.
                    if (int.TryParse(elem.Attribute("Amount").Value, out val))
                        operation.Length = val;
                }

                if (elem.Attribute("Start") != null)
                {
                    int val = 1;
                    if (int.TryParse(elem.Attribute("Start").Value, out val))
                        operation.Start = val;
                }

                return operation;
            }

            // Unlike the other operations' factories, a null element is rejected instead of
            // producing a default operation.
            throw new ArgumentNullException("elem");
        }
    }
}
