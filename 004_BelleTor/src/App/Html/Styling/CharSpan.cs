/*
 * Compiles CSS selectors into rule records and applies the matching declarations to elements as a
 * document is walked. StyleContext parses style blocks into two kinds of rules: simple selectors,
 * keyed by selector hash in a RuleTree, and combinator chains, kept as StyleRule objects in
 * relatedRules; each rule gets a StyleEntry2 carrying its specificity and a serial number in
 * source order. Initialize must run after all parsing and before any push or apply call, because
 * it creates the matcher, the element and replace stacks, and the StyleStack seeded with default
 * declarations. PushElement then matches rules for each element, orders them by specificity and
 * serial, and pushes them together with the inline style. The Apply methods resolve each attribute
 * code from that stack into the element's style collections.
 */
using System;
using HtmlElements;
using Layout;

namespace App.Html.Styling {
    /// <summary>
    /// Describes a range inside a caller's char array by reference; the array is neither copied nor
    /// bounds-checked here.
    /// </summary>
    internal class CharSpan
    {
        private char[] chars;
        private int start;
        private int length;

        internal CharSpan(char[] array,int startIndex,int count) {
            chars=array;
            start=startIndex;
            length=count;
        }

        internal char[] ArrayRef {
            get { return chars; }
        }

        internal int Start  {
            get { return start; }
        }

        internal int Length {
            get { return length; }
        }
    }

    /// <summary>
    /// Node of a singly linked stack: Previous points to the entry pushed before this one, and
    /// LevelNumber records the nesting level given at push time.
    /// </summary>
    internal class StackEntry
    {
        private HtmlTagBase  tag;     
        private int levelNumber;
        private StackEntry previous;

        internal HtmlTagBase Tag {
            get { return tag;}
            set { tag=value;}
        }

        internal int LevelNumber {
            get { return levelNumber;}
            set { levelNumber=value;}
        }

        internal StackEntry Previous {
            get { return previous;}
            set { previous=value;}
        }
    }

    /// <summary>
    /// Rule record for one selector: its declarations in Element, a serial number giving
    /// declaration order, and the specificity used when sorting matches.
    /// </summary>
    internal class StyleEntry2
    {
        private uint serialNumber;
        private uint specificity;
        private CharSpan selectorElement;
        private StyleEntry[] elements;

        internal StyleEntry2(uint serial,uint specificityValue) {
            serialNumber=serial;
            specificity=specificityValue;
        }

        /// <summary>
        /// Used for a raw declaration list: the serial is int.MaxValue and the specificity 1000, so
        /// SortBySpecificity places it after every counted entry of equal specificity and after
        /// every entry of lower specificity.
        /// </summary>
        internal StyleEntry2(StyleEntry[] entries) {
            serialNumber=2147483647u;
            specificity=1000;
            elements=entries;
        }
        
        internal CharSpan SelectorElement{
            get { return selectorElement;}
            set { selectorElement=value;}
        }

        internal StyleEntry[] Element{
            get { return elements; }
            set { elements=value;}
        }

        internal uint SerialNumber{ 
            get { return serialNumber; }
        }

        internal uint Specificity{
            get { return specificity; }
        }

        internal void ClearSelectorElement() {
            selectorElement=null;
        }
    }

    /// <summary>
    /// Pairs two parallel lists: HashCodes[i] belongs to Styles[i], and every reorder must move
    /// both together.
    /// </summary>
    internal class StyleSet
    {
        private System.Collections.Generic.List<int> hashCodes;
        private System.Collections.Generic.List<StyleEntry2> styles;

        internal StyleSet(System.Collections.Generic.List<int> codes,
                     System.Collections.Generic.List<StyleEntry2> entries) 
    	{
            hashCodes=codes;
            styles=entries;
        }

        internal System.Collections.Generic.List<int> HashCodes {
            get { return hashCodes; }
        }

        internal System.Collections.Generic.List<StyleEntry2> Styles{
            get { return styles; }
        }
    }

    /// <summary>
    /// Linked frame holding a rule record, a level, a property hash and a column index that starts
    /// at -1.
    /// </summary>
    internal class StyleFrame
    {
        private StyleEntry2 data;
        private StyleFrame previous;
        private int level;
        private int hashName;
        private int columnIndex;

