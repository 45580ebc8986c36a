/*
 * Asks which model holds the rooms for Sync FFE: the first entry is a plain string for this model,
 * followed by each link instance in the document, and the caller reads OtherModel after OK.
 */
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityClient.Controllers.Space;

namespace ClarityClient.UI.Space
{
    /// <summary>Sync FFE's choice of where the rooms are: this model or a linked one. OK hands on OtherModel (null for this model).</summary>
    internal class SyncFFEFormConfig : Form
    {
        private readonly ComboBox _roomModel;

        /// <summary>
        /// The string entry is not a RevitLinkInstance, so choosing it yields null.
        /// </summary>
        public RevitLinkInstance OtherModel => _roomModel.SelectedItem as RevitLinkInstance;

        public SyncFFEFormConfig(UIDocument uiDoc, SpaceController controller)
        {
            SpaceFormLayout.Setup(this, "Sync FFE", 400, 110);
            var table = SpaceFormLayout.Table(this, DockStyle.Fill);
            _roomModel = SpaceFormLayout.Row(table, "Rooms from:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" });
            _roomModel.Items.Add("(this model)");
            foreach (var link in new FilteredElementCollector(uiDoc.Document).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>()) _roomModel.Items.Add(link);
            _roomModel.SelectedIndex = 0;
            // Both buttons close the dialog through their DialogResult alone; OK is the accept
            // button and Cancel answers Escape.
            SpaceFormLayout.Buttons(this,
                SpaceFormLayout.Button("Cancel", null, DialogResult.Cancel),
                SpaceFormLayout.Button("OK", null, DialogResult.OK));
        }
    }
}
