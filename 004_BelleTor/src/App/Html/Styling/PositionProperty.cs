/*
 * Holds the property parsers for position and lengths, the selector types, and the structures that
 * match combinator rules against the element stack. PositionProperty and LengthProperty each read
 * one value from a StyleBlock in their constructor and expose it through CssValue. StyleRule keeps
 * a chain of RelatedSelector objects, and its Resolve method walks upward from the newest element
 * in a StackTracker, and across the ReplaceStack for sibling steps, to test whether the whole
 * chain matches. AttributeTree and AttributeNode form a linked list of hashes behind the
 * AttributeStore interface.
 */
using System;
using Layout;
using Units;

namespace App.Html.Styling {
    internal class PositionProperty:AttributeSource
    {
        private TypeValue2 position;

        internal PositionProperty(StyleBlock block) {
            Apply(block);
        }

        internal override void Apply(
            StyleBlock block) 
    	{
            // Maps a keyword hash to a PositionKind; unknown hashes and the inherited hash both
            // give Static, and the inherited hash also sets Inherited.
            switch (block.ReadKeywordHash())
            {
                case 258479786:
                    position = new TypeValue2(PositionKind.Static);
                    return;
                case 677839623:
                    position = new TypeValue2(PositionKind.Absolute);
                    return;
                case 891372530:
                    position = new TypeValue2(PositionKind.Fixed);
                    return;
                case 436701568:
                    position = new TypeValue2(PositionKind.Relative);
                    return;
                case 505607249:
                    position = new TypeValue2(PositionKind.Static);
                    position.Inherited = true;
                    return;
                default:
                    position = new TypeValue2(PositionKind.Static);
                    return;
            }
        }

        internal TypeValue2 PositionValue
        {
            get { return position; }
        }

        internal override int HashName
        {
            get { return 440052479; }
        }

        internal override ValueBase CssValue
        {
            get { return position; }
        }
    }

    /// <summary>
    /// Wraps a LengthValue2 so that it can be handed to UnitResolver.GetValueInPoints, as
    /// LengthProperty does.
    /// </summary>
    internal struct StyleValueHolder {
        private LengthValue2   value; 

        internal StyleValueHolder(LengthValue2 length) {
            value=length;
        }

        internal LengthValue2 Value {
            get { return value;}
        }
    }

    internal abstract class AttributeStore {
        internal abstract AttributeNode this[int hash] {get;}
        internal abstract bool Contains(int hash);
        internal abstract void Add(int hash,object value);
        protected AttributeStore() { }
    }

    /// <summary>
    /// Array of contexts that starts with room for three and grows by a single slot whenever it is
    /// full.
    /// </summary>
    internal class ElementCollection {
        private int count;
        private StyleContext[] items=new StyleContext[3];

        internal ElementCollection() {
        }

        /// <summary>
        /// Each growth copies the whole array into one that is one element longer, so each append
        /// beyond the third copies every existing entry.
        /// </summary>
        private void Grow() {
            StyleContext[] grown=new StyleContext[items.Length +1];
            System.Array.Copy(items,0,grown,0,items.Length);
            items=grown;
        }

        internal void Append(StyleContext context) {
            if (count >= items.Length) {
                Grow();
            }
            items[count]=context;
            count=count+1;
        }
    }

    /// <summary>
    /// Keeps hashes in a singly linked chain of AttributeNode objects starting at root, so lookups
    /// are linear in the number of distinct hashes.
    /// </summary>
    internal class AttributeTree:AttributeStore {
        private AttributeNode root;

        internal override void Add(
            int hash,object value) 
    	{
            // The first hash added becomes the root, and later hashes are appended through
            // AttributeNode.Insert.
            if (root==null) {
                root=new AttributeNode(hash);
                return;
            }
            root.Insert(hash,value);
        }

        internal override bool Contains(
            int hash) 
    	{
            if (root != null) {
                return root.Contains(hash);
            }
            return false;
        }

        internal override AttributeNode this[int hash] {
            get {
                if (root != null) {
                    return root[hash];
                }
                return null;
            }
        }
    }

    internal class AttributeNode {
        private int hash;
        private AttributeNode  next;

        internal AttributeNode(int hashValue) {
            hash=hashValue;
        }

        /// <summary>
        /// Recursive linear search: compares this node's hash, then delegates to next until the
        /// chain ends.
        /// </summary>
        internal bool Contains(int hashValue) {
            if (hashValue==hash) {
                return true;
            }
            if (next==null) {
                return false;
            }
            return next.Contains(hashValue);
        }

        internal AttributeNode this[int hashValue] { 
            get {
                if (hashValue == hash) {
                    return next;
                }
                if (next != null) {
                    return next[hashValue];
                }
                return null;
            }
        }

