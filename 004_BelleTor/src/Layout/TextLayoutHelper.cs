using Graphics.BelleTor;
using OpenTypeLayout;
using Units;

namespace Layout
{
    // Measures text and finds line break positions for HTML text layout.
    internal class TextLayoutHelper
    {
        #region Private Members

        /// <summary>
        /// Calculates the width of a run of characters including word and letter spacing.
        /// </summary>
        /// <param name="content">Content collection of element.</param>
        /// <param name="startPosition">The zero-based starting character position of the run.</param>
        /// <param name="length">Number of characters in the run.</param>
        /// <param name="wordSpace">Space in between two words</param>
        /// <param name="letterSpace">Space in between two letter or character</param>
        /// <param name="font">Font in which the text is displayed.</param>
        /// <param name="fontSize">Size of the font.</param>
        /// <returns>Width of the text.</returns> 
        internal static Length2 MeasureTextWidth(char[] content, int startPosition, int length, float wordSpace, float letterSpace, PdfFont font, float fontSize)
        {
            // Glyph widths are summed in font units (per 1000 em) and scaled once at the end,
            // while spacing in x is already in output units and is added unscaled.
            float x = 0;
            float lineStartOffset = 0;
            for (int i = startPosition; i < startPosition + length; i++)
            {
                // A space carries both word and letter spacing; any other character carries letter
                // spacing only, so n characters with k spaces add n * letterSpace + k * wordSpace.
                if (content[i] == ' ')
                {
                    x += font.GetGlyphWidth(content[i]);
                    lineStartOffset += wordSpace + letterSpace;
                }
                else
                {
                    x += font.GetGlyphWidth(content[i]);
                    lineStartOffset += letterSpace;
                }
            }

            // Example: glyphs summing 2500 units at size 12 give 2500 * 12 / 1000 = 30, plus 0.001
            // and any spacing. The 0.001 keeps the last glyph from being clipped when the width is
            // used as a fit limit.
            return Length2.Convert(lineStartOffset + (x * fontSize / 1000 + 0.001f));// added 0.001f to get exact width, if that is not there last letter is truncated sometimes. 
        }

        /// <summary>
        /// Helps to arrive line height of given line
        /// </summary>
        /// <param name="font">Font in which the text is displayed.</param>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="lineHeight">Line height from the style, if any.</param>
        /// <param name="lineHeightUnit">Unit of the line height.</param>
        /// <returns>Line height</returns>
        internal static Length2 ComputeLineHeight(PdfFont font, float fontSize, Length2? lineHeight, ResultCode lineHeightUnit)
        {
            // With no line height set, the font's own leading at this size is used.
            if (lineHeight == null)
            {
                return Length2.Convert(font.GetDefaultLeading(fontSize));
            }
            else
            {
                // A unitless number is a multiplier of the font size: 1.5 at size 10 gives 15. Any
                // other unit is taken as an absolute length.
                if (lineHeightUnit == ResultCode.Number)
                   return Length2.Convert(fontSize * (float)Length2.Convert(lineHeight.Value));
                else 
                    return lineHeight.Value;
            }
        }

        /// <summary>
        /// Counts the words in a run of characters.
        /// </summary>
        /// <param name="content">Content collection of element.</param>
        /// <param name="startPosition">The zero-based starting character position of the run.</param>
        /// <param name="length">Number of characters in the run.</param>
        /// <returns>Number of words.</returns>
        internal static int CountWords(char[] content, int startPosition, int length)
        {
            // Each space counts one word, and text with no space counts as one word. So "a b"
            // counts 1, not 2, and an empty run counts 1.
            int wordCount = 0;
            bool hasSpace = false;
            for (int i = startPosition; i < startPosition + length; i++)
            {
                if (content[i] == ' ')
                {
                    wordCount++;
                    hasSpace = true;
                }
            }

            if (!hasSpace)
                wordCount++;

            return wordCount;
        }