        internal StyleFrame() {
            previous=null;
            data=null;
            level=0;
            hashName=0;
            columnIndex=-1;
        }

        internal StyleEntry2 Data {
            get { return data;}
            set { data=value;}
        }

        internal StyleFrame Previous {
            get { return previous;}
            set { previous=value;}
        }

        internal int Level {
            get { return level; }
            set { level=value;}
        }

        internal int HashName {
            get { return hashName; }
            set { hashName=value; }
        }

        internal int ColumnIndex {
            get { return columnIndex; }
            set { columnIndex=value; }
        }
    }

    internal class StyleContext
    {
        /// <summary>
        /// Initialize merges the rules found under this hash into the StyleStack's base
        /// declarations, and a chained selector with this hash matches any element.
        /// </summary>
        internal const int DefaultSelectorHash=62;

        private RuleTreeBase ruleTree;
        /// <summary>
        /// Shared counter for AddRelatedRule and AddSimpleStyle that starts at 1 and grows by one
        /// per rule, so serial numbers follow declaration order across every block this context
        /// parses.
        /// </summary>
        private uint serialNumber=1;
        private CssRuleMatcher     matcher;
        private StyleBlock     parser;
        private StyleStack stack;
        /// <summary>
        /// Combinator rules in parse order; MatchRelatedRules scans all of them for every element
        /// pushed after the first.
        /// </summary>
        private System.Collections.Generic.List<StyleRule> relatedRules=
                                   new System.Collections.Generic.List<StyleRule>();
        private StackTracker elementStack;
        private ReplaceStack replaceStack;
        /// <summary>
        /// Holds one StyleStack per PushColGroup call; column pushes always target the last one,
        /// while ApplyBoxStyles picks one by the cell's table index.
        /// </summary>
        private System.Collections.Generic.List<StyleStack> colGroupStacks=
                                      new System.Collections.Generic.List<StyleStack>(); 
        private Uri               htmlFilePath; 
        /// <summary>
        /// The tag overload of PushElement sets this after raising the level once; callers clear it
        /// through LevelAdded so that the next element raises the level again.
        /// </summary>
        private bool                 levelAdded;
        internal const int PageNumberingHash=1210592242;
        private bool                 attributeStylesPresent;
        private bool                 classStylesPresent;
        private bool                 idStylesPresent;
        private bool                 pseudoClassStylesPresent;
        private bool                 hasPageNumberingText;
        /// <summary>
        /// Static, so every StyleContext shares one font cache.
        /// </summary>
        private static Layout.FontCache fontList=new Layout.FontCache();
        private System.Collections.Generic.List<int> imagePathHashes;
        private System.Collections.Generic.List<int> fontPathHashes;
        private Core.BelleTor.PageElements.Html.HtmlArea _htmlAreaRef; internal Core.BelleTor.PageElements.Html.HtmlArea HtmlAreaRef
        {
            get
            {
                return _htmlAreaRef;
            }

            private set
            {
                _htmlAreaRef =  value;
            }
        }

        internal StyleContext(Core.BelleTor.PageElements.Html.HtmlArea area) {
            HtmlAreaRef = area;
            parser=new StyleBlock();
            imagePathHashes=new System.Collections.Generic.List<int>();
            fontPathHashes=new System.Collections.Generic.List<int>();
        }

        /// <summary>
        /// Parses the given characters at once, so rules exist before Initialize runs; the block
        /// read here becomes the parser that Initialize passes to the matcher.
        /// </summary>
        internal StyleContext(char[] chars,int start,int length, Core.BelleTor.PageElements.Html.HtmlArea area)
        {
            HtmlAreaRef = area;
            imagePathHashes=new System.Collections.Generic.List<int>();
            fontPathHashes=new System.Collections.Generic.List<int>();
            ParseSelectors(new StyleBlock(chars,start,length));
        }

        ~StyleContext() {
            ImageCache.ReleaseImages(this);
            FontCache.ReleaseFonts(this);
        }