        /// <summary>
        /// If this node has no successor, the hash is attached directly; otherwise it is passed
        /// down only when Contains finds it nowhere from this node onward.
        /// </summary>
        internal void Insert(int hashValue,object value) {
            if (next==null) {
                next=new AttributeNode(hashValue);
                return;
            }
            if (!Contains(hashValue)) {
                next.Insert(hashValue,value);
            }
        }
    }

    /// <summary>
    /// Element-kind selector that also records its combinator toward the preceding selector in a
    /// chain; a combinator of None marks the start of a chain when StyleContext splits a selector
    /// list.
    /// </summary>
    internal class RelatedSelector:Selector {
        private SelectorCombinator relation;

        internal RelatedSelector(int hash,uint specificity,SelectorCombinator relationToParent):base(hash,specificity) {
            relation=relationToParent;
        }

        internal SelectorCombinator RelationToParent  {
            get { return relation;}
        }

        internal override SelectorKind SelectorType {
            get { return SelectorKind.CssElementSelector; }
        }
    }

    internal class Selector
    {
        private int selectorHash;
        private uint specificity;

        internal Selector(int hash,uint specificityValue) {
            selectorHash=hash;
            specificity=specificityValue;
        }

        internal int SelectorHash {
            get { return selectorHash; }
        }

        internal uint Specificity {
            get { return specificity;}
        }

        /// <summary>
        /// Plain Selector instances report the class kind, which StyleContext treats as a simple
        /// selector stored in the rule tree rather than in a chained rule.
        /// </summary>
        internal virtual SelectorKind SelectorType {
            get { return SelectorKind.CssClassSelector;}
        }
    }

    internal class StyleRule
    {
        /// <summary>
        /// Selectors are stored in reverse of the order they were added, so index 0 is the last
        /// selector of the source chain, the one the element itself must match.
        /// </summary>
        private System.Collections.Generic.List<RelatedSelector> selectors=new System.Collections.Generic.List<RelatedSelector>();
        private StyleEntry2    styleList; 
        private CssRuleMatcher     matcher;

