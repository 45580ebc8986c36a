/*
 * A SpaceCreateForm that places the checked requirements as instances of a chosen mass or generic
 * model family type through LayoutController, starting at a picked point. The category passed in
 * sets the title, the families listed, the default family and type read from the settings, and the
 * tag types offered. The type list follows the family choice through a selection handler. Create
 * requires a family, a type, and every program level mapped to a model level.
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
    /// <summary>Places the missing rooms of the program as instances of a mass or generic model family, from a picked point.</summary>
    internal class CreateElements : SpaceCreateForm
    {
        private readonly BuiltInCategory _category;
        private readonly ComboBox _family;
        private readonly ComboBox _type;
        private readonly ComboBox _tag;

        public CreateElements(SpaceController space, UIDocument uiDoc, BuiltInCategory category)
            : base(category == BuiltInCategory.OST_Mass ? "Create Masses" : "Create Generic Models", uiDoc, space)
        {
            _category = category;
            _family = SpaceFormLayout.Row(Options, "Family:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" });
            _type = SpaceFormLayout.Row(Options, "Type:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            _tag = SpaceFormLayout.Row(Options, "Tag:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" });
            // The handler is registered before the families are added, so setting the default
            // family below fills the type list.
            _family.SelectedIndexChanged += (s, e) =>
            {
                _type.Items.Clear();
                // Create casts the selected type to string, so these items are used as type names.
                if (_family.SelectedItem is Family f) _type.Items.AddRange(space.GetFamilyTypes(f).ToArray());
                if (_type.Items.Count > 0) _type.SelectedIndex = 0;
            };

            var settings = space.Settings;
            // Null settings leave both defaults null, so the first family and its first type are
            // used.
            string defaultFamily = category == BuiltInCategory.OST_Mass ? settings?.MassFamilyName : settings?.GenericFamilyName;
            string defaultType = category == BuiltInCategory.OST_Mass ? settings?.MassFamilyTypeName : settings?.GenericFamilyTypeName;
            foreach (var f in space.GetFamilies(uiDoc, category)) _family.Items.Add(f);
            // Falls back to the first family when no name matches. With no families both lists
            // stay empty and Create asks for a choice.
            _family.SelectedItem = _family.Items.Cast<Family>().FirstOrDefault(f => f.Name == defaultFamily) ?? _family.Items.Cast<object>().FirstOrDefault();
            // Replaces the first type chosen by the handler only when the configured type exists
            // for the selected family.
            if (defaultType != null && _type.Items.Contains(defaultType)) _type.SelectedItem = defaultType;

            _tag.Items.Add("(no tag)");
            foreach (var t in space.GetTagTypes(uiDoc, category)) _tag.Items.Add(t);
            _tag.SelectedIndex = _tag.Items.Count > 1 ? 1 : 0;
        }

        protected override void Create(IList<ActualRequirement> requirements)
        {
            // A type is required as well because the type list can be empty for a family.
            if (!(_family.SelectedItem is Family family) || _type.SelectedItem == null)
            {
                Log("Please choose a family and type.");
                return;
            }
            var unmapped = Space.FindUnmappedLevels(UiDoc, requirements);
            if (unmapped.Count > 0)
            {
                Log("Map these program levels to model levels in the setup first: " + string.Join(", ", unmapped.Select(l => l.Name)));
                return;
            }
            Log("Pick the point where the layout starts.");
            XYZ start = UiDoc.Selection.PickPoint(ObjectSnapTypes.None, "Pick the start point of the layout");
            new LayoutController(Space, UiDoc, Space.Settings).CreateSimpleFamilyLayout(Space, family, (string)_type.SelectedItem, requirements, _tag.SelectedItem as FamilySymbol, start);
            Log("Created the layout.");
        }
    }
}