        internal System.Collections.Generic.List<StyleStack> ColGroupStackList {
            get { return colGroupStacks; }
        }

        internal StackTracker ElementStackList {
            get { return elementStack;}
        }

        internal Layout.FontCache FontList  {
            get { return fontList;}
        }

        internal Uri HtmlFilePath  {
            get { return htmlFilePath; }
            set { htmlFilePath = value; }
        }

        internal string BaseHtmlPath  {
            get {
                if (htmlFilePath != null) {
                    if (htmlFilePath.IsFile) {
                        return htmlFilePath.LocalPath;
                    }
                    return htmlFilePath.AbsoluteUri;
                }
                return null;
            }
        }

        internal bool LevelAdded  {
            set { levelAdded = value;}
        }

        internal StyleBlock Parser {
            get { return parser; }
        }

        internal ReplaceStack ReplaceStack {
            get { return replaceStack; }
        }

        internal StyleStack StackList{
            get { return stack; }
        }

        internal RuleTreeBase TagSelector  {
            get { return ruleTree;}
        }

        internal bool HasPageNumberingText{
            get { return hasPageNumberingText; }
            set { hasPageNumberingText=value; }
        }

        internal bool AttributeStylesPresent  {
            get { return attributeStylesPresent; }
        }

        internal bool ClassStylesPresent  {
            get { return classStylesPresent; }
        }

        internal bool IdStylesPresent  {
            get { return idStylesPresent; }
        }

        internal bool PsedoClassStylesPresent  {
            get { return pseudoClassStylesPresent; }
        }

        internal System.Collections.Generic.List<int> FilePathHashForImage {
            get { return imagePathHashes; }
        }

        internal System.Collections.Generic.List<int> FilePathHashForFont {
            get { return fontPathHashes; }
        }

        /// <summary>
        /// Reads selector groups until the block is empty and binds each group's declarations to
        /// the rule records created for it. When the flag comes back false, every selector in the
        /// group is simple; otherwise the group is split into chains.
        /// </summary>
        private void ParseSelectors(StyleBlock block) {
            parser=block;
            while (block.IsNotEmpty)
            {
                
                bool flag;
                Selector[] selectorStack=block.ReadSelectors(out flag);
                if (selectorStack != null) {
                    if (flag) {
                        System.Collections.Generic.List<Selector> simpleSelectors =
                        new System.Collections.Generic.List<Selector>();
                        int chainStart=-1;
                        int firstRule =
                                                                relatedRules.Count;
                        for (int i=0; 

                        			i < selectorStack.Length; 
                        			i++) {
                            // An element selector with no combinator starts a new chain and closes
                            // the previous one at i-1, while element selectors with a combinator
                            // extend the open chain. Example: X(None), Y(Child), Z(None),
                            // W(Descendant) gives the chains [0..1] and [2..3].
                            if (selectorStack[i].SelectorType==SelectorKind.CssElementSelector) {
                                if(((RelatedSelector)selectorStack[i]).RelationToParent==SelectorCombinator.None) {
                                        AddRelatedRule(chainStart,i-1,selectorStack);
                                        chainStart=i;
                                }
                            }
                            else if (selectorStack[i].SelectorType==SelectorKind.CssClassSelector) {
                                    simpleSelectors.Add(selectorStack[i]);
                                    AddRelatedRule(chainStart,i -1,selectorStack);
                                    chainStart=-1;
                            }
                        }
                        // Closes the chain still open at the end of the group; when chainStart is
                        // -1, nothing is added.
                        AddRelatedRule(chainStart,selectorStack.Length -1,selectorStack);
                        chainStart=-1;
                        StyleEntry2[] simpleStyles =
                                               null;
                        if (simpleSelectors.Count > 0) {
                            simpleStyles=AddSimpleStyles
                                            (simpleSelectors.ToArray());
                        }
                        // Collects the records of the rules added for this group, from firstRule
                        // onward, followed by the simple ones, so one BindSelectors call covers
                        // both.
                        int ruleCount =relatedRules.Count - firstRule;
                        StyleEntry2[] allStyles =new StyleEntry2[ruleCount+ (

                        		simpleStyles != null ? simpleStyles.Length : 0)];
                        for (int j=firstRule; j < relatedRules.Count; j++) {
                            allStyles[j-firstRule]=relatedRules[j].StyleList;
                        }
                        if (simpleStyles != null) {
                            System.Array.Copy(simpleStyles,0,allStyles,ruleCount,simpleStyles.Length);
                        }
                        SelectorBinder.BindSelectors(block,allStyles);
                    }
                    else {
                        StyleEntry2[] styles=AddSimpleStyles(selectorStack);
                        SelectorBinder.BindSelectors(block,styles);
                    }
                }
            }
            // These flags only turn on: once a parsed block reports a kind of selector, later
            // blocks cannot clear it.
            if (!idStylesPresent) {
                idStylesPresent=block.IdStylesPresent;
            }
            if (!classStylesPresent) {
                classStylesPresent=block.ClassStylesPresent;
            }
            if (!attributeStylesPresent) {
                attributeStylesPresent=block.AttributeStylesPresent;
            }
            if (!pseudoClassStylesPresent) {
                pseudoClassStylesPresent=block.PsedoClassStylesPresent;
            }
        }