        internal void AddSelector(RelatedSelector selector) {
            selectors.Insert(0,selector);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException if no selector has been added, since it reads element
        /// 0 of the list.
        /// </summary>
        internal int InvokerSelectorHash  {
            get { return selectors[0].SelectorHash; }
        }

        internal StyleEntry2 StyleList {
            get { return styleList;}
            set { styleList=value;}
        }

        /// <summary>
        /// Handles a sibling step through the ReplaceStack. On the first sibling step (cursor
        /// null), it drops entries nested deeper than current and requires one at exactly current's
        /// level; later steps continue from the entry before cursor. A match, or a hash of 62,
        /// moves cursor to that entry and returns candidate unchanged, so the ancestor walk resumes
        /// where it was. Otherwise, or when current or the ReplaceStack is empty, the result is
        /// null.
        /// </summary>
        private StackEntry MatchSibling(int hash,StackEntry candidate,StackEntry current,ref StackEntry cursor,ReplaceStack replaceStack) {
            if (current != null && replaceStack.Top != null) {
                if (cursor == null) {
                    StackEntry entry = replaceStack.Top;
                    if(entry.LevelNumber > current.LevelNumber) {
                        while (entry!=null && entry.LevelNumber > current.LevelNumber) {
                            entry=entry.Previous;
                        } 
                    }
                    if (entry!=null && current.LevelNumber ==entry.LevelNumber) {
                        foreach (int l in matcher.ComputeSelectorHashes(entry.Tag))
                        {
                            if (l == hash || hash==62)
                            {
                                cursor=entry;
                                return candidate;
                            }
                        }
                        return null;
                    }
                    return null;
                }
                if (cursor.Previous != null)
                {
                    StackEntry previousEntry = cursor.Previous;
                    if (previousEntry.LevelNumber > current.LevelNumber)
                    {
                        while (previousEntry != null && previousEntry.LevelNumber > current.LevelNumber)
                        {
                            previousEntry = previousEntry.Previous;
                        }
                    }
                    if (previousEntry != null)
                    {
                        foreach (int l in matcher.ComputeSelectorHashes(previousEntry.Tag))
                        {
                            if (l == hash || hash==62)
                            {
                                cursor = previousEntry;
                                return candidate;
                            }
                        }
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Child step: candidate itself must carry hash among its computed selector hashes, and 62
        /// accepts any non-null candidate.
        /// </summary>
        private StackEntry MatchParent(int hash,StackEntry candidate) {
            if (candidate==null) {
                return null;
            }
            if (hash==62) {
                return candidate;
            }
            foreach (int l in matcher.ComputeSelectorHashes(candidate.Tag))
            {
                if (l==hash)
                {
                    return candidate;
                }
            }
            return null;
        }

        /// <summary>
        /// Descendant step: climbs Previous links until an entry carries hash and returns it, or
        /// returns null at the stack bottom; with hash 62 it returns candidate at once, even when
        /// candidate is null.
        /// </summary>
        private StackEntry MatchAncestor(int hash,StackEntry candidate) {
            while ((hash != 62))
            {
                if (candidate==null)
                {
                    return null;
                }
                foreach (int l in matcher.ComputeSelectorHashes(candidate.Tag))
                {
                    if (l==hash)
                    {
                        return candidate;
                    }
                }
                candidate=candidate.Previous;
            }
            return candidate;
        }

        /// <summary>
        /// The first selector is not checked here, because MatchRelatedRules only calls this for
        /// rules whose InvokerSelectorHash matched the element or is 62. Each later selector is
        /// tested by the combinator stored on the selector before it. Example: the source chain
        /// A(None), B(Child) becomes [B, A]; with elements X &gt; Y &gt; Z pushed and Z current,
        /// the Child step tests A against Y, and on success candidate moves to X and styleList is
        /// returned.
        /// </summary>
        internal StyleEntry2 Resolve(StackTracker elementStack,ReplaceStack replaceStack,CssRuleMatcher ruleMatcher) {
            matcher=ruleMatcher;
            StackEntry current=elementStack.Top;
            StackEntry candidate=elementStack.Top.Previous;
            StackEntry siblingCursor=null;
            for (int index=1; index < selectors.Count; index++) {
                SelectorCombinator relation=selectors[index-1].RelationToParent;
                int hash=selectors[index].SelectorHash;
                switch (relation) {
                    case SelectorCombinator.Descendant:
                        siblingCursor=null;
                        current=candidate;
                        candidate=MatchAncestor(hash,candidate);
                        if (candidate==null)
                        {
                            return null;
                        }
                        // After a match, the next step starts from the matched entry's parent.
                        candidate=candidate.Previous;
                        break;
                    case SelectorCombinator.Child:
                        siblingCursor=null;
                        current=candidate;
                        candidate=MatchParent(hash,candidate);
                        if (candidate==null)
                        {
                            return null;
                        }
                        candidate=candidate.Previous;
                        break;
                    case SelectorCombinator.Sibling:
                        candidate=MatchSibling(hash,candidate,current,ref siblingCursor,replaceStack);
                        if (candidate==null)
                        {
                            return null;
                        }
                        break;
                    // Leaves candidate null, so any following Descendant or Child step returns
                    // null.
                    default:
                        candidate=null;
                        break;
                }
            }
            return styleList;
        }
    }

    /// <summary>
    /// Linked stack of copied StackEntry nodes that sibling matching and HasLevelAbove use to look
    /// back at elements by level.
    /// </summary>
    internal class ReplaceStack
    {
        private StackEntry    top;
        private StackEntry entry;

        internal StackEntry Top {
            get { return top;}
        }

        /// <summary>
        /// Copies Tag and LevelNumber into a new node linked to the current top, so the source
        /// node's own Previous chain is never shared.
        /// </summary>
        internal void Push(StackEntry source) {
            if (top==null) {
                top=new StackEntry();
                top.Tag=source.Tag;
                top.LevelNumber=source.LevelNumber;
                top.Previous=null;
                return;
            }
            entry=new StackEntry();
            entry.Tag=source.Tag;
            entry.LevelNumber=source.LevelNumber;
            entry.Previous=top;
            top=entry;
        }
    }

    internal class LengthProperty:AttributeSource
    {
        private LengthWithAuto lengthValue;

        internal LengthProperty(StyleBlock block) {
            Apply(block);
        }

        internal override void Apply(
            StyleBlock block) 
    	{
            string text=null;
            // Numeric input is parsed as a length and converted to points; MetricType keeps the
            // original unit, and a percent unit also sets Percentage.
            if(block.IsNumeric()) {
                text=block.ReadValue().Trim();
                LengthValue2 length =
                                                        block.ParseLength(text);
                lengthValue=new LengthWithAuto(UnitResolver.GetValueInPoints(new StyleValueHolder(length)));
                lengthValue.MetricType=length.PropertyUnit;
                if (length.PropertyUnit==LengthUnit.Percent) {
                    lengthValue.Percentage=true;
                }
            }
            else {
                // Non-numeric input yields a zero length: only the word inherit, compared
                // case-insensitively, sets Inherited, and every other word or a null read becomes
                // Auto.
                text=block.ReadValue();
                lengthValue=new LengthWithAuto(Length2.FromSingle(0f));
                if (text!=null) {
                    switch (text.ToLower()) {
                        case "inherit":
                            lengthValue.Inherited=true;
                            return;
                        case "auto":
                            lengthValue.Auto=true;
                            return;
                        default:
                            lengthValue.Auto=true;
                            return;
                    }
                }
                else
                {
                    lengthValue.Auto = true;
                    return;
                }
            }
        }

        internal LengthWithAuto RightLength {
            get { return lengthValue;}
        }

        internal override int HashName {
            get { return 448574430; }
        }

        internal override ValueBase CssValue {
            get { return lengthValue; }
        }
    }
}
