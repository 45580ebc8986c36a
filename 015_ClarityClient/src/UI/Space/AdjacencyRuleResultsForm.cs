/*
 * Shows rule check results as a two-level tree, with one node per rule labelled with its failure
 * count. Each rule node holds one child per result, with failures first, and rule nodes that have
 * failures start expanded. Each child's Tag holds its RuleCheckResult. Selecting a node passes
 * that result to show, which asks an AdjacencyRuleController, built once in the constructor, to
 * display the result's elements in the model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityClient.Controllers.Space;
using ClarityClient.Objects.Space;

namespace ClarityClient.UI.Space
{
    /// <summary>
    /// The results of an adjacency rule check, one branch per rule; failures come first. Selecting a
    /// result shows its elements (and the path between them) in the model.
    /// </summary>
    internal class AdjacencyRuleResultsForm : Form
    {
        private readonly AdjacencyRuleController _ruleController;
        internal readonly TreeView _tree;

        public AdjacencyRuleResultsForm(List<RuleCheckResult> results, UIDocument uiDoc, SpaceController controller)
        {
            _ruleController = new AdjacencyRuleController(controller, uiDoc);
            SpaceFormLayout.Setup(this, "Adjacency Rule Results", 600, 450);

            _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            // Results are grouped by the rule view model's text, falling back to the rule's first
            // room type. A null results list gives an empty tree.
            foreach (var byRule in (results ?? new List<RuleCheckResult>()).GroupBy(r => r.RuleVM?.ToString() ?? r.Rule?.RoomType1))
            {
                int failed = byRule.Count(r => !r.Passed);
                var ruleNode = _tree.Nodes.Add(byRule.Key + (failed > 0 ? $"  ({failed} failed)" : "  (passed)"));
                // OrderBy on a bool puts false before true, so results passed, failed, passed are
                // listed as failed, passed, passed.
                foreach (var result in byRule.OrderBy(r => r.Passed))
                {
                    var node = ruleNode.Nodes.Add((result.Passed ? "Passed: " : "FAILED: ") + result.Name + (string.IsNullOrEmpty(result.Message) ? "" : " - " + result.Message));
                    node.Tag = result;
                }
                if (failed > 0) ruleNode.Expand();
            }
            // Rule nodes have no Tag, so selecting one yields null and show returns at once.
            _tree.AfterSelect += (s, e) => show(e.Node.Tag as RuleCheckResult);
            Controls.Add(_tree);
            SpaceFormLayout.Buttons(this, SpaceFormLayout.Button("Close", (s, e) => Close(), DialogResult.Cancel));
        }

        private void show(RuleCheckResult result)
        {
            if (result == null)
                return;
            try
            {
                // An ElementId2 of -1 marks a result with only one element, so the first id is
                // passed for both.
                var second = result.ElementId2 == -1 ? result.ElementId : result.ElementId2;
                _ruleController.DisplayRuleResult(new ElementId(result.ElementId), new ElementId(second), result.Rule, result.CADType);
            }
            catch (System.Exception ex)
            {
                SpaceFormLayout.ShowError(this, ex);
            }
        }
    }
}
