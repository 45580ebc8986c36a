using System;
using System.Collections.Generic;
using System.Globalization;

namespace App.Html.Styling
{
    /// <summary>
    /// Reads CSS text in place from a character buffer. As a style sheet it yields selector groups
    /// (ReadSelectors) and the span of each declaration block (ReadStartIndex, ReadLength). Loaded
    /// with a declaration span (Load) it yields declarations: MoveNext steps to the next
    /// declaration, ReadPropertyHash and ReadSeparator read its name and colon, and the value
    /// readers take its values one at a time. Names are compared as hashes made by the same
    /// HashAccumulator scheme the HTML tokenizer uses for tag names.
    /// </summary>
    internal class StyleBlock
    {
        /// <summary>
        /// Hash of the default selector "*", which every tag matches (StyleContext.DefaultSelectorHash).
        /// </summary>
        private const int DefaultSelectorHash = 62;

        /// <summary>
        /// The property hashes AttributeSource.Create builds a rule for.
        /// </summary>
        private static readonly HashSet<int> SupportedProperties = new HashSet<int>
        {
            1617181893, 510035525, 67814465, 633671921, 189525969, 1982903832, 1982853278,
            2098498396, 40160150, 587060291, 6968946, 1688661191, 136941815, 148235845,
            254664735, 265770411, 791474715, 445330501, 445130693, 795562982, 663292235,
            663362251, 1652275116, 440052479, 8714757, 847005961, 136794, 448574430,
            426354259, 7021096, 202920309, 898954496, 6947816, 1352615981, 200780672,
            275611842, 2066421648, 1005822593, 503613957, 427944185, 679876343, 436574770,
            1844443081, 272801619, 31536467, 397142149
        };

        private char[] buffer;
        private int position;
        private int end;
        private bool inValue;
        private bool blockOpen;
        private int valueEnd;
        private int declarationEnd;
        private bool hasSubProperty;
        private int subPropertyHash;
        private HashAccumulator hasher = new HashAccumulator();
        private bool idStylesPresent;
        private bool classStylesPresent;
        private bool attributeStylesPresent;
        private bool pseudoClassStylesPresent;

        internal StyleBlock()
        {
            buffer = new char[0];
        }

        internal StyleBlock(char[] chars, int start, int length)
        {
            Load(chars, start, length);
        }

        internal char[] Buffer
        {
            get { return buffer; }
        }

        internal bool IdStylesPresent
        {
            get { return idStylesPresent; }
        }

        internal bool ClassStylesPresent
        {
            get { return classStylesPresent; }
        }

        internal bool AttributeStylesPresent
        {
            get { return attributeStylesPresent; }
        }

        internal bool PsedoClassStylesPresent
        {
            get { return pseudoClassStylesPresent; }
        }

        /// <summary>
        /// True while something other than white space, comments and stray closing braces is left
        /// in the style sheet.
        /// </summary>
        internal bool IsNotEmpty
        {
            get
            {
                SkipSheetFiller();
                return position < end;
            }
        }

        #region Input
        internal void Load(char[] chars, int start, int length)
        {
            buffer = chars;
            position = start;
            end = Math.Min(start + length, chars.Length);
            inValue = false;
            blockOpen = false;
            hasSubProperty = false;
        }

        /// <summary>
        /// Reads the declarations of a rule's block (the span SelectorBinder stored).
        /// </summary>
        internal void Load(CharSpan span)
        {
            Load(span.ArrayRef, span.Start, span.Length);
        }

        /// <summary>
        /// Reads the whole input as one declaration list (an inline style attribute) and returns
        /// its entries, the important ones last, as a rule's block gives them.
        /// </summary>
        internal StyleEntry[] ReadDeclarations()
        {
            StyleEntry2 rule = new StyleEntry2(0, 0);
            rule.SelectorElement = new CharSpan(buffer, position, end - position);
            new CssRuleMatcher(null, this).ResolveElement(rule);
            return rule.Element;
        }
        #endregion

