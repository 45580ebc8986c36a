// Stand-in for the host UI framework's component manager (Autodesk.Windows) and the Revit Server
// client proxy provider (Autodesk.RevitServer.Enterprise.Common.ClientServer.Proxy).
using System;

namespace Autodesk.Windows
{
    public class UIElementActivatedEventArgs : EventArgs
    {
        public UIElementActivatedEventArgs(object uiElement) { UiElement = uiElement; }
        /// <summary>The ribbon item (or other element) the user activated.</summary>
        public object UiElement { get; }
    }

    public static class ComponentManager
    {
        public static event EventHandler<UIElementActivatedEventArgs> UIElementActivated;

        /// <summary>Raised by the host when the user runs a ribbon item.</summary>
        public static void RaiseUIElementActivated(object uiElement) => UIElementActivated?.Invoke(null, new UIElementActivatedEventArgs(uiElement));
    }
}

namespace Autodesk.RevitServer.Enterprise.Common.ClientServer.Proxy
{
    /// <summary>The session's Revit Server proxy provider; it holds the accelerator in use, if any.</summary>
    public class ProxyProvider
    {
        public static ProxyProvider Instance { get; } = new ProxyProvider();
        private ProxyProvider() { }
        public string Accelerator { get; set; } = Environment.GetEnvironmentVariable("RSACCELERATOR") ?? "";
    }
}
