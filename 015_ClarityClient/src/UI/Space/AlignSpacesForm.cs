/*
 * Collects alignment options for the selected elements: up to two ordering parameters, a spacing
 * with its length unit, and a SpaceAlignment value. The ordering choices are the parameter names
 * shared by every selected element, sorted and headed by "(None)". OK packs the current choices
 * into an AlignSpacesOptions and leaves applying them to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClarityClient.Objects;

namespace ClarityClient.UI.Space
{
    /// <summary>How to line up the selected space families: their order (by up to two parameters), spacing and alignment. OK hands on Options.</summary>
    internal class AlignSpacesForm : Form
    {
        /// <summary>
        /// Stays the first choice in both order lists and means no ordering. It is passed on in
        /// Options as this literal text.
        /// </summary>
        private const string NONE = "(None)";
        /// <summary>
        /// The names shown in the unit list are the keys here, so onOK can look up the selected one
        /// directly.
        /// </summary>
        private static readonly Dictionary<string, ForgeTypeId> _units = new Dictionary<string, ForgeTypeId>
        {
            { "Feet", UnitTypeId.Feet },
            { "Inches", UnitTypeId.Inches },
            { "Meters", UnitTypeId.Meters },
            { "Millimeters", UnitTypeId.Millimeters }
        };

        private readonly ComboBox _orderBy;
        private readonly ComboBox _thenBy;
        private readonly NumericUpDown _spacing;
        private readonly ComboBox _unit;
        private readonly ComboBox _alignment;

        public AlignSpacesOptions Options { get; private set; }

        public AlignSpacesForm(UIDocument uiDoc, List<ElementId> selectedIds)
        {
            SpaceFormLayout.Setup(this, "Align Spaces", 380, 220);

            // The parameters that every selected element has.
            var names = selectedIds.Select(id => uiDoc.Document.GetElement(id)).Where(e => e != null)
                .Select(e => e.GetOrderedParameters().Select(p => p.Definition.Name))
                .Aggregate((IEnumerable<string>)null, (all, next) => all == null ? next : all.Intersect(next))
                ?? Enumerable.Empty<string>();
            // The seed is null, so the first element's names become the running set and each
            // further element intersects it. For example, {A,B,C} and {B,C,D} leave {B,C}. With no
            // elements the result is null and is replaced by an empty list, so only (None) is
            // offered. Distinct removes names that repeat when a single element is selected, since
            // no intersection runs then.
            var choices = new[] { NONE }.Concat(names.Distinct().OrderBy(n => n)).ToArray();

            var table = SpaceFormLayout.Table(this, DockStyle.Fill);
            _orderBy = SpaceFormLayout.Row(table, "Order by:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            _orderBy.Items.AddRange(choices);
            _orderBy.SelectedIndex = 0;
            _thenBy = SpaceFormLayout.Row(table, "Then by:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            _thenBy.Items.AddRange(choices);
            _thenBy.SelectedIndex = 0;
            // Spacing ranges from 0 to 100000 with two decimals, in the unit chosen below. It is
            // cast to float in onOK.
            _spacing = SpaceFormLayout.Row(table, "Spacing:", new NumericUpDown { DecimalPlaces = 2, Maximum = 100000 });
            _unit = SpaceFormLayout.Row(table, "Unit:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            _unit.Items.AddRange(_units.Keys.ToArray());
            _unit.SelectedIndex = 0;
            _alignment = SpaceFormLayout.Row(table, "Align:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            // Lists every SpaceAlignment value, and the first one is the default.
            foreach (var a in Enum.GetValues(typeof(SpaceAlignment))) _alignment.Items.Add(a);
            _alignment.SelectedIndex = 0;

            SpaceFormLayout.Buttons(this,
                SpaceFormLayout.Button("Cancel", null, DialogResult.Cancel),
                SpaceFormLayout.Button("OK", onOK, DialogResult.OK));
        }

        /// <summary>
        /// Options is only set here, so it stays null when the form is cancelled.
        /// </summary>
        private void onOK(object sender, EventArgs e)
        {
            Options = new AlignSpacesOptions
            {
                OrderBy = (string)_orderBy.SelectedItem,
                ThenBy = (string)_thenBy.SelectedItem,
                Spacing = (float)_spacing.Value,
                Unit = _units[(string)_unit.SelectedItem],
                Alignment = (SpaceAlignment)_alignment.SelectedItem
            };
        }
    }
}
