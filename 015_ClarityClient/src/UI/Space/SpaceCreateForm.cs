/*
 * Base form for the tools that place program spaces. It shows the requirements still missing rooms
 * as a checked list, and gives derived forms an options table, a log, and the shared UiDoc and
 * Space. Create runs its derived Create on the checked requirements. The list is filled on Load,
 * and after each Create that does not throw, the model is rescanned and the list rebuilt, so fully
 * placed requirements drop out. A cancelled pick and any other error are written to the log, and
 * the form stays open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using ClarityClient.Controllers.Space;
using ClarityClient.Objects.Space;

namespace ClarityClient.UI.Space
{
    /// <summary>
    /// What the forms that place program spaces share: the requirements still missing rooms (checked
    /// ones are placed), the options of the derived form, and a log. The list is rebuilt after each run.
    /// </summary>
    internal abstract class SpaceCreateForm : Form
    {
        protected readonly UIDocument UiDoc;
        protected readonly SpaceController Space;
        protected readonly TableLayoutPanel Options;
        internal readonly CheckedListBox _requirements;
        internal readonly TextBox _log;

        /// <summary>
        /// Pairs a requirement with its display text, which the checked list shows through
        /// ToString.
        /// </summary>
        private class Item
        {
            internal ActualRequirement Requirement;
            internal string Text;
            public override string ToString() => Text;
        }

        protected SpaceCreateForm(string title, UIDocument uiDoc, SpaceController space)
        {
            UiDoc = uiDoc;
            Space = space;
            SpaceFormLayout.Setup(this, title, 560, 460);

            _requirements = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            Controls.Add(_requirements);
            Controls.Add(new Label { Text = "Requirements still missing rooms:", Dock = DockStyle.Top, AutoSize = true });
            // Docked Top after the label, so the options table sits above it.
            Options = SpaceFormLayout.Table(this, DockStyle.Top);
            _log = SpaceFormLayout.Log(this, 90);
            SpaceFormLayout.Buttons(this,
                SpaceFormLayout.Button("Close", (s, e) => Close(), DialogResult.Cancel),
                SpaceFormLayout.Button("Create", (s, e) => CreateChecked()));
            // Filling is deferred to Load, which comes after the derived constructor has run.
            Load += (s, e) => fillRequirements();
        }

        private void fillRequirements()
        {
            _requirements.Items.Clear();
            // Only requirements with at least one missing room are listed, and each starts ticked.
            foreach (var m in Space.GetMissingRequirements().Where(m => m.MissingQty > 0))
            {
                // The level is added only when set. For example, R1, Office in Admin on L2 with 3
                // missing reads "R1: Office (Admin, L2) - 3 missing".
                var text = $"{m.RequirementId}: {m.RoomType} ({m.Department}{(string.IsNullOrEmpty(m.Level) ? "" : ", " + m.Level)}) - {m.MissingQty} missing";
                _requirements.Items.Add(new Item { Requirement = m.GetRequirement(), Text = text }, true);
            }
        }

        protected void Log(string msg) => SpaceFormLayout.Append(_log, msg);

        /// <summary>Places the rooms still missing for these requirements.</summary>
        protected abstract void Create(IList<ActualRequirement> requirements);

        internal void CreateChecked()
        {
            var reqs = _requirements.CheckedItems.Cast<Item>().Select(i => i.Requirement).ToList();
            if (reqs.Count == 0)
            {
                Log("Please select the requirements to create.");
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                Create(reqs);
                // Runs whenever Create returns without throwing, including a Create that logged a
                // problem and returned early. This keeps the list matched to the model.
                Space.RescanActuals(UiDoc, Log);
                fillRequirements();
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                Log("Cancelled.");
            }
            catch (Exception ex)
            {
                while (ex is AggregateException && ex.InnerException != null) ex = ex.InnerException;
                // AggregateException wrappers are unwrapped first, so the log shows the underlying
                // message.
                Log("Error: " + ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