        #region Style sheet
        /// <summary>
        /// Reads one selector group, up to the '{' of its block, and leaves the reader at that
        /// brace. Selectors with combinators come back as chains of RelatedSelector (the first step
        /// of each chain has no relation) and hasRelations is set; a lone compound selector comes
        /// back as a Selector. A group that cannot be read has its block skipped and gives null.
        /// </summary>
        internal Selector[] ReadSelectors(out bool hasRelations)
        {
            hasRelations = false;
            while (true)
            {
                SkipSheetFiller();
                if (position >= end)
                {
                    return null;
                }
                if (buffer[position] != '@')
                {
                    break;
                }
                ReadAtRule();
            }
            int start = position;
            int open = FindOutside(position, end, '{');
            if (open < 0)
            {
                position = end;
                return null;
            }
            position = open;
            List<Selector> selectors = new List<Selector>();
            bool valid = true;
            foreach (string item in SplitOutside(new string(buffer, start, open - start), ','))
            {
                if (!ReadSelector(item.Trim(), selectors, ref hasRelations))
                {
                    valid = false;
                }
            }
            if (!valid || selectors.Count == 0)
            {
                SkipBlock();
                hasRelations = false;
                return null;
            }
            return selectors.ToArray();
        }

        /// <summary>
        /// Start of the declarations after the '{' at the reader, or -1 when the reader is not at a
        /// block.
        /// </summary>
        internal int ReadStartIndex()
        {
            if (position < end && buffer[position] == '{')
            {
                position++;
                blockOpen = true;
                return position;
            }
            blockOpen = false;
            return -1;
        }

        /// <summary>
        /// Index of the '}' that closes the block ReadStartIndex opened; the reader moves past it.
        /// When ReadStartIndex found no block, -1 and the reader stays.
        /// </summary>
        internal int ReadLength()
        {
            if (!blockOpen)
            {
                return -1;
            }
            blockOpen = false;
            int close = FindClose(position);
            position = Math.Min(close + 1, end);
            return close;
        }

        private bool ReadSelector(string text, List<Selector> selectors, ref bool hasRelations)
        {
            if (text.Length == 0)
            {
                return false;
            }
            List<string> compounds = new List<string>();
            List<SelectorCombinator> relations = new List<SelectorCombinator>();
            SelectorCombinator relation = SelectorCombinator.None;
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (IsSpace(c))
                {
                    if (compounds.Count > 0 && relation == SelectorCombinator.None)
                    {
                        relation = SelectorCombinator.Descendant;
                    }
                    i++;
                }
                else if (c == '>' || c == '+' || c == '~')
                {
                    if (compounds.Count == 0)
                    {
                        return false;
                    }
                    relation = c == '>' ? SelectorCombinator.Child : SelectorCombinator.Sibling;
                    i++;
                }
                else
                {
                    int start = i;
                    int depth = 0;
                    while (i < text.Length && (depth > 0 || !(IsSpace(text[i]) || text[i] == '>' || text[i] == '+' || text[i] == '~')))
                    {
                        if (text[i] == '[' || text[i] == '(')
                        {
                            depth++;
                        }
                        else if ((text[i] == ']' || text[i] == ')') && depth > 0)
                        {
                            depth--;
                        }
                        i++;
                    }
                    compounds.Add(text.Substring(start, i - start));
                    relations.Add(compounds.Count == 1 ? SelectorCombinator.None : relation);
                    relation = SelectorCombinator.None;
                }
            }
            if (compounds.Count == 0 || (relation != SelectorCombinator.None && relation != SelectorCombinator.Descendant))
            {
                return false;
            }
            Selector[] steps = new Selector[compounds.Count];
            for (int j = 0; j < compounds.Count; j++)
            {
                uint specificity;
                int hash;
                if (!ReadCompound(compounds[j], out hash, out specificity))
                {
                    return false;
                }
                steps[j] = compounds.Count == 1 ? new Selector(hash, specificity) : new RelatedSelector(hash, specificity, relations[j]);
            }
            if (compounds.Count > 1)
            {
                hasRelations = true;
            }
            selectors.AddRange(steps);
            return true;
        }

