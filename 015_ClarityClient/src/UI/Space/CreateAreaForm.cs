/*
 * A SpaceCreateForm that places the checked requirements as areas through LayoutController, in a
 * rectangular or circular layout starting at a point the user picks. It adds layout and area tag
 * choices to the base form's options table. Its Create refuses to run while any level of the
 * requirements lacks an area plan.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using ClarityClient.Controllers.Space;
using ClarityClient.Objects.Space;

namespace ClarityClient.UI.Space
{
    /// <summary>Places the missing rooms of the program as areas in the area plans, in rows or in a circle, from a picked point.</summary>
    internal class CreateAreaForm : SpaceCreateForm
    {
        private readonly ComboBox _layout;
        private readonly ComboBox _tag;

        public CreateAreaForm(UIDocument uiDoc, SpaceController space)
            : base("Create Areas", uiDoc, space)
        {
            _layout = SpaceFormLayout.Row(Options, "Layout:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            _layout.Items.AddRange(new object[] { "Rectangular", "Circular" });
            _layout.SelectedIndex = 0;
            _tag = SpaceFormLayout.Row(Options, "Tag:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" });
            _tag.Items.Add("(no tag)");
            foreach (var t in space.GetTagTypes(uiDoc, BuiltInCategory.OST_Areas)) _tag.Items.Add(t);
            // Selects the first real tag type when there is one. Index 0 is the "(no tag)" text,
            // which the as-cast in Create turns into null.
            _tag.SelectedIndex = _tag.Items.Count > 1 ? 1 : 0;
        }

        protected override void Create(IList<ActualRequirement> requirements)
        {
            // This check runs before picking, so the user is not asked for a point that cannot be
            // used.
            var withoutPlans = Space.FindLevelsWithoutAreaPlans(UiDoc, requirements);
            if (withoutPlans.Count > 0)
            {
                Log("Create area plans for these levels first: " + string.Join(", ", withoutPlans.Select(l => l.Name)));
                return;
            }
            Log("Pick the point where the layout starts.");
            // Cancelling the pick throws OperationCanceledException, which the base form logs as
            // Cancelled.
            XYZ start = UiDoc.Selection.PickPoint(ObjectSnapTypes.None, "Pick the start point of the layout");
            var layout = new LayoutController(Space, UiDoc, Space.Settings);
            if ((string)_layout.SelectedItem == "Circular")
                layout.CreateSimpleAreaLayoutCirc(Space, UiDoc, requirements, _tag.SelectedItem as FamilySymbol, start);
            else
                layout.CreateSimpleAreaLayoutRect(Space, UiDoc, requirements, _tag.SelectedItem as FamilySymbol, start);
            Log("Created the areas.");
        }
    }
}
