/*
 * Shared base for collectors: stores the Revit application, document, label and log callback, and
 * sends log text to that callback.
 */
using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Clarity.RevitTaskUtils.ConfigDataCollection {
    internal class BaseCollector {
        protected Document _doc;
        protected readonly string _name;
        protected Application _app;
        protected Action<string, bool> _logF;

        internal BaseCollector(Application app, Document doc, string name, Action<string, bool> logF) {
            _doc = doc;
            _app = app;
            _logF = logF;
            _name = name;
            // A null or empty name falls back to the document title.
            if (string.IsNullOrEmpty(_name)) {
                _name = doc.Title;
            }
        }

        internal void log(string msg) {
            // This method always passes false as the flag, and a null callback drops the message.
            _logF?.Invoke(msg, false);
        }
    }
}
