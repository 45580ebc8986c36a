/*
 * Aligns selected family instances in the model. It takes the family instances in the current
 * selection, or prompts the user to pick some, and shows a modal options dialog centred on the
 * drawing area. On OK it asks for a start point and a target point, both snapped to endpoints or
 * midpoints. The ids, both points and the dialog's options then go to
 * SpaceAlignController.AlignSpaces, which does the actual work. Cancelling a pick ends the command
 * quietly with Failed; an ApplicationException is shown as a message, and any other exception goes
 * to the error report.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using ApplicationException = System.ApplicationException;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using ClarityClient.Controllers;
using ClarityClient.Controllers.Space;
using ClarityClient.Helpers;
using ClarityClient.Objects;
using ClarityClient.Objects.Space;
using ClarityClient.UI;
using ClarityClient.UI.Space;
using ClarityClient.Utilities;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace ClarityClient.Commands.Space
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AlignSpacesCommand : IExternalCommand, IExternalCommandAvailability
    {
        /// <summary>
        /// These hold the document and UI document of the current run; they are set at the start of
        /// Execute and read by the idling handler.
        /// </summary>
        private Document _doc;
        private UIDocument _uiDoc;
        /// <summary>
        /// The first picked point is stored here; the rubber-band curve is created lazily by the
        /// idling handler.
        /// </summary>
        private XYZ _startPoint;
        private DetailCurve _rubberbandCurve;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                Document doc = commandData.Application.ActiveUIDocument.Document;
                _doc = doc;
                _uiDoc = commandData.Application.ActiveUIDocument;
                UIApplication uiApp = commandData.Application;

                // Only preselected elements that are family instances are kept; any other
                // preselected elements are dropped without notice.
                var selectedIds = uiApp.ActiveUIDocument.Selection.GetElementIds()
                        .Where(id => uiApp.ActiveUIDocument.Document.GetElement(id) is FamilyInstance).ToList();
                // When nothing usable was preselected, a prompt is shown and the user picks
                // elements; pressing Escape throws OperationCanceledException, which is caught
                // below.
                if (selectedIds.Count == 0)
                {
                    TaskDialog.Show("Select", "Select objects to align.", TaskDialogCommonButtons.Ok);
                    selectedIds = uiApp.ActiveUIDocument.Selection.
                        PickObjects(ObjectType.Element, new FamilyInstanceSelectionFilter())
                        .Select(r => r.ElementId).ToList();
                }


                // Get the main window extents
                Autodesk.Revit.DB.Rectangle mainWndRect = uiApp.MainWindowExtents;
                if (uiApp.DrawingAreaExtents != null)
                    mainWndRect = uiApp.DrawingAreaExtents;
                // This is the centre of the drawing area, or of the main window: left 100 and
                // right 1900 give 1000, which is used to centre the dialog.
                int screenWidth = (mainWndRect.Left + mainWndRect.Right) / 2;
                int screenHeight = (mainWndRect.Top + mainWndRect.Bottom) / 2;

                //Show Form
                AlignSpacesForm form = new(commandData.Application.ActiveUIDocument, selectedIds);
                form.StartPosition = FormStartPosition.Manual;
                form.SetDesktopLocation(screenWidth - form.Width / 2, screenHeight - form.Height / 2);
                DialogResult dialogresult = form.ShowDialog();

                if (dialogresult == DialogResult.OK)
                {
                    AlignSpacesOptions options = form.Options;

                    // The first pick is the start point and the second is the target; cancelling
                    // either one throws OperationCanceledException before anything is aligned.
                    XYZ start = uiApp.ActiveUIDocument.Selection.PickPoint(ObjectSnapTypes.Endpoints | ObjectSnapTypes.Midpoints);

                    _startPoint = start;
                    
                    XYZ end = uiApp.ActiveUIDocument.Selection.PickPoint(ObjectSnapTypes.Endpoints | ObjectSnapTypes.Midpoints, "Select target point");

                    SpaceAlignController controller = new(commandData.Application.ActiveUIDocument, options);
                    // Because the command uses manual transaction mode, any model change made here
                    // depends on transactions opened by the controller.
                    controller.AlignSpaces(selectedIds, start, end);

                }

                // The command also reports Succeeded when the dialog is closed without OK; only an
                // exception leads to Failed.
                return Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
            }
            catch (ApplicationException ex)
            {
                TaskDialog.Show("Space Programming", ex.Message);
            }
            catch (Exception ex)
            {
                CERHelper.ShowCER("Space Programming Sync FFE Command", ex);
            }
            return Result.Failed;
        }

        private void Application_Idling(object sender, IdlingEventArgs e)
        {
            UIView view = _uiDoc.GetOpenUIViews().FirstOrDefault(v => v.ViewId == _doc.ActiveView.Id);
            Autodesk.Revit.DB.Rectangle rect = view.GetWindowRectangle();
            System.Drawing.Point p = Cursor.Position;
            double xRatio = ((double)p.X - rect.Left) / (rect.Right - rect.Left);
            double yRatio = (p.Y - (double)rect.Bottom) / (rect.Top - rect.Bottom);
            IList<XYZ> corners = view.GetZoomCorners();

            XYZ upperLeft = corners[0];
            XYZ frameSpanVector = corners[1] - upperLeft;
            XYZ end = _startPoint;
            XYZ start = upperLeft + xRatio * frameSpanVector.X * XYZ.BasisX + yRatio * frameSpanVector.Y * XYZ.BasisY;

            Line line = Line.CreateBound(end, start);
            if (_rubberbandCurve == null)
            {
                _rubberbandCurve = _doc.Create.NewDetailCurve(_doc.ActiveView, line) as DetailCurve;
            }
            _rubberbandCurve.SetGeometryCurve(line, true);
        }

        /// <summary>
        /// These are the same availability rules as the other space commands: an open document, a
        /// non-empty last host, and an active graphical view with the area boundary line style
        /// parameter.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null) { return false; }
            if (string.IsNullOrEmpty(CoreController.GetLastHost())) { return false; }
            Autodesk.Revit.DB.View v = applicationData.ActiveUIDocument.ActiveGraphicalView;
            if (v == null) { return false; }
            Parameter areaBoundaryParam = v.get_Parameter(BuiltInParameter.AREA_BOUNDARY_LINE_STYLE_FORPLAN);
            if (areaBoundaryParam == null)
            {
                return false;
            }
            return true;
        }


    }
}
