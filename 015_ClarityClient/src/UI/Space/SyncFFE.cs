/*
 * Compares the FFE counts of the rooms with the server's FFE actuals when the form loads, and
 * sends them when Sync is pressed. The rooms come from _otherModel, which is null when this model
 * was picked in SyncFFEFormConfig. Unlike the space sync there is no automatic sync and no summary
 * of counts in the log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityAPI.Space;
using ClarityClient.Controllers.Space;

namespace ClarityClient.UI.Space
{
    /// <summary>Lists the FFE counts of the matched rooms against the server's FFE actuals and sends them.</summary>
    internal class SyncFFE : Form
    {
        private readonly UIDocument _uiDoc;
        private readonly SpaceController _controller;
        private readonly RevitLinkInstance _otherModel;
        private readonly DataGridView _grid;
        internal readonly TextBox _log;
        private readonly Button _sync;
        internal IList<FFEActual> Actuals => _actuals;
        private IList<FFEActual> _actuals;

        public SyncFFE(UIDocument uiDoc, SpaceController controller, RevitLinkInstance otherModel)
        {
            _uiDoc = uiDoc;
            _controller = controller;
            _otherModel = otherModel;
            SpaceFormLayout.Setup(this, "Sync FFE", 760, 440);
            _grid = SpaceFormLayout.Grid(this);
            _log = SpaceFormLayout.Log(this, 100);
            _sync = SpaceFormLayout.Button("Sync", (s, e) => Sync());
            SpaceFormLayout.Buttons(this, SpaceFormLayout.Button("Close", (s, e) => Close(), DialogResult.Cancel), _sync);
            Load += (s, e) => compare();
        }

        private void log(string msg) => SpaceFormLayout.Append(_log, msg);

        private void compare()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // A failure leaves _actuals unchanged, null on first load, and Sync then returns
                // at once.
                _actuals = _controller.CompareWebToModelFFE(_uiDoc, _otherModel, log);
                SpaceFormLayout.Bind(_grid, _actuals);
            }
            catch (Exception ex)
            {
                log("Error: " + ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        internal void Sync()
        {
            if (_actuals == null)
                return;
            try
            {
                Cursor = Cursors.WaitCursor;
                _sync.Enabled = false;
                // Only the FFE actuals are sent; no CAD record or requirement values go with them.
                _controller.SyncFFEActualsToWeb(_actuals, log);
                log("Sync complete.");
            }
            catch (Exception ex)
            {
                while (ex is AggregateException && ex.InnerException != null) ex = ex.InnerException;
                // The button comes back only after a failure, so a finished sync leaves it
                // disabled.
                log("Error: " + ex.Message);
                _sync.Enabled = true;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
