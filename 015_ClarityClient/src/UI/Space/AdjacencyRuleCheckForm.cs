/*
 * Lets the user tick which of the controller's adjacency rules to run and whether to limit the
 * check to the active level, then runs the check and hands its results back. The constructor fills
 * the checked list from SpaceController.GetAdjacencyRules with every rule ticked. Check turns the
 * ticked view models into rules and passes them to a new AdjacencyRuleController. It then stores
 * the returned list in RuleCheckResults and closes with OK. If the check throws, the form stays
 * open and RuleCheckResults keeps its earlier value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using ClarityClient.Controllers.Space;
using ClarityClient.Objects.Space;
using ClarityClient.ViewModels;

namespace ClarityClient.UI.Space
{
    /// <summary>Picks the adjacency rules of the program to check and runs the check; OK hands on RuleCheckResults.</summary>
    internal class AdjacencyRuleCheckForm : Form
    {
        private readonly UIDocument _uiDoc;
        private readonly SpaceController _controller;
        internal readonly CheckedListBox _rules;
        internal readonly CheckBox _activeLevelOnly;

        public List<RuleCheckResult> RuleCheckResults { get; private set; }

        public AdjacencyRuleCheckForm(UIDocument uiDoc, SpaceController controller)
        {
            _uiDoc = uiDoc;
            _controller = controller;
            SpaceFormLayout.Setup(this, "Adjacency Rule Check", 520, 400);

            _rules = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            foreach (var rule in controller.GetAdjacencyRules())
            {
                // Each rule starts ticked, so pressing Check straight away runs all of them.
                _rules.Items.Add(rule, true);
            }
            // The Fill list is added before the Top controls because docking lays out the last
            // added control first. The label ends at the very top, the check box sits under it,
            // and the list fills the rest.
            Controls.Add(_rules);
            _activeLevelOnly = new CheckBox { Text = "Only check rooms on the active level", Dock = DockStyle.Top, AutoSize = true };
            Controls.Add(_activeLevelOnly);
            Controls.Add(new Label { Text = "Rules to check:", Dock = DockStyle.Top, AutoSize = true });
            SpaceFormLayout.Buttons(this,
                SpaceFormLayout.Button("Cancel", null, DialogResult.Cancel),
                SpaceFormLayout.Button("Check", (s, e) => Check()));
        }

        internal void Check()
        {
            // This cast runs outside the try, so the list must only hold AdjacencyRuleVM items.
            var rules = _rules.CheckedItems.Cast<AdjacencyRuleVM>().Select(vm => vm.GetRule()).ToList();
            if (rules.Count == 0)
            {
                MessageBox.Show(this, "Please select at least one rule to check.");
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                RuleCheckResults = new AdjacencyRuleController(_controller, _uiDoc).CheckRules(rules, _activeLevelOnly.Checked);
                // DialogResult is set before Close so the caller can read OK and then
                // RuleCheckResults.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // An error leaves DialogResult unchanged and the form open, so the user can change
                // the selection and try again.
                SpaceFormLayout.ShowError(this, ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