        /// <summary>
        /// Builds one StyleRule from selectors[first..last]; a first below 0 means no chain is
        /// open, and nothing is added. The rule's specificity is the sum over the chain, so 1 and
        /// 10 give 11. The cast relies on the range holding only element-kind selectors, which the
        /// caller's splitting ensures.
        /// </summary>
        private void AddRelatedRule(int first,int last,Selector[] selectors) {
            if (first>= 0) {
                StyleRule rule=new StyleRule();
                uint specificity=0;
                for (int i=first;

                		i <= last; i++) {
                    rule.AddSelector
                        ((RelatedSelector)selectors[i]);
                    specificity += selectors[i].Specificity;
                }
                rule.StyleList=new 
                                           StyleEntry2(serialNumber++,specificity);
                relatedRules.Add(rule);
            }
        }

        private StyleEntry2[] AddSimpleStyles(Selector[] selectors) {
            StyleEntry2[] styles =new StyleEntry2[selectors.Length];
            for (int i=0; 
            								i < selectors.Length; 
            								i++) {
                styles[i]=AddSimpleStyle(selectors[
                											i]);
            }
            return styles;
        }

        /// <summary>
        /// Creates the RuleTree on first use. A selector whose hash already has rules gets its
        /// record appended to that list; otherwise a new tree entry is made. A null selector yields
        /// null.
        /// </summary>
        private StyleEntry2 AddSimpleStyle(Selector selector) {
            if (selector != null) {
                System.Collections.Generic.List<StyleEntry2> existing;
                if(ruleTree==null) {
                    existing=null;
                    ruleTree=new RuleTree();
                }
                else {
                    existing=ruleTree.FindRules
                                               (selector.SelectorHash);
                }
                StyleEntry2 style =
                                          new StyleEntry2(serialNumber++,selector.Specificity);
                if (existing != null) {
                    existing.Add(style);
                }
                else {
                    ruleTree.AddRule(selector.SelectorHash,style);
                }
                return style;
            }
            return null;
        }

        /// <summary>
        /// Returns null when no simple selector has been parsed, which PushElement treats as no
        /// matches.
        /// </summary>
        private StyleSet MatchSimpleSelectors(HtmlTagBase tag) {
            if((this.ruleTree != null)) {
                return matcher.MatchSelectors(tag);
            }
            return null;
        }