        /// <summary>
        /// Helps to check whether current character is brace character or single/double quote.
        /// Brace character is considered as line breaking character if it's occurs more than once
        /// for single/double quote character it's not important.
        /// </summary>
        /// <param name="currCharacterUnicode">Current character Unicode.</param>
        /// <param name="position">Current position.</param>
        /// <param name="lineStartPosition">line start position.</param>
        /// <returns>True if current character is line breaking character.</returns>
        internal static bool IsBreakableAt(int currCharacterUnicode, int position, int lineStartPosition)
        {
            switch (currCharacterUnicode)
            {
                case 34: //double quote character
                case 39: //single quote character  
                case 40: // '(' Brace left                
                case 41:  //  ')' Brace right               
                case 91:  //   '[' Square bracket left
                case 93:  //    ']' Square bracket right                 
                case 123: //    '{' flower bracket left
                case 125: // '}' flower right 
                    // Quotes and brackets can only break when the line has not started
                    // (lineStartPosition is 0) and the character is past position 1. This keeps a
                    // leading bracket with the word after it.
                    if (lineStartPosition == 0 && position > 1)
                        return true;
                    else
                        return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Helps to check whether current character/characters needs to consider for break opportunity.This
        /// function will check both current and it occurances in the given content.
        /// Brace character is considered as line breaking character if it's occurs more than once
        /// for single/double quote character it's not important.
        /// </summary>
        /// <param name="content">Glyph buffer of the content.</param>
        /// <param name="position">Current position.</param>
        /// <param name="lineStartPosition">Line start position.</param>
        /// <returns>True if current character/characters is line breaking character.</returns>
        internal static bool HasBreakableRun(GlyphBuffer content, int position, int lineStartPosition)
        {
            bool isMatched = false;
            bool isCompleted = false;

            // Returns true only when the whole run from position to the end of the buffer is
            // breakable characters. The first non-breakable character after a match makes the
            // result false. A position past the end gives false.
            if (position < content.Length)
            {
                isMatched = IsBreakableAt(content.GetTableValue(content[position].CodePoint), position, lineStartPosition);
                while (!isCompleted && isMatched)
                {
                    position++;
                    if (position < content.Length)
                    {
                        isMatched = IsBreakableAt(content.GetTableValue(content[position].CodePoint), position, lineStartPosition);
                        if (!isMatched)
                            isCompleted = true;
                    }
                    else
                        isCompleted = true;
                }
            }

            return isMatched;
        }

        /// <summary>
        /// Helps to check whether current character is brace character or single/double quote.
        /// </summary>
        /// <param name="currCharacterUnicode">Current character Unicode.</param>
        /// <returns>True if current character is line breaking character.</returns>
        internal static bool IsBreakingCharacter(int currCharacterUnicode)
        {
            // Same character set as IsBreakableAt but without the position rule.
            switch (currCharacterUnicode)
            {
                case 34: //double quote character
                case 39: //single quote character  
                case 40: // '(' Brace left
                case 41:  //  ')' Brace right
                case 91:  //   '[' Square bracket left
                case 93:  //    ']' Square bracket right 
                case 123: //    '{' flower bracket left
                case 125: // '}' flower right 
                    return true;

                default:
                    return false;
            }
        }
        #endregion

        #region Internal Methods


        /// <summary>
        /// Breaks html text of either block element or content item element respectively.This method will return the remaining html text that does not fit into the available width.  
        /// </summary>
        /// <param name="html">Html text element.</param>
        /// <param name="htmlText">Split part of an html text element.</param>
        /// <param name="availableWidth">Available width in the container.</param>
        /// <param name="isFirstIndividualText">Flag indicates whether the content is first individual text.</param>
        /// <param name="forcedOverflow">Set when the text was split.</param>
        /// <param name="index">Index of the script within the glyph information.</param>
        /// <returns>The element holding the remaining text, or null.</returns>
        internal static LayoutElement FindLineBreak(HtmlTextElement html, TextSplitElement htmlText, Length2 availableWidth, bool isFirstIndividualText, ref bool forcedOverflow, int index)
        {
            GlyphBuffer ss = null;

            int scriptStartPosition = 0;
            int scriptEndPosition = 0;
            float wordSpace = 0;
            float letterSpace = 0;
            float fontSize = 0;

            FontSet font = null;
            // 32 is the space code. The default lets the leading-space check below behave as if a
            // space came before.
            int characterCode = 32;
            int lineBreakingContentIndex = -1;
            bool breakingCharacterNeedToConsider = false;
            Length2 whiteSpaceSize = Length2.Zero;
            bool skipWordSpace = false;
            bool forTable = false;
            Length2 currWordWidthAfterGraphemeSplit = Length2.Zero;
            Length2 currentWidthAfterGraphemeSplit = Length2.Zero;

            if (html != null)
            {
                ss = html.HtmlContentGlyphInformation.GlypInformationList[index];
                scriptStartPosition = html.HtmlContentGlyphInformation.ScriptStartIndexs[index];
                scriptEndPosition = ss.Length;
                font = html.HtmlContentGlyphInformation.FontList[index];
                letterSpace = (float)Length2.Convert(html.LetterSpace);
                wordSpace = (float)Length2.Convert(html.WordSpace);
                fontSize = (float)Length2.Convert(html.FontSize);
                // On a continuation line (not the first text), a space at the start of the script
                // is dropped. The element, the script start index and the script length are
                // shifted together so they stay in step.
                if (!isFirstIndividualText && html.Index == 1 && html.ParentElementIndex == 1 && scriptStartPosition < ss.Length)
                {
                    characterCode = ss.GetTableValue(ss[scriptStartPosition].CodePoint);
                    if (characterCode == 32)
                    {
                        html.StartIndex += 1;
                        html.Length -= 1;
                        scriptStartPosition++;
                        html.HtmlContentGlyphInformation.ScriptStartIndexs[index] = scriptStartPosition;
                        // After dropping the leading space, the end is measured from the buffer
                        // length minus one rather than from the new start.
                        scriptEndPosition = ss.Length - 1;
                        html.HtmlContentGlyphInformation.ScriptLengths[index]--;
                    }
                }

                lineBreakingContentIndex = html.LineBreakingContentIndex;
                breakingCharacterNeedToConsider = html.BreakingCharacterNeedToConsider;

                // The table container is recognised by this element id. For tables, a single word
                // is split at the glyph where it stops fitting.
                if (html.ParentLayoutElement.Id == 23684646) // table container
                    forTable = true;

            }
            else if (htmlText != null)
            {
                ss = htmlText.Element.HtmlContentGlyphInformation.GlypInformationList[index];
                scriptStartPosition = htmlText.Element.HtmlContentGlyphInformation.ScriptStartIndexs[index];
                scriptEndPosition = ss.Length;
                font = htmlText.Element.HtmlContentGlyphInformation.FontList[index];
                letterSpace = (float)Length2.Convert(htmlText.Element.LetterSpace);
                wordSpace = (float)Length2.Convert(htmlText.Element.WordSpace);
                fontSize = (float)Length2.Convert(htmlText.Element.FontSize);

                if (!isFirstIndividualText && scriptStartPosition < ss.Length)
                {
                    characterCode = ss.GetTableValue(ss[scriptStartPosition].CodePoint);
                    if (characterCode == 32)
                    {
                        htmlText.StartIndex += 1;
                        htmlText.Length -= 1;
                        scriptStartPosition++;
                        htmlText.Element.HtmlContentGlyphInformation.ScriptStartIndexs[index] = scriptStartPosition;
                        scriptEndPosition = ss.Length - 1;
                        htmlText.Element.HtmlContentGlyphInformation.ScriptLengths[index]--;
                    }
                }

                lineBreakingContentIndex = htmlText.LineBreakingContentIndex;
                breakingCharacterNeedToConsider = htmlText.BreakingCharacterNeedToConsider;

                if (htmlText.ParentLayoutElement.Id == 23684646) // table container
                    forTable = true;
            }
            int currentLineLength = 0;
            int position = scriptStartPosition;

            int numberOfWord = 0;
            int lineSize = 0;
            Length2 currentWordWidth = Length2.Zero;
            Length2 lineWidth = Length2.Zero;
            Length2 previousSpaceWidth = Length2.Zero;
            Length2 previousLineWidth = Length2.Zero;
            bool lineReachedToBreakingCharacter = false;
            bool isHyphen = false;
            bool isAfterHyphen = false;
            int hyphenWordIndex = 0;
            Length2 trailingSpaceWidth = Length2.Zero;

            while (position < scriptEndPosition)
            {
                characterCode = ss.GetTableValue(ss[position].CodePoint);

                // Collect one word: glyphs with code 0 or above 32, stopping at a space, a hyphen
                // (45) or a breakable run of quotes or brackets.
                while (position < scriptEndPosition && (characterCode == 0 || characterCode > 32) && characterCode != 45 &&
               !HasBreakableRun(ss, position, currentLineLength))
                {
                    // The x_offset of each glyph is added except for the first glyph of the
                    // script.
                    if (position - scriptStartPosition > 0 && position < ss.Length)
                        currentWordWidth = Length2.Add(currentWordWidth, Length2.Convert((float)(font.Font.GetGlyphAdvance(ss[position]) + ss[position].x_offset)));
                    else
                        currentWordWidth = Length2.Add(currentWordWidth, Length2.Convert((float)font.Font.GetGlyphAdvance(ss[position])));
                    currentLineLength++;

                    position++;
                    if (position < scriptEndPosition)
                        characterCode = ss.GetTableValue(ss[position].CodePoint);

                    if (forTable)
                    {
                        // Widths are gathered in font units and scaled to the font size. In a
                        // table the word is cut at the glyph that reaches availableWidth, and that
                        // glyph is not counted (currentLineLength--).
                        currentWidthAfterGraphemeSplit = Length2.Convert((float)Length2.Convert(currentWordWidth) * fontSize / 1000 + 0.001f);
                        if (Length2.GreaterThanOrEqual(currentWidthAfterGraphemeSplit, availableWidth))
                        {
                            lineReachedToBreakingCharacter = true;
                            currentLineLength--;
                            break;
                        }

                        currWordWidthAfterGraphemeSplit = currentWidthAfterGraphemeSplit;
                    }
                }

                // In a table, the width kept is the last width that still fit, not the width
                // including the glyph that overflowed.
                if (forTable)
                    currentWordWidth = currWordWidthAfterGraphemeSplit;
                else
                    currentWordWidth = Length2.Convert((float)Length2.Convert(currentWordWidth) * fontSize / 1000 + 0.001f);

                switch (characterCode)
                {
                    // A space or hyphen ends a word. Its scaled advance plus word and letter
                    // spacing becomes the pending gap, and that gap is only added if the next fit
                    // check allows it.
                    case 32:
                    case 45:
                        if (position < ss.Length)
                        {
                            previousSpaceWidth = Length2.Convert((float)font.Font.GetGlyphAdvance(ss[position]));
                            previousSpaceWidth = Length2.Convert((float)Length2.Convert(previousSpaceWidth) * fontSize / 1000);
                            previousSpaceWidth = Length2.Add(previousSpaceWidth, Length2.Convert(wordSpace + letterSpace));
                            whiteSpaceSize = previousSpaceWidth;
                            lineWidth = currentWordWidth;
                            currentLineLength++;
                            position++;
                            currentWordWidth = Length2.Zero;


                            // A hyphen marks the word count at which it occurs. A later space
                            // clears the mark once more than one word has passed it, so trimming
                            // the end of the line stays correct for hyphenated words.
                            if (characterCode == 45)
                            {
                                isHyphen = true;
                                if (numberOfWord > 0)
                                {
                                    isAfterHyphen = true;
                                    hyphenWordIndex = numberOfWord;
                                }
                            }
                            else
                            {
                                if (isAfterHyphen && numberOfWord > hyphenWordIndex + 1)
                                    isAfterHyphen = false;
                                isHyphen = false;
                            }
                        }
                        else
                        {
                            lineWidth = currentWordWidth;
                            currentWordWidth = Length2.Zero;
                        }
                        break;

                    case 34: //double quote character
                    case 39: //single quote character  
                    case 40: // '(' Brace left
                    case 41:  //  ')' Brace right
                    case 91:  //   '[' Square bracket left
                    case 93:  //    ']' Square bracket right       
                    case 123: //    '{' flower bracket left
                    case 125: // '}' flower right 
                        if (position < ss.Length)
                        {
                            // Break as per css recommendations
                            // For content like "hello" what means inside quotation is a word otherwise punctuation
                            // as well as 099 is a word otherwise punctuation.
                            // Inside quotation is a word and quotation start and end are punctuation.  
                            if (breakingCharacterNeedToConsider && position == lineBreakingContentIndex) 
                            {
                                // It open and closing braces which is considered because OuterHTML occured more than once.
                                // Do not break at opening brace. For closing brace allow to check whether it fits into the 
                                // area (lineStartOffset + currenctContentWidth + lineSize <= availableWidth) if doesnt 
                                // break at opening brace. breakingCharacterNeedToConsider variable is enabled only when 
                                // brace character (both opening and closing) OuterHTML occured more than once.

                                lineReachedToBreakingCharacter = true;
                                lineWidth = currentWordWidth;

                                if (Length2.LessThanOrEqual(Length2.Add(lineWidth, previousLineWidth), availableWidth))
                                {
                                    previousLineWidth = Length2.Add(previousLineWidth, lineWidth);
                                    lineSize += currentLineLength;
                                }
                                position++;
                                currentWordWidth = Length2.Zero;
                            }
                            else
                            {
                                // Any other quote or bracket is measured as part of the current
                                // word and counted as a character.
                                Length2 symbolWidth = Length2.Convert((float)font.Font.GetGlyphAdvance(ss[position]));
                                currentWordWidth = Length2.Add(currentWordWidth, Length2.Convert((float)Length2.Convert(symbolWidth) * fontSize / 1000 + 0.001f));
                                lineWidth = currentWordWidth;
                                position++;
                                currentWordWidth = Length2.Zero;
                                currentLineLength++;
                            }
                            
                        }
                        else
                        {
                            lineWidth = currentWordWidth;
                            currentWordWidth = Length2.Zero;
                        }
                        break;

                    // '<' always ends the line, so an element is never split across lines inside a
                    // table.
                    case 60:
                        // Line should break before '<'  for table side table, this will prevent breaking of element in tables
                        // for normal content flow '<' which means next element we must break the line.
                        lineReachedToBreakingCharacter = true;
                        lineWidth = currentWordWidth;
                        numberOfWord++;
                        if (Length2.LessThanOrEqual(Length2.Add(lineWidth, previousLineWidth), availableWidth))
                        {
                            previousLineWidth = Length2.Add(previousLineWidth, lineWidth);
                            lineSize += currentLineLength;
                        }
                        position++;
                        currentWordWidth = Length2.Zero;
                        break;

                    default:
                        position++;
                        lineWidth = currentWordWidth;
                        currentWordWidth = Length2.Zero;
                        break;
                }
                // Letter spacing is applied between characters: n characters add (n - 1) *
                // letterSpace.
                lineWidth = Length2.Add(lineWidth, Length2.Convert((currentLineLength - 1) * letterSpace));

                // The word fits, so it is committed to lineSize and width. The following gap is
                // committed too, but only if it also fits.
                if (!lineReachedToBreakingCharacter && Length2.LessThanOrEqual(Length2.Add(lineWidth, previousLineWidth), availableWidth))
                {
                    lineSize += currentLineLength;
                    previousLineWidth = Length2.Add(previousLineWidth, lineWidth);
                    if (Length2.LessThanOrEqual(Length2.Add(previousLineWidth, previousSpaceWidth), availableWidth))
                    {
                        previousLineWidth = Length2.Add(previousLineWidth, previousSpaceWidth);
                        trailingSpaceWidth = whiteSpaceSize;
                    }
                    else if (!isHyphen)
                    {
                        // Space should not be added at the end of the line
                        lineSize--;
                        skipWordSpace = true;
                    }
                    currentLineLength = 0;
                    previousSpaceWidth = Length2.Zero;
                    lineWidth = Length2.Zero;
                    numberOfWord++;
                }
                else
                {
                    // Nothing fits yet (zero or one word), so the line must be split inside this
                    // case. Later code handles a gap-only overflow differently from a true
                    // overflow.
                    if (numberOfWord == 0 || numberOfWord == 1)
                    {
                        if (Length2.GreaterThan(lineWidth, availableWidth))
                        {
                            // The overflow comes only from the trailing gap, so the gap is dropped
                            // and the text is split after this word.
                            if (Length2.LessThanOrEqual(Length2.Subtract(lineWidth, whiteSpaceSize), availableWidth))
                            {
                                if (Length2.GreaterThan(whiteSpaceSize, Length2.Zero) && !skipWordSpace && !isHyphen)
                                {
                                    previousLineWidth = Length2.Subtract(previousLineWidth, whiteSpaceSize);

                                    if (lineSize > 0)
                                        lineSize--;
                                    else
                                    {
                                        if (currentLineLength > 0)
                                            currentLineLength--;
                                    }
                                }
                                // The remainder starts after the committed characters.
                                // scriptStartPosition is moved past them before the split element
                                // for the rest is built.
                                if (html != null)
                                {
                                    if (lineSize != 0)
                                    {
                                        html.Length = lineSize;
                                        html.HtmlContentGlyphInformation.ScriptLengths[index] = lineSize;
                                        html.Width = previousLineWidth;
                                    }
                                    else
                                    {
                                        html.Length = currentLineLength - 1;
                                        html.HtmlContentGlyphInformation.ScriptLengths[index] = currentLineLength;
                                        html.Width = Length2.Subtract(lineWidth, whiteSpaceSize);
                                    }

                                    html.WordCount = numberOfWord;
                                    if (lineSize > 0)
                                    {
                                        scriptStartPosition += lineSize;
                                    }
                                    else if (currentLineLength > 0)
                                    {
                                        if (scriptStartPosition == 0)
                                            scriptStartPosition = currentLineLength;
                                        else
                                            scriptStartPosition += currentLineLength;
                                    }

                                    var availableText = new TextSplitElement(html, true, index, scriptStartPosition);
                                   
                                    forcedOverflow = true;
                                    return availableText;
                                }

                                if (lineSize != 0)
                                {
                                    htmlText.Element.HtmlContentGlyphInformation.ScriptLengths[index] = lineSize;
                                    htmlText.Length = lineSize;
                                    htmlText.Width = previousLineWidth;
                                }
                                else
                                {
                                    htmlText.Element.HtmlContentGlyphInformation.ScriptLengths[index] = currentLineLength;
                                    htmlText.Length = currentLineLength - 1;
                                    htmlText.Width = Length2.Subtract(lineWidth, whiteSpaceSize);
                                }

                                htmlText.WordCount = numberOfWord;
                                if (lineSize > 0)
                                {
                                    scriptStartPosition += lineSize;
                                }
                                else if (currentLineLength > 0)
                                {
                                    if (scriptStartPosition == 0)
                                        scriptStartPosition = currentLineLength;
                                    else
                                        scriptStartPosition += currentLineLength;
                                }

                                var splitText = new TextSplitElement(htmlText, index, scriptStartPosition);
                                forcedOverflow = true;
                                return splitText;
                            }

                            if (html != null)
                            {
                                // At the start of a block line, a first word wider than the space
                                // is forced to overflow. Otherwise the whole element is handed
                                // back unchanged, to be placed on the next line.
                                if (Length2.Equal(html.InlineStartLineWidth, Length2.Zero) && html.ParentElementIndex == 1 && Length2.GreaterThan(html.FirstWordWidth, availableWidth))
                                {
                                    html.ForcedOverflow = true;
                                }

                                if (!html.ForcedOverflow && Length2.GreaterThan(html.FirstWordWidth, availableWidth))
                                {
                                    return html;
                                }


                                lineSize = lineSize != 0 ? lineSize : currentLineLength;

                                if (lineSize != 0)
                                {
                                    html.Length = lineSize;
                                    html.HtmlContentGlyphInformation.ScriptLengths[index] = lineSize;
                                    html.Width = previousLineWidth;
                                }

                                html.WordCount = numberOfWord;
                                if (lineSize > 0)
                                {
                                    scriptStartPosition += lineSize;
                                }

                                // Both branches return the same split. The page-width check only
                                // sets ForcedOverflow for a line wider than the page.
                                if (Length2.GreaterThan(html.Width, html.ActualPageWidth))  // Added to check case where we cannot fit even a line in a pdf page
                                {
                                    html.ForcedOverflow = true;
                                    var availableText = new TextSplitElement(html, true, index, scriptStartPosition);
                                    forcedOverflow = true;
                                    return availableText;
                                }
                                else
                                {
                                    var availableText = new TextSplitElement(html, true, index, scriptStartPosition);
                                    forcedOverflow = true;
                                    return availableText;
                                }
                            }
                            else if (htmlText != null)
                            {
                                if (Length2.Equal(htmlText.InlineStartLineWidth, Length2.Zero) && htmlText.ParentElementIndex == 1 && Length2.GreaterThan(htmlText.FirstWordWidth, availableWidth))
                                {
                                    htmlText.ForcedOverflow = true;
                                }

                                if (!htmlText.ForcedOverflow && Length2.GreaterThan(htmlText.FirstWordWidth, availableWidth))
                                {
                                    return htmlText;
                                }


                                lineSize = lineSize != 0 ? lineSize : currentLineLength;

                                if (lineSize != 0)
                                {
                                    htmlText.Length = lineSize;
                                    htmlText.Element.HtmlContentGlyphInformation.ScriptLengths[index] = lineSize;
                                    htmlText.Width = previousLineWidth;
                                }


                                htmlText.WordCount = numberOfWord;
                                if (lineSize > 0)
                                {
                                    scriptStartPosition += lineSize;
                                }

                                if (Length2.GreaterThan(htmlText.Width, htmlText.ActualPageWidth))// Added to check case where we cannot fit even a line in a pdf page
                                {
                                    htmlText.ForcedOverflow = true;

                                    var availableText = new TextSplitElement(htmlText, index, scriptStartPosition);
                                    forcedOverflow = true;
                                    return availableText;
                                }
                                else
                                {
                                    var availableText = new TextSplitElement(htmlText, index, scriptStartPosition);
                                    forcedOverflow = true;
                                    return availableText;
                                }
                            }
                            return null;
                        }
                    }

                    /*
                     * we are removing extra space which we have added at the end of line, while calculating
                     * position we have checked wordspace and letter space which is not valid condition for last word
                    */
                    if (Length2.GreaterThan(trailingSpaceWidth, Length2.Zero) && !skipWordSpace && !isAfterHyphen && !isHyphen)
                    {
                        previousLineWidth = Length2.Subtract(previousLineWidth, trailingSpaceWidth);
                        if (lineSize > 0)
                        {
                            lineSize--;
                        }
                        else if (currentLineLength > 0)
                        {
                            currentLineLength--;
                        }
                    }

                    bool availableTextStatus = false;
                    if (html != null)
                    {
                        if (lineSize != 0)
                        {
                            // A remainder exists only if fewer characters were taken than the
                            // buffer holds. Otherwise null means all the text was used.
                            if (lineSize < ss.Length)
                            {
                                availableTextStatus = true;
                            }
                            html.HtmlContentGlyphInformation.ScriptLengths[index] = lineSize;
                            html.Width = previousLineWidth;
                        }
                        else
                        {
                            if (currentLineLength < ss.Length)
                            {
                                availableTextStatus = true;
                                if (Length2.GreaterThan(lineWidth, availableWidth) && Length2.LessThanOrEqual(Length2.Subtract(lineWidth, whiteSpaceSize), availableWidth))
                                {
                                    currentLineLength--;
                                    lineWidth = Length2.Subtract(lineWidth, whiteSpaceSize);
                                }
                            }

                            html.HtmlContentGlyphInformation.ScriptLengths[index] = currentLineLength;
                            html.Length = currentLineLength;
                            html.Width = lineWidth;
                        }

                        html.WordCount = numberOfWord;
                        if (availableTextStatus)
                        {
                            if (lineSize > 0)
                            {
                                scriptStartPosition += lineSize;
                            }
                            else if (currentLineLength > 0)
                            {
                                scriptStartPosition += currentLineLength;
                            }

                            var availableText = new TextSplitElement(html, true, index, scriptStartPosition);
                            // The remaining length is counted from the new start to the script
                            // end.
                            availableText.Length = scriptEndPosition - scriptStartPosition;
                            forcedOverflow = true;
                            return availableText;
                        }
                        return null;
                    }
                    else
                    {
                        if (lineSize != 0)
                        {
                            if (lineSize < ss.Length)
                            {
                                availableTextStatus = true;
                            }
                            htmlText.Element.HtmlContentGlyphInformation.ScriptLengths[index] = lineSize;
                            htmlText.Length = lineSize;
                            htmlText.Width = previousLineWidth;
                        }
                        else
                        {
                            if (currentLineLength < ss.Length)
                            {
                                availableTextStatus = true;
                            }
                            if (Length2.GreaterThan(lineWidth, availableWidth) && Length2.LessThanOrEqual(Length2.Subtract(lineWidth, whiteSpaceSize), availableWidth))
                            {
                                currentLineLength--;
                                lineWidth = Length2.Subtract(lineWidth, whiteSpaceSize);
                            }

                            htmlText.Element.HtmlContentGlyphInformation.ScriptLengths[index] = currentLineLength;
                            htmlText.Length = currentLineLength;
                            htmlText.Width = lineWidth;
                        }

                        htmlText.WordCount = numberOfWord;
                        if (availableTextStatus)
                        {
                            if (lineSize > 0)
                            {
                                scriptStartPosition += lineSize;
                            }
                            else if (currentLineLength > 0)
                            {
                                scriptStartPosition += currentLineLength;
                            }

                            var availableText = new TextSplitElement(htmlText, index, scriptStartPosition);
                            forcedOverflow = true;
                            return availableText;
                        }
                        return null;
                    }
                }
            }

            // The loop ended with all text fitting. Totals are written to the element and null
            // signals that nothing is left over.
            if (html != null)
            {
                html.Length = lineSize;
                html.Width = previousLineWidth;
                html.WordCount = numberOfWord;
            }
            if (htmlText != null)
            {
                htmlText.Length = lineSize;
                htmlText.Width = previousLineWidth;
                htmlText.WordCount = numberOfWord;
            }
            return null;
        }

        /// <summary>
        /// To arrive default line height of given font.
        /// </summary>
        /// <param name="font">Font in which text is displayed.</param>
        /// <returns>Line height of the text.</returns>
        internal static Length2 GetDefaultLineHeight(PdfFont font)
        {
            // Default leading is taken at a fixed size of 12.
            return Length2.Convert(font.GetDefaultLeading(12));
        }

        /// <summary>
        /// Calculates the width of the first character when it is a space.
        /// </summary>
        /// <param name="content">Text characters.</param>
        /// <param name="font">Font in which text is displayed.</param>
        /// <param name="characterSpace">Size of the font.</param>
        /// <returns>Width of the text</returns>
        internal static Length2 MeasureFirstCharWidth(char[] content, PdfFont font, Length2 characterSpace)
        {
            float totalWidth = 0;
            // Only the first character is looked at. A space there gives its glyph width scaled by
            // characterSpace / 1000. Any other character gives only the 0.001 padding. An empty
            // array throws.
            for (int i = 0; i < 1; i++)
            {
                if (content[i] == ' ')
                {
                    totalWidth += font.GetGlyphWidth(content[i]);
                }
            }

            return Length2.Convert(totalWidth * (float)Length2.Convert(characterSpace) / 1000 + 0.001f);// added 0.001f to get exact width, if that is not there last letter is truncated sometimes. 
        }
        #endregion
    }
}