        /// <summary>
        /// Hashes one compound selector as the rule matcher hashes a tag's selectors: the element
        /// name (lower case) followed by the id, class, attribute and pseudo-class parts as
        /// written, white space inside brackets dropped. "*" alone is the default selector.
        /// Specificity counts 100 for the id, 10 for each class, attribute or pseudo-class and 1
        /// for the element name.
        /// </summary>
        private bool ReadCompound(string text, out int hash, out uint specificity)
        {
            hash = 0;
            specificity = 0;
            System.Text.StringBuilder name = new System.Text.StringBuilder();
            int i = 0;
            if (text[0] == '*')
            {
                i = 1;
            }
            else
            {
                while (i < text.Length && IsNameChar(text[i]))
                {
                    name.Append(char.ToLowerInvariant(text[i]));
                    i++;
                }
                if (name.Length > 0)
                {
                    specificity += 1;
                }
            }
            while (i < text.Length)
            {
                char c = text[i];
                int start = i;
                if (c == '#' || c == '.')
                {
                    i++;
                    while (i < text.Length && IsNameChar(text[i]))
                    {
                        i++;
                    }
                    if (i == start + 1)
                    {
                        return false;
                    }
                    name.Append(text, start, i - start);
                    if (c == '#')
                    {
                        specificity += 100;
                        idStylesPresent = true;
                    }
                    else
                    {
                        specificity += 10;
                        classStylesPresent = true;
                    }
                }
                else if (c == '[')
                {
                    int close = text.IndexOf(']', i);
                    if (close < 0)
                    {
                        return false;
                    }
                    foreach (char a in text.Substring(i, close - i + 1))
                    {
                        if (!IsSpace(a))
                        {
                            name.Append(a);
                        }
                    }
                    i = close + 1;
                    specificity += 10;
                    attributeStylesPresent = true;
                }
                else if (c == ':')
                {
                    i++;
                    while (i < text.Length && (text[i] == ':' || IsNameChar(text[i])))
                    {
                        i++;
                    }
                    name.Append(text.Substring(start, i - start).ToLowerInvariant());
                    specificity += 10;
                    pseudoClassStylesPresent = true;
                }
                else
                {
                    return false;
                }
            }
            if (name.Length == 0)
            {
                hash = DefaultSelectorHash;
                return true;
            }
            hash = Hash(name.ToString());
            return true;
        }

        /// <summary>
        /// A media block for print (or all, or any list naming print) is read into: its rules
        /// follow and its closing brace is skipped as filler. Other media blocks and other at-rules
        /// are skipped whole.
        /// </summary>
        private void ReadAtRule()
        {
            int start = position;
            int stop = position;
            while (stop < end && buffer[stop] != '{' && buffer[stop] != ';')
            {
                stop++;
            }
            string rule = new string(buffer, start, stop - start).Trim().ToLowerInvariant();
            if (stop < end && buffer[stop] == '{' && rule.StartsWith("@media"))
            {
                string media = rule.Substring(6);
                bool print = media.Trim().Length == 0;
                foreach (string medium in media.Split(','))
                {
                    string m = medium.Trim();
                    if (m == "all" || m == "print" || m.EndsWith(" print"))
                    {
                        print = true;
                    }
                }
                position = stop;
                if (print)
                {
                    position++;
                    return;
                }
                SkipBlock();
                return;
            }
            position = stop;
            if (position < end && buffer[position] == '{')
            {
                SkipBlock();
                return;
            }
            position = Math.Min(position + 1, end);
        }

        private void SkipBlock()
        {
            if (position < end && buffer[position] == '{')
            {
                position++;
                position = Math.Min(FindClose(position) + 1, end);
            }
        }

