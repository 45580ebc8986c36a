/*
 * Represents one node of the rule tree. It holds every rule added under one hash, with links to
 * subtrees of greater and lesser hashes. Insert, FindRules and the indexer all compare the hash
 * and recurse the same way. Lookups hand back the node's own list, so callers that change it
 * change what the tree stores.
 */
using System.Collections.Generic;

namespace App.Html.Styling
{
    internal class RuleTreeNode
    {
        private int hashCode;
        private RuleTreeNode greater;
        private RuleTreeNode lesser;
        private List<StyleEntry2> rules;
        /// <summary>
        /// When set, FindRules treats this node as non-matching; the indexer ignores the flag.
        /// </summary>
        private bool skipped;
        internal RuleTreeNode(int hashcode, StyleEntry2 get2Tree)
        {
            this.rules = new List<StyleEntry2>();
            this.hashCode = hashcode;
            this.rules.Add(get2Tree);
        }
        /// <summary>
        /// Example: in a tree whose root holds 50, with lesser 20 and greater 80, FindRules(20)
        /// goes left and returns the list of 20. FindRules(30) goes left, then to the greater side
        /// of 20, finds no node and returns null.
        /// </summary>
        internal List<StyleEntry2> FindRules(int hashcode)
        {
            if (hashcode == this.hashCode && !this.skipped)
            {
                return this.rules;
            }
            // A skipped node sends the search to the greater side whatever the hash.
            if (hashcode > this.hashCode || this.skipped)
            {
                if (this.greater == null)
                {
                    return null;
                }
                return this.greater.FindRules(hashcode);
            }
            else
            {
                if (this.lesser == null)
                {
                    return null;
                }
                return this.lesser.FindRules(hashcode);
            }
        }
        internal List<StyleEntry2> this[int hashcode]
        {
            get
            {
                if (hashcode == this.hashCode)
                {
                    return this.rules;
                }
                if (hashcode > this.hashCode)
                {
                    if (this.greater == null)
                    {
                        return null;
                    }
                    return this.greater[hashcode];
                }
                else
                {
                    if (this.lesser == null)
                    {
                        return null;
                    }
                    return this.lesser[hashcode];
                }
            }
        }
        /// <summary>
        /// Inserting a hash that already exists appends the rule to that node's list.
        /// </summary>
        internal void InsertRule(int hashcode, StyleEntry2 rule)
        {
            // Ascending insertions build a chain of greater links, so the depth can reach the
            // number of distinct hashes.
            if (hashcode > this.hashCode)
            {
                if (this.greater == null)
                {
                    this.greater = new RuleTreeNode(hashcode, rule);
                    return;
                }
                this.greater.InsertRule(hashcode, rule);
                return;
            }
            else
            {
                // Here hashcode is at most this.hashCode, so this test is true only when the two
                // are equal.
                if (hashcode >= this.hashCode)
                {
                    this.rules.Add(rule);
                    return;
                }
                if (this.lesser == null)
                {
                    this.lesser = new RuleTreeNode(hashcode, rule);
                    return;
                }
                this.lesser.InsertRule(hashcode, rule);
                return;
            }
        }
    }
}
