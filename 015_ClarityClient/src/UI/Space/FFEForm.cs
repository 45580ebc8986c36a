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
    /// <summary>
    /// Checks the furniture (FFE) placed in the rooms matched to the program, in the whole model or the
    /// active view, with the rooms taken from this model or a linked one. OK hands on Rooms and Result.
    /// </summary>
    internal class FFEForm : Form
    {
        private readonly UIDocument _uiDoc;
        private readonly SpaceController _controller;
        internal readonly CheckBox _inView;
        internal readonly ComboBox _roomModel;

        public List<ActualRoom> Rooms { get; private set; }
        /// <summary>The furniture found in each room (by element id), grouped by FFE code.</summary>
        public Dictionary<long, List<FFEElement>> Result { get; private set; }

        public FFEForm(UIDocument uiDoc, SpaceController controller)
        {
            _uiDoc = uiDoc;
            _controller = controller;
            SpaceFormLayout.Setup(this, "Check FFE", 420, 150);

            var table = SpaceFormLayout.Table(this, DockStyle.Fill);
            _inView = SpaceFormLayout.Row(table, "", new CheckBox { Text = "Only furniture visible in the active view", AutoSize = true });
            _roomModel = SpaceFormLayout.Row(table, "Rooms from:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" });
            _roomModel.Items.Add("(this model)");
            foreach (var link in new FilteredElementCollector(uiDoc.Document).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>()) _roomModel.Items.Add(link);
            _roomModel.SelectedIndex = 0;
            SpaceFormLayout.Buttons(this,
                SpaceFormLayout.Button("Cancel", null, DialogResult.Cancel),
                SpaceFormLayout.Button("Check", (s, e) => Check()));
        }

        internal void Check()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                _controller.RescanActuals(_uiDoc);
                Rooms = _controller.Program.ActualRequirements.SelectMany(r => r.ActualRooms).Where(r => r.CADType == ActualRoom.CADTypeEnum.Room).ToList();
                Result = new FurnitureController(_controller, _uiDoc).CheckRoomsFFE(Rooms, _inView.Checked, _roomModel.SelectedItem as RevitLinkInstance);
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                SpaceFormLayout.ShowError(this, ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
