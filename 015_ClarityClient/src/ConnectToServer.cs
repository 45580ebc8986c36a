/*
 * A sign-in dialog that lets the user pick a server, authenticate with a user ID and password or
 * through a Single Sign On browser dialog, and then shows what kind of server answered. It
 * registers itself as the view of a Controller, which reports progress back through
 * SetServerStatus, SetSoftware, ShowMessage and ShowStatus while the connect handler runs
 * synchronously. When the form is shown, the server list is filled from recent connections and
 * host servers. Picking a server restores its stored credentials and recent SSL/SSO flags. Most
 * status calls append a line to _recordedMessages, which is attached to the error report when a
 * connect fails unexpectedly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel.Security;
using System.Windows.Forms;
using ClarityClient.UI;

namespace ClarityClient
{
	public partial class ConnectToServer : Form, IClientView
	{
		/// <summary>
		/// Receives this form as its view in the constructor. Sign-in, host list, manifest and
		/// stored-password lookups all go through it.
		/// </summary>
		private Controller _controller;
		/// <summary>
		/// onServerChosen is wired to both SelectedIndexChanged and Leave. Comparing against this
		/// value stops the same server text from being looked up twice in a row.
		/// </summary>
		private string _lastServerChecked;
		/// <summary>
		/// Stays null until populateRecents runs when the form is shown, which is why
		/// onServerChosen checks it for null.
		/// </summary>
		private List<RecentConnection> _recents;

		/// <summary>
		/// Changed only through SetSoftware. resetStatus sets it back to Unknown at the start of
		/// each connect, so the switch after sign-in sees whatever was reported during that
		/// attempt.
		/// </summary>
		private ServerSoftwareEnum _softwareType = ServerSoftwareEnum.Unknown;
		/// <summary>
		/// Never cleared, so it spans every connect attempt made while the form is open. Each reset
		/// adds a "RESET!!!" marker.
		/// </summary>
		private readonly List<string> _recordedMessages = new List<string>();

		internal ConnectToServer(Controller c)
		{
			_controller = c;
			_controller.SetView(this);
			this.InitializeComponent();

			// The settings decide which checkboxes can be used and what they start at. A stored
			// password or a recent entry can later change their checked state.
			var settings = ExternalApp.GetClaritySettings();
			cbRememberMe.Enabled = settings.AllowRememberMe;
			cbSSO.Enabled = settings.AllowSSO;
			cbSecure.Enabled = settings.AllowSecure;

			cbSSO.Checked = settings.DefaultSSO;
			cbSecure.Checked = settings.DefaultSecure;
		}

		/// <summary>
		/// Picks the link label for Local or Central, shows the status name in a status colour, and
		/// keeps details in Tag and the tooltip. For example, Central with Warning shows "Warning"
		/// in OrangeRed on llCentral. NoRevitServer hides all four Revit labels and returns before
		/// anything is logged; any other type shows them again.
		/// </summary>
		public void SetServerStatus(ServerTypeEnum serverType, ServerStatusEnum status, string details)
		{
			LinkLabel labelL = null;
			if (serverType == ServerTypeEnum.Local)
			{
				labelL = llLocal;
				var labelR = labelLocal;
			}

			if (serverType == ServerTypeEnum.Central)
			{
				labelL = llCentral;
				var labelR = labelCentral;
			}

			if (serverType == ServerTypeEnum.NoRevitServer)
			{
				showRevitServerLabels(false);
				return;
			}
			else
			{
				showRevitServerLabels(true);
			}

			// Types other than Local and Central leave labelL null, so they are neither displayed
			// nor logged.
			if (labelL == null) { return; }
			labelL.Text = status.ToString();

			switch (status)
			{
				case ServerStatusEnum.Problem:
					labelL.LinkColor = System.Drawing.Color.Red;
					break;
				case ServerStatusEnum.Warning:
					labelL.LinkColor = System.Drawing.Color.OrangeRed;
					break;
				case ServerStatusEnum.Good:
					labelL.LinkColor = System.Drawing.Color.Green;
					break;
				default:
					labelL.LinkColor = System.Drawing.Color.Blue;
					break;
			}

			labelL.Tag = details;
			toolTip1.SetToolTip(labelL, details);

			// Update repaints at once and DoEvents drains pending window messages, so the dialog
			// keeps redrawing while the connect handler is still running.
			Update();
			var message = "Server: " + serverType.ToString() + " Status: " + status.ToString() + " Details: " + details;
			_recordedMessages.Add(message);
			ExternalApp.Log(message);
			Application.DoEvents();
		}

		public void SetSoftware(ServerSoftwareEnum software, string details)
		{
			_softwareType = software;
			llServerType.Text = software.ToString();
			toolTip1.SetToolTip(llServerType, details);
			_recordedMessages.Add("Software: " + software.ToString() + " Details: " + details);
			Update();
			Application.DoEvents();
		}

		public void ShowMessage(string message, bool isProblem)
		{
			MessageBox.Show(this, message, "Connect To Server", MessageBoxButtons.OK, MessageBoxIcon.Error);
			_recordedMessages.Add("Showed Message: " + message);
		}

		public void ShowStatus(string message)
		{
			updateStatus(message);
			_recordedMessages.Add("Status: " + message);
		}

		private void ConnectToServer_Load(object sender, EventArgs e)
		{
			resetStatus();
		}

		/// <summary>
		/// Called on load and at the start of every connect. The two server calls make the Revit
		/// labels visible again.
		/// </summary>
		private void resetStatus()
		{
			this.SetServerStatus(ServerTypeEnum.Local, ServerStatusEnum.Unknown, "Please Connect to a Server!");
			this.SetServerStatus(ServerTypeEnum.Central, ServerStatusEnum.Unknown, "Please Connect to a Server!");
			this.SetSoftware(ServerSoftwareEnum.Unknown, "Please Connect to a Server!");
			this._recordedMessages.Add("RESET!!!");
		}

		private void showRevitServerLabels(bool show)
		{
			labelLocal.Visible = show;
			labelCentral.Visible = show;
			llLocal.Visible = show;
			llCentral.Visible = show;
		}

		private void enableUserInfo(bool show)
		{
			tbUser.Enabled = show;
			tbPassword.Enabled = show;
			lblUserId.Enabled = show;
			lblPassword.Enabled = show;
		}

		/// <summary>
		/// Recent names are added first, in stored order, then host servers not already present,
		/// compared case-insensitively. For example, recents ["alpha"] and hosts ["ALPHA","beta"]
		/// give ["alpha","beta"]. When the recents are null, no host servers are added either.
		/// </summary>
		private void populateRecents()
		{
			var hostServers = _controller.GetHostServers();

			_recents = RecentConnection.ReadRecentConnections();

			cbServer.Items.Clear();
			if (_recents != null )
			{
				var recents = _recents.Select(s => s.Name).ToList();

				cbServer.Items.AddRange(recents.ToArray());
				if (hostServers != null && hostServers.Count > 0)
				{
					foreach (var host in hostServers)
					{
						if (recents.FirstOrDefault(s => s.ToUpper() == host.ToUpper()) == null)
						{
							cbServer.Items.Add(host);
						}
					}
				}
			}

			if (cbServer.Items.Count > 0)
			{
				// Setting the index raises SelectedIndexChanged, so onServerChosen runs for the
				// first entry.
				cbServer.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Case-insensitive check against the controller's host list. A null list counts as not
		/// present.
		/// </summary>
		private bool isHostOnExistingList(string hostName)
		{
			var existingHosts = _controller.GetHostServers();
			if (existingHosts == null)
			{
				return false;
			}

			foreach (var host in existingHosts)
			{
				if (host.ToUpper() == hostName.ToUpper())
				{
					return true;
				}
			}
		
			return false;
		}

		private void addToHostsFile(string hostName)
		{
			_controller.AddHostToFile(hostName);
		}

		/// <summary>
		/// Validates the server, signs in by SSO or password, records the connection, then acts on
		/// the software type reported during sign-in. Only ClaritySecurity servers are added to the
		/// host list, after an OK/Cancel prompt, and then connected. Cancelling that prompt returns
		/// before the recent connection is saved.
		/// </summary>
		private void btnConnect_Click(object sender, EventArgs e)
		{
			try
			{
				resetStatus();
				var server = cbServer.Text;
				var msg = "====> " + DateTime.Now.ToShortTimeString() + ": Starting a new connection to: " + cbServer.Text;
				_recordedMessages.Add( msg);
				ExternalApp.Log(msg);
				if (string.IsNullOrEmpty(server))
				{
					MessageBox.Show(this, "Please enter a server", "Connect to Server", MessageBoxButtons.OK, MessageBoxIcon.Error);
					cbServer.Focus();
					return;
				}

				// validate host name...
				if (!validateServerName(server))
				{
					MessageBox.Show(this, "Please enter a valid server name.", "Connect to Server", MessageBoxButtons.OK, MessageBoxIcon.Error);
					cbServer.Focus();
					return;
				}

				// The manifest supplies ServerPublicName, which is left empty when the key is
				// absent. Sign-in completes only when the browser dialog returns OK and its status
				// is Completed.
				if (cbSSO.Checked)
				{
					ExternalApp.Log($"Retrieving manifest");
					var manifest = _controller.GetClarityManifest(server, cbSecure.Checked);
					var serverPublicName = "";
					if (manifest.Settings.ContainsKey("ServerPublicName"))
					{
						serverPublicName = manifest.Settings["ServerPublicName"];
					}


					ExternalApp.Log($"Opening SSO Browser Form. Server: {server} ServerPublicName: {serverPublicName} SSL: {cbSecure.Checked}");
					var browser = new ClarityClient.UI.SSOBrowserForm(this._controller, server, serverPublicName, cbSecure.Checked);
					var dr = browser.ShowDialog(this);
					if (dr == DialogResult.OK && browser.Status == ClarityClient.UI.SSOBrowserForm.StatusEnum.Completed)
					{
						ExternalApp.Log("==> Apparent Success with SSO Browser Form. Completing Sign In Process");
						_controller.ClaritySSOSignIn(server, cbSecure.Checked, cbRememberMe.Checked);
						ExternalApp.Log("==>Sign In Process Complete.");
					}
					else
					{
						ExternalApp.Log($"SSO Browser Form was cancelled or failed. Status: {browser.Status}");
						MessageBox.Show(this, "Unable to successfully authenticate via Single Sign On/SAML. Please have your administrator check the settings.", "SSO Issue", MessageBoxButtons.OK, MessageBoxIcon.Error);
						cbServer.Focus();
						return;
					}
				}
				else
				{
					ExternalApp.Log("==> Regular Sign In to " + server);
					_controller.ClaritySignIn(server, tbUser.Text, tbPassword.Text, cbRememberMe.Checked, cbSecure.Checked);
					ExternalApp.Log("==> Sign In Complete.");
				}

				// Reached only when the sign-in call returned without throwing.
				ExternalApp.AddConnection(server, tbUser.Text);
				// allow ui
				groupBox1.Enabled = true;
				switch (_softwareType)
				{
					case ServerSoftwareEnum.Clarity:
					case ServerSoftwareEnum.ClarityODP:
						SetServerStatus(ServerTypeEnum.NoRevitServer, ServerStatusEnum.NotApplicable, "Not a Revit Server");
						break;

					case ServerSoftwareEnum.ClaritySecurity:
						// check for host file
						if (!isHostOnExistingList(server))
						{
							// ask
							if (MessageBox.Show(this, "Adding '" + server + "' to your list of central hosts.", "Host Management", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
							{
								return;
							}
							else
							{
								addToHostsFile(server);
							}
						}

						Controller.SetupProxyFactory();
						// The finally block restores the default cursor on every exit, including
						// the early returns.
						this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
						_controller.Connect(server);
						break;
				}
				// Saves the software type and the SSL and SSO flags, which onServerChosen reads
				// back the next time this server is picked.
				RecentConnection.AddConnection(server, _softwareType, cbSecure.Checked, cbSSO.Checked );
				System.Media.SystemSounds.Asterisk.Play();
				RecentConnection.SaveRecentConnections();

			}
			catch (MessageSecurityException mse)
			{
				System.Media.SystemSounds.Exclamation.Play();
				var msg = "The server likely requires a SECURE connection!";
				ExternalApp.Log(msg, mse);
				MessageBox.Show(this, msg, "Connection Security Issue?");
				updateStatus("Connection Security Issue? " + msg);

			}
			catch (SecurityException se)
			{
				System.Media.SystemSounds.Exclamation.Play();
				var msg = "There was a problem with your Clarity login: " + Environment.NewLine + se.Message;
				MessageBox.Show(this, msg, "Security Issue");
				updateStatus("Security Issue with Clarity Login...");
			}
			catch (ApplicationException ae)
			{
				System.Media.SystemSounds.Exclamation.Play();
				MessageBox.Show(this, ae.Message, "Application Issue");
				updateStatus("Application Issue");
			}
			catch (Exception ex)
			{
				ExternalApp.Log("EXCEPTION: " + ex.GetType().Name);
				ExternalApp.Log("  Message: " + ex.Message);
				if (ex.InnerException != null)
				{
					ExternalApp.Log("======INNER EXCEPTION===========");
					ExternalApp.Log("Type: " + ex.InnerException.GetType().Name);
					ExternalApp.Log("Message: " + ex.InnerException.Message);
				}
				ExternalApp.Log("  StackTrace: " + ex.StackTrace);

				System.Media.SystemSounds.Exclamation.Play();
				// The licence failure is recognised by its exact message text. It gets a plain
				// message box instead of the error report.
				if (ex.Message == "A valid Clarity license is unavailable")
				{
					ShowMessage("A valid Clarity license is not available on the server. Please contact the server administrator.", true);
					return;
				}
				Sytatra.Services.CustomerErrorReport.ApplicationName = "Clarity Addin";
				Sytatra.Services.CustomerErrorReport.ApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
				var cer = new Sytatra.Services.CustomerErrorReport(ex, Assembly.GetExecutingAssembly());
				// The report carries the server, software type, user and every recorded message,
				// or "none" when there are no messages.
				cer.AdditionalInfo = "Server: " + cbServer.Text + Environment.NewLine + "Software Type: " + _softwareType.ToString()
					+ Environment.NewLine + "User: " + this.tbUser.Text + Environment.NewLine + "Messages: " + Environment.NewLine
					+ (_recordedMessages != null && _recordedMessages.Count > 0 ? string.Join(Environment.NewLine, _recordedMessages) : "none");
				var form = new Sytatra.Services.WinForms.CustomerErrorReportForm(cer);
				form.ShowDialog(this);
				updateStatus("Unexpected Exception!");
			}
			finally
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}

		private bool validateServerName(string server)
		{
			// Use Uri library to check validity
			try
			{
				var u = new Uri("http://" + server);
				return true;
			}
			catch
			{
				return false;
			}
		}

		private void connectToVanillaRS()
		{
			_recordedMessages.Add("Connected to vanilla RS");
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void updateStatus(string msg)
		{
			toolStripStatusLabel1.Text = msg;
			Update();
			Application.DoEvents();
		}

		private void onServerUpdate(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Enables the credentials group and, when it is enabled, fills the user from the most
		/// recent Clarity user. A stored credential for the server then overrides that user, puts
		/// placeholder text in place of the real password, and restores the SSL and SSO flags.
		/// </summary>
		private void setClarityEnabled(bool isClarity, string server)
		{
			gbClarity.Enabled = isClarity;

			if (isClarity)
			{
				var users = _controller.GetRecentClarityUsers();
				if (users != null && users.Length > 0)
				{
					tbUser.Text = users[0];
				}
					string user = null;
				bool isSecure;
				bool isSSO;
				if( _controller.IsPasswordStored(server, out user, out isSecure, out isSSO))
				{
					this.tbUser.Text = user;
					tbPassword.Text = "STOREDPASSWORD";
					// Remember Me is only checked when its box is visible.
					if (cbRememberMe.Visible == true)
					{
						cbRememberMe.Checked = true;
					}
					cbSecure.Checked = isSecure;
					cbSSO.Checked = isSSO;
				}
			}
		}

		/// <summary>
		/// Fills the server list once the form is displayed and shows the assembly version in the
		/// status strip.
		/// </summary>
		private void onFormShown(object sender, EventArgs e )
		{
			populateRecents();
			updateStatus("Clarity Client v" + Assembly.GetExecutingAssembly().GetName().Version);
		}

		private void btnAbout_Click(object sender, EventArgs e)
		{
			var frm = new ClarityClient.UI.AboutBox();
			frm.ShowDialog(this);
		}

		/// <summary>
		/// Applies the stored credentials first, then lets a matching recent entry override the SSL
		/// and SSO flags. Recent entries of type Clarity or ClarityODP hide the Revit server
		/// labels; other types show them.
		/// </summary>
		private void onServerChosen(object sender, EventArgs e)
		{
			if (_lastServerChecked == cbServer.Text)
			{
				return;
			}
			// see if password is stored
			_lastServerChecked = cbServer.Text;
			string userName = string.Empty;
			bool isSecure = false;
			bool isSSO = false;
			if (_controller.IsPasswordStored(_lastServerChecked, out userName, out isSecure, out isSSO))
			{
				// fill in that password
				this.tbUser.Text = userName;
				this.tbPassword.Text = "STOREDPASSWORD";
				cbSecure.Checked = isSecure;
				cbSSO.Checked = isSSO;
			}

			if (_recents != null)
			{
				// Recent names are matched case-insensitively, the same way populateRecents
				// compares hosts.
				var rc = _recents.FirstOrDefault(r => r.Name.ToUpper() == _lastServerChecked.ToUpper());

				if (rc != null)
				{
					if (rc.ServerType == ServerSoftwareEnum.Clarity || rc.ServerType == ServerSoftwareEnum.ClarityODP)
					{
						this.showRevitServerLabels(false);
					}
					else
					{
						this.showRevitServerLabels(true);
					}

					cbSecure.Checked = rc.UseSSL;
					cbSSO.Checked = rc.UseSSO;
				}
			}
		}

		private void label1_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// The SSO path does not pass the user ID or password to the controller, so those fields
		/// are disabled while it is checked.
		/// </summary>
		private void onSSOCheckChanged(object sender, EventArgs e)
		{
			enableUserInfo(!cbSSO.Checked);
		}
	}
}
