/*
 * Shows what a sync would change before sending it: Load runs compare, which asks the controller
 * for the model's actuals with their statuses and lists them, and the Sync button, or Shown when
 * autoSync is set, sends them. Shown comes after Load, so an automatic sync uses the actuals just
 * compared. Sync sends the CAD record, then the actuals, then the requirement values for the kept
 * and added rooms, logging each step into the box below the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using ClarityAPI.Space;
using ClarityClient.Controllers.Space;

namespace ClarityClient.UI.Space
{
    /// <summary>
    /// Sync Spaces: lists what a sync would do to the server's actuals of this model (add, keep,
    /// delete) and sends them, with the model's CAD record and the requirements' values. After a
    /// synchronize with central (autoSync) it sends at once.
    /// </summary>
    internal class SpaceSyncForm : Form
    {
        private readonly UIDocument _uiDoc;
        private readonly SpaceController _controller;
        private readonly bool _autoSync;
        private readonly DataGridView _grid;
        internal readonly TextBox _log;
        private readonly Button _sync;
        internal IList<ActualRoom> Actuals => _actuals;
        private IList<ActualRoom> _actuals;

        public SpaceSyncForm(UIDocument uiDoc, SpaceController controller, bool modelUpdated, bool autoSync)
        {
            _uiDoc = uiDoc;
            _controller = controller;
            _autoSync = autoSync;
            SpaceFormLayout.Setup(this, "Sync Spaces", 820, 480);

            _grid = SpaceFormLayout.Grid(this);
            // A false modelUpdated only adds this red note; the comparison and the sync run as
            // usual.
            if (!modelUpdated)
            {
                Controls.Add(new Label { Text = "The model could not be updated from the program (see the journal); the spaces are synced as they are.", Dock = DockStyle.Top, AutoSize = true, ForeColor = System.Drawing.Color.DarkRed });
            }
            _log = SpaceFormLayout.Log(this, 110);
            _sync = SpaceFormLayout.Button("Sync", (s, e) => Sync());
            SpaceFormLayout.Buttons(this, SpaceFormLayout.Button("Close", (s, e) => Close(), DialogResult.Cancel), _sync);
            Load += (s, e) => compare();
            Shown += (s, e) =>
            {
                if (_autoSync) Sync();
            };
        }

        private void log(string msg) => SpaceFormLayout.Append(_log, msg);

        private void compare()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // If this throws, _actuals keeps its previous value, which is null on first load,
                // so Sync then does nothing.
                _actuals = _controller.CompareWebToModel(_uiDoc, log);
                SpaceFormLayout.Bind(_grid, _actuals);
                // Exists is reported as "to update"; an actual with any other status is left out
                // of all three counts.
                log($"To add: {_actuals.Count(a => a.Status == ActualRoom.ActualStatus.Adding)}, to update: {_actuals.Count(a => a.Status == ActualRoom.ActualStatus.Exists)}, to delete: {_actuals.Count(a => a.Status == ActualRoom.ActualStatus.Deleting)}");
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
            // Without a comparison there is nothing to send, and the call returns with no log
            // line.
            if (_actuals == null)
                return;
            try
            {
                Cursor = Cursors.WaitCursor;
                _sync.Enabled = false;
                _controller.SyncCADModelToWeb(_uiDoc.Document, log);
                _controller.SyncActualsToWeb(_actuals, log);
                // Actuals marked Deleting are left out here, as their rooms are being removed.
                _controller.SyncBackRoomRequirements(_uiDoc.Document, _actuals.Where(a => a.Status != ActualRoom.ActualStatus.Deleting).ToList(), log);
                log("Sync complete.");
            }
            catch (Exception ex)
            {
                while (ex is AggregateException && ex.InnerException != null) ex = ex.InnerException;
                log("Error: " + ex.Message);
                // The button is enabled again only after a failure, so a retry is possible; after
                // success it stays disabled.
                _sync.Enabled = true;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
