namespace ClarityClient.UI.Space
{
    partial class SpaceSetupForm
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpaceSetupForm));
            this.tabControlFFE = new System.Windows.Forms.TabControl();
            this.tabProject = new System.Windows.Forms.TabPage();
            this.lblScenario = new System.Windows.Forms.Label();
            this.btnConnect = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbSyncFfeData = new System.Windows.Forms.CheckBox();
            this.cbSyncSpaceData = new System.Windows.Forms.CheckBox();
            this.cbPrimaryDesignOptsOnly = new System.Windows.Forms.CheckBox();
            this.cbCurrentPhase = new System.Windows.Forms.CheckBox();
            this.lblConnectionStatus = new System.Windows.Forms.Label();
            this.cbProjectSelection = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tabParams = new System.Windows.Forms.TabPage();
            this.linkMappingSuggestions = new System.Windows.Forms.LinkLabel();
            this.cbMappingCategory = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.btnRemove = new System.Windows.Forms.Button();
            this.gridParameters = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcClarity = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repoClarityFieldLookup = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.gcRevit = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repoRevitParamLookup = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.gcDirection = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repoDirection = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.gcOption = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repoOnlyOnChangeCheck = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.repoRevitParam = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tabLevels = new System.Windows.Forms.TabPage();
            this.label4 = new System.Windows.Forms.Label();
            this.gridLevels = new DevExpress.XtraGrid.GridControl();
            this.gridView2 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colLevelProgName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLevelOrdinal = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLevelRevitLevel = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repoLevelComboEdit = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repoRevitLevelLookup = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.tabFFE = new System.Windows.Forms.TabPage();
            this.textBoxFFEFamilyFolder = new System.Windows.Forms.TextBox();
            this.textBoxFFEParameter = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnRefresh = new System.Windows.Forms.Button();
            this.tabControlFFE.SuspendLayout();
            this.tabProject.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabParams.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridParameters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoClarityFieldLookup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoRevitParamLookup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoDirection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoOnlyOnChangeCheck)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoRevitParam)).BeginInit();
            this.tabLevels.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridLevels)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoLevelComboEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoRevitLevelLookup)).BeginInit();
            this.tabFFE.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControlFFE
            // 
            this.tabControlFFE.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlFFE.Controls.Add(this.tabProject);
            this.tabControlFFE.Controls.Add(this.tabParams);
            this.tabControlFFE.Controls.Add(this.tabLevels);
            this.tabControlFFE.Controls.Add(this.tabFFE);
            this.tabControlFFE.Location = new System.Drawing.Point(10, 12);
            this.tabControlFFE.Margin = new System.Windows.Forms.Padding(2);
            this.tabControlFFE.Name = "tabControlFFE";
            this.tabControlFFE.SelectedIndex = 0;
            this.tabControlFFE.Size = new System.Drawing.Size(699, 403);
            this.tabControlFFE.TabIndex = 0;
            // 
            // tabProject
            // 
            this.tabProject.Controls.Add(this.btnRefresh);
            this.tabProject.Controls.Add(this.lblScenario);
            this.tabProject.Controls.Add(this.btnConnect);
            this.tabProject.Controls.Add(this.groupBox1);
            this.tabProject.Controls.Add(this.lblConnectionStatus);
            this.tabProject.Controls.Add(this.cbProjectSelection);
            this.tabProject.Controls.Add(this.label2);
            this.tabProject.Controls.Add(this.label1);
            this.tabProject.Location = new System.Drawing.Point(4, 24);
            this.tabProject.Margin = new System.Windows.Forms.Padding(2);
            this.tabProject.Name = "tabProject";
            this.tabProject.Padding = new System.Windows.Forms.Padding(2);
            this.tabProject.Size = new System.Drawing.Size(691, 375);
            this.tabProject.TabIndex = 0;
            this.tabProject.Text = "Project";
            this.tabProject.UseVisualStyleBackColor = true;
            // 
            // lblScenario
            // 
            this.lblScenario.AutoSize = true;
            this.lblScenario.Location = new System.Drawing.Point(34, 137);
            this.lblScenario.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblScenario.Name = "lblScenario";
            this.lblScenario.Size = new System.Drawing.Size(120, 15);
            this.lblScenario.TabIndex = 6;
            this.lblScenario.Text = "Scenario: UNKNOWN";
            // 
            // btnConnect
            // 
            this.btnConnect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConnect.Location = new System.Drawing.Point(498, 55);
            this.btnConnect.Margin = new System.Windows.Forms.Padding(2);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(89, 32);
            this.btnConnect.TabIndex = 5;
            this.btnConnect.Text = "Connec&t";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.cbSyncFfeData);
            this.groupBox1.Controls.Add(this.cbSyncSpaceData);
            this.groupBox1.Controls.Add(this.cbPrimaryDesignOptsOnly);
            this.groupBox1.Controls.Add(this.cbCurrentPhase);
            this.groupBox1.Location = new System.Drawing.Point(37, 181);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(603, 148);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Options:";
            // 
            // cbSyncFfeData
            // 
            this.cbSyncFfeData.AutoSize = true;
            this.cbSyncFfeData.Location = new System.Drawing.Point(19, 111);
            this.cbSyncFfeData.Margin = new System.Windows.Forms.Padding(2);
            this.cbSyncFfeData.Name = "cbSyncFfeData";
            this.cbSyncFfeData.Size = new System.Drawing.Size(246, 19);
            this.cbSyncFfeData.TabIndex = 3;
            this.cbSyncFfeData.Text = "Sync FF&E Data after a Sync-With-Central";
            this.cbSyncFfeData.UseMnemonic = false;
            this.cbSyncFfeData.UseVisualStyleBackColor = true;
            this.cbSyncFfeData.Visible = false;
            // 
            // cbSyncSpaceData
            // 
            this.cbSyncSpaceData.AutoSize = true;
            this.cbSyncSpaceData.Location = new System.Drawing.Point(19, 87);
            this.cbSyncSpaceData.Margin = new System.Windows.Forms.Padding(2);
            this.cbSyncSpaceData.Name = "cbSyncSpaceData";
            this.cbSyncSpaceData.Size = new System.Drawing.Size(277, 19);
            this.cbSyncSpaceData.TabIndex = 2;
            this.cbSyncSpaceData.Text = "Sync Clarity Space Data after Sync-With-Central";
            this.cbSyncSpaceData.UseVisualStyleBackColor = true;
            // 
            // cbPrimaryDesignOptsOnly
            // 
            this.cbPrimaryDesignOptsOnly.AutoSize = true;
            this.cbPrimaryDesignOptsOnly.Location = new System.Drawing.Point(19, 62);
            this.cbPrimaryDesignOptsOnly.Margin = new System.Windows.Forms.Padding(2);
            this.cbPrimaryDesignOptsOnly.Name = "cbPrimaryDesignOptsOnly";
            this.cbPrimaryDesignOptsOnly.Size = new System.Drawing.Size(179, 19);
            this.cbPrimaryDesignOptsOnly.TabIndex = 1;
            this.cbPrimaryDesignOptsOnly.Text = "Primary Design Options Only";
            this.toolTip1.SetToolTip(this.cbPrimaryDesignOptsOnly, "Ignore any rooms or other geometry not in an active design option");
            this.cbPrimaryDesignOptsOnly.UseVisualStyleBackColor = true;
            // 
            // cbCurrentPhase
            // 
            this.cbCurrentPhase.AutoSize = true;
            this.cbCurrentPhase.Location = new System.Drawing.Point(19, 38);
            this.cbCurrentPhase.Margin = new System.Windows.Forms.Padding(2);
            this.cbCurrentPhase.Name = "cbCurrentPhase";
            this.cbCurrentPhase.Size = new System.Drawing.Size(128, 19);
            this.cbCurrentPhase.TabIndex = 0;
            this.cbCurrentPhase.Text = "Current Phase Only";
            this.toolTip1.SetToolTip(this.cbCurrentPhase, "Ignore any rooms or other geometry that is not in the current phase.");
            this.cbCurrentPhase.UseVisualStyleBackColor = true;
            // 
            // lblConnectionStatus
            // 
            this.lblConnectionStatus.AutoSize = true;
            this.lblConnectionStatus.Location = new System.Drawing.Point(34, 106);
            this.lblConnectionStatus.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblConnectionStatus.Name = "lblConnectionStatus";
            this.lblConnectionStatus.Size = new System.Drawing.Size(107, 15);
            this.lblConnectionStatus.TabIndex = 3;
            this.lblConnectionStatus.Text = "Status: UNKNOWN";
            // 
            // cbProjectSelection
            // 
            this.cbProjectSelection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbProjectSelection.DisplayMember = "Name";
            this.cbProjectSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbProjectSelection.FormattingEnabled = true;
            this.cbProjectSelection.Location = new System.Drawing.Point(201, 59);
            this.cbProjectSelection.Margin = new System.Windows.Forms.Padding(2);
            this.cbProjectSelection.Name = "cbProjectSelection";
            this.cbProjectSelection.Size = new System.Drawing.Size(271, 23);
            this.cbProjectSelection.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(31, 62);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(145, 15);
            this.label2.TabIndex = 1;
            this.label2.Text = "Connected Clarity Project:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(29, 21);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(427, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "Setup the link between your Clarity Space Programming project and this model:";
            // 
            // tabParams
            // 
            this.tabParams.Controls.Add(this.linkMappingSuggestions);
            this.tabParams.Controls.Add(this.cbMappingCategory);
            this.tabParams.Controls.Add(this.label5);
            this.tabParams.Controls.Add(this.btnRemove);
            this.tabParams.Controls.Add(this.gridParameters);
            this.tabParams.Controls.Add(this.label3);
            this.tabParams.Location = new System.Drawing.Point(4, 24);
            this.tabParams.Margin = new System.Windows.Forms.Padding(2);
            this.tabParams.Name = "tabParams";
            this.tabParams.Padding = new System.Windows.Forms.Padding(2);
            this.tabParams.Size = new System.Drawing.Size(691, 375);
            this.tabParams.TabIndex = 2;
            this.tabParams.Text = "Parameters";
            this.tabParams.UseVisualStyleBackColor = true;
            // 
            // linkMappingSuggestions
            // 
            this.linkMappingSuggestions.AutoSize = true;
            this.linkMappingSuggestions.Location = new System.Drawing.Point(415, 88);
            this.linkMappingSuggestions.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.linkMappingSuggestions.Name = "linkMappingSuggestions";
            this.linkMappingSuggestions.Size = new System.Drawing.Size(128, 15);
            this.linkMappingSuggestions.TabIndex = 5;
            this.linkMappingSuggestions.TabStop = true;
            this.linkMappingSuggestions.Text = "See Recommendations";
            this.linkMappingSuggestions.Visible = false;
            this.linkMappingSuggestions.Click += new System.EventHandler(this.onRecommendationsClick);
            // 
            // cbMappingCategory
            // 
            this.cbMappingCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMappingCategory.FormattingEnabled = true;
            this.cbMappingCategory.Location = new System.Drawing.Point(197, 85);
            this.cbMappingCategory.Margin = new System.Windows.Forms.Padding(2);
            this.cbMappingCategory.Name = "cbMappingCategory";
            this.cbMappingCategory.Size = new System.Drawing.Size(177, 23);
            this.cbMappingCategory.TabIndex = 4;
            this.toolTip1.SetToolTip(this.cbMappingCategory, "Choose one of the categories that can be mapped");
            this.cbMappingCategory.SelectedIndexChanged += new System.EventHandler(this.onMappingCategoryChange);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(29, 88);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(133, 15);
            this.label5.TabIndex = 3;
            this.label5.Text = "Revit Element Category:";
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRemove.Location = new System.Drawing.Point(21, 338);
            this.btnRemove.Margin = new System.Windows.Forms.Padding(2);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(65, 31);
            this.btnRemove.TabIndex = 2;
            this.btnRemove.Text = "&Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // gridParameters
            // 
            this.gridParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridParameters.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(2);
            this.gridParameters.Location = new System.Drawing.Point(21, 113);
            this.gridParameters.MainView = this.gridView1;
            this.gridParameters.Margin = new System.Windows.Forms.Padding(2);
            this.gridParameters.Name = "gridParameters";
            this.gridParameters.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repoClarityFieldLookup,
            this.repoRevitParam,
            this.repoDirection,
            this.repoOnlyOnChangeCheck,
            this.repoRevitParamLookup});
            this.gridParameters.Size = new System.Drawing.Size(644, 223);
            this.gridParameters.TabIndex = 1;
            this.gridParameters.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcClarity,
            this.gcRevit,
            this.gcDirection,
            this.gcOption});
            this.gridView1.DetailHeight = 328;
            this.gridView1.GridControl = this.gridParameters;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsCustomization.AllowGroup = false;
            this.gridView1.OptionsEditForm.PopupEditFormWidth = 933;
            this.gridView1.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.Bottom;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // gcClarity
            // 
            this.gcClarity.Caption = "Clarity Field";
            this.gcClarity.ColumnEdit = this.repoClarityFieldLookup;
            this.gcClarity.FieldName = "ClarityParam";
            this.gcClarity.MinWidth = 22;
            this.gcClarity.Name = "gcClarity";
            this.gcClarity.Visible = true;
            this.gcClarity.VisibleIndex = 0;
            this.gcClarity.Width = 82;
            // 
            // repoClarityFieldLookup
            // 
            this.repoClarityFieldLookup.AutoHeight = false;
            this.repoClarityFieldLookup.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repoClarityFieldLookup.Name = "repoClarityFieldLookup";
            this.repoClarityFieldLookup.NullText = "(select one)";
            this.repoClarityFieldLookup.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // gcRevit
            // 
            this.gcRevit.Caption = "Revit Parameter";
            this.gcRevit.ColumnEdit = this.repoRevitParamLookup;
            this.gcRevit.FieldName = "RevitParam";
            this.gcRevit.MinWidth = 22;
            this.gcRevit.Name = "gcRevit";
            this.gcRevit.Visible = true;
            this.gcRevit.VisibleIndex = 1;
            this.gcRevit.Width = 82;
            // 
            // repoRevitParamLookup
            // 
            this.repoRevitParamLookup.AutoHeight = false;
            this.repoRevitParamLookup.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repoRevitParamLookup.DisplayMember = "Parameter";
            this.repoRevitParamLookup.Name = "repoRevitParamLookup";
            this.repoRevitParamLookup.NullText = "(select One)";
            this.repoRevitParamLookup.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            this.repoRevitParamLookup.ValueMember = "Parameter";
            // 
            // gcDirection
            // 
            this.gcDirection.Caption = "Direction";
            this.gcDirection.ColumnEdit = this.repoDirection;
            this.gcDirection.FieldName = "Direction";
            this.gcDirection.MinWidth = 22;
            this.gcDirection.Name = "gcDirection";
            this.gcDirection.Visible = true;
            this.gcDirection.VisibleIndex = 2;
            this.gcDirection.Width = 82;
            // 
            // repoDirection
            // 
            this.repoDirection.AutoHeight = false;
            this.repoDirection.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repoDirection.Name = "repoDirection";
            this.repoDirection.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // gcOption
            // 
            this.gcOption.Caption = "Initial Create Only";
            this.gcOption.ColumnEdit = this.repoOnlyOnChangeCheck;
            this.gcOption.FieldName = "OnlyOnCreate";
            this.gcOption.MinWidth = 22;
            this.gcOption.Name = "gcOption";
            this.gcOption.Visible = true;
            this.gcOption.VisibleIndex = 3;
            this.gcOption.Width = 82;
            // 
            // repoOnlyOnChangeCheck
            // 
            this.repoOnlyOnChangeCheck.AutoHeight = false;
            this.repoOnlyOnChangeCheck.Name = "repoOnlyOnChangeCheck";
            // 
            // repoRevitParam
            // 
            this.repoRevitParam.AutoHeight = false;
            this.repoRevitParam.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repoRevitParam.Name = "repoRevitParam";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.Location = new System.Drawing.Point(21, 28);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(646, 52);
            this.label3.TabIndex = 0;
            this.label3.Text = resources.GetString("label3.Text");
            // 
            // tabLevels
            // 
            this.tabLevels.Controls.Add(this.label4);
            this.tabLevels.Controls.Add(this.gridLevels);
            this.tabLevels.Location = new System.Drawing.Point(4, 24);
            this.tabLevels.Margin = new System.Windows.Forms.Padding(2);
            this.tabLevels.Name = "tabLevels";
            this.tabLevels.Padding = new System.Windows.Forms.Padding(2);
            this.tabLevels.Size = new System.Drawing.Size(691, 375);
            this.tabLevels.TabIndex = 3;
            this.tabLevels.Text = "Levels";
            this.tabLevels.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.Location = new System.Drawing.Point(21, 28);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(458, 31);
            this.label4.TabIndex = 1;
            this.label4.Text = "Define how the levels in the program map to Revit levels:";
            // 
            // gridLevels
            // 
            this.gridLevels.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridLevels.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(2);
            this.gridLevels.Location = new System.Drawing.Point(23, 72);
            this.gridLevels.MainView = this.gridView2;
            this.gridLevels.Margin = new System.Windows.Forms.Padding(2);
            this.gridLevels.Name = "gridLevels";
            this.gridLevels.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repoRevitLevelLookup,
            this.repoLevelComboEdit});
            this.gridLevels.Size = new System.Drawing.Size(617, 211);
            this.gridLevels.TabIndex = 0;
            this.gridLevels.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView2});
            // 
            // gridView2
            // 
            this.gridView2.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colLevelProgName,
            this.colLevelOrdinal,
            this.colLevelRevitLevel});
            this.gridView2.DetailHeight = 328;
            this.gridView2.GridControl = this.gridLevels;
            this.gridView2.Name = "gridView2";
            this.gridView2.OptionsCustomization.AllowGroup = false;
            this.gridView2.OptionsEditForm.PopupEditFormWidth = 933;
            this.gridView2.OptionsView.ShowGroupPanel = false;
            // 
            // colLevelProgName
            // 
            this.colLevelProgName.Caption = "Program Level Name";
            this.colLevelProgName.FieldName = "ProgramLevelName";
            this.colLevelProgName.MinWidth = 22;
            this.colLevelProgName.Name = "colLevelProgName";
            this.colLevelProgName.OptionsColumn.AllowEdit = false;
            this.colLevelProgName.OptionsColumn.ReadOnly = true;
            this.colLevelProgName.Visible = true;
            this.colLevelProgName.VisibleIndex = 0;
            this.colLevelProgName.Width = 82;
            // 
            // colLevelOrdinal
            // 
            this.colLevelOrdinal.Caption = "Ordinal";
            this.colLevelOrdinal.FieldName = "Ordinal";
            this.colLevelOrdinal.MinWidth = 22;
            this.colLevelOrdinal.Name = "colLevelOrdinal";
            this.colLevelOrdinal.OptionsColumn.AllowEdit = false;
            this.colLevelOrdinal.OptionsColumn.ReadOnly = true;
            this.colLevelOrdinal.Visible = true;
            this.colLevelOrdinal.VisibleIndex = 1;
            this.colLevelOrdinal.Width = 43;
            // 
            // colLevelRevitLevel
            // 
            this.colLevelRevitLevel.Caption = "Revit Level";
            this.colLevelRevitLevel.ColumnEdit = this.repoLevelComboEdit;
            this.colLevelRevitLevel.FieldName = "LevelName";
            this.colLevelRevitLevel.MinWidth = 22;
            this.colLevelRevitLevel.Name = "colLevelRevitLevel";
            this.colLevelRevitLevel.Visible = true;
            this.colLevelRevitLevel.VisibleIndex = 2;
            this.colLevelRevitLevel.Width = 356;
            // 
            // repoLevelComboEdit
            // 
            this.repoLevelComboEdit.AutoHeight = false;
            this.repoLevelComboEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repoLevelComboEdit.Name = "repoLevelComboEdit";
            this.repoLevelComboEdit.NullText = "(select one)";
            this.repoLevelComboEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // repoRevitLevelLookup
            // 
            this.repoRevitLevelLookup.AutoHeight = false;
            this.repoRevitLevelLookup.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repoRevitLevelLookup.Name = "repoRevitLevelLookup";
            this.repoRevitLevelLookup.NullText = "(select one)";
            // 
            // tabFFE
            // 
            this.tabFFE.Controls.Add(this.textBoxFFEFamilyFolder);
            this.tabFFE.Controls.Add(this.textBoxFFEParameter);
            this.tabFFE.Controls.Add(this.label7);
            this.tabFFE.Controls.Add(this.label6);
            this.tabFFE.Location = new System.Drawing.Point(4, 24);
            this.tabFFE.Margin = new System.Windows.Forms.Padding(2);
            this.tabFFE.Name = "tabFFE";
            this.tabFFE.Padding = new System.Windows.Forms.Padding(2);
            this.tabFFE.Size = new System.Drawing.Size(691, 375);
            this.tabFFE.TabIndex = 4;
            this.tabFFE.Text = "FF&E";
            this.tabFFE.UseVisualStyleBackColor = true;
            // 
            // textBoxFFEFamilyFolder
            // 
            this.textBoxFFEFamilyFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxFFEFamilyFolder.Location = new System.Drawing.Point(219, 105);
            this.textBoxFFEFamilyFolder.Margin = new System.Windows.Forms.Padding(2);
            this.textBoxFFEFamilyFolder.Multiline = true;
            this.textBoxFFEFamilyFolder.Name = "textBoxFFEFamilyFolder";
            this.textBoxFFEFamilyFolder.Size = new System.Drawing.Size(374, 206);
            this.textBoxFFEFamilyFolder.TabIndex = 3;
            this.toolTip1.SetToolTip(this.textBoxFFEFamilyFolder, resources.GetString("textBoxFFEFamilyFolder.ToolTip"));
            // 
            // textBoxFFEParameter
            // 
            this.textBoxFFEParameter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxFFEParameter.Location = new System.Drawing.Point(219, 35);
            this.textBoxFFEParameter.Margin = new System.Windows.Forms.Padding(2);
            this.textBoxFFEParameter.Name = "textBoxFFEParameter";
            this.textBoxFFEParameter.Size = new System.Drawing.Size(374, 23);
            this.textBoxFFEParameter.TabIndex = 2;
            this.toolTip1.SetToolTip(this.textBoxFFEParameter, "Use this parameter name to find the link between the Revit family instance and the corresponding FF&E Requirement. Typically \"Type Mark\".");
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(48, 105);
            this.label7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(115, 15);
            this.label7.TabIndex = 1;
            this.label7.Text = "FFE Family Folder(s):";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(48, 37);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(158, 15);
            this.label6.TabIndex = 0;
            this.label6.Text = "FFE Identification Parameter:";
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(628, 432);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(2);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(79, 30);
            this.btnHelp.TabIndex = 1;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(528, 432);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(79, 30);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(432, 432);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(79, 30);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefresh.Location = new System.Drawing.Point(498, 89);
            this.btnRefresh.Margin = new System.Windows.Forms.Padding(2);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(89, 32);
            this.btnRefresh.TabIndex = 7;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // SpaceSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(727, 490);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.tabControlFFE);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MinimumSize = new System.Drawing.Size(606, 512);
            this.Name = "SpaceSetupForm";
            this.Text = "Setup Space Programming";
            this.Load += new System.EventHandler(this.onFormLoad);
            this.tabControlFFE.ResumeLayout(false);
            this.tabProject.ResumeLayout(false);
            this.tabProject.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabParams.ResumeLayout(false);
            this.tabParams.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridParameters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoClarityFieldLookup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoRevitParamLookup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoDirection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoOnlyOnChangeCheck)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoRevitParam)).EndInit();
            this.tabLevels.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridLevels)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoLevelComboEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoRevitLevelLookup)).EndInit();
            this.tabFFE.ResumeLayout(false);
            this.tabFFE.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControlFFE;
        private System.Windows.Forms.TabPage tabProject;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox cbPrimaryDesignOptsOnly;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox cbCurrentPhase;
        private System.Windows.Forms.Label lblConnectionStatus;
        private System.Windows.Forms.ComboBox cbProjectSelection;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabPage tabParams;
        private System.Windows.Forms.TabPage tabLevels;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private DevExpress.XtraGrid.GridControl gridParameters;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn gcClarity;
        private DevExpress.XtraGrid.Columns.GridColumn gcRevit;
        private DevExpress.XtraGrid.Columns.GridColumn gcDirection;
        private DevExpress.XtraGrid.Columns.GridColumn gcOption;
        private System.Windows.Forms.Label label3;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repoClarityFieldLookup;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repoRevitParam;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repoDirection;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repoOnlyOnChangeCheck;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repoRevitParamLookup;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.Label label4;
        private DevExpress.XtraGrid.GridControl gridLevels;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
        private DevExpress.XtraGrid.Columns.GridColumn colLevelProgName;
        private DevExpress.XtraGrid.Columns.GridColumn colLevelOrdinal;
        private DevExpress.XtraGrid.Columns.GridColumn colLevelRevitLevel;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repoRevitLevelLookup;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repoLevelComboEdit;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.LinkLabel linkMappingSuggestions;
        private System.Windows.Forms.ComboBox cbMappingCategory;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblScenario;
        private System.Windows.Forms.TabPage tabFFE;
        private System.Windows.Forms.TextBox textBoxFFEFamilyFolder;
        private System.Windows.Forms.TextBox textBoxFFEParameter;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox cbSyncFfeData;
        private System.Windows.Forms.CheckBox cbSyncSpaceData;
        private System.Windows.Forms.Button btnRefresh;
    }
}
