/*
 * A SpaceCreateForm with no extra options. Its Create places the checked requirements as unplaced
 * rooms, through LayoutController, in the phase of the active view.
 */
using System.Collections.Generic;
using Autodesk.Revit.UI;
using ClarityClient.Controllers.Space;
using ClarityClient.Objects.Space;

namespace ClarityClient.UI.Space
{
    /// <summary>Creates the missing rooms of the program as unplaced rooms in the active view's phase.</summary>
    internal class CreateRoomsForm : SpaceCreateForm
    {
        public CreateRoomsForm(UIDocument uiDoc, SpaceController space)
            : base("Create Unplaced Rooms", uiDoc, space)
        {
        }

        protected override void Create(IList<ActualRequirement> requirements)
        {
            var phase = Space.GetCurrentViewPhase(UiDoc);
            // A view without a phase gives null here, and nothing is created.
            if (phase == null)
            {
                Log("The active view has no phase to create the rooms in.");
                return;
            }
            new LayoutController(Space, UiDoc, Space.Settings).CreateUnplacedRooms(UiDoc, requirements, phase);
            Log("Created the unplaced rooms in phase " + phase.Name + ".");
        }
    }
}
