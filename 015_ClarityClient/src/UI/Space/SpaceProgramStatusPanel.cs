using System;
using System.Linq;
using Autodesk.Revit.UI;
using ClarityClient.Controllers.Space;

namespace ClarityClient.UI.Space
{
    /// <summary>
    /// The "Clarity Space Program" dock pane: the linked project, the requirements and rooms of its
    /// program, and the requirements that still miss rooms. Revit shows a WPF element in a dock pane,
    /// so the content is WPF; it is made when Revit sets the pane up (SetupDockablePane).
    /// </summary>
    internal class SpaceProgramStatusPanel : IDockablePaneProvider
    {
        private readonly UIApplication _uiApp;
        private System.Windows.Controls.TextBlock _text;
        private SpaceController _controller;

        public SpaceProgramStatusPanel(UIApplication uiApp)
        {
            _uiApp = uiApp;
        }

        public void SetupDockablePane(DockablePaneProviderData data)
        {
            _text = new System.Windows.Controls.TextBlock { Margin = new System.Windows.Thickness(6), TextWrapping = System.Windows.TextWrapping.Wrap };
            data.FrameworkElement = new System.Windows.Controls.ScrollViewer { Content = _text };
            data.InitialState = new DockablePaneState { DockPosition = DockPosition.Right };
            refresh();
        }

        /// <summary>Shows the program of this controller.</summary>
        public void updateController(SpaceController c)
        {
            _controller = c;
            refresh();
        }

        private void refresh()
        {
            if (_text == null)
                return;
            var program = _controller?.Program;
            if (program == null)
            {
                _text.Text = "No space program is loaded. Run Setup to link the model to a Clarity project.";
                return;
            }
            var missing = program.GetUnmetRequirements();
            _text.Text = $"Project: {_controller.Settings?.ProjectName}{Environment.NewLine}" +
                $"Requirements: {program.ActualRequirements.Count}{Environment.NewLine}" +
                $"Rooms required: {program.ActualRequirements.Sum(r => r.Requirement.NoRooms)}{Environment.NewLine}" +
                $"Rooms in the model: {program.NumberOfRooms}{Environment.NewLine}" +
                $"Requirements missing rooms: {missing.Count}{Environment.NewLine}" +
                string.Join(Environment.NewLine, _controller.GetMissingRequirements().Where(m => m.MissingQty > 0)
                    .Select(m => $"  {m.RequirementId}: {m.RoomType} ({m.Department}) - {m.MissingQty} missing"));
        }
    }
}
