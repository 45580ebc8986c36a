// PENDING, NOT PART OF THE ADD-IN: placeholders for the three space-programming classes that the core
// files name (ExternalApp, ShowProjectCommand), compiled only while the space-programming files
// (issue 10) stay out of the build (ClaritySpace=false in ClarityClient.csproj). They do nothing:
// no space panel, no stored space settings. The later job sets ClaritySpace=true and deletes this folder.
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;

namespace ClarityClient.Commands.Space
{
    internal static class SpacePendingMarker
    {
    }
}

namespace ClarityClient.Controllers.Space
{
    internal class SpaceController
    {
        internal static void Application_DocumentSynchronizedWithCentral(object sender, DocumentSynchronizedWithCentralEventArgs e)
        {
        }
    }

    internal class SpaceSettingsController
    {
        internal class PendingSettings
        {
            public string ProjectExternalId { get; set; }
        }

        internal PendingSettings ReadSettingsFromModel(Document doc)
        {
            return null;
        }
    }
}

namespace ClarityClient.UI.Space
{
    internal class SpaceProgramStatusPanel : IDockablePaneProvider
    {
        internal SpaceProgramStatusPanel(UIApplication uiApp)
        {
        }

        public void SetupDockablePane(DockablePaneProviderData data)
        {
        }

        internal void updateController(Controllers.Space.SpaceController c)
        {
        }
    }
}