        /// <summary>
        /// Index of the brace that closes a block whose content starts at from (nested braces and
        /// quoted text counted), or end when it is not closed.
        /// </summary>
        private int FindClose(int from)
        {
            int depth = 0;
            char quote = '\0';
            for (int i = from; i < end; i++)
            {
                char c = buffer[i];
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '"' || c == '\'')
                {
                    quote = c;
                }
                else if (c == '{')
                {
                    depth++;
                }
                else if (c == '}')
                {
                    if (depth == 0)
                    {
                        return i;
                    }
                    depth--;
                }
            }
            return end;
        }

        private void SkipSheetFiller()
        {
            while (position < end)
            {
                char c = buffer[position];
                if (IsSpace(c) || c == '}' || c == ';')
                {
                    position++;
                }
                else if (c == '/' && position + 1 < end && buffer[position + 1] == '*')
                {
                    SkipComment();
                }
                else if (c == '<' && position + 3 < end && buffer[position + 1] == '!' && buffer[position + 2] == '-' && buffer[position + 3] == '-')
                {
                    position += 4;
                }
                else if (c == '-' && position + 2 < end && buffer[position + 1] == '-' && buffer[position + 2] == '>')
                {
                    position += 3;
                }
                else
                {
                    break;
                }
            }
        }
        #endregion

        #region Declarations
        /// <summary>
        /// Between declarations: steps over separators to the next declaration and tells whether
        /// there is one. Inside a value: steps to the next value of the declaration; at the end of
        /// the value it closes the declaration and gives false.
        /// </summary>
        internal bool MoveNext()
        {
            if (inValue)
            {
                return MoveToNextValue();
            }
            SkipFiller(end, ';');
            return position < end;
        }

        /// <summary>
        /// Steps to the next value of the current declaration. At the end of the value the
        /// declaration is closed and false is given; outside a value it is always false.
        /// </summary>
        internal bool MoveToNextValue()
        {
            if (!inValue)
            {
                return false;
            }
            SkipFiller(valueEnd, ',');
            if (position < valueEnd)
            {
                return true;
            }
            EndDeclaration();
            return false;
        }

        /// <summary>
        /// Reads a property name and gives its hash. A name no rule handles whole, such as
        /// border-top-color or margin-left, is read as its longest handled prefix (border, margin),
        /// and the rest is kept as the sub-property (IsSubProperty, ReadSubPropertyHash).
        /// </summary>
        internal int ReadPropertyHash()
        {
            if (inValue)
            {
                EndDeclaration();
            }
            SkipFiller(end, ';');
            hasSubProperty = false;
            subPropertyHash = 0;
            int start = position;
            while (position < end && buffer[position] != ':' && buffer[position] != ';' && !IsSpace(buffer[position]))
            {
                position++;
            }
            int length = position - start;
            if (length == 0)
            {
                return 0;
            }
            int hash = Hash(buffer, start, length);
            if (SupportedProperties.Contains(hash))
            {
                return hash;
            }
            for (int dash = start + length - 1; dash > start; dash--)
            {
                if (buffer[dash] == '-' && dash + 1 < start + length)
                {
                    int prefix = Hash(buffer, start, dash - start);
                    if (SupportedProperties.Contains(prefix))
                    {
                        hasSubProperty = true;
                        subPropertyHash = Hash(buffer, dash + 1, start + length - dash - 1);
                        return prefix;
                    }
                }
            }
            return hash;
        }

        internal bool IsSupportedProperty(int hash)
        {
            return SupportedProperties.Contains(hash);
        }

        internal bool IsSubProperty()
        {
            return hasSubProperty;
        }

        internal int ReadSubPropertyHash()
        {
            return hasSubProperty ? subPropertyHash : 0;
        }

        /// <summary>
        /// Reads the colon after a property name and opens its value, which runs to the next
        /// semicolon outside brackets and quotes.
        /// </summary>
        internal bool ReadSeparator()
        {
            while (position < end && IsSpace(buffer[position]))
            {
                position++;
            }
            if (position >= end || buffer[position] != ':')
            {
                return false;
            }
            position++;
            declarationEnd = FindOutside(position, end, ';');
            if (declarationEnd < 0)
            {
                declarationEnd = end;
            }
            valueEnd = declarationEnd;
            inValue = true;
            SkipFiller(valueEnd, ',');
            return true;
        }

        /// <summary>
        /// Tells whether the value ends with !important; if so, that mark is cut off the value.
        /// </summary>
        internal bool IsImportant()
        {
            if (!inValue)
            {
                return false;
            }
            int i = valueEnd - 1;
            while (i >= position && IsSpace(buffer[i]))
            {
                i--;
            }
            const string mark = "important";
            int wordStart = i - mark.Length + 1;
            if (wordStart <= position || string.Compare(new string(buffer, wordStart, mark.Length), mark, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            int bang = wordStart - 1;
            while (bang >= position && IsSpace(buffer[bang]))
            {
                bang--;
            }
            if (bang < position || buffer[bang] != '!')
            {
                return false;
            }
            valueEnd = bang;
            return true;
        }

        /// <summary>
        /// Skips the rest of the current declaration, whether or not its colon was read.
        /// </summary>
        internal void SkipProperty()
        {
            if (inValue)
            {
                EndDeclaration();
                return;
            }
            int stop = FindOutside(position, end, ';');
            position = stop < 0 ? end : stop + 1;
        }

        internal void SkipValue()
        {
            if (inValue)
            {
                EndDeclaration();
            }
        }

        private void EndDeclaration()
        {
            position = declarationEnd;
            if (position < end && buffer[position] == ';')
            {
                position++;
            }
            inValue = false;
        }

        #endregion

        #region Values
        internal bool HasValue()
        {
            if (!inValue)
            {
                return false;
            }
            SkipFiller(valueEnd, ',');
            return position < valueEnd;
        }

        /// <summary>
        /// The next value, as written. It leaves the declaration open, so the caller steps on with
        /// MoveNext or MoveToNextValue.
        /// </summary>
        internal string ReadToken()
        {
            if (!inValue)
            {
                return string.Empty;
            }
            SkipFiller(valueEnd, ',');
            int start = position;
            position = TokenEnd(position);
            return new string(buffer, start, position - start);
        }

        /// <summary>
        /// The next value, as written; after the last value the declaration is closed.
        /// </summary>
        internal string ReadValue()
        {
            string value = ReadToken();
            CloseWhenDone();
            return value;
        }

        /// <summary>
        /// Hash of the next value in lower case.
        /// </summary>
        internal int ReadKeywordHash()
        {
            string value = ReadValue();
            return value.Length == 0 ? 0 : Hash(value.ToLowerInvariant());
        }

        /// <summary>
        /// The whole rest of the value, trimmed; the declaration is closed.
        /// </summary>
        internal string ReadRawValue()
        {
            if (!inValue)
            {
                return string.Empty;
            }
            SkipFiller(valueEnd, ',');
            string value = new string(buffer, position, Math.Max(valueEnd - position, 0)).Trim();
            EndDeclaration();
            return value;
        }

        /// <summary>
        /// True when the next value starts as a number does: a digit, a point, or a sign before
        /// either.
        /// </summary>
        internal bool IsNumeric()
        {
            if (!HasValue())
            {
                return false;
            }
            char c = buffer[position];
            if (char.IsDigit(c) || c == '.')
            {
                return true;
            }
            if ((c == '+' || c == '-') && position + 1 < valueEnd)
            {
                char next = buffer[position + 1];
                return char.IsDigit(next) || next == '.';
            }
            return false;
        }

        internal bool IsColorFunction()
        {
            return NextValueStartsWith("rgb(") || NextValueStartsWith("rgba(");
        }

        internal bool IsRectValue()
        {
            return NextValueStartsWith("rect(");
        }

        /// <summary>
        /// Reads rgb(r, g, b) or rgba(r, g, b, a), each channel a number or a percentage, as
        /// "#rrggbb". A function that cannot be read gives null.
        /// </summary>
        internal string ReadColorFunction()
        {
            string text = ReadToken();
            string[] arguments = ReadArguments(text);
            if (arguments == null || arguments.Length < 3)
            {
                return null;
            }
            System.Text.StringBuilder color = new System.Text.StringBuilder("#");
            for (int i = 0; i < 3; i++)
            {
                string argument = arguments[i];
                bool percent = argument.EndsWith("%");
                float number;
                if (!float.TryParse(percent ? argument.Substring(0, argument.Length - 1) : argument, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    return null;
                }
                if (percent)
                {
                    number = number * 255f / 100f;
                }
                int channel = (int)Math.Round(Math.Max(0f, Math.Min(255f, number)));
                color.Append(channel.ToString("x2", CultureInfo.InvariantCulture));
            }
            return color.ToString();
        }

        /// <summary>
        /// True for "#" followed by three or six hexadecimal digits.
        /// </summary>
        internal bool IsValidColor(string text)
        {
            if (text == null || text.Length == 0 || text[0] != '#' || (text.Length != 4 && text.Length != 7))
            {
                return false;
            }
            for (int i = 1; i < text.Length; i++)
            {
                if (!Uri.IsHexDigit(text[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The four edges of rect(top, right, bottom, left), commas optional; a missing edge is auto.
        /// </summary>
        internal string[] ReadRectValues()
        {
            string[] arguments = ReadArguments(ReadValue()) ?? new string[0];
            string[] values = new string[4];
            for (int i = 0; i < 4; i++)
            {
                values[i] = i < arguments.Length ? arguments[i] : "auto";
            }
            return values;
        }

        /// <summary>
        /// A number with its unit: px, pt, em, ex, %, cm, mm, in or pc. A bare number has the unit
        /// Number; text that is not a number gives 0 with no unit.
        /// </summary>
        internal LengthValue2 ParseLength(string text)
        {
            if (text == null)
            {
                return new LengthValue2(LengthUnit.Auto, 0f);
            }
            text = text.Trim();
            int i = 0;
            if (i < text.Length && (text[i] == '+' || text[i] == '-'))
            {
                i++;
            }
            while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
            {
                i++;
            }
            float number;
            if (i == 0 || !float.TryParse(text.Substring(0, i), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return new LengthValue2(LengthUnit.Auto, 0f);
            }
            switch (text.Substring(i).Trim().ToLowerInvariant())
            {
                case "px":
                    return new LengthValue2(LengthUnit.Pixel, number);
                case "pt":
                    return new LengthValue2(LengthUnit.Points, number);
                case "em":
                    return new LengthValue2(LengthUnit.Ems, number);
                case "ex":
                    return new LengthValue2(LengthUnit.Exs, number);
                case "%":
                    return new LengthValue2(LengthUnit.Percent, number);
                case "cm":
                    return new LengthValue2(LengthUnit.Centimeters, number);
                case "mm":
                    return new LengthValue2(LengthUnit.Millimeters, number);
                case "in":
                    return new LengthValue2(LengthUnit.Inches, number);
                case "pc":
                    return new LengthValue2(LengthUnit.Picas, number);
                default:
                    return new LengthValue2(LengthUnit.Number, number);
            }
        }

        internal bool IsBorderWidthKeyword(string text)
        {
            switch (text == null ? null : text.Trim().ToLowerInvariant())
            {
                case "thin":
                case "medium":
                case "thick":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// thin, medium and thick are 1, 3 and 5 pixels; anything else is medium.
        /// </summary>
        internal StyleValueHolder ParseBorderWidthKeyword(string text)
        {
            float pixels;
            switch (text == null ? null : text.Trim().ToLowerInvariant())
            {
                case "thin":
                    pixels = 1f;
                    break;
                case "thick":
                    pixels = 5f;
                    break;
                default:
                    pixels = 3f;
                    break;
            }
            return new StyleValueHolder(new LengthValue2(LengthUnit.Pixel, pixels));
        }

        internal bool IsBorderStyleKeyword(string text)
        {
            switch (text == null ? null : text.Trim().ToLowerInvariant())
            {
                case "none":
                case "hidden":
                case "dotted":
                case "dashed":
                case "solid":
                case "double":
                case "groove":
                case "ridge":
                case "inset":
                case "outset":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A border-style keyword; inherit and unknown words give None.
        /// </summary>
        internal BorderStyleKind ParseBorderStyle(string text)
        {
            switch (text == null ? null : text.Trim().ToLowerInvariant())
            {
                case "hidden":
                    return BorderStyleKind.Hidden;
                case "dotted":
                    return BorderStyleKind.Dotted;
                case "dashed":
                    return BorderStyleKind.Dashed;
                case "solid":
                    return BorderStyleKind.Solid;
                case "double":
                    return BorderStyleKind.Double;
                case "groove":
                    return BorderStyleKind.Groove;
                case "ridge":
                    return BorderStyleKind.Ridge;
                case "inset":
                    return BorderStyleKind.Inset;
                case "outset":
                    return BorderStyleKind.Outset;
                default:
                    return BorderStyleKind.None;
            }
        }

        private bool NextValueStartsWith(string prefix)
        {
            if (!HasValue() || valueEnd - position < prefix.Length)
            {
                return false;
            }
            return string.Compare(new string(buffer, position, prefix.Length), prefix, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// The arguments of a function value such as rgb(1, 2, 3), split at commas and spaces.
        /// </summary>
        private static string[] ReadArguments(string text)
        {
            if (text == null)
            {
                return null;
            }
            int open = text.IndexOf('(');
            int close = text.LastIndexOf(')');
            if (open < 0 || close < open)
            {
                return null;
            }
            return text.Substring(open + 1, close - open - 1).Split(new char[] { ',', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private void CloseWhenDone()
        {
            if (inValue)
            {
                SkipFiller(valueEnd, ',');
                if (position >= valueEnd)
                {
                    EndDeclaration();
                }
            }
        }

        /// <summary>
        /// End of the value starting at from: the next space or comma outside brackets and quotes.
        /// </summary>
        private int TokenEnd(int from)
        {
            int depth = 0;
            char quote = '\0';
            int i = from;
            while (i < valueEnd)
            {
                char c = buffer[i];
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '"' || c == '\'')
                {
                    quote = c;
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')')
                {
                    if (depth > 0)
                    {
                        depth--;
                    }
                }
                else if (depth == 0 && (IsSpace(c) || c == ','))
                {
                    break;
                }
                i++;
            }
            return i;
        }

        /// <summary>
        /// Skips white space, comments and the separator (';' between declarations, ',' between values) up to limit.
        /// </summary>
        private void SkipFiller(int limit, char separator)
        {
            while (position < limit)
            {
                char c = buffer[position];
                if (IsSpace(c) || c == separator)
                {
                    position++;
                }
                else if (c == '/' && position + 1 < limit && buffer[position + 1] == '*')
                {
                    SkipComment();
                }
                else
                {
                    break;
                }
            }
        }
        #endregion

        #region Helpers
        private void SkipComment()
        {
            int close = position + 2;
            while (close + 1 < end && !(buffer[close] == '*' && buffer[close + 1] == '/'))
            {
                close++;
            }
            position = Math.Min(close + 2, end);
        }

        /// <summary>
        /// First index of the character from from, outside brackets and quotes, or -1.
        /// </summary>
        private int FindOutside(int from, int to, char target)
        {
            int depth = 0;
            char quote = '\0';
            for (int i = from; i < to; i++)
            {
                char c = buffer[i];
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '"' || c == '\'')
                {
                    quote = c;
                }
                else if (c == '(' || c == '[')
                {
                    depth++;
                }
                else if ((c == ')' || c == ']') && depth > 0)
                {
                    depth--;
                }
                else if (c == target && depth == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        private static List<string> SplitOutside(string text, char separator)
        {
            List<string> parts = new List<string>();
            int depth = 0;
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '(' || c == '[')
                {
                    depth++;
                }
                else if ((c == ')' || c == ']') && depth > 0)
                {
                    depth--;
                }
                else if (c == separator && depth == 0)
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(text.Substring(start));
            return parts;
        }

        private int Hash(string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                hasher.Append(text[i]);
            }
            int hash = hasher.GetHash();
            hasher.Reset();
            return hash;
        }

        /// <summary>
        /// Hash of a name in the buffer, read in lower case as CSS names are.
        /// </summary>
        private int Hash(char[] chars, int start, int length)
        {
            for (int i = 0; i < length; i++)
            {
                hasher.Append(char.ToLowerInvariant(chars[start + i]));
            }
            int hash = hasher.GetHash();
            hasher.Reset();
            return hash;
        }

        private static bool IsSpace(char c)
        {
            return c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == '\f';
        }

        private static bool IsNameChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '-' || c == '_';
        }
        #endregion
    }
}
