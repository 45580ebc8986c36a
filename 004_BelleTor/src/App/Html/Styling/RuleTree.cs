/*
 * Stores style rules in a binary search tree keyed by selector hash. The root is created on the
 * first AddRule, and every lookup is passed to it.
 */
using System.Collections.Generic;

namespace App.Html.Styling
{
    internal class RuleTree : RuleTreeBase
    {
        private RuleTreeNode root;
        internal RuleTree()
        {
        }
        internal override void AddRule(int hashcode, StyleEntry2 get2Tree)
        {
            if (root == null)
            {
                root = new RuleTreeNode(hashcode, get2Tree);
                return;
            }
            // Later rules go below the root. The tree is never rebalanced, so its shape depends on
            // insertion order.
            root.InsertRule(hashcode, get2Tree);
        }
        internal override List<StyleEntry2> this[int hashcode]
        {
            get
            {
                if (root == null)
                {
                    return null;
                }
                return root[hashcode];
            }
        }
        /// <summary>
        /// Unlike the indexer, this lookup passes over nodes marked skipped.
        /// </summary>
        internal override List<StyleEntry2> FindRules(int hashcode)
        {
            if (root == null)
            {
                return null;
            }
            return root.FindRules(hashcode);
        }
    }
}
