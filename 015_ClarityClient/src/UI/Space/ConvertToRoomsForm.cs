/*
 * Converts program-matched areas, masses or generic models into Revit rooms, reports progress in a
 * log box, and stays open between runs. Convert first rescans the model's matches through
 * SpaceController and collects the matched rooms of the chosen source type. It then checks that a
 * wall type is chosen when walls are asked for. Finally it calls one of three SpaceController
 * create methods inside a single transaction. Errors are written to the log rather than shown in a
 * dialog.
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
    /// <summary>
    /// Makes rooms from the areas, masses or generic models matched to the program: rooms alone, rooms
    /// bounded by room separation lines, or rooms bounded by new walls of a chosen type.
    /// </summary>
    internal class ConvertToRoomsForm : Form
    {
        private readonly UIDocument _uiDoc;
        private readonly SpaceController _controller;
        internal readonly ComboBox _source;
        internal readonly RadioButton _roomsOnly;
        internal readonly RadioButton _separators;
        internal readonly RadioButton _walls;
        internal readonly ComboBox _wallType;
        internal readonly CheckBox _offset;
        internal readonly TextBox _log;

        public ConvertToRoomsForm(UIDocument uiDoc, SpaceController controller)
        {
            _uiDoc = uiDoc;
            _controller = controller;
            SpaceFormLayout.Setup(this, "Convert to Rooms", 420, 330);

            var table = SpaceFormLayout.Table(this, DockStyle.Top);
            _source = SpaceFormLayout.Row(table, "Convert:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            // The list holds enum values, which Convert casts back from SelectedItem.
            _source.Items.AddRange(new object[] { ActualRoom.CADTypeEnum.Area, ActualRoom.CADTypeEnum.Mass, ActualRoom.CADTypeEnum.GenericModel });
            _source.SelectedIndex = 0;
            _roomsOnly = SpaceFormLayout.Row(table, "Create:", new RadioButton { Text = "Rooms only", Checked = true, AutoSize = true });
            _separators = SpaceFormLayout.Row(table, "", new RadioButton { Text = "Rooms and room separation lines", AutoSize = true });
            _walls = SpaceFormLayout.Row(table, "", new RadioButton { Text = "Rooms and walls", AutoSize = true });
            // DisplayMember Name shows each WallType by its name, while the item itself stays the
            // WallType passed to the controller.
            _wallType = SpaceFormLayout.Row(table, "Wall type:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" });
            foreach (var wt in new FilteredElementCollector(uiDoc.Document).OfClass(typeof(WallType)).Cast<WallType>()) _wallType.Items.Add(wt);
            // A document without wall types leaves no selection, and Convert reports this when
            // walls are chosen.
            if (_wallType.Items.Count > 0) _wallType.SelectedIndex = 0;
            // This is only read when the walls option is checked.
            _offset = SpaceFormLayout.Row(table, "", new CheckBox { Text = "Place the wall faces on the outline", AutoSize = true });
            _log = SpaceFormLayout.Log(this, 90);
            SpaceFormLayout.Buttons(this,
                SpaceFormLayout.Button("Close", null, DialogResult.Cancel),
                SpaceFormLayout.Button("Convert", (s, e) => Convert()));
        }

        internal void Convert()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                var cadType = (ActualRoom.CADTypeEnum)_source.SelectedItem;
                // Rescanning first makes the room list match the model's current state. Its
                // messages go to the log.
                _controller.RescanActuals(_uiDoc, msg => SpaceFormLayout.Append(_log, msg));
                // Flattens every requirement's matched rooms and keeps only those of the chosen
                // source type.
                var rooms = _controller.Program.ActualRequirements.SelectMany(r => r.ActualRooms).Where(r => r.CADType == cadType).ToList();
                if (rooms.Count == 0)
                {
                    SpaceFormLayout.Append(_log, "No " + cadType + " elements are matched to the program.");
                    return;
                }
                if (_walls.Checked && _wallType.SelectedItem == null)
                {
                    SpaceFormLayout.Append(_log, "Please choose a wall type.");
                    return;
                }

                // One transaction wraps the whole conversion. If a create method throws, the
                // transaction is disposed without Commit and Revit rolls its changes back.
                using (var transaction = new Transaction(_uiDoc.Document, "Convert to Rooms"))
                {
                    transaction.Start();
                    // The three radio buttons share one container and so exclude each other; rooms
                    // only is the fallback branch.
                    if (_separators.Checked)
                        _controller.CreateRoomsAndSeparators(rooms, _uiDoc.Document);
                    else if (_walls.Checked)
                        _controller.CreateRoomsAndWalls(rooms, (WallType)_wallType.SelectedItem, _uiDoc.Document, _offset.Checked);
                    else
                        _controller.CreateRooms(rooms, _uiDoc.Document);
                    transaction.Commit();
                }
                // The count is of source elements handed to the controller, so 12 matched areas
                // log "Converted 12 Area elements to rooms."
                SpaceFormLayout.Append(_log, "Converted " + rooms.Count + " " + cadType + " elements to rooms.");
            }
            catch (Exception ex)
            {
                SpaceFormLayout.Append(_log, "Error: " + ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
