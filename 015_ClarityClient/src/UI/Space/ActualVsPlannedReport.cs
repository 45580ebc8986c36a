/*
 * Shows three grids on tabs, all filled from SpaceController by refresh when the form loads and
 * each time Refresh is clicked. Double-clicking a row in the actuals grid or the unmatched grid
 * takes the element id from the row's bound item and shows that element in the model. The
 * incomplete requirements grid has no such handler.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityClient.Controllers.Space;
using ClarityClient.ViewModels;

namespace ClarityClient.UI.Space
{
    /// <summary>
    /// The actual vs. planned report: every matched element against its requirement, the requirements
    /// that are not fully placed, and the elements that match no requirement. Double-clicking a row
    /// shows its element in the model.
    /// </summary>
    internal class ActualVsPlannedReport : Form
    {
        private readonly UIDocument _uiDoc;
        private readonly SpaceController _controller;
        internal readonly DataGridView _actuals;
        internal readonly DataGridView _incomplete;
        internal readonly DataGridView _unmatched;

        public ActualVsPlannedReport(UIDocument uiDoc, SpaceController controller)
        {
            _uiDoc = uiDoc;
            _controller = controller;
            SpaceFormLayout.Setup(this, "Actual vs. Planned", 900, 500);

            var tabs = new TabControl { Dock = DockStyle.Fill };
            _actuals = SpaceFormLayout.Grid(addTab(tabs, "Actual vs. Planned"));
            _incomplete = SpaceFormLayout.Grid(addTab(tabs, "Incomplete Requirements"));
            _unmatched = SpaceFormLayout.Grid(addTab(tabs, "Unmatched Elements"));
            Controls.Add(tabs);
            SpaceFormLayout.Buttons(this,
                SpaceFormLayout.Button("Close", (s, e) => Close(), DialogResult.Cancel),
                SpaceFormLayout.Button("Refresh", (s, e) => refresh()));

            // Only these two grids navigate, since their bound items carry an element id.
            _actuals.CellDoubleClick += (s, e) => showElement(_actuals, e.RowIndex);
            _unmatched.CellDoubleClick += (s, e) => showElement(_unmatched, e.RowIndex);
            // Load fills the grids before the form first appears.
            Load += (s, e) => refresh();
        }

        private static TabPage addTab(TabControl tabs, string text)
        {
            var page = new TabPage(text);
            tabs.TabPages.Add(page);
            return page;
        }

        private void refresh()
        {
            try
            {
                // The finally block restores the cursor even when a query fails.
                Cursor = Cursors.WaitCursor;
                SpaceFormLayout.Bind(_actuals, _controller.GetActualVsPlannedRequirements(_uiDoc, _controller));
                SpaceFormLayout.Bind(_incomplete, _controller.GetIncompleteRequirements(_uiDoc, _controller));
                SpaceFormLayout.Bind(_unmatched, _controller.GetUnmatchedeRequirements(_uiDoc));
            }
            catch (Exception ex)
            {
                // An error stops the remaining bindings: grids bound before it show new data, and
                // later ones keep their previous rows.
                SpaceFormLayout.ShowError(this, ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void showElement(DataGridView grid, int row)
        {
            // Header cells report a row index of -1.
            if (row < 0)
                return;
            long id;
            var item = grid.Rows[row].DataBoundItem;
            // Actual rows hold the id as text, e.g. "12345" becomes 12345. Text that doesn't parse
            // falls through to the final return, as does any other row type.
            if (item is ActualToPlannedRequirementVM a && long.TryParse(a.ElementId, out id)) { }
            else if (item is UnmatchedRequirementVM u) id = u.ElementId;
            else return;
            // The ElementId is built from the 64-bit id value.
            _uiDoc.ShowElements(new ElementId(id));
        }
    }
}
