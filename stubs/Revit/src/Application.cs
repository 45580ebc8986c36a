// Stand-in for the Revit API (Autodesk.Revit.ApplicationServices and Autodesk.Revit.DB.Events):
// the application object holds the open documents, writes the journal, and raises the document,
// print, export and failure events that add-ins subscribe to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB.Events
{
    /// <summary>
    /// Events, their arguments and the journal follow Revit's names. Nothing here can stop a
    /// Cancel() call on a pre-event, so any handler may cancel.
    /// </summary>
    public enum RevitAPIEventStatus { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public class RevitAPIEventArgs : EventArgs { }

    public class RevitAPIPreEventArgs : RevitAPIEventArgs
    {
        private bool _cancelled;
        public bool IsCancelled() => _cancelled;
        public void Cancel() => _cancelled = true;
    }

    public class RevitAPIPostEventArgs : RevitAPIEventArgs
    {
        public RevitAPIEventStatus Status { get; internal set; } = RevitAPIEventStatus.Succeeded;
    }

    public class ApplicationInitializedEventArgs : RevitAPIEventArgs { }

    public class DocumentOpeningEventArgs : RevitAPIPreEventArgs
    {
        public string PathName { get; internal set; }
    }

    public class DocumentOpenedEventArgs : RevitAPIPostEventArgs
    {
        public Document Document { get; internal set; }
    }

    public class DocumentClosingEventArgs : RevitAPIPreEventArgs
    {
        public Document Document { get; internal set; }
    }

    public class DocumentSavingEventArgs : RevitAPIPreEventArgs
    {
        public Document Document { get; internal set; }
    }

    public class DocumentSavedEventArgs : RevitAPIPostEventArgs
    {
        public Document Document { get; internal set; }
    }

    public class DocumentSynchronizingWithCentralEventArgs : RevitAPIPreEventArgs
    {
        public Document Document { get; internal set; }
        public string Location { get; internal set; }
        public string Comments { get; internal set; }
    }

    public class DocumentSynchronizedWithCentralEventArgs : RevitAPIPostEventArgs
    {
        public Document Document { get; internal set; }
    }

    public class DocumentChangedEventArgs : RevitAPIEventArgs
    {
        private readonly Document _doc;
        private readonly ICollection<ElementId> _added, _modified, _deleted;
        private readonly string _transaction;
        internal DocumentChangedEventArgs(Document doc, string transaction, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted)
        { _doc = doc; _transaction = transaction; _added = added; _modified = modified; _deleted = deleted; }
        /// <summary>
        /// This is fixed in this stub. Revit also reports undone, redone and other operations
        /// through this property.
        /// </summary>
        public UndoOperation Operation => UndoOperation.TransactionCommitted;
        public Document GetDocument() => _doc;
        public ICollection<ElementId> GetAddedElementIds() => _added.ToList();
        public ICollection<ElementId> GetModifiedElementIds() => _modified.ToList();
        public ICollection<ElementId> GetDeletedElementIds() => _deleted.ToList();
    }

    public class FailuresProcessingEventArgs : RevitAPIEventArgs
    {
        private readonly FailuresAccessor _accessor;
        internal FailuresProcessingEventArgs(FailuresAccessor accessor) { _accessor = accessor; }
        public FailuresAccessor GetFailuresAccessor() => _accessor;
    }

    public class FamilyLoadedIntoDocumentEventArgs : RevitAPIPostEventArgs
    {
        public Document Document { get; internal set; }
        public string FamilyName { get; internal set; }
        public string FamilyPath { get; internal set; }
        public ElementId NewFamilyId { get; internal set; }
    }

    public class ViewPrintingEventArgs : RevitAPIPreEventArgs
    {
        public Document Document { get; internal set; }
        public View View { get; internal set; }
        public int Index { get; internal set; }
        public int TotalViews { get; internal set; }
    }

    public class ViewPrintedEventArgs : RevitAPIPostEventArgs
    {
        public Document Document { get; internal set; }
        public View View { get; internal set; }
        public int Index { get; internal set; }
        public int TotalViews { get; internal set; }
    }

    public class FileExportedEventArgs : RevitAPIPostEventArgs
    {
        public Document Document { get; internal set; }
        public string Path { get; internal set; }
        public string Format { get; internal set; }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public enum LanguageType { English_USA, German, French, Unknown }

    /// <summary>
    /// The application as an add-in sees it at start-up. The same object is the
    /// <see cref="Application"/> that commands and events see later.
    /// </summary>
    public class ControlledApplication
    {
        internal readonly List<Document> OpenDocuments = new List<Document>();

        /// <summary>
        /// The version strings are fixed defaults here. Revit reports the version that is actually
        /// running.
        /// </summary>
        public string VersionName { get; set; } = "Revit Stand-in 2025";
        public string VersionNumber { get; set; } = "2025";
        public string VersionBuild { get; set; } = "25.0.0.0";

        /// <summary>The journal: comments go here (and, when set, to this file).</summary>
        public string RecordingJournalFilename { get; set; }
        public List<string> Journal { get; } = new List<string>();

        public void WriteJournalComment(string comment, bool throwException)
        {
            var line = "' " + (throwException ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") : "") + comment;
            lock (Journal)
            {
                Journal.Add(line);
                if (!string.IsNullOrEmpty(RecordingJournalFilename)) File.AppendAllText(RecordingJournalFilename, line + Environment.NewLine);
            }
        }

        public event EventHandler<ApplicationInitializedEventArgs> ApplicationInitialized;
        public event EventHandler<DocumentOpeningEventArgs> DocumentOpening;
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving;
        public event EventHandler<DocumentSavedEventArgs> DocumentSaved;
        public event EventHandler<DocumentSynchronizingWithCentralEventArgs> DocumentSynchronizingWithCentral;
        public event EventHandler<DocumentSynchronizedWithCentralEventArgs> DocumentSynchronizedWithCentral;
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        public event EventHandler<FailuresProcessingEventArgs> FailuresProcessing;
        public event EventHandler<FamilyLoadedIntoDocumentEventArgs> FamilyLoadedIntoDocument;
        public event EventHandler<ViewPrintingEventArgs> ViewPrinting;
        public event EventHandler<ViewPrintedEventArgs> ViewPrinted;
        public event EventHandler<FileExportedEventArgs> FileExported;

        public void RaiseApplicationInitialized() => ApplicationInitialized?.Invoke(this, new ApplicationInitializedEventArgs());

        internal bool RaiseDocumentOpening(string path)
        {
            var e = new DocumentOpeningEventArgs { PathName = path };
            DocumentOpening?.Invoke(this, e);
            return e.IsCancelled();
        }
        internal void RaiseDocumentOpened(Document doc, RevitAPIEventStatus status)
            => DocumentOpened?.Invoke(this, new DocumentOpenedEventArgs { Document = doc, Status = status });
        internal void RaiseDocumentSaving(Document doc) => DocumentSaving?.Invoke(this, new DocumentSavingEventArgs { Document = doc });
        internal void RaiseDocumentSaved(Document doc) => DocumentSaved?.Invoke(this, new DocumentSavedEventArgs { Document = doc });
        internal bool RaiseSynchronizing(Document doc, string location, string comments)
        {
            var e = new DocumentSynchronizingWithCentralEventArgs { Document = doc, Location = location, Comments = comments };
            DocumentSynchronizingWithCentral?.Invoke(this, e);
            if (e.IsCancelled()) DocumentSynchronizedWithCentral?.Invoke(this, new DocumentSynchronizedWithCentralEventArgs { Document = doc, Status = RevitAPIEventStatus.Cancelled });
            return e.IsCancelled();
        }
        internal void RaiseSynchronized(Document doc)
            => DocumentSynchronizedWithCentral?.Invoke(this, new DocumentSynchronizedWithCentralEventArgs { Document = doc, Status = RevitAPIEventStatus.Succeeded });
        internal void RaiseDocumentChanged(Document doc, string name, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted)
        {
            if (added.Count + modified.Count + deleted.Count == 0) return;
            DocumentChanged?.Invoke(this, new DocumentChangedEventArgs(doc, name, added, modified, deleted));
            // FailuresProcessing is raised here after DocumentChanged. In Revit, failures are
            // processed while the transaction commits, before DocumentChanged is raised.
            if (FailuresProcessing != null && doc.Warnings.Count > 0)
                FailuresProcessing(this, new FailuresProcessingEventArgs(new FailuresAccessor(doc, doc.Warnings)));
        }
        internal void RaiseFailures(Document doc, IEnumerable<FailureMessage> failures)
            => FailuresProcessing?.Invoke(this, new FailuresProcessingEventArgs(new FailuresAccessor(doc, failures)));
        internal void RaiseFamilyLoaded(Document doc, Family family, string path)
            => FamilyLoadedIntoDocument?.Invoke(this, new FamilyLoadedIntoDocumentEventArgs { Document = doc, FamilyName = family.Name, FamilyPath = path, NewFamilyId = family.Id });
        internal bool RaiseViewPrinting(Document doc, View v, int index, int total)
        {
            var e = new ViewPrintingEventArgs { Document = doc, View = v, Index = index, TotalViews = total };
            ViewPrinting?.Invoke(this, e);
            return e.IsCancelled();
        }
        internal void RaiseViewPrinted(Document doc, View v, int index, int total)
            => ViewPrinted?.Invoke(this, new ViewPrintedEventArgs { Document = doc, View = v, Index = index, TotalViews = total });
        internal void RaiseFileExported(Document doc, string path)
            => FileExported?.Invoke(this, new FileExportedEventArgs { Document = doc, Path = path, Format = Path.GetExtension(path).TrimStart('.') });

        /// <summary>
        /// The closing arguments are not checked for Cancel, and no DocumentClosed event follows.
        /// Revit does have a DocumentClosed event.
        /// </summary>
        internal void CloseDocument(Document doc)
        {
            var e = new DocumentClosingEventArgs { Document = doc };
            DocumentClosing?.Invoke(this, e);
            OpenDocuments.Remove(doc);
        }
    }

    /// <summary>
    /// In Revit, Application does not derive from ControlledApplication. Here it inherits every
    /// event and the open-document list from that class.
    /// </summary>
    public class Application : ControlledApplication
    {
        public string Username { get; set; } = Environment.UserName;
        public string CurrentRevitServerAccelerator { get; set; } = "";
        public DocumentSet Documents => new DocumentSet(OpenDocuments);

        /// <summary>Opens a model file in the stand-in's JSON format, raising DocumentOpening/Opened.</summary>
        public Document OpenDocumentFile(string fileName)
        {
            if (RaiseDocumentOpening(fileName)) throw new Exceptions.OperationCanceledException("Opening was cancelled.");
            Document doc;
            try { doc = ModelFile.Load(this, fileName); }
            catch (Exception)
            {
                RaiseDocumentOpened(null, RevitAPIEventStatus.Failed);
                throw;
            }
            OpenDocuments.Add(doc);
            RaiseDocumentOpened(doc, RevitAPIEventStatus.Succeeded);
            return doc;
        }

        public Document OpenDocumentFile(ModelPath modelPath, OpenOptions openOptions)
        {
            var doc = OpenDocumentFile(ModelPathUtils.ConvertModelPathToUserVisiblePath(modelPath));
            // Only the detach choice is read here. Audit is ignored, although Revit audits the
            // model when it is set.
            if (openOptions != null && openOptions.DetachFromCentralOption != DetachFromCentralOption.DoNotDetach) doc.IsDetached = true;
            return doc;
        }

        /// <summary>
        /// The cloud callback is never called in this stub. Revit may call it to settle conflicts
        /// when it opens a cloud model.
        /// </summary>
        public Document OpenDocumentFile(ModelPath modelPath, OpenOptions openOptions, IOpenFromCloudCallback openFromCloudCallback)
            => OpenDocumentFile(modelPath, openOptions);
    }

    public class DocumentSet : IEnumerable<Document>
    {
        private readonly List<Document> _docs;
        internal DocumentSet(IEnumerable<Document> docs) { _docs = docs.ToList(); }
        public int Size => _docs.Count;
        public bool IsEmpty => _docs.Count == 0;
        public IEnumerator<Document> GetEnumerator() => _docs.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Autodesk.Revit.DB
{
    public enum DetachFromCentralOption { DoNotDetach, DetachAndPreserveWorksets, DetachAndDiscardWorksets, ClearTransmittedSaveAsNewCentral }

    public class OpenOptions
    {
        public DetachFromCentralOption DetachFromCentralOption { get; set; }
        public bool Audit { get; set; }
    }
}
