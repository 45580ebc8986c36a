/*
 * Wraps a Revit dialog-showing event and keeps the original arguments. The dialog id is copied
 * only when the event is a task dialog; for any other dialog, DialogId stays null.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using ClarityClient.Helpers;

namespace ClarityClient
{
    internal class ClarityDialogBoxShowingEventArgs
    {
        private DialogBoxShowingEventArgs args;

        public ClarityDialogBoxShowingEventArgs(DialogBoxShowingEventArgs argsIn)
        {
            this.args = argsIn;
            var tMsg = argsIn as TaskDialogShowingEventArgs;
            if (tMsg != null)
            {
                DialogId = tMsg.DialogId;
            }
        }

        public string DialogId { get; internal set; }
    }
}
