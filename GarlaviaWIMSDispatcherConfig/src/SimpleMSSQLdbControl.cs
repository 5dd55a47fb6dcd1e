/*
 * A WinForms user control that edits SQL Server connection settings (host, database, credentials,
 * UTC flag), a profile name and ID, and a maximum record count, exposing each as a property that
 * reads or writes the child control directly. SetupForWIMSCache must be called to reveal the cache
 * buttons and profile group, which the designer leaves hidden. The button handlers copy the
 * current values into a WIMSCacheElement and pass it to WIMSCacheManager to test a connection,
 * register or verify a profile, or create the cache tables through DatabaseUtilities. PushFile
 * reads an XML stream of servers, tags and readings and inserts or updates them as server, tag and
 * reading rows, all linked to one new batch row. The max records box shows plain digits while
 * focused and thousands-grouped digits otherwise.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using log4net;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// Control to assist user with configuring MSSQL database connection.
    /// Enter or show connection values in credentials field.
    /// </summary>
    public class SimpleMSSQLdbControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Dispose releases this only when it is non-null; InitializeComponent here does not create
        /// it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.CheckBox chkPassword;
        private System.Windows.Forms.TextBox txtUsername;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtHostName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox chkUseUTC;
        private System.Windows.Forms.TextBox txtDbname;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnTestCacheConnection;
        private System.Windows.Forms.GroupBox grpProfileName;
        private System.Windows.Forms.Label lblProfileID;
        private System.Windows.Forms.TextBox txtProfileName;
        private System.Windows.Forms.Button btnRegisterProfile;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btnTestProcess;
        private System.Windows.Forms.Button btnCreateCache;
        private System.Windows.Forms.Label lblMaxRecordsSetting;
        private System.Windows.Forms.TextBox txtMaxReadingRecords;
        private System.Windows.Forms.Button btnEditTranslations;
        /// <summary>
        /// XML text handed to the translation dialog and replaced only when that dialog is not
        /// canceled; exposed through TranslationListXML.
        /// </summary>
        private string translationListXML;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // disposing is true only on an explicit Dispose call, the one case where child
            // components may still be released.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support 
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.chkPassword = new System.Windows.Forms.CheckBox();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtDbname = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtHostName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.chkUseUTC = new System.Windows.Forms.CheckBox();
            this.btnTestCacheConnection = new System.Windows.Forms.Button();
            this.grpProfileName = new System.Windows.Forms.GroupBox();
            this.txtMaxReadingRecords = new System.Windows.Forms.TextBox();
            this.lblMaxRecordsSetting = new System.Windows.Forms.Label();
            this.lblProfileID = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.btnRegisterProfile = new System.Windows.Forms.Button();
            this.txtProfileName = new System.Windows.Forms.TextBox();
            this.btnTestProcess = new System.Windows.Forms.Button();
            this.btnCreateCache = new System.Windows.Forms.Button();
            this.btnEditTranslations = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.grpProfileName.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.txtPassword);
            this.groupBox2.Controls.Add(this.chkPassword);
            this.groupBox2.Controls.Add(this.txtUsername);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Location = new System.Drawing.Point(3, 109);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(392, 98);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Login Credentials";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 66);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Password";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(115, 66);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(266, 20);
            this.txtPassword.TabIndex = 4;
            // 
            // chkPassword
            // 
            this.chkPassword.AutoSize = true;
            this.chkPassword.Checked = true;
            this.chkPassword.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkPassword.Location = new System.Drawing.Point(6, 19);
            this.chkPassword.Name = "chkPassword";
            this.chkPassword.Size = new System.Drawing.Size(196, 17);
            this.chkPassword.TabIndex = 2;
            this.chkPassword.Text = "Use Username And Password Login";
            this.chkPassword.UseVisualStyleBackColor = true;
            this.chkPassword.CheckedChanged += new System.EventHandler(this.chkPassword_CheckedChanged);
            // 
            // txtUsername
            // 
            this.txtUsername.Location = new System.Drawing.Point(115, 39);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(266, 20);
            this.txtUsername.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 42);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Username";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtDbname);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.txtHostName);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(392, 100);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Connection Information";
            // 
            // txtDbname
            // 
            this.txtDbname.Location = new System.Drawing.Point(10, 71);
            this.txtDbname.Name = "txtDbname";
            this.txtDbname.Size = new System.Drawing.Size(371, 20);
            this.txtDbname.TabIndex = 3;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 55);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(90, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "Database Name :";
            // 
            // txtHostName
            // 
            this.txtHostName.Location = new System.Drawing.Point(10, 32);
            this.txtHostName.Name = "txtHostName";
            this.txtHostName.Size = new System.Drawing.Size(371, 20);
            this.txtHostName.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(251, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Microsoft SQL Server Host Name (and/or instance):";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.chkUseUTC);
            this.groupBox3.Location = new System.Drawing.Point(3, 213);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(392, 69);
            this.groupBox3.TabIndex = 8;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Timezone Setting";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 53);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(372, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "If unchecked, timestamps will be translated to local timezone on this computer";
            // 
            // chkUseUTC
            // 
            this.chkUseUTC.AutoSize = true;
            this.chkUseUTC.Checked = true;
            this.chkUseUTC.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUseUTC.Location = new System.Drawing.Point(80, 19);
            this.chkUseUTC.Name = "chkUseUTC";
            this.chkUseUTC.Size = new System.Drawing.Size(301, 17);
            this.chkUseUTC.TabIndex = 3;
            this.chkUseUTC.Text = "Use Coordinated Universal Time (UTC) to write timestamps";
            this.chkUseUTC.UseVisualStyleBackColor = true;
            // 
            // btnTestCacheConnection
            // 
            this.btnTestCacheConnection.Location = new System.Drawing.Point(286, 266);
            this.btnTestCacheConnection.Name = "btnTestCacheConnection";
            this.btnTestCacheConnection.Size = new System.Drawing.Size(109, 31);
            this.btnTestCacheConnection.TabIndex = 9;
            this.btnTestCacheConnection.Text = "Test Connection";
            this.btnTestCacheConnection.UseVisualStyleBackColor = true;
            this.btnTestCacheConnection.Visible = false;
            this.btnTestCacheConnection.Click += new System.EventHandler(this.btnTestCacheConnection_Click);
            // 
            // grpProfileName
            // 
            this.grpProfileName.Controls.Add(this.txtMaxReadingRecords);
            this.grpProfileName.Controls.Add(this.lblMaxRecordsSetting);
            this.grpProfileName.Controls.Add(this.lblProfileID);
            this.grpProfileName.Controls.Add(this.label6);
            this.grpProfileName.Controls.Add(this.btnRegisterProfile);
            this.grpProfileName.Controls.Add(this.txtProfileName);
            this.grpProfileName.Location = new System.Drawing.Point(3, 282);
            this.grpProfileName.Name = "grpProfileName";
            this.grpProfileName.Size = new System.Drawing.Size(246, 101);
            this.grpProfileName.TabIndex = 12;
            this.grpProfileName.TabStop = false;
            this.grpProfileName.Text = "Profile Name:";
            this.grpProfileName.Visible = false;
            // 
            // txtMaxReadingRecords
            // 
            this.txtMaxReadingRecords.Location = new System.Drawing.Point(114, 73);
            this.txtMaxReadingRecords.Name = "txtMaxReadingRecords";
            this.txtMaxReadingRecords.Size = new System.Drawing.Size(95, 20);
            this.txtMaxReadingRecords.TabIndex = 18;
            this.txtMaxReadingRecords.Text = "0";
            this.txtMaxReadingRecords.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtMaxReadingRecords.TextChanged += new System.EventHandler(this.txtMaxReadingRecords_TextChanged);
            // 
            // lblMaxRecordsSetting
            // 
            this.lblMaxRecordsSetting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMaxRecordsSetting.AutoSize = true;
            this.lblMaxRecordsSetting.Location = new System.Drawing.Point(3, 77);
            this.lblMaxRecordsSetting.Name = "lblMaxRecordsSetting";
            this.lblMaxRecordsSetting.Size = new System.Drawing.Size(104, 13);
            this.lblMaxRecordsSetting.TabIndex = 17;
            this.lblMaxRecordsSetting.Text = "Max Record Setting:";
            this.lblMaxRecordsSetting.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblProfileID
            // 
            this.lblProfileID.AutoSize = true;
            this.lblProfileID.Location = new System.Drawing.Point(160, 25);
            this.lblProfileID.Name = "lblProfileID";
            this.lblProfileID.Size = new System.Drawing.Size(71, 13);
            this.lblProfileID.TabIndex = 14;
            this.lblProfileID.Text = "not registered";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(142, 25);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(21, 13);
            this.label6.TabIndex = 16;
            this.label6.Text = "ID:";
            // 
            // btnRegisterProfile
            // 
            this.btnRegisterProfile.Location = new System.Drawing.Point(6, 45);
            this.btnRegisterProfile.Name = "btnRegisterProfile";
            this.btnRegisterProfile.Size = new System.Drawing.Size(87, 23);
            this.btnRegisterProfile.TabIndex = 15;
            this.btnRegisterProfile.Text = "Register Profile";
            this.btnRegisterProfile.UseVisualStyleBackColor = true;
            this.btnRegisterProfile.Click += new System.EventHandler(this.btnRegisterProfile_Click);
            // 
            // txtProfileName
            // 
            this.txtProfileName.Location = new System.Drawing.Point(6, 22);
            this.txtProfileName.Name = "txtProfileName";
            this.txtProfileName.Size = new System.Drawing.Size(136, 20);
            this.txtProfileName.TabIndex = 13;
            // 
            // btnTestProcess
            // 
            this.btnTestProcess.Location = new System.Drawing.Point(286, 375);
            this.btnTestProcess.Name = "btnTestProcess";
            this.btnTestProcess.Size = new System.Drawing.Size(109, 31);
            this.btnTestProcess.TabIndex = 13;
            this.btnTestProcess.Text = "Test Process";
            this.btnTestProcess.UseVisualStyleBackColor = true;
            this.btnTestProcess.Visible = false;
            this.btnTestProcess.Click += new System.EventHandler(this.btnTestProcess_Click);
            // 
            // btnCreateCache
            // 
            this.btnCreateCache.Location = new System.Drawing.Point(286, 301);
            this.btnCreateCache.Name = "btnCreateCache";
            this.btnCreateCache.Size = new System.Drawing.Size(109, 31);
            this.btnCreateCache.TabIndex = 14;
            this.btnCreateCache.Text = "Create Cache";
            this.btnCreateCache.UseVisualStyleBackColor = true;
            this.btnCreateCache.Visible = false;
            this.btnCreateCache.Click += new System.EventHandler(this.btnCreateCache_Click);
            // 
            // btnEditTranslations
            // 
            this.btnEditTranslations.Location = new System.Drawing.Point(286, 338);
            this.btnEditTranslations.Name = "btnEditTranslations";
            this.btnEditTranslations.Size = new System.Drawing.Size(109, 31);
            this.btnEditTranslations.TabIndex = 15;
            this.btnEditTranslations.Text = "Edit Translations";
            this.btnEditTranslations.UseVisualStyleBackColor = true;
            this.btnEditTranslations.Visible = false;
            this.btnEditTranslations.Click += new System.EventHandler(this.btnEditTranslations_Click);
            // 
            // SimpleMSSQLdbControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnEditTranslations);
            this.Controls.Add(this.btnCreateCache);
            this.Controls.Add(this.btnTestProcess);
            this.Controls.Add(this.grpProfileName);
            this.Controls.Add(this.btnTestCacheConnection);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "SimpleMSSQLdbControl";
            this.Size = new System.Drawing.Size(401, 398);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.grpProfileName.ResumeLayout(false);
            this.grpProfileName.PerformLayout();
            this.ResumeLayout(false);

        }

        public SimpleMSSQLdbControl()
        {
            InitializeComponent();

            // The focus handlers switch the max records text between plain digits while editing
            // and grouped digits otherwise, so MaxRecords can parse either form.
            txtMaxReadingRecords.GotFocus += new EventHandler(txtMaxReadingRecords_GotFocus);
            txtMaxReadingRecords.LostFocus += new EventHandler(txtMaxReadingRecords_LostFocus);
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        /// <summary>
        /// Only the password box follows the checkbox; the username box stays enabled, and the
        /// password text is kept and still copied into the cache element when disabled.
        /// </summary>
        private void chkPassword_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkPassword.Checked)
            {
                txtPassword.Enabled = true;
            }
            else
            {
                txtPassword.Enabled = false;
            }
        }

        /// <summary>
        /// These properties hold no state of their own; each get or set goes straight to a child
        /// control, so values are always what the user currently sees.
        /// </summary>
        public string HostName
        {
            get { return txtHostName.Text; }
            set { txtHostName.Text = value; }
        }
        public string Password
        {
            get { return txtPassword.Text; }
            set { txtPassword.Text = value; }
        }
        public string UserName
        {
            get { return txtUsername.Text; }
            set { txtUsername.Text = value; }
        }
        public string TranslationListXML
        {
            get { return translationListXML; }
            set { translationListXML = value; }
        }
        public string Dbname
        {
            get { return txtDbname.Text; }
            set { txtDbname.Text = value; }
        }
        /// <summary>
        /// The getter accepts group separators of the current culture, so "1,234" gives 1234, but a
        /// sign, whitespace or empty text throw FormatException; the setter writes 1234567 as
        /// "1,234,567" and 0 as "0".
        /// </summary>
        public long MaxRecords
        {
            get { return long.Parse(txtMaxReadingRecords.Text, System.Globalization.NumberStyles.AllowThousands); }
            set { txtMaxReadingRecords.Text = String.Format("{0:#,##0}", value); }
        }
        public bool UsePassord
        {
            get { return chkPassword.Checked; }
            set { chkPassword.Checked = value; }
        }
        public bool UseUTC
        {
            get { return chkUseUTC.Checked; }
            set { chkUseUTC.Checked = value; }
        }
        public string ProfileName
        {
            get { return txtProfileName.Text; }
            set { txtProfileName.Text = value; }
        }
        /// <summary>
        /// The label doubles as storage: the setter writes "not registered" for 0, which fails
        /// int.Parse in the getter and comes back as 0, so 0 round-trips; any other value is shown
        /// and read back as its digits.
        /// </summary>
        public int ProfileID
        {
            get
            {
                int id;
                try
                {
                    id = int.Parse(lblProfileID.Text);
                }
                catch(Exception)
                {
                    // conversion error
                    id = 0;
                }
                return id;
            }
            set { lblProfileID.Text = (value != 0) ? value.ToString() : "not registered"; }
        }

        /// <summary>
        /// Hides the timezone group and stacks the buttons in its place, each Top 5 pixels below
        /// the previous button's Bottom, so these lines must run in this order; the profile group
        /// shares the first button's Top but sits to its left, and the test process button is
        /// positioned yet stays hidden.
        /// </summary>
        public void SetupForWIMSCache()
        {
            groupBox3.Visible = false;
            btnTestCacheConnection.Top = groupBox3.Top;
            btnTestCacheConnection.Visible = true;
            btnCreateCache.Top = btnTestCacheConnection.Bottom + 5;
            btnCreateCache.Visible = true;
            btnCreateCache.BringToFront();
            btnEditTranslations.Top = btnCreateCache.Bottom + 5;
            btnEditTranslations.Visible = true;
            btnEditTranslations.BringToFront();
            btnTestProcess.Top = btnEditTranslations.Bottom + 5;
            grpProfileName.Top = groupBox3.Top;
            grpProfileName.Visible = true;
        }
        
        /// <summary>
        /// Success needs both an open connection and an empty ManagerError; any exception,
        /// including from opening, is shown as the failure message, and the using block closes the
        /// connection either way.
        /// </summary>
        private void btnTestCacheConnection_Click(object sender, EventArgs e)
        {
            try
            {
                WIMSCacheManager manager = new WIMSCacheManager();
                WIMSCacheElement cacheElement = new WIMSCacheElement();

                cacheElement.IP = HostName;
                cacheElement.Username = UserName;
                cacheElement.Password = Password;
                cacheElement.UsePassword = UsePassord;
                cacheElement.UseUTC = UseUTC;
                cacheElement.Dbname = Dbname;

                using (SqlConnection conn = manager.CacheConnection(cacheElement))
                {
                    if ((conn.State == ConnectionState.Open) && (manager.ManagerError == string.Empty))
                    {
                        MessageBox.Show("Connection Made");
                    }
                    else
                    {
                        MessageBox.Show("Connection Failed: " + manager.ManagerError);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Connection Failed: " + ex.Message);
            }
        }

        private void btnRegisterProfile_Click(object sender, EventArgs e)
        {
            WIMSCacheElement cacheElement = new WIMSCacheElement();

            try
            {
                WIMSCacheManager manager = new WIMSCacheManager();
                cacheElement.IP = HostName;
                cacheElement.Username = UserName;
                cacheElement.Password = Password;
                cacheElement.UsePassword = UsePassord;
                cacheElement.UseUTC = UseUTC;
                cacheElement.Dbname = Dbname;
                cacheElement.ProfileName = ProfileName;
                // The current ID, 0 when the label reads "not registered", is passed in so the
                // manager can check it against the stored profile.
                cacheElement.ProfileID = ProfileID;

                // this will add it if it does not exists
                RecordStatus result = manager.CheckProfile(cacheElement, true);

                // added takes the ID the manager left on the element; error resets the label to
                // "not registered"; verified changes nothing; exists asks whether to adopt
                // manager.FoundProfileID; any other status does nothing.
                switch (result)
                {
                    case RecordStatus.added:
                        {
                            ProfileID = cacheElement.ProfileID;
                            MessageBox.Show("Registration Successful");
                        }
                        break;

                    case RecordStatus.error:
                        {
                            ProfileID = 0;
                            MessageBox.Show("Registration Failed: " + manager.ManagerError);
                        }
                        break;

                    case RecordStatus.verified:
                        {
                            MessageBox.Show("Profile Verified Active");
                        }
                        break;

                    case RecordStatus.exists:
                        {
                            string message = "Registration Failed: Profile name already exixts";

                            message = message + "\n\nDo you wish to use this profile";
                            message = message + "\n\n  Name: " + cacheElement.ProfileName;
                            message = message + "\n  ID: " + manager.FoundProfileID;
                            if (MessageBox.Show(message, "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                ProfileID = manager.FoundProfileID;
                            }
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Registration Failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the child controls directly, giving the same values as the properties; the profile
        /// name is blank and the ID fixed at 1, and no exception from the manager or CreateCache is
        /// caught here.
        /// </summary>
        private void btnCreateCache_Click(object sender, EventArgs e)
        {
            DatabaseUtilities dbUtil = new DatabaseUtilities();
            WIMSCacheManager manager = new WIMSCacheManager();
            WIMSCacheElement cacheElement = new WIMSCacheElement();

            cacheElement.Username = txtUsername.Text;
            cacheElement.Password = txtPassword.Text;
            cacheElement.IP = txtHostName.Text;
            cacheElement.Dbname = txtDbname.Text;
            cacheElement.UsePassword = chkPassword.Checked;
            cacheElement.UseUTC = chkUseUTC.Checked;
            cacheElement.ProfileName = "";
            cacheElement.ProfileID = 1;

            using (SqlConnection conn = manager.CacheConnection(cacheElement))
            {
                if (conn.State == ConnectionState.Open)
                {
                    dbUtil.conn = conn;
                    // CreateCache returning false is reported as some cache tables already
                    // existing.
                    if (dbUtil.CreateCache())
                    {
                        MessageBox.Show("Cache Created.", "Success");
                    }
                    else
                    {
                        MessageBox.Show("Cache not created. All tables must not exist for this process to succeed.", "Problem Encountered");
                    }

                }
                else
                {
                    MessageBox.Show("Connection to database failed - unknown reason.", "Problem Encountered");
                }
            }
        }

        private void btnTestProcess_Click(object sender, EventArgs e)
        {
            string fn = "C:\\CODE\\GarlaviaWimsDispatcher\\source\\TagPerReading - ZULU.xml";
            // The file is opened at position 0 and closed by the using block once PushFile has
            // read it.
            using (FileStream fs = new FileStream(fn, FileMode.Open))
            {
                PushFile(fs, fn);
            }
        }

        /// <summary>
        /// The stream must report its Length, because the whole content is read into one buffer
        /// and decoded as UTF-8.
        /// </summary>
        public void PushFile(Stream streamToPush, string filepath)
        {
            DatabaseUtilities dbUtil = new DatabaseUtilities();
            WIMSCacheManager manager = new WIMSCacheManager();
            WIMSCacheElement _WIMScacheElement = new WIMSCacheElement();

            // Builds its own cache element from fixed values instead of this control's fields, so
            // the push target does not follow the form.
            _WIMScacheElement.Username = "ExternalVM";
            _WIMScacheElement.Password = "<password>";
            _WIMScacheElement.IP = @"192.168.0.210\SQL2008";
            _WIMScacheElement.Dbname = "testing";
            _WIMScacheElement.UsePassword = true;
            _WIMScacheElement.UseUTC = true;
            _WIMScacheElement.ProfileName = "ProfileName10";
            _WIMScacheElement.ProfileID = 1;

            // CheckProfile is called with false, so nothing is added; unless the profile is
            // verified the stream is never read and only "Done..." appears.
            if (manager.CheckProfile(_WIMScacheElement, false) == RecordStatus.verified)
            {
                using (SqlConnection conn = manager.CacheConnection(_WIMScacheElement))
                {
                    // Each dictionary maps column names to values and is reused for every row of
                    // its table; keys are overwritten per row, and setting a missing key through
                    // the indexer adds it.
                    Dictionary<string, object> profileFields = SetupProfileFields();
                    Dictionary<string, object> serverFields = SetupServerFields();
                    Dictionary<string, object> tagFields = SetupTagFields();
                    Dictionary<string, object> batchFields = SetupBatchFields();
                    Dictionary<string, object> readingFields = SetupReadingFields();

                    // currentServer and currentTag let consecutive elements with the same id reuse
                    // the previous foreign key without another lookup.
                    string currentServer = string.Empty;
                    string currentTag = string.Empty;
                    int profileFK = 0;
                    int serverFK = 0;
                    int tagFK = 0;
                    int batchFK = 0;
                    int readingFK = 0;

                    dbUtil.conn = conn;
                    // The profile row is found by uniqueName only and its ID becomes the profileFK
                    // of every server looked up or added below.
                    profileFields["uniqueName"] = _WIMScacheElement.ProfileName;
                    profileFK = dbUtil.RetreiveRecordID("profile", profileFields);

                    // Exactly one batch row is added per push; its ID is written into every
                    // reading inserted or updated from this file.
                    batchFields["dateStamp"] = DateTime.Now;
                    batchFields["batchNumber"] = dbUtil.NewBatchNumber;
                    batchFK = dbUtil.AddRecord("batch", batchFields);

                    Chilkat.Xml xml = new Chilkat.Xml();

                    // place content of stream into buffer
                    byte[] buffer = new BinaryReader(streamToPush).ReadBytes((int)streamToPush.Length);
                    // ReadBytes reads from the stream's current position, up to Length bytes cast
                    // to int, and the bytes are then decoded as UTF-8.
                    string xmlContent = Encoding.UTF8.GetString(buffer);

                    // load xml from string buffer
                    xml.LoadXml(xmlContent);
                
                    // Expected layout: data holds s elements, each with s_id, s_d and t children;
                    // each t has t_id, t_d and r children; each r has d (timestamp) and v (value).
                    // NextSibling moves to the next sibling element, so each loop handles the
                    // first matching child and every sibling after it.
                    Chilkat.Xml root = xml.GetChildWithTag("data");
                    for (Chilkat.Xml server = root.GetChildWithTag("s"); server != null; server = server.NextSibling())
                    {
                        Chilkat.Xml tag;
                        Chilkat.Xml reading;

                        Chilkat.Xml sID = server.GetChildWithTag("s_id");

                        // A server row is looked up by name and profileFK with the description
                        // nulled; -1 means not found, and only then is s_d read and the row added.
                        if (currentServer != sID.Content)
                        {
                            currentServer = sID.Content;
                            serverFields["description"] = null;
                            serverFields["name"] = currentServer;
                            serverFields["profileFK"] = profileFK;
                            serverFK = dbUtil.RetreiveRecordID("server", serverFields);

                            if (serverFK == -1)
                            {
                                serverFields["description"] = server.GetChildWithTag("s_d").Content;
                                serverFK = dbUtil.AddRecord("server", serverFields);
                            }
                        }
                
                        // Each server element looks its tags up again, under its own server row.
                        currentTag = string.Empty;
                        for (tag = server.GetChildWithTag("t"); tag != null; tag = tag.NextSibling())
                        {
                            if (currentTag != tag.GetChildWithTag("t_id").Content)
                            {
                                currentTag = tag.GetChildWithTag("t_id").Content;
                                tagFields["tag"] = currentTag;
                                tagFields["serverFK"] = serverFK;
                                // The description is null for the lookup, as for the server.
                                tagFields["description"] = null;
                                // -1 again means not found, and only then is t_d read and the tag
                                // added under the current serverFK.
                                tagFK = dbUtil.RetreiveRecordID("tag", tagFields);
                            
                                if (tagFK == -1)
                                {
                                    tagFields["description"] = tag.GetChildWithTag("t_d").Content;
                                    tagFK = dbUtil.AddRecord("tag", tagFields);
                                }
                            }
                    
                            for(reading = tag.GetChildWithTag("r"); reading != null; reading = reading.NextSibling())
                            {
                                // reading and batchFK are nulled before the lookup and filled in
                                // after it, so the lookup sees tagFK and dateStamp with the same
                                // field set for each reading.
                                readingFields["reading"] = null;
                                readingFields["batchFK"] = null;
                                readingFields["tagFK"] = tagFK;

                                DateTimeStyles style;
                                // A value ending in "Z" is converted to UTC; any other value is
                                // taken as local time, so two files with the same clock time but
                                // different suffixes can store different stamps.
                                if (reading.GetChildWithTag("d").Content.EndsWith("Z"))
                                {
                                    style = DateTimeStyles.AdjustToUniversal;
                                }
                                else
                                {
                                    style = DateTimeStyles.AssumeLocal;
                                }

                                // The stamp is parsed with the UI culture, then rebuilt as text in
                                // the current culture with seconds dropped: 10:15:42 and 10:15:59
                                // both become 10:15, so readings within one minute of a tag match
                                // the same row.
                                readingFields["dateStamp"] = this.TruncateToMinutesOnly(
                                    DateTime.Parse(
                                    reading.GetChildWithTag("d").Content,
                                    System.Globalization.CultureInfo.CurrentUICulture,
                                    style)); 

                                readingFK = dbUtil.RetreiveRecordID("reading", readingFields);

                                readingFields["reading"] = reading.GetChildWithTag("v").Content;
                                readingFields["batchFK"] = batchFK;

                                // Not found inserts the reading; found sets ID for UpdateRecord
                                // and clears it again so the next reading's lookup does not carry
                                // the previous row's ID.
                                if (readingFK == -1)
                                {
                                    readingFK = dbUtil.AddRecord("reading", readingFields);
                                }
                                else
                                {
                                    readingFields["ID"] = readingFK;
                                    readingFK = dbUtil.UpdateRecord("reading", readingFields);
                                    readingFields["ID"] = null;
                                }
                            }
                        }
                    }
                }
            }
            // Shown whether or not the profile was verified and anything was written.
            MessageBox.Show("Done...");
        }

        // this essential "removes seconds and milliseconds", while retaining the date and time portions as desired.
        private string TruncateToMinutesOnly(DateTime date)
        {
            // The short date and short time patterns of the current culture are used; for example
            // en-US gives hours and minutes with no seconds, and the result is a string, not a
            // DateTime.
            string dateString = date.ToShortDateString() + " " + date.ToShortTimeString();

            return dateString;
        }

        /// <summary>
        /// Each Setup method only seeds starting keys; PushFile overwrites them and adds further
        /// ones such as profileFK and description.
        /// </summary>
        private Dictionary<string, object> SetupServerFields()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            dictionary.Add("name", "");
            return dictionary;
        }

        private Dictionary<string, object> SetupProfileFields()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            dictionary.Add("uniqueName", "");
            return dictionary;
        }

        private Dictionary<string, object> SetupTagFields()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            dictionary.Add("serverFK", 0);
            dictionary.Add("tag", "");
            return dictionary;
        }

        private Dictionary<string, object> SetupBatchFields()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            dictionary.Add("batchNumber", 0);
            dictionary.Add("dateStamp", DateTime.Now);
            return dictionary;
        }

        private Dictionary<string, object> SetupReadingFields()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            // ID starts as null and is set only for the update of an existing reading.
            dictionary.Add("ID", null);
            dictionary.Add("tagFK", 0);
            dictionary.Add("batchFK", 0);
            dictionary.Add("dateStamp", DateTime.Now);
            dictionary.Add("reading", 0);
            return dictionary;
        }

        /// <summary>
        /// Removes the group separators ("1,234" becomes "1234") before selecting everything; it
        /// relies on the initial "0" and LostFocus always leaving text that parses.
        /// </summary>
        private void txtMaxReadingRecords_GotFocus(object sender, EventArgs e)
        {
            // select all
            txtMaxReadingRecords.Text = long.Parse(txtMaxReadingRecords.Text, System.Globalization.NumberStyles.AllowThousands).ToString();
            txtMaxReadingRecords.SelectionStart = 0;
            txtMaxReadingRecords.SelectionLength = txtMaxReadingRecords.Text.Length;
        }

        /// <summary>
        /// TryParse uses plain integer style, so typed text with group separators such as "1,234"
        /// fails and becomes "0"; "1234" becomes "1,234", while "-5", empty text and "abc" all
        /// become "0".
        /// </summary>
        private void txtMaxReadingRecords_LostFocus(object sender, EventArgs e)
        {
            string value = txtMaxReadingRecords.Text;

            if (value.Trim().Length > 0)
            {
                long d;
                if (long.TryParse(value, out d))
                {
                    // verify positive and whole
                    if (d >= 0)
                    {
                        txtMaxReadingRecords.Text = String.Format("{0:#,##0}", long.Parse(value, System.Globalization.NumberStyles.AllowThousands));
                    }
                    else
                    {
                        txtMaxReadingRecords.Text = "0";
                    }
                }
                else
                {
                    txtMaxReadingRecords.Text = "0";
                }
            }
            else
            {
                // clear
                txtMaxReadingRecords.Text = "0";
            }
        }

        private void txtMaxReadingRecords_TextChanged(object sender, EventArgs e)
        {

        }

        private void btnEditTranslations_Click(object sender, EventArgs e)
        {
            // The dialog starts from the current XML and is disposed by the using block; its
            // result is kept only when not canceled.
            using (WIMSCacheNameTranslation dialog = new WIMSCacheNameTranslation())
            {
                dialog.TranslationListInXML = translationListXML; 
                dialog.ShowDialog(this);
                if (!dialog.Canceled)
                {
                    translationListXML = dialog.TranslationListInXML;
                }
            }
        }
    }
}