        /// <summary>
        /// Prefilters the chained rules whose last selector's hash is among the element's computed
        /// hashes or is 62, then runs Resolve on each against the element and replace stacks. A
        /// result is kept only when ResolveElement leaves a non-null Element. With no chained rules
        /// at all, the result is null.
        /// </summary>
        private System.Collections.Generic.List<StyleEntry2> MatchRelatedRules(HtmlTagBase tag) {
            if(relatedRules.Count>0) {
                System.Collections.Generic.List<int> hashes=matcher.ComputeSelectorHashes(tag);
                System.Collections.Generic.List<StyleRule> candidates =new System.Collections.Generic.List<StyleRule>();
                for (int i = 0; i < hashes.Count; i++)
                {
                    for (int j = 0; j < relatedRules.Count; j++)
                    {
                        if (hashes[i] == relatedRules[j].InvokerSelectorHash || relatedRules[j].InvokerSelectorHash == 62)
                        {
                            candidates.Add(relatedRules[j]);
                        }
                    }

                }
                System.Collections.Generic.List<StyleEntry2> matched=new System.Collections.Generic.List<StyleEntry2>();
                for (int k = 0; k < candidates.Count; k++)
                {
                    StyleEntry2 style=candidates[k].Resolve(elementStack,replaceStack,matcher);
                    if(style!= null) {
                        matcher.ResolveElement(style);
                        if (style.Element!=null) {
                            matched.Add(style);
                        }
                    }
                }
                return matched;
            }
            return null;
        }

        internal void ParseStyleSheet(StyleBlock block) {
            ParseSelectors(block);
        }

        /// <summary>
        /// Reuses the existing parser through Load when there is one, so inline styles share a
        /// single StyleBlock.
        /// </summary>
        internal StyleEntry[] ParseInline(char[] chars,int start,int length) {
            if ((parser== null)) {
                parser=new StyleBlock(chars,start,length);
            }
            else {
                parser.Load(chars,start,length);
            }
            return parser.ReadDeclarations();
        }

        /// <summary>
        /// Raises the stack level once per element, unless the tag hash is 10573487 or the level
        /// was already raised. Simple rules are matched before the tag is pushed onto elementStack.
        /// Chained rules are tried only when the element stack holds an entry below the new tag.
        /// </summary>
        internal void PushElement(HtmlTagBase tag) {
            if(tag.HashName!=10573487 && !levelAdded) {
                stack.LevelNumber=stack.LevelNumber+ 1;
                levelAdded=true;
            }

            StyleSet simpleStyles =MatchSimpleSelectors(tag);
            elementStack.Push(tag,stack.LevelNumber);
            System.Collections.Generic.List<StyleEntry2> relatedStyles;
            if((elementStack.Top.Previous!= null)) {
                relatedStyles=MatchRelatedRules(tag);
            }
            else {
                relatedStyles=null;
            }
            System.Collections.Generic.List<StyleEntry2> styles;
            System.Collections.Generic.List<int> hashCodes;
            if((simpleStyles!= null)) {
                styles=simpleStyles.Styles;
                hashCodes=simpleStyles.HashCodes;
            }
            else {
                styles=new System.Collections.Generic.List<StyleEntry2>();
                hashCodes=new System.Collections.Generic.List<int>();
            }
            if((relatedStyles != null)) {
                foreach (StyleEntry2 topStyleList in relatedStyles)
                {
                    styles.Add(topStyleList);
                    // Chained matches carry this fixed code in place of a selector hash.
                    hashCodes.Add(2147483642);
                }
            }
            // After the ascending sort, records are pushed from lowest specificity and earliest
            // serial to highest and latest, and the inline style is pushed last of all.
            SortBySpecificity(styles,hashCodes);
            for (int i=0;
            							i < styles.Count; 
            							i++) {
                stack.Push(hashCodes[i],
                          styles[
                          				i]);
            }
            stack.Push(tag.HashName,tag.InlineStyle);
        }

        /// <summary>
        /// Walks the replace stack from the top. Levels below 2 give false and an empty stack gives
        /// true; otherwise an entry at exactly this level gives false and the first lower one gives
        /// true. Example: with levels 5, 4, 2 from the top, level 3 gives true and level 4 gives
        /// false.
        /// </summary>
        internal bool HasLevelAbove(int level) {
            StackEntry entry=replaceStack.Top;
            if(level < 2) {
                return false;
            }
            if (entry == null) {
                return true;
            }
            while (entry != null) {
                if (entry.LevelNumber==level) {
                    return false;
                }
                if (entry.LevelNumber < level) {
                    return true;
                }
                entry=entry.Previous;
            }
            return false;
        }

