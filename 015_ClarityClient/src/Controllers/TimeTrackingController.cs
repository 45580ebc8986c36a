/*
 * Tracks working time and element change counts per Revit document, keyed by document identity
 * plus the day of the month, and writes its progress to the Revit journal. Initialize subscribes
 * once to view, document and family events and to UI element activation. The handlers route into
 * start, stop and updateActivity, which share the static _TimedDocs dictionary and the single
 * _currentTimer. start stops the current timer before starting the target document's timer, so
 * switching documents moves the running timer. A gap between UI activations longer than the idle
 * limit resets the idle portion of the current timer. When a family is loaded into a document, the
 * family's tracked time and counts are merged into that document's entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using ClarityClient.Objects;
using EventHandler = System.EventHandler;

namespace ClarityClient.Controllers;


internal static class TimeTrackingController
{
    /// <summary>
    /// Set only by the first Initialize call; every handler and Log write to the journal through
    /// it.
    /// </summary>
    private static UIApplication _uiApp;

    /// <summary>
    /// The idle limit is updated on every call, but events are subscribed only the first time, so a
    /// repeated call does not attach the handlers twice.
    /// </summary>
    public static void Initialize(UIApplication uiApp, double maxIdle)
    {
        _maxIdleTime = maxIdle;
        TimeTrack.IdleTimeOutMins = maxIdle;

        if (_TimeTrackingInitialized)
        {
            return;
        }

        _uiApp = uiApp;

        uiApp.ViewActivated += tracking_viewActivated;
        uiApp.Application.DocumentChanged += tracking_documentChanged;
        uiApp.Application.DocumentClosing += tracking_documentClosing;
        uiApp.Application.DocumentOpening += tracking_documentOpening;
        uiApp.Application.DocumentOpened += tracking_documentOpened;
        uiApp.Application.FamilyLoadedIntoDocument += tracking_FamilyLoaded;
        
        ComponentManager.UIElementActivated += track_UIItemActivated;
        _TimeTrackingInitialized = true;
    }

    private static void tracking_FamilyLoaded(object sender, FamilyLoadedIntoDocumentEventArgs e)
    {
        try
        {
            if (e.Status == RevitAPIEventStatus.Succeeded)
            {
                _uiApp.Application.WriteJournalComment(
                    "Tracking: Loaded " + e.FamilyName + " / " + e.FamilyPath + " into " + e.Document.Title + "", false);

                // Keys are built the same way as in start: the identifier, a colon and the day of
                // the month, upper-cased. A family Door loaded on the 7th gives the family key
                // "FAMILY:DOOR.RFA:7".
                var docId = string.Format("{0}:{1}", getIdentifier(e.Document), DateTime.Today.Day).ToUpper();
                var familyName = e.FamilyName.ToUpper();
                // ".RFA" is appended so the key matches one built from a family document title
                // that ends in .rfa.
                if (!familyName.EndsWith(".RFA"))
                {
                    familyName += ".RFA";
                }
                var familyId = string.Format("{0}:{1}", "FAMILY:" + familyName, DateTime.Today.Day).ToUpper();

                // The merge happens only when both entries exist for today; the family entry is
                // then removed so its time is not listed separately from the host document.
                if (_TimedDocs.ContainsKey(docId) && _TimedDocs.ContainsKey(familyId))
                {
                    var docTimer = _TimedDocs[docId];
                    var familyTimer = _TimedDocs[familyId];

                    docTimer.TotalMins += familyTimer.TotalMins;
                    docTimer.ElementsAdded += familyTimer.ElementsAdded;
                    docTimer.ElementsModified += familyTimer.ElementsModified;
                    docTimer.ElementsDeleted += familyTimer.ElementsDeleted;

                    _uiApp.Application.WriteJournalComment("Tracking: Added family time into model time: " +
                                                           familyTimer.TotalMins + "/" +
                                                           familyTimer.ElementsAdded + "/" +
                                                           familyTimer.ElementsModified + "/" +
                                                           familyTimer.ElementsDeleted, false);
                    _TimedDocs.Remove(familyId); //Keep list clean
                }
                else
                {
                    _uiApp.Application.WriteJournalComment("Tracking: Don't have matching tracking for " + docId +
                                                           " and " + familyId, false);
                }
            }
        }
        catch (Exception ex)
        {
            _uiApp.Application.WriteJournalComment("Tracking Exception: FamilyLoaded: " + ex.GetType().Name + ": " +
                                                   ex.Message, false);
        }
    }

    private static void track_UIItemActivated(object sender, UIElementActivatedEventArgs e)
    {
        try
        {
            // The gap is measured from the previous UI activation, and _lastCommand is updated
            // before the check. With a limit of 10 and a gap of 25 minutes, the current timer's
            // idle time is reset.
            var idleTime = DateTime.Now - _lastCommand;
            _lastCommand = DateTime.Now;
            
            if (idleTime.TotalMinutes > _maxIdleTime && _currentTimer != null)
            {
                // The split is read before the reset so the journal shows the values from before
                // and after.
                var split = _currentTimer.GetSplit();
                _uiApp.Application.WriteJournalComment("Tracking: Resetting timer due to idle time. Current Split: " +
                                                       split + " Before Time: " + _currentTimer.TotalMins, false);
                _currentTimer.ResetIdle();
                _uiApp.Application.WriteJournalComment("Tracking: After idle reset, total time: " +
                                                       _currentTimer.TotalMins, false);
            }

            _uiApp.Application.WriteJournalComment("UIActivated: " + e.UiElement?.ToString(), false);
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// Writes a CSV-style header and then one row per tracked entry to the journal.
    /// </summary>
    public static void Log()
    {
        _uiApp.Application.WriteJournalComment("DocumentName,TotalMins,IsRunning,ElementsAdded,ElementsModified,ElementsDeleted", false);
        foreach (var item in _TimedDocs)
        {
            _uiApp.Application.WriteJournalComment(item.Value.DocumentName + "," + item.Value.TotalMins + ","+ item.Value.IsRunning() + "," + item.Value.ElementsAdded + ","+ item.Value.ElementsModified + ","+ item.Value.ElementsDeleted, false);
        }
    }

    /// <summary>
    /// Returns a new list, but the TimeTrack objects in it are the same objects the controller
    /// keeps updating.
    /// </summary>
    internal static IList<TimeTrack> GetTrackedItems()
    {
        return _TimedDocs.Values.ToList();
    }

    /// <summary>
    /// The entry is created the first time a document is seen on a given day. IsDetached is only
    /// read for workshared documents and is false otherwise.
    /// </summary>
    private static void start(Document doc)
    {
        var identity = getIdentifier(doc);
        var key = string.Format("{0}:{1}", identity, DateTime.Today.Day).ToUpper();

        if (!_TimedDocs.ContainsKey(key))
        {
            _uiApp.Application.WriteJournalComment("Started Tracking: " + key, false);
            _TimedDocs.Add(key, new TimeTrack()
            { DocumentName = identity, IsDetached = doc.IsWorkshared ? doc.IsDetached : false, IsFamily = doc.IsFamilyDocument});
        }

        //Stop other timers first
        if (_currentTimer != null)
        {
            // The previous timer is stopped even when it belongs to the same document, which is
            // then started again just below.
            _currentTimer.Stop();
        }

        _TimedDocs[key].Start();
        _currentTimer = _TimedDocs[key];
    }

    /// <summary>
    /// Logs the split taken before stopping; _currentTimer is left pointing at this timer.
    /// </summary>
    private static void stop(Document doc)
    {
        var key = string.Format("{0}:{1}", getIdentifier(doc), DateTime.Today.Day).ToUpper();
        if (_TimedDocs.ContainsKey(key))
        {
            var t = _TimedDocs[key];
            var split = t.GetSplit();
            t.Stop();
            _uiApp.Application.WriteJournalComment("Stopped: " + key + " Split: "+split + " Total Time: " + t.TotalMins, false);
        }
    }

    /// <summary>
    /// A change in a document not yet tracked today creates its entry through start, which also
    /// makes it the running timer.
    /// </summary>
    private static void updateActivity(Document doc, DocumentChangedEventArgs args)
    {
        var key = string.Format("{0}:{1}", getIdentifier(doc), DateTime.Today.Day).ToUpper();

        if (!_TimedDocs.ContainsKey(key))
        {
            start(doc);
        }

        if (_TimedDocs.ContainsKey(key))
        {
            var t = _TimedDocs[key];
            switch (args.Operation)
            {
                case UndoOperation.NotUndoable:
                case UndoOperation.TransactionCommitted:
                    // Committed and non-undoable changes add their added, modified and deleted
                    // element counts.
                    t.ElementsAdded += args.GetAddedElementIds().Count;
                    t.ElementsModified += args.GetModifiedElementIds().Count;
                    t.ElementsDeleted += args.GetDeletedElementIds().Count;
                    break;
                case UndoOperation.TransactionGroupRolledBack:
                    // revit *should* reset the counts, not sure this is right
                    t.ElementsAdded -= args.GetAddedElementIds().Count;
                    t.ElementsModified -= args.GetModifiedElementIds().Count;
                    t.ElementsDeleted -= args.GetDeletedElementIds().Count;
                    break;
            }
        }
    }

    /// <summary>
    /// Families map to "FAMILY:" plus the title, and attached workshared documents to the
    /// user-visible central model path. Detached documents map to "&lt;DETACHED&gt;\" plus the
    /// title, and unsaved ones to "&lt;NEW&gt;\" plus the title. Other documents use their path
    /// name. A path whose second character is a colon, such as "C:\...", is passed through
    /// Controller.GetUNCModelId.
    /// </summary>
    private static string getIdentifier(Document doc)
    {
        if (doc.IsFamilyDocument)
        {
            return "FAMILY:" + doc.Title;
        }

        if (doc.IsWorkshared)
        {
            if (!doc.IsDetached)
            {
                var modelId = ModelPathUtils.ConvertModelPathToUserVisiblePath(doc.GetWorksharingCentralModelPath());
                // The drive letter check reads the second character, so it needs a path of at
                // least two characters.
                if (!String.IsNullOrEmpty(modelId) && modelId.Substring(1, 1) == ":")
                {
                    ExternalApp.Log("ModelId appears to have a drive letter: " + modelId);
                    modelId = Controller.GetUNCModelId(modelId);
                    ExternalApp.Log("Updated to: " + modelId);
                }
                return modelId;
            }
            
            return "<DETACHED>\\" + doc.Title;
        }

        if (string.IsNullOrEmpty(doc.PathName))
        {
            return "<NEW>\\" + doc.Title;
        }

        string docId = doc.PathName;
        if (!String.IsNullOrEmpty(docId) && docId.Substring(1, 1) == ":")
        {
            ExternalApp.Log("ModelId appears to have a drive letter: " + docId);
            docId = Controller.GetUNCModelId(docId);
            ExternalApp.Log("Updated to: " + docId);
        }    
        return docId;
    }

    private static void tracking_documentOpening(object sender, DocumentOpeningEventArgs e)
    {
        try
        {
            _uiApp.Application.WriteJournalComment("Opening: " + e.PathName, false);
        }
        catch (Exception ex)
        {
            _uiApp.Application.WriteJournalComment(
                "Encountered error during Clarity: Tracking DocumentOpening: " + ex.GetType().Name + ": " +
                ex.Message, false);
        }
    }

    private static void tracking_documentOpened(object sender, DocumentOpenedEventArgs e)
    {
        try
        {
            // A timer starts only for an open that was neither cancelled nor failed.
            if (e.Status != RevitAPIEventStatus.Cancelled &&
                e.Status != RevitAPIEventStatus.Failed)
            {
                _uiApp.Application.WriteJournalComment("Opened: " + e.Document.Title, false);
                start(e.Document);
            }
        }
        catch (Exception ex)
        {
            _uiApp.Application.WriteJournalComment(
                "Encountered error during Clarity: Tracking DocumentOpened: " + ex.GetType().Name + ": " + ex.Message,
                false);
        }
    }

    private static void tracking_documentClosing(object sender, DocumentClosingEventArgs e)
    {
        try
        {
            stop(e.Document);
        }
        catch (Exception ex)
        {
            _uiApp.Application.WriteJournalComment(
                "Encountered error during Clarity: Tracking DocumentClosing: " + ex.GetType().Name + ": " + ex.Message,
                false);
        }
    }

    private static void tracking_documentChanged(object sender, DocumentChangedEventArgs e)
    {
        try
        {
            updateActivity(e.GetDocument(), e);
        }
        catch (Exception ex)
        {
            _uiApp.Application.WriteJournalComment(
                "Encountered error during Clarity: Tracking DocChanged: " + ex.GetType().Name + ": " + ex.Message,
                false);
        }
    }

    private static void tracking_viewActivated(object sender, Autodesk.Revit.UI.Events.ViewActivatedEventArgs e)
    {
        try
        {
            // Activating any view starts that view's document timer and stops the timer that was
            // running before.
            start(e.Document);
        }
        catch (Exception ex)
        {
            _uiApp.Application.WriteJournalComment(
                "Encountered error during Clarity: Tracking ViewActivated: " + ex.GetType().Name + ": " + ex.Message,
                false);
        }
    }

    /// <summary>
    /// The idle limit in minutes, defaulting to 10 until Initialize sets it.
    /// </summary>
    private static double _maxIdleTime = 10;
    private static bool _TimeTrackingInitialized = false;
    /// <summary>
    /// Maps upper-cased "identifier:day" keys to timers; entries are only removed when a family's
    /// time is merged into a host document.
    /// </summary>
    private static Dictionary<string, TimeTrack> _TimedDocs = new Dictionary<string, TimeTrack>();

    private static TimeTrack _currentTimer = null;
    /// <summary>
    /// Starts at type initialization, so the first gap is measured from when the class was first
    /// used.
    /// </summary>
    private static DateTime _lastCommand = DateTime.Now;
}
