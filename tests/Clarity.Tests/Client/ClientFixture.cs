using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using CentralServerStandIn;
using ClarityClient;
using Xunit;

namespace Clarity.Tests.Client
{
    /// <summary>
    /// The central server stand-in on 127.0.0.1 port 80 (the add-in resolves its Clarity host by
    /// name, so the host may not carry a port), and a Revit stand-in session with a workshared model
    /// of the stand-in's "Hospital Wing" project open.
    /// </summary>
    public sealed class ClientFixture : IDisposable
    {
        public const string Host = "127.0.0.1";
        public const string ModelPath = "RSN://127.0.0.1/Hospital/Hospital_ARCH.rvt";

        public Program Server { get; }
        /// <summary>
        /// A Revit Server stand-in on this machine under another name than the signed-in Clarity
        /// host: for a signed-in host the add-in adds its user headers through a client message
        /// inspector, which Mono's WCF does not implement (ClientRuntime.ClientMessageInspectors).
        /// </summary>
        public const string RevitServerHost = "localhost";
        public RevitServerStandIn.RevitServer RevitServer { get; }
        public UIApplication UIApp { get; }
        public string ModelFile { get; }

        public ClientFixture()
        {
            string data = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "CentralServer.json");
            Server = new Program(ServerState.Load(data), 80);
            Server.Start();
            RevitServer = new RevitServerStandIn.RevitServer(RevitServerHost, 80, "2025");
            RevitServer.Start();

            ModelFile = Path.Combine(Path.GetTempPath(), "clarity-client-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(ModelFile, "{\"title\":\"Hospital_ARCH\",\"workshared\":true,\"centralPath\":\"" + ModelPath + "\",\"elements\":[" +
                "{\"id\":311,\"class\":\"Level\",\"name\":\"Level 1\",\"elevation\":0}," +
                "{\"id\":401,\"class\":\"Room\",\"category\":\"OST_Rooms\",\"name\":\"Lobby\",\"level\":311,\"point\":[5,5,0]}," +
                "{\"id\":402,\"class\":\"Room\",\"category\":\"OST_Rooms\",\"name\":\"Storage\",\"level\":311}]}");
            UIApp = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());
            UIApp.OpenAndActivateDocument(ModelFile);
            SetSettings(new ClaritySettings(Path.Combine(Path.GetTempPath(), "none.xml"), null));
        }

        /// <summary>The settings that ExternalApp would have read at start-up.</summary>
        public static void SetSettings(ClaritySettings settings)
        {
            typeof(ExternalApp).GetField("_Settings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, settings);
        }

        /// <summary>Signs in to the stand-in as its SSO user, as the SSO browser form would after the identity provider's page.</summary>
        internal Controller SignIn()
        {
            var controller = new Controller(UIApp);
            controller.SetView(new SilentView());
            Server.State.SamlResponses[controller.BeginSSO()] = "jdoe";
            controller.ClaritySSOSignIn(Host, false, false);
            return controller;
        }

        /// <summary>Acts on the first shown form of type T (a modal dialog of the command under test).</summary>
        public static void WhenShown<T>(Action<T> act) where T : Form
        {
            WhenShown(act, form => true);
        }

        public static void WhenShown<T>(Action<T> act, Func<T, bool> which) where T : Form
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && which(f));
                if (form == null) return;
                timer.Stop();
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }

        public void Dispose()
        {
            RevitServer.Stop();
            Server.Stop();
            File.Delete(ModelFile);
        }
    }

    internal class SilentView : IClientView
    {
        public string LastMessage;

        public void ShowMessage(string message, bool isProblem) { LastMessage = message; }
        public void ShowStatus(string message) { }
        public void SetServerStatus(ServerTypeEnum serverType, ServerStatusEnum status, string details) { }
        public void SetSoftware(ServerSoftwareEnum software, string details) { }
    }

    [CollectionDefinition("ClarityClient")]
    public class ClientCollection : ICollectionFixture<ClientFixture>
    {
    }
}