        /// <summary>
        /// Quadratic exchange sort, ascending by specificity and then by serial number, that swaps
        /// the hash codes together with their records. Example: (10,5), (10,2), (1,9) as
        /// (specificity, serial) become (1,9), (10,2), (10,5).
        /// </summary>
        private void SortBySpecificity(
            System.Collections.Generic.List<StyleEntry2> styles,
            System.Collections.Generic.List<int> hashCodes) 
    	{
            if ((styles != null) && styles.Count>1) {
                {
                    StyleEntry2 swapStyle;
                    int swapHash;
                    for (int i=0; 

                    		i < styles.Count; 
                    		i++) {
                        for (int j=i+1;

                        		j < styles.Count; 
                        		j++) {
                            if (styles[i].Specificity > styles[j].Specificity ||
                                (styles[i].Specificity == styles[j].Specificity &&
                                 styles[i].SerialNumber > styles[j].SerialNumber)) 
                    		{
                                swapStyle=styles[i];
                                swapHash=hashCodes[i];
                                styles[i]=styles[j];
                                hashCodes[i]=hashCodes[j];
                                styles[j]=swapStyle;
                                hashCodes[j]=swapHash;
                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises the level unless the hash is 11228793 or levelAdded is set; this overload does
        /// not set levelAdded itself.
        /// </summary>
        internal void PushElement(int hash,StyleEntry2 style) {
            if((hash != 11228793 && !levelAdded)) {
                stack.LevelNumber=stack.LevelNumber+ 1;
            }
            stack.Push(hash,style);
        }

        /// <summary>
        /// Needs at least one PushColGroup call and an initialized matcher. Matched records are
        /// pushed in reverse of the matcher's order, skipping null entries, each with the given
        /// level and column, and the tag's inline style follows.
        /// </summary>
        internal void PushColumnStyles(HtmlTagBase tag,int column,int level) {
            if(ruleTree != null) {
                StyleSet set=matcher.MatchSelectors(tag);
                for (int i=set.HashCodes.Count;

                		i > 0; i--) {
                    if (set.Styles[i - 1] != null) {
                        colGroupStacks[colGroupStacks.Count - 1].LevelNumber=level;
                        colGroupStacks[colGroupStacks.Count - 1].Push(set.HashCodes[
                        						i - 1],
                                                  set.Styles[
                                                   i - 1],
                                                  column);
                    }
                }
            }
            colGroupStacks[colGroupStacks.Count - 1].LevelNumber=level;
            colGroupStacks[colGroupStacks.Count - 1].Push(tag.HashName,tag.InlineStyle,column);
        }

        internal void PushColumnStyles
        	(int hash,StyleEntry2 style, int column, int level) 
        								{
            colGroupStacks[colGroupStacks.Count - 1].LevelNumber=level;
            colGroupStacks[colGroupStacks.Count - 1].Push(hash,style,column);
        }

        /// <summary>
        /// Resolves the element's own style and two flag hashes before the attribute codes; only
        /// codes that resolve to a non-null entry are added to element.Styles.
        /// </summary>
        internal void ApplyStyles(LayoutElement element) {
            int[] attrCodes=null;
            attrCodes=element.Styles.AttributeCodes;
            StyleEntry prop = null;

            stack.ResolveOwnStyle(element);

            stack.ApplyOwnFlags(1652275116,element);
            stack.ApplyOwnFlags(6968946,element);
            for (int i = 0;
                        i < attrCodes.Length; 
                        i++) {
                prop=stack.Resolve(attrCodes[i],element);
                if(prop != null) {
                    element.Styles.AddNode(
                        prop.HashName,prop.PropertyValue);
                }
            }
        }

        /// <summary>
        /// Chooses how to resolve box properties by element id: two table-cell ids select the
        /// column-group stack by table index, and one id turns off NeedInheritance after resolving.
        /// </summary>
        internal void ApplyBoxStyles(LayoutElement element) {
            int[] codes=null;
            codes=element.BoxStyles.AttributeCodes;
            StyleEntry prop=null;
            switch (element.Id)
            {
                case 165445:
                case 506116087:
                    int tableIndex=((TableCellElement2)element).TableIndex;
                    stack.ColGroupStackList= 
                        colGroupStacks[tableIndex];
                    for (int i=0; 

                    		i < codes.Length; 
                    		i++) {
                        // With a column-group stack present, three property codes are resolved
                        // through ResolveWithInheritance by the cell's column index, and all other
                        // codes resolve normally.
                        if(stack.ColGroupStackList!= null) {
                            switch (codes[ i]) {
                            case 148235845:
                            case 1617181893:
                            case 1844443081:
                                prop=stack.ResolveWithInheritance(codes[i],
                                              ((TableCellElement2)element).ColumnIndex);
                                break;
                                default:
                                prop=stack.Resolve(codes[i],element);
                                break;
                            }
                        }
                        else {
                            prop=stack.Resolve(codes[i],element);
                        }
                        if(prop != null) {
                            element.BoxStyles.AddNode(
                                prop.HashName,
                                prop.PropertyValue);
                        }
                    }
                    return;
                case 3034:
                case 3418:
                    tableIndex=((Layout.TableCellElement)element).TableIndex;
                    stack.ColGroupStackList= 
                        colGroupStacks[tableIndex];
                    int columnIndex=((Layout.TableCellElement)element).ColumnIndex;
                    for (int i=0; i < codes.Length; i++) {
                        prop=stack.Resolve(
                          codes[i],element);
                        if(prop != null) {
                            element.BoxStyles.AddNode(
                                prop.HashName,prop.PropertyValue);
                        }
                    }
                    // After the normal codes, a column width for hash 795562982 is looked up by
                    // column index and stored on the cell only when found.
                    if(stack.ColGroupStackList != null) {
                        ColumnWidth width=stack.GetWidth(795562982,columnIndex);
                        if(width!= null) {
                            ((Layout.TableCellElement)element).ColWidth=width;
                        }
                    }
                    break;
                case 144937050:
                    for (int i=0; i < codes.Length; i++) {
                        prop=stack.Resolve(
                          codes[i],element);
                        if(prop != null) {
                            element.BoxStyles.AddNode(
                                prop.HashName,prop.PropertyValue);
                        }
                    }
                    stack.NeedInheritance=false;
                     return;
                default:
                    for (int i=0; i < codes.Length; i++) {
                        prop=stack.Resolve(
                          codes[i],element);
                        if(prop != null) {
                            element.BoxStyles.AddNode(
                                prop.HashName,prop.PropertyValue);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Follows the same pattern as ApplyStyles, but writes into TableStyles and has no
        /// own-style or flag step.
        /// </summary>
        internal void ApplyTableStyles(LayoutElement element) {
            int[] codes=null;
            codes=element.TableStyles.AttributeCodes;
            StyleEntry prop=null;
            for (int i=0; i < codes.Length; i++) {
                prop=stack.Resolve(codes[i],element);
                if(prop != null) {
                    element.TableStyles.AddNode(
                        prop.HashName,prop.PropertyValue);
                }
            }
        }

        /// <summary>
        /// Creates the matcher over the current parser, then seeds a new StyleStack with the
        /// declarations of every rule under DefaultSelectorHash, or with null when there are none.
        /// The element and replace stacks are replaced with empty ones, so calling this again
        /// discards any pushed state.
        /// </summary>
        internal void Initialize() {
            matcher=new CssRuleMatcher(this,parser);
            System.Collections.Generic.List<StyleEntry2> 
                defaultStyles= matcher.MatchRules(DefaultSelectorHash);
            elementStack=new StackTracker();
            replaceStack=new ReplaceStack();
            if (defaultStyles == null) {
                stack=new StyleStack(null);
            }
            else {
                System.Collections.Generic.List<StyleEntry> 
                    entries=
                    new System.Collections.Generic.List<StyleEntry>();
                foreach(StyleEntry2 topStyleList in defaultStyles)
                {
                    entries.AddRange
                                       (topStyleList.Element);
                }
                stack=new StyleStack(entries.ToArray());
            }
        }

        /// <summary>
        /// Each call adds an empty stack that later column pushes write to until the next call.
        /// </summary>
        internal void PushColGroup() {
            colGroupStacks.Add(new StyleStack(null));
        }
    }
}
