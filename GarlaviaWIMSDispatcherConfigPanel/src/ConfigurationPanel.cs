/*
 * Provides a Windows Forms panel that edits a profiles configuration section, rewrites a log4net
 * settings file and starts or stops a Windows service. The constructor sets up logging, starts a
 * half-second timer that polls the service status, and builds the designer controls. It then
 * creates dispatcher.config beside the executable if that file is missing, reads the
 * "GarlaviaWimsProfiles" section and calls LoadForm. The Add, Edit, Remove and logging handlers
 * change ProfileConfigurationSection, which every handler shares, and then call SaveConfig.
 * SaveConfig goes through CopyConfig before writing the executable's configuration, and LoadForm
 * rebuilds the grid from the section afterwards.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Garlavia.WIMS.Interfaces.Dispatcher.Config.CustomTargets.DB;

using log4net;
using log4net.Config;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using System.ServiceProcess;
using System.Globalization;
using System.Reflection;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    public partial class ConfigurationPanel : Form
    {
        /// <summary>
        /// Section every handler reads and edits; null means loading failed. CopyConfig replaces it
        /// with a detached copy on each save, so handlers read the field afresh instead of keeping
        /// the old object.
        /// </summary>
        private ProfilesSection ProfileConfigurationSection;
        /// <summary>
        /// Backs the grid; LoadForm builds a new list and rebinds it each time, so rows are rebuilt
        /// from the section rather than edited in place.
        /// </summary>
        private BindingList<ProfileData> profileList;
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, which lets the handler set label and
        /// button properties directly.
        /// </summary>
        private System.Windows.Forms.Timer RefreshServiceStatus;

        /// <summary>
        /// Named logger for the panel; its level and appenders come from whatever configuration
        /// XmlConfigurator loaded.
        /// </summary>
        private ILog Logger;


        /// <summary>
        /// Logger is assigned to appender defined in Config/dispatcherLogging.config.
        /// </summary>
        public ConfigurationPanel()
        {
            // force log4net to initialize using the info in the config file
            XmlConfigurator.Configure();
            // Logger name "DispatcherConfigurator" appears in each line through the %logger token
            // of the layout that SaveLoggingConfig writes.
            this.Logger = LogManager.GetLogger("DispatcherConfigurator");
            this.Logger.Info("Initializing.");

            // Created before InitializeComponent, but Tick is delivered through the message loop,
            // which cannot run until the constructor returns, so the controls exist by the first
            // tick.
            this.RefreshServiceStatus = new System.Windows.Forms.Timer();
            this.RefreshServiceStatus.Tick += new EventHandler(this.RefreshServiceStatus_Tick);
            // Polls every 500 ms, the same interval the start and stop loops sleep between
            // refreshes.
            this.RefreshServiceStatus.Interval = 500;
            this.RefreshServiceStatus.Start();

            InitializeComponent();

            DateTime.ParseExact("02212012", "MMddyyyy", CultureInfo.CurrentCulture);

            // check for this file in order to prevent overwriting of an existing file.
            string FilePath = System.Windows.Forms.Application.StartupPath + @"\dispatcher.config";
            // Appends the product version to the title; the error MessageBox below uses this title
            // as its caption.
            this.Text += " version " + System.Windows.Forms.Application.ProductVersion;

            // Create an initial dispatcher.config if it doesn't already exist
            if (!File.Exists(FilePath))
            {
                // Declared outside the try so the XmlWriter below can wrap the stream.
                FileStream fileWriter = null;
                try
                {
                    // Only reached when the file does not exist, so FileMode.Create does not
                    // overwrite anything here.
                    fileWriter = new FileStream(FilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                }
                catch (System.Exception e)
                {
                    this.Logger.Fatal("Could not open up dispatcherLogging.config.", e);
                    this.Close();
                }

                // CloseOutput makes disposing the XmlWriter also close the FileStream; Indent
                // keeps the file readable for hand edits.
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.CloseOutput = true;
                settings.Indent = true;
                try
                {
                    // There is no WriteEndDocument; disposing the writer closes any elements still
                    // open.
                    using (XmlWriter writer = XmlWriter.Create(fileWriter, settings))
                    {
                        writer.WriteStartDocument();
                        // The root attributes are the same values LoadForm later reads from the
                        // section: log folder StartupPath\log, 30 days of logs, verbosity "All",
                        // and the service name and display name.
                        writer.WriteStartElement("GarlaviaWimsProfiles");      //<GarlaviaWimsProfiles 
                        writer.WriteStartAttribute("Path");                //Path=
                        writer.WriteValue(Path.Combine(System.Windows.Forms.Application.StartupPath, "log")); //<< Value of this is critical
                        writer.WriteEndAttribute();
                        writer.WriteStartAttribute("KeepLogsFor");         //KeepLogsFor=
                        writer.WriteValue(30);
                        writer.WriteEndAttribute();
                        writer.WriteStartAttribute("Verbosity");         //Verbosity=
                        writer.WriteValue("All");
                        writer.WriteEndAttribute();
                        writer.WriteStartAttribute("ServiceName");         //ServiceName=
                        // Becomes the name LoadForm gives serviceController, so every start, stop
                        // and status query targets it.
                        writer.WriteValue("GarlaviaWIMSDispatcher");              //<< Value of this is critical
                        writer.WriteEndAttribute();
                        writer.WriteStartAttribute("ServiceDisplayName");  //ServiceDisplayName=
                        writer.WriteValue("Garlavia WIMS Dispatcher");
                        writer.WriteEndAttribute();


                        // An empty Profiles element, so a new installation shows an empty grid.
                        writer.WriteStartElement("Profiles");
                        writer.WriteEndElement(); //Profiles

                        writer.WriteEndElement(); //GarlaviaWimsProfiles
                    }
                }
                catch (System.Exception e)
                {
                    this.Logger.Fatal("Cannot create initial dispatcher.config", e);
                    this.Close();
                }

            }

            // Load the profiles section from the application configuration
            try
            {
                // The `as` cast yields null if the section is missing or of another type; LoadForm
                // then returns at once and the grid stays empty.
                this.ProfileConfigurationSection = ConfigurationManager.GetSection("GarlaviaWimsProfiles") as ProfilesSection;
            }
            catch (ConfigurationErrorsException e)
            {
                // An invalid configuration is reported, the form is closed, and the return skips
                // LoadForm.
                MessageBox.Show("Could not initialize the Garlavia WIMS Dispatcher control panel - it's configuration is invalid. "
                    + "Check the 'dispatcher.config' file. Error was: "
                    + e.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Logger.Error("Could not initialize the Garlavia WIMS Dispatcher control panel.", e);

                this.Close();
                return;
            }

            // Placeholder list; LoadForm replaces it with one built from the section.
            this.profileList = new System.ComponentModel.BindingList<ProfileData>();
            this.LoadForm();
        }

        /// <summary>
        /// Loads the existing config settings, and display them on this control panel.
        /// </summary>
        private void LoadForm()
        {
            // Guard for a section that failed to load; nothing is bound or shown.
            if (this.ProfileConfigurationSection == null)
                return;

            this.profileList = new System.ComponentModel.BindingList<ProfileData>();
            // Source and target element types are looked up in the assembly that holds
            // IElementCopy. GetType with throwOnError false and ignoreCase true returns null for a
            // name it cannot find.
            Assembly configAssembly = Assembly.GetAssembly(typeof(IElementCopy));
            Type SourceType, TargetType;
            FieldInfo SourceDisplayNameField, TargetDisplayNameField;
            string source, dest;

            foreach (ProfileElement element in this.ProfileConfigurationSection.Profiles)
            {
                // The Type strings stored in each profile's Source and Target are resolved to
                // classes so their display names can be shown.
                SourceType = configAssembly.GetType(element.Source.Type, false, true);
                TargetType = configAssembly.GetType(element.Target.Type, false, true);

                // Don't allow the user to select the custom HQWEB_OPSSYS Target.
                if (TargetType == typeof(HqwebOpssysElement))
                    continue;

                // for user-friendly grid view, dynamically fetch DisplayName member
                SourceDisplayNameField = SourceType.GetField("DisplayName");
                // DisplayName is read as a public static field, so GetValue takes null for the
                // instance.
                TargetDisplayNameField = TargetType.GetField("DisplayName");
                // `as string` gives null if the field is not a string, which leaves that grid cell
                // blank.
                source = SourceDisplayNameField.GetValue(null) as string;
                dest = TargetDisplayNameField.GetValue(null) as string;

                // ProfileData's property names match the DataPropertyName values set on the grid
                // columns in the designer, which is how each value reaches its column.
                this.profileList.Add(new ProfileData(element.IsEnabled, element.Name, element.Description, source, dest));
            }

            // With AutoGenerateColumns off, only the five designer columns appear, matched by
            // DataPropertyName.
            this.dgridProfiles.AutoGenerateColumns = false;
            this.dgridProfiles.DataSource = this.profileList;
            this.txtLoggingPath.Text = this.ProfileConfigurationSection.Path;
            this.txtKeepLogsFor.Text = this.ProfileConfigurationSection.KeepLogsFor.ToString();
            // FindString does a case-insensitive prefix match and returns -1 when nothing matches,
            // which clears the selection. For example, "Warn" gives index 3 and "info" gives 2.
            this.cmbVerbosity.SelectedIndex = this.cmbVerbosity.FindString(this.ProfileConfigurationSection.Verbosity);

            // Overrides the name set in the designer with the configured one, so a renamed service
            // is controlled without rebuilding.
            serviceController.ServiceName = ProfileConfigurationSection.ServiceName;
            serviceController.DisplayName = ProfileConfigurationSection.ServiceDisplayName;
            // Logs the configured names before they are used, so a wrong name can be traced even
            // when the lookup below fails.
            Logger.Info("Service Name: " + ProfileConfigurationSection.ServiceName + "  -  Display Name: " + ProfileConfigurationSection.ServiceDisplayName);
            try
            {
                // Reading these properties can query the service manager, which raises
                // InvalidOperationException when no matching service exists; the catch reports
                // that case.
                this.lblServiceName.Text = "Service Name: " + serviceController.ServiceName + "  |  Description: " + serviceController.DisplayName;
            }
            catch (InvalidOperationException ex)
            {
                this.Logger.Error("Control Panel is looking for non existent service name.");
                this.Logger.Error(ex.ToString());
                MessageBox.Show("Control Panel is looking for non existent service name. Examine log for details, and fix your dispatcher.config");
            }
            // Clears the designer's placeholder "Feedback" text.
            this.lblUserFeedback.Text = "";
        }


        /// <summary>
        /// Saves the config nodes from a given ProfilesSection into Config/app.config
        /// </summary>
        private void SaveConfig()
        {
            System.Configuration.Configuration MyConfig;
            // ConfigurationUserLevel.None opens the executable's own configuration file rather
            // than a per-user one.
            MyConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // The loaded section is first replaced by the detached copy built in CopyConfig, whose
            // values are then written into the section that the file declares (Mono's
            // Sections.Remove keeps the declaration, so a Sections.Add of the copy is refused).
            this.CopyConfig();

            // Each value is copied onto the section the opened file already holds, so that section
            // keeps its declaration when saved.
            ProfilesSection saved = (ProfilesSection)MyConfig.GetSection("GarlaviaWimsProfiles");
            saved.Profiles = this.ProfileConfigurationSection.Profiles;
            saved.Path = this.ProfileConfigurationSection.Path;
            saved.Verbosity = this.ProfileConfigurationSection.Verbosity;
            saved.KeepLogsFor = this.ProfileConfigurationSection.KeepLogsFor;
            saved.ServiceName = this.ProfileConfigurationSection.ServiceName;
            saved.ServiceDisplayName = this.ProfileConfigurationSection.ServiceDisplayName;
            // Save writes the file back; LoadForm is called by the callers afterwards.
            MyConfig.Save();
            this.Logger.Info("Finished Saving.");
        }


        /// <summary>
        /// Adds data as a new node to the profiles section.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The dialog receives the live section and adds its profile to it directly.
            AddEditProfile addEditProfile = new AddEditProfile(this.ProfileConfigurationSection);
            addEditProfile.ShowDialog(this);

            // Saves and reloads whatever the dialog left in the section; the dialog's result is
            // not checked here.
            this.SaveConfig();
            this.LoadForm();
            this.Logger.Info("Finished Profile Add.");
        }


        /// <summary>
        /// Edits selected row.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            // validate row before updating
            if (this.dgridProfiles.SelectedCells.Count <= 0)
            {
                MessageBox.Show("Please select a row.");
                this.Logger.Error("Edit: Please select a column to edit.");
                return;
            }

            // extract data from datagridview
            ProfileData row = (ProfileData)this.dgridProfiles.Rows[this.dgridProfiles.SelectedCells[0].RowIndex].DataBoundItem;
            // Profiles are looked up by the name shown in the grid, so names act as keys; the
            // check below handles a name with no match.
            ProfileElement element = this.ProfileConfigurationSection.Profiles[row.colProfileName];

            if (element == null)
            {
                MessageBox.Show(this, "Could not find the specified profile in the configuration file.");
                this.Logger.Error("Could not find the specified profile in the configuration file: " + row.colProfileName);
            }

            // The dialog gets the whole section plus the chosen element, so edits land in the
            // section before SaveConfig copies it.
            AddEditProfile addEditProfile = new AddEditProfile(this.ProfileConfigurationSection);
            addEditProfile.Populate(element);
            addEditProfile.ShowDialog(this);

            // Saving and reloading rebuilds the grid, so a renamed profile shows its new name.
            this.SaveConfig();
            this.LoadForm();
            this.Logger.Info("Finished Editing profile: " + row.colProfileName);
        }


        /// <summary>
        /// Removes row selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            // validate row before updating
            if (this.dgridProfiles.SelectedRows.Count <= 0)
            {
                MessageBox.Show("Please select a row.");
                this.Logger.Error("Remove: Please select a column to edit.");
                return;
            }

            // extract data from datagridview
            ProfileData row = (ProfileData)this.dgridProfiles.SelectedRows[0].DataBoundItem;
            // The name is kept before LoadForm rebuilds the list, so the log line still has it.
            string name = row.colProfileName;
            ProfileElement element = this.ProfileConfigurationSection.Profiles[row.colProfileName];

            if (element == null)
            {
                MessageBox.Show("Could not find the specified profile in the configuration file.");
                this.Logger.Error("Could not find the specified profile in the configuration file: " + name);
            }

            // Only a Yes answer removes, saves and reloads; No leaves the file untouched.
            if (MessageBox.Show("Are you sure you want to remove the selected profile?", "Delete data?",
                MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // Removes from the live section; SaveConfig then copies the reduced collection
                // into the file.
                this.ProfileConfigurationSection.Profiles.Remove(element);
                this.SaveConfig();
                this.LoadForm();
                this.Logger.Info("Finished Removing Profile: " + name);
            }
        }


        /// <summary>
        /// Copies the current profiles section into a new section that is to be saved
        /// to Config/app.config.
        /// </summary>
        void CopyConfig()
        {
            // A new ProfilesSection is not attached to any configuration file; each profile is
            // added through ElementCopy, so the copy shares no element objects with the loaded
            // section.
            ProfilesSection newSection = new ProfilesSection();
            foreach (ProfileElement element in this.ProfileConfigurationSection.Profiles)
            {
                newSection.Profiles.Add((ProfileElement)element.ElementCopy());
            }
            // The scalar settings are copied one by one; any new section property must be added
            // here as well as in SaveConfig.
            newSection.Path = this.ProfileConfigurationSection.Path;
            newSection.Verbosity = this.ProfileConfigurationSection.Verbosity;
            newSection.KeepLogsFor = this.ProfileConfigurationSection.KeepLogsFor;
            newSection.ServiceName = this.ProfileConfigurationSection.ServiceName;
            newSection.ServiceDisplayName = this.ProfileConfigurationSection.ServiceDisplayName;

            // From here on, every handler works on the detached copy.
            this.ProfileConfigurationSection = newSection;
        }

        private void btnLoggingBrowse_Click(object sender, EventArgs e)
        {
            // The dialog result is not checked; the text box changes only when SelectedPath names
            // an existing folder.
            FolderBrowserDialog directory = new FolderBrowserDialog();
            directory.ShowDialog();

            if (Directory.Exists(directory.SelectedPath))
            {
                txtLoggingPath.Text = directory.SelectedPath;
            }
        }

        /// <summary>
        /// Pushes the logging tab into the section, saves it, then regenerates
        /// dispatcherLogging.config. Non-numeric text in the days box makes Int32.Parse throw
        /// FormatException before anything is saved.
        /// </summary>
        private void SaveLoggingConfig()
        {
            this.ProfileConfigurationSection.Path = this.txtLoggingPath.Text;
            this.ProfileConfigurationSection.KeepLogsFor = Int32.Parse(txtKeepLogsFor.Text);
            this.ProfileConfigurationSection.Verbosity = cmbVerbosity.Text;

            // The profiles file is written before the log4net file, so an error writing the
            // log4net file leaves the section change saved.
            this.SaveConfig();

            // dispatcherLogging.config is written in the folder of the executing assembly.
            string log4netlocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            FileStream fileWriter = null;
            try
            {
                // FileMode.Create replaces any existing file completely, so the whole log4net
                // setup is rewritten on each save.
                fileWriter = new FileStream(Path.Combine(log4netlocation, "dispatcherLogging.config"), System.IO.FileMode.Create, System.IO.FileAccess.Write);
            }
            catch (System.Exception e)
            {
                Logger.Error("Could not open up dispatcherLogging.config.", e);
            }

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = true;
            settings.Indent = true;
            try
            {
                using (XmlWriter writer = XmlWriter.Create(fileWriter, settings))
                {
                    writer.WriteStartDocument();
                    // Writes a root logger whose level and appender reference name the single
                    // appender defined below.
                    writer.WriteStartElement("log4net");      //<log4net
                    writer.WriteStartElement("root");      //<root
                    writer.WriteStartElement("level");      //<level
                    writer.WriteStartAttribute("value");      //value=
                    // The combo items match log4net level names, so the chosen text is used as the
                    // root level as is.
                    writer.WriteValue(cmbVerbosity.Text);      //<< Value of this is critical
                    writer.WriteEndAttribute();
                    writer.WriteEndElement(); //level
                    writer.WriteStartElement("appender-ref");      //<appender-ref
                    writer.WriteStartAttribute("ref");      //ref=
                    writer.WriteValue("DispatcherLog");
                    writer.WriteEndAttribute();
                    writer.WriteEndElement(); //appender-ref
                    writer.WriteEndElement(); // root
                    writer.WriteStartElement("appender");      //<appender
                    writer.WriteStartAttribute("name");      //name=
                    writer.WriteValue("DispatcherLog");
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("type");      //type=
                    writer.WriteValue("log4net.Appender.RollingFileAppender");
                    writer.WriteEndAttribute();
                    // log4net's MinimalLock opens the file only for each write, so other processes
                    // can write to the same log.
                    writer.WriteStartElement("lockingModel");      //<lockingModel
                    writer.WriteStartAttribute("type");      //type=
                    writer.WriteValue("log4net.Appender.FileAppender+MinimalLock");
                    writer.WriteEndAttribute();
                    writer.WriteEndElement(); //lockingModel
                    writer.WriteStartElement("layout");      //<layout
                    writer.WriteStartAttribute("type");      //type=
                    writer.WriteValue("log4net.Layout.PatternLayout");
                    writer.WriteEndAttribute();
                    writer.WriteStartElement("conversionPattern");      //<conversionPattern
                    writer.WriteStartAttribute("value");      //value=
                    writer.WriteValue("%date [%logger][%level]: %message%newline");
                    writer.WriteEndAttribute();
                    writer.WriteEndElement(); //conversionPattern
                    writer.WriteEndElement(); //layout
                    writer.WriteStartElement("file");      //<file
                    writer.WriteStartAttribute("type");      //type=
                    writer.WriteValue("log4net.Util.PatternString");
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("value");      //value=
                    // PatternString expands %date{yyyyMMdd} in the file name, so each day's file
                    // is DispatcherServiceLog_ plus the year, month and day under the chosen
                    // folder.
                    writer.WriteValue(Path.Combine(txtLoggingPath.Text, "DispatcherServiceLog_%date{yyyyMMdd}.log"));  //<< Value of this is critical
                    writer.WriteEndAttribute();
                    writer.WriteEndElement(); //file
                    writer.WriteStartElement("appendToFile");      //<appendToFile
                    writer.WriteStartAttribute("value");      //value=
                    writer.WriteValue("true");
                    writer.WriteEndAttribute();
                    writer.WriteEndElement(); //appendToFile
                    writer.WriteStartElement("rollingStyle");      //<rollingStyle
                    writer.WriteStartAttribute("value");      //value=
                    // With Date rolling and the yyyyMMdd pattern below, a new file begins each
                    // calendar day.
                    writer.WriteValue("Date");      //<< Value of this is critical
                    writer.WriteEndAttribute();
                    writer.WriteEndElement(); //rollingStyle
                    writer.WriteStartElement("datePattern");      //<datePattern
                    writer.WriteStartAttribute("value");      //value=
                    writer.WriteValue("yyyyMMdd");
                    writer.WriteEndAttribute();
                    writer.WriteEndElement(); //datePattern
                    writer.WriteEndElement(); //appender
                    writer.WriteEndElement(); //log4net
                    writer.WriteEndDocument();
                }
            }
            catch (System.Exception e)
            {
                Logger.Error("Error while saving Config Files.", e);
            }

        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The success message is shown after SaveLoggingConfig returns; write errors inside it
            // are only logged.
            SaveLoggingConfig();
            MessageBox.Show("Save Sucessfull!");
        }

        /// <summary>
        /// Logging settings are saved on every close, so edits on the logging tab are kept even
        /// without pressing Save.
        /// </summary>
        private void ConfigurationPanel_FormClosed(object sender, FormClosedEventArgs e)
        {
            // SaveLoggingConfig, called below, does not use the controller or timer, so disposing
            // them first is fine.
            serviceController.Dispose();
            RefreshServiceStatus.Dispose();
            Logger.Info("Exiting.");
            SaveLoggingConfig();
        }

        private void btnServiceStart_Click(object sender, EventArgs e)
        {
            lblUserFeedback.Text = "";
            this.Cursor = Cursors.WaitCursor;
            // The logging files are rewritten before the start request.
            SaveLoggingConfig();

            try
            {
                // Start only sends the request; the loop polls every 500 ms on the UI thread until
                // the state leaves StartPending, and the form does not respond meanwhile.
                serviceController.Start();
                serviceController.Refresh();
                while (serviceController.Status == ServiceControllerStatus.StartPending)
                {
                    System.Threading.Thread.Sleep(500);
                    serviceController.Refresh();
                }
                // Any settled state other than Running, for example Stopped after a failed start,
                // is reported to the user.
                if (serviceController.Status != ServiceControllerStatus.Running)
                {
                    MessageBox.Show("Service was not started, please check machine's Event Log");
                }
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error("Could not start the service: " + ex.Message);
                string exMsg = ex.Message;
                // Service errors often carry a more specific inner exception, which is appended to
                // the feedback text.
                if (ex.InnerException != null)
                {
                    exMsg += "\n\n" + ex.InnerException;
                }
                lblUserFeedback.Text = "ERROR: \n\n" + exMsg;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void btnServiceStop_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            lblUserFeedback.Text = "";
            try
            {
                // Mirrors the start handler: poll every 500 ms until the state leaves StopPending,
                // then check it.
                serviceController.Stop();
                serviceController.Refresh();
                while (serviceController.Status == ServiceControllerStatus.StopPending)
                {
                    System.Threading.Thread.Sleep(500);
                    serviceController.Refresh();
                }
                if (serviceController.Status != ServiceControllerStatus.Stopped)
                {
                    MessageBox.Show("Service was NOT stopped, please see computer's Event Log for details");
                }
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error("Could not stop the service: " + ex.Message);
                string exMsg = ex.Message;
                if (ex.InnerException != null)
                {
                    exMsg += "\n\n" + ex.InnerException;
                }
                lblUserFeedback.Text = "ERROR: \n\n" + exMsg;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void btnServiceRestart_Click(object sender, EventArgs e)
        {
            lblUserFeedback.Text = "";
            SaveLoggingConfig();
            // Calling the handlers directly runs them in order; the stop handler waits for the
            // stop to finish before the start request is sent.
            btnServiceStop_Click(null, null);
            btnServiceStart_Click(null, null);
        }

        private void RefreshServiceStatus_Tick(object sender, EventArgs e)
        {
            // Status is cached by ServiceController, so Refresh is needed for each tick to show
            // the current state.
            serviceController.Refresh();
            try
            {
                switch (serviceController.Status)
                {
                    // Pending states are grouped with the state they lead to, which also disables
                    // the button for the action already in progress.
                    case ServiceControllerStatus.StartPending:
                    case ServiceControllerStatus.Running:
                        lblStatus.BackColor = System.Drawing.Color.Green;
                        this.btnServiceStart.Enabled = false;
                        this.btnServiceStop.Enabled = true;
                        break;
                    case ServiceControllerStatus.Stopped:
                    case ServiceControllerStatus.StopPending:
                        this.btnServiceStart.Enabled = true;
                        this.btnServiceStop.Enabled = false;
                        lblStatus.BackColor = System.Drawing.Color.Red;
                        break;
                    // Paused and the continue/pause pending states only change the colour and
                    // leave both buttons as they were.
                    default:
                        lblStatus.BackColor = System.Drawing.Color.LightYellow;
                        break;
                }
                // Enum.GetName gives the member name, for example "StopPending".
                lblStatus.Text = Enum.GetName(typeof(ServiceControllerStatus), serviceController.Status);
            }
            catch (InvalidOperationException)
            {
                // Status throws InvalidOperationException when the service cannot be found, so a
                // missing service shows as a red "Unknown".
                lblStatus.BackColor = System.Drawing.Color.Red;
                lblStatus.Text = "Unknown";
            }
        }

        private void btnShowHelp_Click(object sender, EventArgs e)
        {
            // Opens help.chm on its index page at the keyword "How To".
            Help.ShowHelp(this, "help.chm", HelpNavigator.Index, "How To");
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // Opens the same help page as btnShowHelp_Click.
            Help.ShowHelp(this, "help.chm", HelpNavigator.Index, "How To");
        }
    }
}
