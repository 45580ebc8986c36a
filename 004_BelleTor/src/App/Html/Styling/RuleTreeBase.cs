/*
 * Abstract contract for a rule store keyed by hash: an exact lookup through the indexer, a
 * FindRules lookup, and AddRule.
 */
using System.Collections.Generic;

namespace App.Html.Styling
{
    internal abstract class RuleTreeBase
    {
        internal abstract List<StyleEntry2> this[int hashcode]
        {
            get;
        }
        internal abstract List<StyleEntry2> FindRules(int hashcode);
        internal abstract void AddRule(int hashcode, StyleEntry2 get2Tree);
        internal RuleTreeBase()
        {
        }
    }
}
