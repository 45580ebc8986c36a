/*
 * Turns the positioned text segments of PDF pages into plain strings, either for a whole page or
 * for a rectangle on it. Callers first register each page's font resources (and any XObject fonts)
 * so that segment font references can be resolved to decoders, then fill the per-page segment
 * lists exposed by TextContentList, and finally call ExtractText. Unless the mode is PageContent,
 * ExtractText orders the page's segments top to bottom and left to right with SortTextSegments. It
 * then walks them, measuring each decoded piece with its font to decide where spaces, tabs,
 * newlines and, in PageTable mode, column padding go. Two lookups shared by all methods drive
 * this: fontList maps a page-qualified font reference to a font key, and fontResources maps that
 * key to its decoder.
 */
namespace ImageCodecs {
    using Graphics.BelleTor;
    using Core.BelleTor.Merger;
    using PdfMerging;
    using FormMerging;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Has logic to extract text. 
    /// It merges the text segments of a page into a string.
    /// </summary>
    internal class PageTextExtractor
    {
        /// <summary>
        /// One segment collection per page, indexed by the page number passed to ExtractText; the
        /// constructor fills every slot so lookups never hit null.
        /// </summary>
        TextSegmentCollection[] segmentCollections; 
        /// <summary>
        /// Font key to decoder (FontDecoderBase); a key is decoded once, and later registrations of
        /// the same key keep the first decoder.
        /// </summary>
        Hashtable fontResources = new Hashtable();
        /// <summary>
        /// Maps "&lt;font reference&gt;-&lt;page&gt;" (page fonts) or "&lt;font
        /// reference&gt;-&lt;XObject name&gt;&lt;page&gt;" (XObject fonts) to a key of
        /// fontResources.
        /// </summary>
        Hashtable fontList = new Hashtable();
        /// <summary>
        /// Page number of the most recent RegisterPageFonts call, used by RegisterFonts to build
        /// fontList keys.
        /// </summary>
        int pageNumber;
        /// <summary>
        /// Smallest X of any segment on the page last sorted by SortTextSegments; PageTable padding
        /// measures columns from it.
        /// </summary>
        float minPositionX;

        /// <summary>
        /// Allocates an empty collection for each page index from 0 to numberofpages - 1.
        /// </summary>
        internal PageTextExtractor(int numberofpages)
        {
            segmentCollections = new TextSegmentCollection[numberofpages];
            for (int i = 0; i < numberofpages; i++)
            {
                segmentCollections[i] = new TextSegmentCollection();
            }

        }
        /// <summary>
        /// A null font dictionary is ignored, leaving pageNumber unchanged.
        /// </summary>
        internal void RegisterPageFonts(string[] fonImgName, PdfDictionary dictionary, int pageNum)
        {
            if (dictionary!=null)
            {
                pageNumber = pageNum;
                RegisterFonts(dictionary, fonImgName);
            }
        }

