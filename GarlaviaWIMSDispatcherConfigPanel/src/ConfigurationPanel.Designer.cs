namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    partial class ConfigurationPanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationPanel));
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.dgridProfiles = new System.Windows.Forms.DataGridView();
            this.colEnabled = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colProfileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSourceName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTargetName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.lblDays = new System.Windows.Forms.Label();
            this.cmbVerbosity = new System.Windows.Forms.ComboBox();
            this.lblVerbosity = new System.Windows.Forms.Label();
            this.txtKeepLogsFor = new System.Windows.Forms.TextBox();
            this.lblKeepLogsFor = new System.Windows.Forms.Label();
            this.btnLoggingBrowse = new System.Windows.Forms.Button();
            this.txtLoggingPath = new System.Windows.Forms.TextBox();
            this.lblLoggingPath = new System.Windows.Forms.Label();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.lblUserFeedback = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnServiceStart = new System.Windows.Forms.Button();
            this.btnServiceRestart = new System.Windows.Forms.Button();
            this.btnServiceStop = new System.Windows.Forms.Button();
            this.serviceController = new System.ServiceProcess.ServiceController();
            this.lblServiceName = new System.Windows.Forms.Label();
            this.btnShowHelp = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgridProfiles)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(6, 6);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Location = new System.Drawing.Point(87, 6);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(75, 23);
            this.btnEdit.TabIndex = 1;
            this.btnEdit.Text = "Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(168, 6);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.TabIndex = 2;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // dgridProfiles
            // 
            this.dgridProfiles.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgridProfiles.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colEnabled,
            this.colProfileName,
            this.colDescription,
            this.colSourceName,
            this.colTargetName});
            this.dgridProfiles.Location = new System.Drawing.Point(6, 35);
            this.dgridProfiles.Name = "dgridProfiles";
            this.dgridProfiles.Size = new System.Drawing.Size(805, 258);
            this.dgridProfiles.TabIndex = 3;
            // 
            // colEnabled
            // 
            this.colEnabled.DataPropertyName = "colEnabled";
            this.colEnabled.HeaderText = "Enabled";
            this.colEnabled.Name = "colEnabled";
            this.colEnabled.ReadOnly = true;
            this.colEnabled.Width = 50;
            // 
            // colProfileName
            // 
            this.colProfileName.DataPropertyName = "colProfileName";
            this.colProfileName.HeaderText = "Name";
            this.colProfileName.Name = "colProfileName";
            this.colProfileName.ReadOnly = true;
            // 
            // colDescription
            // 
            this.colDescription.DataPropertyName = "colDescription";
            this.colDescription.HeaderText = "Description";
            this.colDescription.Name = "colDescription";
            this.colDescription.ReadOnly = true;
            this.colDescription.Width = 310;
            // 
            // colSourceName
            // 
            this.colSourceName.DataPropertyName = "colSourceName";
            this.colSourceName.HeaderText = "Source Type";
            this.colSourceName.Name = "colSourceName";
            this.colSourceName.Width = 150;
            // 
            // colTargetName
            // 
            this.colTargetName.DataPropertyName = "colTargetName";
            this.colTargetName.HeaderText = "Target Type";
            this.colTargetName.Name = "colTargetName";
            this.colTargetName.Width = 150;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Location = new System.Drawing.Point(1, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(822, 325);
            this.tabControl1.TabIndex = 4;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.btnAdd);
            this.tabPage1.Controls.Add(this.dgridProfiles);
            this.tabPage1.Controls.Add(this.btnEdit);
            this.tabPage1.Controls.Add(this.btnRemove);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(814, 299);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Profile Setup";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox1);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(814, 299);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Logging Setup";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnSave);
            this.groupBox1.Controls.Add(this.lblDays);
            this.groupBox1.Controls.Add(this.cmbVerbosity);
            this.groupBox1.Controls.Add(this.lblVerbosity);
            this.groupBox1.Controls.Add(this.txtKeepLogsFor);
            this.groupBox1.Controls.Add(this.lblKeepLogsFor);
            this.groupBox1.Controls.Add(this.btnLoggingBrowse);
            this.groupBox1.Controls.Add(this.txtLoggingPath);
            this.groupBox1.Controls.Add(this.lblLoggingPath);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(521, 287);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Logging Settings";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(10, 258);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(94, 23);
            this.btnSave.TabIndex = 10;
            this.btnSave.Text = "Save Settings";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lblDays
            // 
            this.lblDays.AutoSize = true;
            this.lblDays.Location = new System.Drawing.Point(91, 93);
            this.lblDays.Name = "lblDays";
            this.lblDays.Size = new System.Drawing.Size(31, 13);
            this.lblDays.TabIndex = 9;
            this.lblDays.Text = "Days";
            // 
            // cmbVerbosity
            // 
            this.cmbVerbosity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVerbosity.FormattingEnabled = true;
            this.cmbVerbosity.Items.AddRange(new object[] {
            "All",
            "Debug",
            "Info",
            "Warn",
            "Error",
            "Fatal",
            "Off"});
            this.cmbVerbosity.Location = new System.Drawing.Point(10, 138);
            this.cmbVerbosity.Name = "cmbVerbosity";
            this.cmbVerbosity.Size = new System.Drawing.Size(60, 21);
            this.cmbVerbosity.TabIndex = 8;
            // 
            // lblVerbosity
            // 
            this.lblVerbosity.AutoSize = true;
            this.lblVerbosity.Location = new System.Drawing.Point(7, 121);
            this.lblVerbosity.Name = "lblVerbosity";
            this.lblVerbosity.Size = new System.Drawing.Size(53, 13);
            this.lblVerbosity.TabIndex = 7;
            this.lblVerbosity.Text = "Verbosity:";
            // 
            // txtKeepLogsFor
            // 
            this.txtKeepLogsFor.Location = new System.Drawing.Point(10, 85);
            this.txtKeepLogsFor.Name = "txtKeepLogsFor";
            this.txtKeepLogsFor.Size = new System.Drawing.Size(76, 20);
            this.txtKeepLogsFor.TabIndex = 6;
            // 
            // lblKeepLogsFor
            // 
            this.lblKeepLogsFor.AutoSize = true;
            this.lblKeepLogsFor.Location = new System.Drawing.Point(7, 68);
            this.lblKeepLogsFor.Name = "lblKeepLogsFor";
            this.lblKeepLogsFor.Size = new System.Drawing.Size(79, 13);
            this.lblKeepLogsFor.TabIndex = 5;
            this.lblKeepLogsFor.Text = "Keep Logs For:";
            // 
            // btnLoggingBrowse
            // 
            this.btnLoggingBrowse.Location = new System.Drawing.Point(334, 37);
            this.btnLoggingBrowse.Name = "btnLoggingBrowse";
            this.btnLoggingBrowse.Size = new System.Drawing.Size(24, 23);
            this.btnLoggingBrowse.TabIndex = 4;
            this.btnLoggingBrowse.Text = "...";
            this.btnLoggingBrowse.UseVisualStyleBackColor = true;
            this.btnLoggingBrowse.Click += new System.EventHandler(this.btnLoggingBrowse_Click);
            // 
            // txtLoggingPath
            // 
            this.txtLoggingPath.Location = new System.Drawing.Point(7, 37);
            this.txtLoggingPath.Name = "txtLoggingPath";
            this.txtLoggingPath.Size = new System.Drawing.Size(329, 20);
            this.txtLoggingPath.TabIndex = 1;
            // 
            // lblLoggingPath
            // 
            this.lblLoggingPath.AutoSize = true;
            this.lblLoggingPath.Location = new System.Drawing.Point(7, 20);
            this.lblLoggingPath.Name = "lblLoggingPath";
            this.lblLoggingPath.Size = new System.Drawing.Size(73, 13);
            this.lblLoggingPath.TabIndex = 0;
            this.lblLoggingPath.Text = "Logging Path:";
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.lblUserFeedback);
            this.tabPage3.Controls.Add(this.groupBox3);
            this.tabPage3.Controls.Add(this.groupBox2);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(814, 299);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Service Control";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // lblUserFeedback
            // 
            this.lblUserFeedback.Location = new System.Drawing.Point(274, 77);
            this.lblUserFeedback.Name = "lblUserFeedback";
            this.lblUserFeedback.Size = new System.Drawing.Size(237, 201);
            this.lblUserFeedback.TabIndex = 5;
            this.lblUserFeedback.Text = "Feedback";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lblStatus);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Location = new System.Drawing.Point(9, 6);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(253, 57);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Dispatcher Service Status";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.Location = new System.Drawing.Point(135, 22);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(67, 20);
            this.lblStatus.TabIndex = 1;
            this.lblStatus.Text = "Unkown";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(6, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Status:";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnServiceStart);
            this.groupBox2.Controls.Add(this.btnServiceRestart);
            this.groupBox2.Controls.Add(this.btnServiceStop);
            this.groupBox2.Location = new System.Drawing.Point(268, 6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(253, 57);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Service Control";
            // 
            // btnServiceStart
            // 
            this.btnServiceStart.Location = new System.Drawing.Point(6, 19);
            this.btnServiceStart.Name = "btnServiceStart";
            this.btnServiceStart.Size = new System.Drawing.Size(75, 23);
            this.btnServiceStart.TabIndex = 0;
            this.btnServiceStart.Text = "Start";
            this.btnServiceStart.UseVisualStyleBackColor = true;
            this.btnServiceStart.Click += new System.EventHandler(this.btnServiceStart_Click);
            // 
            // btnServiceRestart
            // 
            this.btnServiceRestart.Location = new System.Drawing.Point(168, 19);
            this.btnServiceRestart.Name = "btnServiceRestart";
            this.btnServiceRestart.Size = new System.Drawing.Size(75, 23);
            this.btnServiceRestart.TabIndex = 2;
            this.btnServiceRestart.Text = "Restart";
            this.btnServiceRestart.UseVisualStyleBackColor = true;
            this.btnServiceRestart.Click += new System.EventHandler(this.btnServiceRestart_Click);
            // 
            // btnServiceStop
            // 
            this.btnServiceStop.Location = new System.Drawing.Point(87, 19);
            this.btnServiceStop.Name = "btnServiceStop";
            this.btnServiceStop.Size = new System.Drawing.Size(75, 23);
            this.btnServiceStop.TabIndex = 1;
            this.btnServiceStop.Text = "Stop";
            this.btnServiceStop.UseVisualStyleBackColor = true;
            this.btnServiceStop.Click += new System.EventHandler(this.btnServiceStop_Click);
            // 
            // serviceController
            // 
            this.serviceController.ServiceName = "GarlaviaWIMSDispatcher";
            // 
            // lblServiceName
            // 
            this.lblServiceName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblServiceName.AutoSize = true;
            this.lblServiceName.Location = new System.Drawing.Point(266, 9);
            this.lblServiceName.Name = "lblServiceName";
            this.lblServiceName.Size = new System.Drawing.Size(77, 13);
            this.lblServiceName.TabIndex = 5;
            this.lblServiceName.Text = "Service Name:";
            this.lblServiceName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnShowHelp
            // 
            this.btnShowHelp.FlatAppearance.BorderSize = 0;
            this.btnShowHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnShowHelp.Image = global::GarlaviaWIMSDispatcherConfigPanel.Properties.Resources.helpTrans;
            this.btnShowHelp.Location = new System.Drawing.Point(794, 2);
            this.btnShowHelp.Margin = new System.Windows.Forms.Padding(0);
            this.btnShowHelp.Name = "btnShowHelp";
            this.btnShowHelp.Size = new System.Drawing.Size(26, 26);
            this.btnShowHelp.TabIndex = 6;
            this.btnShowHelp.UseVisualStyleBackColor = true;
            this.btnShowHelp.Click += new System.EventHandler(this.btnShowHelp_Click);
            // 
            // ConfigurationPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(824, 339);
            this.Controls.Add(this.btnShowHelp);
            this.Controls.Add(this.lblServiceName);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "ConfigurationPanel";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Dispatcher Configuration Panel";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ConfigurationPanel_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.dgridProfiles)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.DataGridView dgridProfiles;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblDays;
        private System.Windows.Forms.ComboBox cmbVerbosity;
        private System.Windows.Forms.Label lblVerbosity;
        private System.Windows.Forms.TextBox txtKeepLogsFor;
        private System.Windows.Forms.Label lblKeepLogsFor;
        private System.Windows.Forms.Button btnLoggingBrowse;
        private System.Windows.Forms.TextBox txtLoggingPath;
        private System.Windows.Forms.Label lblLoggingPath;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colEnabled;
        private System.Windows.Forms.DataGridViewTextBoxColumn colProfileName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSourceName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTargetName;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnServiceStart;
        private System.Windows.Forms.Button btnServiceRestart;
        private System.Windows.Forms.Button btnServiceStop;
        private System.ServiceProcess.ServiceController serviceController;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblServiceName;
        private System.Windows.Forms.Label lblUserFeedback;
        private System.Windows.Forms.Button btnShowHelp;
    }
}
