using System.ComponentModel;
using System.Windows.Forms;

namespace ClarityClient
{
	partial class ConnectToServer
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.cbServer = new System.Windows.Forms.ComboBox();
			this.btnConnect = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.llServerType = new System.Windows.Forms.LinkLabel();
			this.label4 = new System.Windows.Forms.Label();
			this.llCentral = new System.Windows.Forms.LinkLabel();
			this.labelCentral = new System.Windows.Forms.Label();
			this.llLocal = new System.Windows.Forms.LinkLabel();
			this.labelLocal = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.tbPassword = new System.Windows.Forms.TextBox();
			this.tbUser = new System.Windows.Forms.TextBox();
			this.cbSecure = new System.Windows.Forms.CheckBox();
			this.cbSSO = new System.Windows.Forms.CheckBox();
			this.cbRememberMe = new System.Windows.Forms.CheckBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.lblUserId = new System.Windows.Forms.Label();
			this.gbClarity = new System.Windows.Forms.GroupBox();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.btnAbout = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.gbClarity.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(27, 31);
			this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(42, 15);
			this.label1.TabIndex = 0;
			this.label1.Text = "Server:";
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// cbServer
			// 
			this.cbServer.FormattingEnabled = true;
			this.cbServer.Location = new System.Drawing.Point(24, 54);
			this.cbServer.Margin = new System.Windows.Forms.Padding(4);
			this.cbServer.Name = "cbServer";
			this.cbServer.Size = new System.Drawing.Size(336, 23);
			this.cbServer.TabIndex = 1;
			this.toolTip1.SetToolTip(this.cbServer, "The Central Host Server");
			this.cbServer.SelectedIndexChanged += new System.EventHandler(this.onServerChosen);
			this.cbServer.Leave += new System.EventHandler(this.onServerChosen);
			// 
			// btnConnect
			// 
			this.btnConnect.Location = new System.Drawing.Point(249, 186);
			this.btnConnect.Margin = new System.Windows.Forms.Padding(4);
			this.btnConnect.Name = "btnConnect";
			this.btnConnect.Size = new System.Drawing.Size(88, 26);
			this.btnConnect.TabIndex = 5;
			this.btnConnect.Text = "&Connect";
			this.btnConnect.UseVisualStyleBackColor = true;
			this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.llServerType);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.llCentral);
			this.groupBox1.Controls.Add(this.labelCentral);
			this.groupBox1.Controls.Add(this.llLocal);
			this.groupBox1.Controls.Add(this.labelLocal);
			this.groupBox1.Enabled = false;
			this.groupBox1.Location = new System.Drawing.Point(29, 264);
			this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
			this.groupBox1.Size = new System.Drawing.Size(398, 129);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Server Info";
			// 
			// llServerType
			// 
			this.llServerType.AutoSize = true;
			this.llServerType.Location = new System.Drawing.Point(224, 19);
			this.llServerType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.llServerType.Name = "llServerType";
			this.llServerType.Size = new System.Drawing.Size(41, 15);
			this.llServerType.TabIndex = 5;
			this.llServerType.TabStop = true;
			this.llServerType.Text = "Clarity";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(36, 19);
			this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(69, 15);
			this.label4.TabIndex = 4;
			this.label4.Text = "Server Type:";
			// 
			// llCentral
			// 
			this.llCentral.AutoSize = true;
			this.llCentral.Location = new System.Drawing.Point(224, 77);
			this.llCentral.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.llCentral.Name = "llCentral";
			this.llCentral.Size = new System.Drawing.Size(36, 15);
			this.llCentral.TabIndex = 3;
			this.llCentral.TabStop = true;
			this.llCentral.Text = "Good";
			// 
			// labelCentral
			// 
			this.labelCentral.AutoSize = true;
			this.labelCentral.Location = new System.Drawing.Point(36, 77);
			this.labelCentral.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelCentral.Name = "labelCentral";
			this.labelCentral.Size = new System.Drawing.Size(164, 15);
			this.labelCentral.TabIndex = 2;
			this.labelCentral.Text = "Revit Server Host Connection:";
			// 
			// llLocal
			// 
			this.llLocal.AutoSize = true;
			this.llLocal.Location = new System.Drawing.Point(224, 50);
			this.llLocal.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.llLocal.Name = "llLocal";
			this.llLocal.Size = new System.Drawing.Size(36, 15);
			this.llLocal.TabIndex = 1;
			this.llLocal.TabStop = true;
			this.llLocal.Text = "Good";
			// 
			// labelLocal
			// 
			this.labelLocal.AutoSize = true;
			this.labelLocal.Location = new System.Drawing.Point(36, 50);
			this.labelLocal.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelLocal.Name = "labelLocal";
			this.labelLocal.Size = new System.Drawing.Size(166, 15);
			this.labelLocal.TabIndex = 0;
			this.labelLocal.Text = "Local Accelerator Connection:";
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.Location = new System.Drawing.Point(354, 422);
			this.btnClose.Margin = new System.Windows.Forms.Padding(4);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(88, 26);
			this.btnClose.TabIndex = 6;
			this.btnClose.Text = "&Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// toolTip1
			// 
			this.toolTip1.IsBalloon = true;
			this.toolTip1.ToolTipTitle = "Details";
			// 
			// tbPassword
			// 
			this.tbPassword.Location = new System.Drawing.Point(24, 163);
			this.tbPassword.Margin = new System.Windows.Forms.Padding(4);
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.Size = new System.Drawing.Size(196, 23);
			this.tbPassword.TabIndex = 3;
			this.toolTip1.SetToolTip(this.tbPassword, "Clarity Password");
			this.tbPassword.UseSystemPasswordChar = true;
			// 
			// tbUser
			// 
			this.tbUser.Location = new System.Drawing.Point(24, 104);
			this.tbUser.Margin = new System.Windows.Forms.Padding(4);
			this.tbUser.Name = "tbUser";
			this.tbUser.Size = new System.Drawing.Size(196, 23);
			this.tbUser.TabIndex = 2;
			this.toolTip1.SetToolTip(this.tbUser, "Clarity User ID");
			// 
			// cbSecure
			// 
			this.cbSecure.AutoSize = true;
			this.cbSecure.Location = new System.Drawing.Point(249, 128);
			this.cbSecure.Margin = new System.Windows.Forms.Padding(4);
			this.cbSecure.Name = "cbSecure";
			this.cbSecure.Size = new System.Drawing.Size(61, 19);
			this.cbSecure.TabIndex = 9;
			this.cbSecure.Text = "&Secure";
			this.toolTip1.SetToolTip(this.cbSecure, "Use an SSL connection to the Clarity Server");
			this.cbSecure.UseVisualStyleBackColor = true;
			// 
			// cbSSO
			// 
			this.cbSSO.AutoSize = true;
			this.cbSSO.Location = new System.Drawing.Point(249, 157);
			this.cbSSO.Margin = new System.Windows.Forms.Padding(4);
			this.cbSSO.Name = "cbSSO";
			this.cbSSO.Size = new System.Drawing.Size(106, 19);
			this.cbSSO.TabIndex = 10;
			this.cbSSO.Text = "Single Sign &On ";
			this.toolTip1.SetToolTip(this.cbSSO, "Use SAML/SSO Single Signon to Connect (must be configured on Clarity Server)");
			this.cbSSO.UseVisualStyleBackColor = true;
			this.cbSSO.CheckedChanged += new System.EventHandler(this.onSSOCheckChanged);
			// 
			// cbRememberMe
			// 
			this.cbRememberMe.AutoSize = true;
			this.cbRememberMe.Location = new System.Drawing.Point(249, 99);
			this.cbRememberMe.Margin = new System.Windows.Forms.Padding(4);
			this.cbRememberMe.Name = "cbRememberMe";
			this.cbRememberMe.Size = new System.Drawing.Size(104, 19);
			this.cbRememberMe.TabIndex = 4;
			this.cbRememberMe.Text = "&Remember Me";
			this.cbRememberMe.UseVisualStyleBackColor = true;
			// 
			// lblPassword
			// 
			this.lblPassword.AutoSize = true;
			this.lblPassword.Location = new System.Drawing.Point(27, 141);
			this.lblPassword.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(60, 15);
			this.lblPassword.TabIndex = 8;
			this.lblPassword.Text = "Password:";
			// 
			// lblUserId
			// 
			this.lblUserId.AutoSize = true;
			this.lblUserId.Location = new System.Drawing.Point(27, 82);
			this.lblUserId.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblUserId.Name = "lblUserId";
			this.lblUserId.Size = new System.Drawing.Size(44, 15);
			this.lblUserId.TabIndex = 7;
			this.lblUserId.Text = "UserID:";
			// 
			// gbClarity
			// 
			this.gbClarity.Controls.Add(this.cbSSO);
			this.gbClarity.Controls.Add(this.cbSecure);
			this.gbClarity.Controls.Add(this.lblUserId);
			this.gbClarity.Controls.Add(this.cbRememberMe);
			this.gbClarity.Controls.Add(this.lblPassword);
			this.gbClarity.Controls.Add(this.tbPassword);
			this.gbClarity.Controls.Add(this.tbUser);
			this.gbClarity.Controls.Add(this.label1);
			this.gbClarity.Controls.Add(this.cbServer);
			this.gbClarity.Controls.Add(this.btnConnect);
			this.gbClarity.Location = new System.Drawing.Point(29, 14);
			this.gbClarity.Margin = new System.Windows.Forms.Padding(4);
			this.gbClarity.Name = "gbClarity";
			this.gbClarity.Padding = new System.Windows.Forms.Padding(4);
			this.gbClarity.Size = new System.Drawing.Size(398, 232);
			this.gbClarity.TabIndex = 12;
			this.gbClarity.TabStop = false;
			this.gbClarity.Text = "Clarity";
			// 
			// statusStrip1
			// 
			this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
			this.statusStrip1.Location = new System.Drawing.Point(0, 481);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 17, 0);
			this.statusStrip1.Size = new System.Drawing.Size(466, 22);
			this.statusStrip1.SizingGrip = false;
			this.statusStrip1.TabIndex = 13;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(39, 17);
			this.toolStripStatusLabel1.Text = "Status";
			// 
			// btnAbout
			// 
			this.btnAbout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnAbout.Location = new System.Drawing.Point(22, 422);
			this.btnAbout.Margin = new System.Windows.Forms.Padding(4);
			this.btnAbout.Name = "btnAbout";
			this.btnAbout.Size = new System.Drawing.Size(88, 26);
			this.btnAbout.TabIndex = 14;
			this.btnAbout.Text = "&About";
			this.btnAbout.UseVisualStyleBackColor = true;
			this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
			// 
			// ConnectToServer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(466, 503);
			this.ControlBox = false;
			this.Controls.Add(this.btnAbout);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.gbClarity);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.groupBox1);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "ConnectToServer";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Connect To Clarity";
			this.Load += new System.EventHandler(this.ConnectToServer_Load);
			this.Shown += new System.EventHandler(this.onFormShown);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.gbClarity.ResumeLayout(false);
			this.gbClarity.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private Label label1;
		private System.Windows.Forms.ComboBox cbServer;
		private System.Windows.Forms.Button btnConnect;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.LinkLabel llServerType;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.LinkLabel llCentral;
		private System.Windows.Forms.Label labelCentral;
		private System.Windows.Forms.LinkLabel llLocal;
		private System.Windows.Forms.Label labelLocal;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.ToolTip toolTip1;
		private CheckBox cbRememberMe;
		private TextBox tbPassword;
		private TextBox tbUser;
		private Label lblPassword;
		private Label lblUserId;
		private GroupBox gbClarity;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel toolStripStatusLabel1;
		private Button btnAbout;
		private CheckBox cbSecure;
		private CheckBox cbSSO;
	}
}