        /// <summary>
        /// Builds the text of one page; llx/lly/urx/ury bound the region to keep, and all four
        /// equal to -1 means the whole page.
        /// </summary>
        internal string ExtractText(int pageNum, float llx, float ury, float urx, float lly, TextExtractionOptions text)
        {
            float yPos = 0;
            float prevAscent = 0;
            float prevDescent = 0;
            float prevCharWidth = 0;
            float CharWidth = 0;
            float lasPos = 0, cpre = 0;
            float? col = null, curY = null;
            StringBuilder reqString = new StringBuilder();
            string txt;
            float ccs = 0, hcs=0, wcs=0, cfs=12;
            float prevLy =0, prevLx = 0;
            string lastword = "";
            bool islockedHeight = false,isUnlocked=false;
            // Whole-page mode: every segment is accepted from the start and region trimming is
            // skipped, because both flags stay true for the whole call.
            if (llx == -1 && ury == -1 && lly == -1 && urx == -1)
            {
                islockedHeight = true;
                isUnlocked = true;
            }

            List<TextSegment> charList;
            // Every mode except PageContent reorders the stored list itself into reading order,
            // which also sets minPositionX; PageContent keeps the order in which segments were
            // stored.
            if (text.TextExtractionEnum != TextExtractionMode.PageContent)
            {
                charList = SortTextSegments(pageNum);
            }
            else
            {
                charList = TextContentList[pageNum].TextContents;
            }
            // In PageTable mode currentColumnSize counts characters written on the current line,
            // and each counts as 3.5 units of X when padding to a segment's position.
            int currentColumnSize = 0;
            float columnChar = 3.5f;
            float hcsWidth = 0;
            for (int i = 0; i < charList.Count; i++)
            {
                txt = null;
                TextSegment ch = charList[i];
                PdfFont fontObject = null;
                curY = ch.PositionY;
                // In region mode a segment sharing the previous segment's origin is placed after
                // it by adding the previous width to col; otherwise col is the segment's own X.
                if (ch.PositionY == yPos && ch.PositionX == lasPos && !isUnlocked)
                {
                    if (col != null)
                    {
                        col = col + CharWidth;
                    }

                }

                else col = ch.PositionX;
                hcs = ch.KerningValue;
                wcs = ch.CharSpace;
                ccs = ch.WordSpace;
                float ascent = 0;
                float descent = 0;
                // The font is looked up under the page key, or under the XObject-qualified key
                // when the segment came from an XObject and that key was registered.
                string fontName = ch.FontReference + "-" + pageNum.ToString();
                if (ch.XObjectName != null && ch.XObjectName != "")
                {
                    fontName = ch.FontReference + "-"  + ch.XObjectName + pageNum.ToString();
                    if (fontList[fontName] == null)
                    {
                        fontName = ch.FontReference + "-"  + pageNum.ToString();
                    }
                }

                if (fontList[fontName] != null)
                {
                    // Sizes of 1 or less are not trusted, so the last usable size (starting at 12)
                    // carries over to this segment.
                    if (ch.FontSize > 1)
                    {
                        cfs = ch.FontSize;
                    }
                    if (fontResources[fontList[fontName]] != null)
                    {
                        fontObject = ((FontDecoderBase)fontResources[fontList[fontName]]).FontObject;
                        ascent = fontObject.GetAscender(cfs);
                        descent = fontObject.GetDescender(cfs);
                        txt = ((FontDecoderBase)fontResources[fontList[fontName]]).DecodeText(ch);
                        if (txt != null)
                        {
                            prevCharWidth = CharWidth;
                            hcsWidth = cpre;
                            CharWidth = fontObject.GetTextWidth(txt, cfs);
                            // A negative KerningValue in thousandths widens the measured run, e.g.
                            // -200 adds 2 units.
                            if (hcs < 0 && CharWidth != 0.001f)
                            {
                                CharWidth = CharWidth - (hcs / 100);
                            }
                            // CharSpace is added once per character, but only for runs of two or
                            // more characters.
                            if (wcs != 0)
                            {
                                if (txt.Length > 1)
                                {
                                    CharWidth = CharWidth + (wcs * txt.Length);
                                }
                            }
                            // cpre keeps the width of a space at the current size; later tests use
                            // it as the gap that counts as a word break.
                            cpre = fontObject.GetTextWidth(" ", cfs);
                            // WordSpace is added for each space in the run except a trailing one.
                            if (ccs != 0)
                            {
                                for (int k = 0; k < txt.Length - 1; k++)
                                {
                                    if (txt[k] == ' ')
                                    {
                                        CharWidth = CharWidth + ccs;
                                    }
                                }
                            }
                        }
                    }
                }
                // In region mode each segment is tested afresh, because islockedHeight is reset
                // after every accepted segment.
                if (!islockedHeight)
                {
                    // A segment is accepted when its start lies inside the rectangle, when it
                    // starts left of llx but its width reaches past llx, or when it continues a
                    // word at the exact position last written.
                    if ((col >= llx && col <= urx && ch.PositionY <= ury && ch.PositionY >= lly) || (col < llx && (col + CharWidth) > llx && ch.PositionY <= ury && ch.PositionY >= lly) || (reqString.Length > 0 && reqString[reqString.Length - 1] != ' ' && reqString[reqString.Length - 1] != '\n' && reqString[reqString.Length - 1] != '\r' && ch.PositionY == prevLy && ch.PositionX == prevLx))
                    {
                        islockedHeight = true;
                    }
                    // A new X on the same baseline starts a new word, so the pending prefix is
                    // dropped.
                    if (ch.PositionY == yPos && ch.PositionX != lasPos)
                    {
                        lastword = "";
                    }
                    // Segments inside the vertical band but left of the region are remembered as
                    // lastword so a word cut by the left edge can be recovered whole.
                    if (!islockedHeight && ch.PositionY <= ury && ch.PositionY >= lly)
                    {
                        // Pieces at the same X replace or extend lastword; when a piece holds a
                        // space only the text after its last space is kept.
                        if (lastword == "" || ch.PositionX != lasPos)
                        {
                            lastword = txt;
                        }
                        else if (txt.Contains(" ") && ch.PositionX == lasPos)
                        {
                            int sindex = txt.LastIndexOf(" ");
                            lastword = txt.Substring(sindex + 1);
                        }
                        else
                        {
                            lastword += txt;
                        }
                        // A kerning gap wider than a space ends the word, so nothing before it is
                        // carried over.
                        if (ch.KerningValue < -(cpre))
                        {
                            lastword = "";
                        }
                    }
                }
            
                // tempcol is the start X used for trimming, moved left when lastword is prepended.
                if (islockedHeight)
                {
                    float? tempcol = col;
                    if (reqString.Length == 0)
                    {

                        if (!isUnlocked)
                        {
                            // Prepending lastword and shifting tempcol back by its width lets
                            // FitTextToRegion judge the whole word against llx.
                            if (lastword != "" && ch.PositionX == lasPos)
                            {
                                txt = lastword + txt;
                                tempcol = tempcol - fontObject.GetTextWidth(lastword.ToCharArray(), cfs);
                            }

                            txt = FitTextToRegion(ch, txt, tempcol, llx, urx, cfs, fontObject);
                            lastword = "";
                            // The accepted position is kept so a following segment at the same
                            // spot passes the continuation test in the region check.
                            if (txt != string.Empty && curY != null && curY != 0)
                            {
                                
                                prevLy = curY.Value;
                                prevLx = col.Value;
                            }
                        }
                        // Pads with spaces until the written column width reaches the segment's
                        // offset from minPositionX; e.g. an offset of 20 from an empty line writes
                        // 6 spaces, since 6 × 3.5 = 21.
                        if (col > currentColumnSize * columnChar && text.TextExtractionEnum == TextExtractionMode.PageTable)
                        {
                            while (currentColumnSize * columnChar < (col - minPositionX))
                            {
                                reqString.Append(' ');
                                currentColumnSize++;
                            }
                        }
                        reqString.Append(txt);
                        if (text.TextExtractionEnum == TextExtractionMode.PageTable && txt != null)
                        {
                            currentColumnSize = currentColumnSize + txt.Length;
                        }
                        // A kerning gap larger than a space appends a space, e.g. kerning -400
                        // gives -4, which is below -3 for a space width of 3.
                        if (cpre != 0.001f && ch.KerningValue / 100 < -cpre && reqString.Length > 0 && reqString[reqString.Length - 1] != ' ')
                        {
                            reqString.Append(' ');
                        }


                    }
                    else
                    {
                        // A change of baseline is either treated as the same visual line (a space
                        // may be added) or starts a new line.
                        if (curY != null && prevLy != curY)
                        {
                            if (fontList[fontName] != null && fontResources[fontList[fontName]] != null)
                            {
                                if (IsSameLine(curY.Value, txt, prevLy, prevAscent, prevDescent, ch, fontName, ref reqString))
                                {
                                    // A space goes in when the segment starts beyond the previous
                                    // one's end plus a space, or at or before the previous X.
                                    if (cpre != 0.001f && col > prevCharWidth + lasPos + cpre || col <= lasPos)
                                    {
                                        if (reqString[reqString.Length - 1] != ' ')
                                        {
                                            reqString.Append(' ');
                                            currentColumnSize++;
                                        }
                                    }
                                }
                                else if (txt != "")
                                {
                                    // Each new line resets the table column counter; a segment
                                    // whose text is empty adds no newline.
                                    reqString.Append(Environment.NewLine);
                                    currentColumnSize = 0;
                                }
                            }
                        }
                        else if (CharWidth != 0.001f && !ch.SplitedTJTextContent && prevCharWidth + lasPos + cpre > 0 && (col > prevCharWidth + lasPos + cpre || col <= lasPos))
                        {
                            // On the same baseline a gap larger than a space between two segments
                            // becomes a single space, never a doubled one.
                            if (reqString[reqString.Length - 1] != ' ')
                            {
                                reqString.Append(' ');
                                currentColumnSize++;
                            }
                        }
                        else if (ch.SplitedTJTextContent && col == lasPos)
                        {
                            // In whole-page mode col is not advanced for split TJ pieces sharing
                            // one X, so their widths are summed instead.
                            if (isUnlocked)
                            {
                                CharWidth+= prevCharWidth;
                            }
                        }



                        // A lone space directly after a newline is not written; in PageTable mode
                        // it is turned into padding further down.
                        if ((reqString.Length > 0 && reqString[reqString.Length - 1] != '\n') || txt != " ")
                        {
                            // A carriage return after a newline, tab or space becomes a tab,
                            // counted as 8 table columns.
                            if (txt == "\r" && (reqString[reqString.Length - 1] == '\n' || reqString[reqString.Length - 1] == '\t' || reqString[reqString.Length - 1] == ' '))
                            {
                                reqString.Append('\t');
                                currentColumnSize = currentColumnSize + 8;
                            }
                            else
                            {
                                if (!isUnlocked)
                                {
                                    if (lastword != "" && ch.PositionX == lasPos)
                                    {
                                        txt = lastword + txt;
                                        tempcol = tempcol - fontObject.GetTextWidth(lastword.ToCharArray(), cfs);
                                    }

                                    txt = FitTextToRegion(ch, txt, tempcol, llx, urx, cfs, fontObject);
                                    lastword = "";
                                    if (txt != string.Empty && curY != null && curY != 0)
                                    {
                                        
                                        prevLy = curY.Value;
                                        prevLx = col.Value;
                                    }
                                }
                                if (col > currentColumnSize * columnChar && text.TextExtractionEnum == TextExtractionMode.PageTable)
                                {
                                    bool chkcol = true;
                                    // Padding is skipped when the segment starts before the end of
                                    // the previous one plus the earlier space width, so
                                    // overlapping runs are not pushed apart.
                                    if (currentColumnSize > 0 && col < (prevCharWidth + lasPos + hcsWidth))
                                    {
                                        chkcol = false;
                                    }
                                    while (currentColumnSize * columnChar < (col - minPositionX) && chkcol)
                                    {
                                        reqString.Append(' ');
                                        currentColumnSize++;
                                    }
                                }
                                reqString.Append(txt);
                                if (text.TextExtractionEnum == TextExtractionMode.PageTable && txt != null)
                                {
                                    currentColumnSize = currentColumnSize + txt.Length;
                                }
                                if (cpre != 0.001f && ch.KerningValue / 100 < -cpre && reqString.Length > 0 && reqString[reqString.Length - 1] != ' ')
                                {
                                    reqString.Append(' ');
                                }
                                else if (cpre == 0.001f && ch.KerningValue / 100 < -1 && fontObject.IsMergerFont)
                                {
                                    // With a font that reports its own space width, that width (in
                                    // thousandths of the size) decides the break; e.g. 250 at size
                                    // 12 gives 3.001, so kerning -250 (2.5) is at least 2.001 and
                                    // adds a space.
                                    float spaceWidth = ((FontAccessor)fontObject).GetSpaceWidth();
                                    if (spaceWidth > 0)
                                    {
                                        spaceWidth = (spaceWidth * cfs / 1000) + 0.001f;
                                        if (((spaceWidth - 1) <= -ch.KerningValue / 100))
                                        {
                                            reqString.Append(' ');
                                        }
                                    }
                                }
                            }

                        }
                        else if (reqString[reqString.Length - 1] == '\n' && txt == " " && text.TextExtractionEnum == TextExtractionMode.PageTable)
                        {
                            // A space that starts a table line is turned into padding up to the
                            // segment's column.
                            while (currentColumnSize * columnChar < (col - minPositionX))
                            {
                                reqString.Append(' ');
                                currentColumnSize++;
                            }
                        }
                    }
                }
                // Only segments whose font resolved and whose text is not empty update the
                // previous-position state used for spacing and line tests.
                if (fontList[fontName] != null && fontResources[fontList[fontName]] != null && txt != string.Empty)
                {
                    if (curY != null && curY != 0)
                    {
                        yPos = curY.Value;
                        if (isUnlocked)
                        {
                            prevLy = curY.Value;
                            prevLx = col.Value;
                        }
                        else
                        {
                            // In region mode acceptance lasts for one segment only; the next
                            // segment is tested again.
                            islockedHeight = false;
                        }

                    }
                    prevAscent = ascent;
                    prevDescent = descent;
                    lasPos = ch.PositionX;
                }
            }
            return reqString.ToString();
        }
        /// <summary>
        /// Exposes the per-page segment collections that callers fill before extraction.
        /// </summary>
        internal TextSegmentCollection[] TextContentList
        {
            get { return segmentCollections; }
        }
        /// <summary>
        /// Decides whether Pos (current Y) lies on the same visual line as yPos (previous Y), using
        /// the previous segment's ascent/descent and the current font's metrics at its size.
        /// </summary>
        private bool IsSameLine(float Pos, string txt, float yPos, float ascent, float descent, TextSegment ch, string fontName,ref StringBuilder reqString)
        {
            float cfs = 12;
            if (ch.FontSize > 1)
            {
                cfs = ch.FontSize;
            }
            float ascent1 = ((FontDecoderBase)fontResources[fontList[fontName]]).FontObject.GetAscender(cfs);
            float descent1 = ((FontDecoderBase)fontResources[fontList[fontName]]).FontObject.GetDescender(cfs);
            float startCoordinate = Pos + (ascent1 * 0.25f);
          
            // A Y of 0 or the same whole-number part counts as the same line, e.g. 700.2 and
            // 700.9.
            if (Pos == 0 || (int)Pos == (int)yPos)
                return true;


            // The overlap tests are only tried once some text has been written.
            if (reqString.Length != 0)
            {
                // Three overlap cases: a taller current font whose span reaches the previous
                // baseline, a previous line below whose ascent reaches the current Y, or a
                // previous line above within half a descent or ascent.
                if (ascent1 > ascent && (int)(yPos + descent1) <= Math.Round(startCoordinate) && (startCoordinate - (yPos + descent1) <= ascent1))
                    return true;             
                else if (yPos < Pos && (int)(yPos + ascent) >= (int)Pos && (int)(Pos + descent1) <= (int)(yPos + ascent))
                    return true;
                else if (yPos > Pos)
                {
                    if ((int)(yPos + descent / 2) <= (int)Pos || (int)(Pos + ascent1 / 2) >= (int)yPos)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Registers page fonts: font keys are taken from fonImgName in order, one per entry whose
        /// value resolves to a dictionary, so the array must follow that order.
        /// </summary>
        private void RegisterFonts(PdfDictionary dictionary, string[] fonImgName)
        {
            EntryNode imglink = dictionary.Head;
            string fontkey = null;
            int count = 0;
            // Entries are walked as a linked list from Head through Next.
            while (imglink != null)
            {
                PdfDictionary dict = null;
                if (imglink.Value.Resolve().PdfObjectType == PdfObjectKind.PdfDictionary)
                {
                    dict = (PdfDictionary)imglink.Value.Resolve();
                    fontkey = fonImgName[count];
                    count++;
                }
                if (dict != null)
                {
                    if (!fontResources.ContainsKey(fontkey))
                    {
                        // TrueType fonts get a TypeOneFontDecoder; Type0, Type1 and the two CID
                        // font subtypes get a SimpleFontDecoder; any other subtype gets no
                        // decoder, so its text is not decoded.
                        switch (dict.Subtype)
                        {
                            case PdfDictionarySubtype.TrueType:
                                TypeOneFontDecoder tt = new TypeOneFontDecoder();
                                tt.ReadFontDictionary(imglink);
                                fontResources.Add(fontkey, tt);
                                break;
                            case PdfDictionarySubtype.Type0:
                            case PdfDictionarySubtype.Type1:
                                SimpleFontDecoder mtype = new SimpleFontDecoder();
                                mtype.ReadFontDictionary(imglink);
                                fontResources.Add(fontkey, mtype);
                                break;
                            case PdfDictionarySubtype.CIDFontType0:
                                SimpleFontDecoder ttd = new SimpleFontDecoder();
                                ttd.ReadFontDictionary(imglink);
                                fontResources.Add(fontkey, ttd);
                                break;
                            case PdfDictionarySubtype.CIDFontType2:
                                SimpleFontDecoder tt2 = new SimpleFontDecoder();
                                tt2.ReadFontDictionary(imglink);
                                fontResources.Add(fontkey, tt2);
                                break;
                        }
                    }
                    // The first mapping for a font name on a page is kept; later entries with the
                    // same name do not overwrite it.
                    if (!fontList.ContainsKey(imglink.Key.GetName() + "-" + pageNumber.ToString()))
                    {
                        fontList.Add(imglink.Key.GetName() + "-" + pageNumber.ToString(), fontkey);
                    }
                }
                imglink = imglink.Next;
            }
        }

        /// <summary>
        /// Registers fonts of an XObject: each font key is looked up in fontbase under the entry
        /// name followed by fontname, and entries without a key there are skipped.
        /// </summary>
        internal void RegisterXObjectFonts(Hashtable fontbase, PdfDictionary dictionary,string fontname, int pageNum)
        {
            EntryNode imglink = dictionary.Head;
           
            string fontkey = null;
            while (imglink != null)
            {
                PdfDictionary dict = null;
                if (imglink.Value.Resolve().PdfObjectType == PdfObjectKind.PdfDictionary)
                {
                    dict = (PdfDictionary)imglink.Value.Resolve();
                    fontkey = (string)fontbase[imglink.Key.GetName()+fontname];
                }
                if (dict != null && fontkey != null)
                {
                    if (!fontResources.ContainsKey(fontkey))
                    {
                        switch (dict.Subtype)
                        {
                            case PdfDictionarySubtype.TrueType:
                                TypeOneFontDecoder tt = new TypeOneFontDecoder();
                                tt.ReadFontDictionary(imglink);
                                fontResources.Add(fontkey, tt);
                                break;
                            case PdfDictionarySubtype.Type0:
                            case PdfDictionarySubtype.Type1:
                                SimpleFontDecoder mtype = new SimpleFontDecoder();
                                mtype.ReadFontDictionary(imglink);
                                fontResources.Add(fontkey, mtype);
                                break;
                            case PdfDictionarySubtype.CIDFontType0:
                                SimpleFontDecoder ttd = new SimpleFontDecoder();
                                ttd.ReadFontDictionary(imglink);
                                fontResources.Add(fontkey, ttd);
                                break;
                            case PdfDictionarySubtype.CIDFontType2:
                                SimpleFontDecoder tt2 = new SimpleFontDecoder();
                                tt2.ReadFontDictionary(imglink);
                                fontResources.Add(fontkey, tt2);
                                break;
                        }
                    }
                    // The key is "<name>-<fontname><page>", matching the XObject key built in
                    // ExtractText and SortTextSegments.
                    if (!fontList.ContainsKey(imglink.Key.GetName() + "-"+fontname + pageNum.ToString()))
                    {
                        fontList.Add(imglink.Key.GetName() + "-" + fontname + pageNum.ToString(), fontkey);
                    }
                }
                imglink = imglink.Next;
            }
        }

       
        /// <summary>
        /// Shared font key to decoder table.
        /// </summary>
        internal Hashtable FontResources
        {
            get { return fontResources; }
        }
        /// <summary>
        /// Shared page-qualified font reference to font key table.
        /// </summary>
        internal Hashtable FontList
        {
            get { return fontList; }
        }

        /// <summary>
        /// Trims txt to the span from lowerRight (the region's llx) to upperRight (the region's
        /// urx), dropping or keeping whole words measured from currentCharPos.
        /// </summary>
        private string FitTextToRegion(TextSegment charData, string txt, float? currentCharPos, float lowerRight, float upperRight, float currentFontSize, PdfFont fontObject)
        {
            string tempStr = "";
            bool check = true;
            // Leading words that end left of llx are dropped; e.g. from 90 with llx 100 and "ab
            // cd", if "ab" is 8 wide it ends at 98, so the result becomes "cd" starting at 98.
            while (currentCharPos < lowerRight && txt.IndexOf(' ')> -1 && check)
            {
                
                int indx = txt.IndexOf(' ');
                tempStr = txt.Substring(0, indx);
                // A word that reaches llx stops the trimming, so a word straddling the left edge
                // is kept.
                if (currentCharPos + fontObject.GetTextWidth(tempStr, currentFontSize) < lowerRight)
                {
                    txt = txt.Substring(indx + 1, txt.Length - indx - 1);
                    currentCharPos = currentCharPos + fontObject.GetTextWidth(tempStr, currentFontSize);
                }
                else
                {
                    check = false;
                }
            }
            // The remaining width includes the kerning adjustment, in thousandths like elsewhere.
            float charWidth = fontObject.GetTextWidth(txt, currentFontSize) + (-charData.KerningValue / 100);
            check = true;
            // Only text that runs past urx is cut; words are taken with their trailing space until
            // the position passes urx, so a word crossing the edge is kept whole.
            if (currentCharPos + charWidth > upperRight)
            {
                tempStr = "";
                string line = "";
                // check forces at least one word to be taken even if the start already lies beyond
                // urx.
                while (currentCharPos < upperRight || check)
                {
                    if (txt.IndexOf(' ') > -1)
                    {
                        int indx = txt.IndexOf(' ');
                        tempStr = tempStr + txt.Substring(0, indx + 1);
                        line = txt.Substring(0, indx + 1);
                        txt = txt.Substring(indx + 1, txt.Length - indx - 1);
                        currentCharPos = currentCharPos + fontObject.GetTextWidth(line, currentFontSize);
                        check = false;
                    }
                    else
                    {
                        // Without a further space the rest is taken and txt becomes empty.
                        tempStr = tempStr + txt;
                        txt = "";
                        currentCharPos = currentCharPos + fontObject.GetTextWidth(tempStr, currentFontSize);
                        check = false;
                    }

                }
                txt = tempStr;
            }
            return txt;
        }
        /// <summary>
        /// Reorders the page's stored list in place: first by descending Y, then each run of
        /// segments on one visual line by ascending X.
        /// </summary>
        private List<TextSegment> SortTextSegments(int pageNum)
        {
            List<TextSegment> tempList = TextContentList[pageNum].TextContents;
            bool check;
            float tempYPos, tempAscent, tempDescent;
            int lastIndex, i, j;
            float? Text, nextText;
            // Bubble sort moving higher Y first; segments with a null Y are not swapped.
            for (i = 0; i < tempList.Count; ++i)
            {
                for (j = 0; j < tempList.Count - i - 1; j++)
                {
                    Text = tempList[j].PositionY;
                    nextText = tempList[j + 1].PositionY;
                    if (Text < nextText && Text != null && nextText != null)
                    {
                        TextSegment temp = tempList[j];
                        tempList[j] = tempList[j + 1];
                        tempList[j + 1] = temp;
                    }
                }
            }
            check = false;
            tempYPos = 0;
            tempAscent = 0;
            tempDescent = 0;
            lastIndex = 0;
            // minPositionX starts from the first segment and is lowered to the smallest X of all
            // segments, including those whose font is unknown.
            if (tempList.Count > 0)
            {
                minPositionX = tempList[0].PositionX;
            }
            for (int i2 = 0; i2 < tempList.Count; i2++)
            {
                float currentFontSize = 12;
                if (tempList[i2].FontSize > 1)
                {
                    currentFontSize = tempList[i2].FontSize;
                }
                if (tempList[i2].PositionX < minPositionX)
                {
                    minPositionX = tempList[i2].PositionX;
                }
                // The page key is preferred here; the XObject key is tried only when the page key
                // is unregistered and the segment has an XObject name.
                string fontName = tempList[i2].FontReference + "-" + pageNum.ToString();
                if (fontList[fontName] == null && tempList[i2].XObjectName != null)
                {
                    fontName = tempList[i2].FontReference + "-" + tempList[i2].XObjectName + pageNum.ToString();
                }
                if (fontList[fontName] != null && fontResources[fontList[fontName]] != null)
                {
                    PdfFont fontObject = ((FontDecoderBase)fontResources[fontList[fontName]]).FontObject;
                    float ascent = fontObject.GetAscender(currentFontSize);
                    float descent = fontObject.GetDescender(currentFontSize);
                    string text = ((FontDecoderBase)fontResources[fontList[fontName]]).DecodeText(tempList[i2]);
                    Text = tempList[i2].PositionY;
                    float height = (float)Text;
                    float startCoordinate = height + (ascent * 0.25f);
                    // Each segment with a known font is compared with the previous such segment
                    // using the same tests as IsSameLine; a match keeps the current line open.
                    if (i2 > 0)
                    {
                        if (tempList[i2].PositionY == 0 || (int)height == (int)tempYPos)
                        {
                            check = false;
                        }
                        else if (ascent > tempAscent && (int)(tempYPos + descent) <= Math.Round(startCoordinate) && (startCoordinate - (tempYPos + descent) <= ascent))              
                            check = false;          
                        else if (tempYPos < height && (int)(tempYPos + tempAscent) >= (int)height && (int)(height + descent) <= (int)(tempYPos + tempAscent))
                            check = false;
                        else if (tempYPos > height && ((int)(tempYPos + tempDescent / 2) <= (int)height  || (int)(height + ascent / 2) >= (int)tempYPos))
                        {
                            check = false;
                        }
                        else if (text != string.Empty || (text == " " && !tempList[i2].LiteralString))
                        {
                            // A segment with text that matches none of the tests starts a new
                            // line; segments with empty text keep the previous decision.
                            check = true;
                        }

                    }
                    tempYPos = height;
                    tempAscent = ascent;
                    tempDescent = descent;
                    // When a new line starts, the line that just ended (from lastIndex up to but
                    // not including this segment) is sorted by X.
                    if (check)
                    {
                        SortByPositionX(tempList, lastIndex, i2);
                        lastIndex = i2;
                    }

                }
            }
            // The last line runs to the end of the list and is sorted here.
            SortByPositionX(tempList, lastIndex, tempList.Count);
            return tempList;
        }
        /// <summary>
        /// Bubble sort by ascending X over indices startPoint up to endPoint - 1; equal X values
        /// keep their order.
        /// </summary>
        private void SortByPositionX(List<TextSegment> textContent, int startPoint, int endPoint)
        {
            for (int i = startPoint; i < endPoint; i++)
            {
                for (int j = startPoint; j < endPoint - 1; j++)
                {
                    if (textContent[j].PositionX > textContent[j + 1].PositionX)
                    {
                        TextSegment temp = textContent[j];
                        textContent[j] = textContent[j + 1];
                        textContent[j + 1] = temp;
                    }

                }
            }
        }
    }
}
