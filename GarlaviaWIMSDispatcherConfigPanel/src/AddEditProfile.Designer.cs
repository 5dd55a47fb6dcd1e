namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    partial class AddEditProfile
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddEditProfile));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabProfileSetup = new System.Windows.Forms.TabPage();
            this.grpArchiveSettings = new System.Windows.Forms.GroupBox();
            this.btnArchiveBrowser = new System.Windows.Forms.Button();
            this.txtArchivePath = new System.Windows.Forms.TextBox();
            this.lblArchivePath = new System.Windows.Forms.Label();
            this.chbArchiveEnabled = new System.Windows.Forms.CheckBox();
            this.grpGeneralSettings = new System.Windows.Forms.GroupBox();
            this.chbOverwrite = new System.Windows.Forms.CheckBox();
            this.lblSeconds = new System.Windows.Forms.Label();
            this.txtPollRate = new System.Windows.Forms.TextBox();
            this.txtTransferAttempts = new System.Windows.Forms.TextBox();
            this.lblPollRate = new System.Windows.Forms.Label();
            this.lblTransferAttempts = new System.Windows.Forms.Label();
            this.txtFilePattern = new System.Windows.Forms.TextBox();
            this.lblFilePattern = new System.Windows.Forms.Label();
            this.chbEnabled = new System.Windows.Forms.CheckBox();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.tabSourceSetup = new System.Windows.Forms.TabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbSource = new System.Windows.Forms.ComboBox();
            this.panelSource = new System.Windows.Forms.Panel();
            this.tabTargetSetup = new System.Windows.Forms.TabPage();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbTarget = new System.Windows.Forms.ComboBox();
            this.panelTarget = new System.Windows.Forms.Panel();
            this.btnShowHelp = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tabProfileSetup.SuspendLayout();
            this.grpArchiveSettings.SuspendLayout();
            this.grpGeneralSettings.SuspendLayout();
            this.tabSourceSetup.SuspendLayout();
            this.tabTargetSetup.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(460, 454);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(379, 454);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabProfileSetup);
            this.tabControl1.Controls.Add(this.tabSourceSetup);
            this.tabControl1.Controls.Add(this.tabTargetSetup);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(523, 436);
            this.tabControl1.TabIndex = 2;
            // 
            // tabProfileSetup
            // 
            this.tabProfileSetup.Controls.Add(this.grpArchiveSettings);
            this.tabProfileSetup.Controls.Add(this.grpGeneralSettings);
            this.tabProfileSetup.Location = new System.Drawing.Point(4, 22);
            this.tabProfileSetup.Name = "tabProfileSetup";
            this.tabProfileSetup.Padding = new System.Windows.Forms.Padding(3);
            this.tabProfileSetup.Size = new System.Drawing.Size(515, 410);
            this.tabProfileSetup.TabIndex = 0;
            this.tabProfileSetup.Text = "Profile Setup";
            this.tabProfileSetup.UseVisualStyleBackColor = true;
            // 
            // grpArchiveSettings
            // 
            this.grpArchiveSettings.Controls.Add(this.btnArchiveBrowser);
            this.grpArchiveSettings.Controls.Add(this.txtArchivePath);
            this.grpArchiveSettings.Controls.Add(this.lblArchivePath);
            this.grpArchiveSettings.Controls.Add(this.chbArchiveEnabled);
            this.grpArchiveSettings.Location = new System.Drawing.Point(7, 275);
            this.grpArchiveSettings.Name = "grpArchiveSettings";
            this.grpArchiveSettings.Size = new System.Drawing.Size(502, 96);
            this.grpArchiveSettings.TabIndex = 1;
            this.grpArchiveSettings.TabStop = false;
            this.grpArchiveSettings.Text = "Archive Settings";
            // 
            // btnArchiveBrowser
            // 
            this.btnArchiveBrowser.Location = new System.Drawing.Point(472, 60);
            this.btnArchiveBrowser.Name = "btnArchiveBrowser";
            this.btnArchiveBrowser.Size = new System.Drawing.Size(24, 23);
            this.btnArchiveBrowser.TabIndex = 3;
            this.btnArchiveBrowser.Text = "...";
            this.btnArchiveBrowser.UseVisualStyleBackColor = true;
            this.btnArchiveBrowser.Click += new System.EventHandler(this.btnArchiveBrowser_Click);
            // 
            // txtArchivePath
            // 
            this.txtArchivePath.Location = new System.Drawing.Point(9, 63);
            this.txtArchivePath.Name = "txtArchivePath";
            this.txtArchivePath.Size = new System.Drawing.Size(467, 20);
            this.txtArchivePath.TabIndex = 2;
            // 
            // lblArchivePath
            // 
            this.lblArchivePath.AutoSize = true;
            this.lblArchivePath.Location = new System.Drawing.Point(6, 47);
            this.lblArchivePath.Name = "lblArchivePath";
            this.lblArchivePath.Size = new System.Drawing.Size(71, 13);
            this.lblArchivePath.TabIndex = 1;
            this.lblArchivePath.Text = "Archive Path:";
            // 
            // chbArchiveEnabled
            // 
            this.chbArchiveEnabled.AutoSize = true;
            this.chbArchiveEnabled.Location = new System.Drawing.Point(6, 19);
            this.chbArchiveEnabled.Name = "chbArchiveEnabled";
            this.chbArchiveEnabled.Size = new System.Drawing.Size(112, 17);
            this.chbArchiveEnabled.TabIndex = 0;
            this.chbArchiveEnabled.Text = "Archiving Enabled";
            this.chbArchiveEnabled.UseVisualStyleBackColor = true;
            // 
            // grpGeneralSettings
            // 
            this.grpGeneralSettings.Controls.Add(this.chbOverwrite);
            this.grpGeneralSettings.Controls.Add(this.lblSeconds);
            this.grpGeneralSettings.Controls.Add(this.txtPollRate);
            this.grpGeneralSettings.Controls.Add(this.txtTransferAttempts);
            this.grpGeneralSettings.Controls.Add(this.lblPollRate);
            this.grpGeneralSettings.Controls.Add(this.lblTransferAttempts);
            this.grpGeneralSettings.Controls.Add(this.txtFilePattern);
            this.grpGeneralSettings.Controls.Add(this.lblFilePattern);
            this.grpGeneralSettings.Controls.Add(this.chbEnabled);
            this.grpGeneralSettings.Controls.Add(this.txtDescription);
            this.grpGeneralSettings.Controls.Add(this.lblDescription);
            this.grpGeneralSettings.Controls.Add(this.txtName);
            this.grpGeneralSettings.Controls.Add(this.lblName);
            this.grpGeneralSettings.Location = new System.Drawing.Point(7, 7);
            this.grpGeneralSettings.Name = "grpGeneralSettings";
            this.grpGeneralSettings.Size = new System.Drawing.Size(502, 262);
            this.grpGeneralSettings.TabIndex = 0;
            this.grpGeneralSettings.TabStop = false;
            this.grpGeneralSettings.Text = "General Settings";
            // 
            // chbOverwrite
            // 
            this.chbOverwrite.AutoSize = true;
            this.chbOverwrite.Checked = true;
            this.chbOverwrite.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbOverwrite.Location = new System.Drawing.Point(6, 227);
            this.chbOverwrite.Name = "chbOverwrite";
            this.chbOverwrite.Size = new System.Drawing.Size(214, 17);
            this.chbOverwrite.TabIndex = 10;
            this.chbOverwrite.Text = "Overwrite target files if they already exist";
            this.chbOverwrite.UseVisualStyleBackColor = true;
            // 
            // lblSeconds
            // 
            this.lblSeconds.AutoSize = true;
            this.lblSeconds.Location = new System.Drawing.Point(447, 196);
            this.lblSeconds.Name = "lblSeconds";
            this.lblSeconds.Size = new System.Drawing.Size(49, 13);
            this.lblSeconds.TabIndex = 9;
            this.lblSeconds.Text = "Seconds";
            // 
            // txtPollRate
            // 
            this.txtPollRate.Location = new System.Drawing.Point(381, 190);
            this.txtPollRate.Name = "txtPollRate";
            this.txtPollRate.Size = new System.Drawing.Size(60, 20);
            this.txtPollRate.TabIndex = 5;
            this.txtPollRate.Text = "30";
            // 
            // txtTransferAttempts
            // 
            this.txtTransferAttempts.Location = new System.Drawing.Point(243, 190);
            this.txtTransferAttempts.Name = "txtTransferAttempts";
            this.txtTransferAttempts.Size = new System.Drawing.Size(112, 20);
            this.txtTransferAttempts.TabIndex = 8;
            this.txtTransferAttempts.Text = "10";
            // 
            // lblPollRate
            // 
            this.lblPollRate.AutoSize = true;
            this.lblPollRate.Location = new System.Drawing.Point(378, 174);
            this.lblPollRate.Name = "lblPollRate";
            this.lblPollRate.Size = new System.Drawing.Size(53, 13);
            this.lblPollRate.TabIndex = 4;
            this.lblPollRate.Text = "Poll Rate:";
            // 
            // lblTransferAttempts
            // 
            this.lblTransferAttempts.AutoSize = true;
            this.lblTransferAttempts.Location = new System.Drawing.Point(240, 174);
            this.lblTransferAttempts.Name = "lblTransferAttempts";
            this.lblTransferAttempts.Size = new System.Drawing.Size(121, 13);
            this.lblTransferAttempts.TabIndex = 7;
            this.lblTransferAttempts.Text = "Transfer Retry Attempts:";
            // 
            // txtFilePattern
            // 
            this.txtFilePattern.Location = new System.Drawing.Point(6, 190);
            this.txtFilePattern.Name = "txtFilePattern";
            this.txtFilePattern.Size = new System.Drawing.Size(157, 20);
            this.txtFilePattern.TabIndex = 6;
            this.txtFilePattern.Text = ".*\\.xml";
            // 
            // lblFilePattern
            // 
            this.lblFilePattern.AutoSize = true;
            this.lblFilePattern.Location = new System.Drawing.Point(6, 174);
            this.lblFilePattern.Name = "lblFilePattern";
            this.lblFilePattern.Size = new System.Drawing.Size(63, 13);
            this.lblFilePattern.TabIndex = 5;
            this.lblFilePattern.Text = "File Pattern:";
            // 
            // chbEnabled
            // 
            this.chbEnabled.AutoSize = true;
            this.chbEnabled.Checked = true;
            this.chbEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbEnabled.Location = new System.Drawing.Point(243, 39);
            this.chbEnabled.Name = "chbEnabled";
            this.chbEnabled.Size = new System.Drawing.Size(65, 17);
            this.chbEnabled.TabIndex = 4;
            this.chbEnabled.Text = "Enabled";
            this.chbEnabled.UseVisualStyleBackColor = true;
            // 
            // txtDescription
            // 
            this.txtDescription.Location = new System.Drawing.Point(7, 81);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDescription.Size = new System.Drawing.Size(489, 85);
            this.txtDescription.TabIndex = 3;
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(7, 64);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(63, 13);
            this.lblDescription.TabIndex = 2;
            this.lblDescription.Text = "Description:";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(7, 37);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(156, 20);
            this.txtName.TabIndex = 1;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(7, 20);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(38, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name:";
            // 
            // tabSourceSetup
            // 
            this.tabSourceSetup.Controls.Add(this.label1);
            this.tabSourceSetup.Controls.Add(this.cmbSource);
            this.tabSourceSetup.Controls.Add(this.panelSource);
            this.tabSourceSetup.Location = new System.Drawing.Point(4, 22);
            this.tabSourceSetup.Name = "tabSourceSetup";
            this.tabSourceSetup.Padding = new System.Windows.Forms.Padding(3);
            this.tabSourceSetup.Size = new System.Drawing.Size(515, 410);
            this.tabSourceSetup.TabIndex = 1;
            this.tabSourceSetup.Text = "Source Setup";
            this.tabSourceSetup.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(107, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Select a source type:";
            // 
            // cmbSource
            // 
            this.cmbSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSource.FormattingEnabled = true;
            this.cmbSource.Location = new System.Drawing.Point(120, 15);
            this.cmbSource.Name = "cmbSource";
            this.cmbSource.Size = new System.Drawing.Size(216, 21);
            this.cmbSource.TabIndex = 1;
            this.cmbSource.SelectedIndexChanged += new System.EventHandler(this.cmbSource_SelectedIndexChanged);
            this.cmbSource.SelectionChangeCommitted += new System.EventHandler(this.cmbSource_SelectionChangeCommitted);
            // 
            // panelSource
            // 
            this.panelSource.Location = new System.Drawing.Point(3, 42);
            this.panelSource.Name = "panelSource";
            this.panelSource.Size = new System.Drawing.Size(509, 365);
            this.panelSource.TabIndex = 0;
            // 
            // tabTargetSetup
            // 
            this.tabTargetSetup.Controls.Add(this.label2);
            this.tabTargetSetup.Controls.Add(this.cmbTarget);
            this.tabTargetSetup.Controls.Add(this.panelTarget);
            this.tabTargetSetup.Location = new System.Drawing.Point(4, 22);
            this.tabTargetSetup.Name = "tabTargetSetup";
            this.tabTargetSetup.Size = new System.Drawing.Size(515, 410);
            this.tabTargetSetup.TabIndex = 2;
            this.tabTargetSetup.Text = "Target Setup";
            this.tabTargetSetup.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 18);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(102, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Select a target type:";
            // 
            // cmbTarget
            // 
            this.cmbTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTarget.FormattingEnabled = true;
            this.cmbTarget.Location = new System.Drawing.Point(120, 15);
            this.cmbTarget.Name = "cmbTarget";
            this.cmbTarget.Size = new System.Drawing.Size(216, 21);
            this.cmbTarget.TabIndex = 2;
            this.cmbTarget.SelectedIndexChanged += new System.EventHandler(this.cmbTarget_SelectedIndexChanged);
            this.cmbTarget.SelectionChangeCommitted += new System.EventHandler(this.cmbTarget_SelectionChangeCommitted);
            // 
            // panelTarget
            // 
            this.panelTarget.Location = new System.Drawing.Point(3, 42);
            this.panelTarget.Name = "panelTarget";
            this.panelTarget.Size = new System.Drawing.Size(509, 365);
            this.panelTarget.TabIndex = 1;
            // 
            // btnShowHelp
            // 
            this.btnShowHelp.FlatAppearance.BorderSize = 0;
            this.btnShowHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnShowHelp.Image = global::GarlaviaWIMSDispatcherConfigPanel.Properties.Resources.helpTrans;
            this.btnShowHelp.Location = new System.Drawing.Point(508, 4);
            this.btnShowHelp.Name = "btnShowHelp";
            this.btnShowHelp.Size = new System.Drawing.Size(26, 24);
            this.btnShowHelp.TabIndex = 3;
            this.btnShowHelp.UseVisualStyleBackColor = true;
            this.btnShowHelp.Click += new System.EventHandler(this.btnShowHelp_Click);
            // 
            // AddEditProfile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(547, 489);
            this.Controls.Add(this.btnShowHelp);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "AddEditProfile";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add/Edit Profile";
            this.tabControl1.ResumeLayout(false);
            this.tabProfileSetup.ResumeLayout(false);
            this.grpArchiveSettings.ResumeLayout(false);
            this.grpArchiveSettings.PerformLayout();
            this.grpGeneralSettings.ResumeLayout(false);
            this.grpGeneralSettings.PerformLayout();
            this.tabSourceSetup.ResumeLayout(false);
            this.tabSourceSetup.PerformLayout();
            this.tabTargetSetup.ResumeLayout(false);
            this.tabTargetSetup.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabProfileSetup;
        private System.Windows.Forms.TabPage tabSourceSetup;
        private System.Windows.Forms.GroupBox grpGeneralSettings;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TabPage tabTargetSetup;
        private System.Windows.Forms.GroupBox grpArchiveSettings;
        private System.Windows.Forms.TextBox txtArchivePath;
        private System.Windows.Forms.Label lblArchivePath;
        private System.Windows.Forms.CheckBox chbArchiveEnabled;
        private System.Windows.Forms.CheckBox chbEnabled;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.Button btnArchiveBrowser;
        private System.Windows.Forms.Panel panelSource;
        private System.Windows.Forms.Panel panelTarget;
        private System.Windows.Forms.Label lblFilePattern;
        private System.Windows.Forms.TextBox txtFilePattern;
        private System.Windows.Forms.ComboBox cmbSource;
        private System.Windows.Forms.ComboBox cmbTarget;
        private System.Windows.Forms.TextBox txtTransferAttempts;
        private System.Windows.Forms.Label lblTransferAttempts;
        private System.Windows.Forms.TextBox txtPollRate;
        private System.Windows.Forms.Label lblPollRate;
        private System.Windows.Forms.Label lblSeconds;
        private System.Windows.Forms.CheckBox chbOverwrite;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnShowHelp;
    }
}
