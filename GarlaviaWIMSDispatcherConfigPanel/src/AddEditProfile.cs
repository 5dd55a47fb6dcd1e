/*
 * Provides the dialog for adding a profile to a ProfilesSection or editing one already in it. The
 * constructor fills the source and target drop-downs. A committed choice builds a ConfigManager
 * through getManager and puts that manager's new control into the matching panel. Populate
 * prepares the form for editing: it maps each stored Type to a manager through getManagerByType
 * and loads the saved settings into the panels. btnSave_Click validates the general fields, has
 * each manager verify and save its settings, then puts the result into Profiles and closes. The
 * handlers share the two manager fields and EditingProfileName, and Populate must run before the
 * user saves for an edit to replace the old entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Garlavia.WIMS.Interfaces.Dispatcher.Config;
using System.IO;
using GarlaviaWIMSDispatcherConfigPanel.Properties;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    public partial class AddEditProfile : Form
    {
        #region members

        /// <summary>
        /// Null until the user commits a source type or Populate loads one, and btnSave_Click
        /// refuses to save while it is null. A committed selection replaces it with a new instance.
        /// </summary>
        public ConfigManager sourceConfigManager;
        public ConfigManager targetConfigManager;
        /// <summary>
        /// Name the profile had when Populate was called. Save compares the typed name against it
        /// and uses it to find the entry to remove.
        /// </summary>
        private string EditingProfileName;
        /// <summary>
        /// Section given to the constructor. Its Profiles collection is looked up by name during
        /// validation and changed only when a save succeeds.
        /// </summary>
        private ProfilesSection ProfileConfigurationSection;

        #endregion
        /// <summary>
        /// Set true only by Populate. Save reads it to allow the original name and to remove the
        /// old entry before adding the new one.
        /// </summary>
        public bool Editing { get; set; }

        public AddEditProfile(ProfilesSection profSection)
        {
            // Controls must exist before the Items calls below can fill the combo boxes.
            InitializeComponent();
            // Constructing the form.
            ProfileConfigurationSection = profSection;

            // Populating the first Combobox.
            cmbSource.Items.Add("File System");
            // Each display string added to either combo box must equal a case label in getManager,
            // or committing that choice shows the not-found message.
            cmbTarget.Items.Add("File System");

            cmbSource.Items.Add("SFTP");
            cmbTarget.Items.Add("SFTP");

            cmbSource.Items.Add("FTP");
            cmbTarget.Items.Add("FTP");

            // The last two entries are added only to cmbTarget, so they cannot be chosen as a
            // source.
            cmbTarget.Items.Add("WIMS Cache");

            cmbTarget.Items.Add("SIMPLEMSSQLDB");
        }

        /// <summary>
        /// Checks run top to bottom, and the first failure shows a message and returns, so nothing
        /// in the section changes until every check and both manager saves pass.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            #region verification of profile name and convenience items
            int transferAttempts =0;
            // Built fresh on each click, so a failed attempt leaves no partial profile behind.
            ProfileElement tempElement = new ProfileElement();

            // Verifying that everything has a valid setting.
            if (sourceConfigManager == null)
            {
                MessageBox.Show("Please select a source type.");
                return;
            }
            if (targetConfigManager == null)
            {
                MessageBox.Show("Please select a target type.");
                return;
            }
            if (txtName.Text == null || txtName.Text == "")
            {
                MessageBox.Show("Profile Settings Name must be set!");
                return;
            }
            // Keeping the original name is allowed while editing. Editing "Nightly" and saving it
            // as "Nightly" passes even though Profiles["Nightly"] exists, but renaming it to
            // another profile's name is refused.
            if (Editing)
            {
                if (txtName.Text != EditingProfileName && ProfileConfigurationSection.Profiles[txtName.Text] != null)
                {
                    MessageBox.Show("Profile name already exists! Please choose a new name.");
                    return;
                }
            }
            else if (ProfileConfigurationSection.Profiles[txtName.Text] != null)
            {
                MessageBox.Show("Profile name already exists! Please choose a new name.");
                return;
            }


            if (txtDescription.Text == null || txtDescription.Text == "")
            {
                MessageBox.Show("Please enter a description.");
                return;
            }
            if (chbArchiveEnabled.Checked)
            {
                if (txtArchivePath.Text == null || txtArchivePath.Text == "")
                {
                    MessageBox.Show("Please Select an Archive Path or disable archiving.");
                    return;
                }
                // The archive directory must already exist when Save is clicked.
                if (!Directory.Exists(txtArchivePath.Text))
                {
                    MessageBox.Show("Please enter a valid Archive Path.");
                    return;
                }
            }

            //null and integer check

            if (txtTransferAttempts.Text == null || txtTransferAttempts.Text == "" || !int.TryParse(txtTransferAttempts.Text, out transferAttempts))
            {
                // Shown when the box is empty or its text is not a whole number that fits in an
                // int. Text like "-3" parses and passes.
                MessageBox.Show("Please enter a number into Transfer Retry Count.");
                return;
            }
            if (cmbSource.SelectedItem == null || cmbSource.SelectedItem.ToString() == "")
            {
                MessageBox.Show("Please specify a valid Verbosity (0-9).");
                return;
            }

            int pollRateValue = 0;
            if (txtPollRate.Text == null || txtPollRate.Text == "" || !int.TryParse(txtPollRate.Text, out pollRateValue))
            {
                // The designer starts this box at "30". Any int that parses is accepted, including
                // zero.
                MessageBox.Show("Please specify a valid Poll Rate in seconds.");
                return;
            }
            #endregion
            // Now we can save the profile.

            tempElement.Name = txtName.Text;
            tempElement.Description = txtDescription.Text;
            tempElement.IsEnabled = chbEnabled.Checked;
            
            tempElement.FileSearchPattern = txtFilePattern.Text;
            // An empty pattern box still gives an empty string from Text, and the stored pattern
            // is then that empty string.
            if (txtFilePattern.Text == null) {tempElement.FileSearchPattern = "";}

            tempElement.ArchiveSettings.IsEnabled = chbArchiveEnabled.Checked;
            // The path is stored even when archiving is unchecked, so a disabled archive keeps the
            // last path typed.
            tempElement.ArchiveSettings.Path = txtArchivePath.Text;
            tempElement.GeneralTransferSettings.ReconnectAttempts = transferAttempts;
            tempElement.PollRate = pollRateValue;


            try
            {
                // Save is only called once the manager's own checks pass; a failed check leaves
                // Source unset and the dialog open.
                if (Verify(sourceConfigManager, "Source"))
                {
                    // The single overwrite checkbox is written to both the source and the target
                    // settings.
                    tempElement.Source = sourceConfigManager.Save();
                    tempElement.Source.OverWrite = chbOverwrite.Checked;
                }
                else
                {
                    return;
                }
            }
            catch (ControlIsNullException)
            {
                // Verify already catches these exception types when they come from manager.Verify,
                // so these catches only see ones thrown by Save.
                MessageBox.Show("Source usercontrol is null. Please verify that you have selected a target.");
                return;
            }
            catch (IncorrectControlExecption)
            {
                MessageBox.Show("Source usercontrol type does not match corrosponding ManagerType. Please verify that you have selected a target.");
                return;
            }
            catch (Exception exc)
            {
                MessageBox.Show("Unhandled Exception in AddEditProfiles.Save while saving source. Exception message: " + exc.Message);
                // Rethrown after the message, so the exception leaves the click handler.
                throw;
            }


            try
            {
                if (Verify(targetConfigManager, "Target"))
                {
                    tempElement.Target = targetConfigManager.Save();
                    tempElement.Target.OverWrite = chbOverwrite.Checked;
                }
                else
                {
                    return;
                }
            }
            catch (ControlIsNullException)
            {
                MessageBox.Show("Target usercontrol is null. Please verify that you have selected a target.");
                return;
            }
            catch (IncorrectControlExecption)
            {
                MessageBox.Show("Target usercontrol type does not match corrosponding ManagerType. Please verify that you have selected a target.");
                return;
            }
            catch (Exception exc)
            {
                MessageBox.Show("Unhandled Exception in AddEditProfiles.Save while saving target. Exception message: " + exc.Message);
                throw;
            }

    
            // Verify shows its own message and returns false without throwing; the returns above
            // then keep the profile unsaved and the dialog open so the user can correct the tab.
            if ( targetConfigManager.Verified && sourceConfigManager.Verified)
            {
                // Removing the old entry by its original name before Add means a renamed profile
                // does not leave its old copy behind. A new profile skips this because Editing is
                // false.
                if(Editing)
                    ProfileConfigurationSection.Profiles.Remove(ProfileConfigurationSection.Profiles[EditingProfileName]);
                ProfileConfigurationSection.Profiles.Add(tempElement);
                this.Close();
            }
        }

        /// <summary>
        /// Wraps manager.Verify for one tab and prefixes each message with whichTab. Known failures
        /// return false. When nothing throws, it returns manager.Verified, so a Verify that leaves
        /// Verified false also blocks the save.
        /// </summary>
        private bool Verify(ConfigManager manager, string whichTab)
        {
            try
            {
                manager.Verify();
            }
            catch (VerifyFailedException VFExc)
            {
                MessageBox.Show(whichTab + " verification failed. " + VFExc.Message);
                return false;
            }
            catch (ControlIsNullException)
            {
                MessageBox.Show(whichTab + " usercontrol is null. Please verify that you have selected a target.");
                return false;
            }
            catch (IncorrectControlExecption)
            {
                MessageBox.Show(whichTab + " usercontrol type does not match corrosponding ManagerType. Please verify that you have selected a target.");
                return false;
            }
            catch (Exception exc)
            {
                MessageBox.Show("Unhandled Exception in AddEditProfiles.Save while verifying " + whichTab + ". Exception message: " + exc.Message);
                throw;
            }

            return manager.Verified;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// A null element returns at once and leaves Editing false, so a later save adds a new
        /// profile. Both commit handlers are detached while the fields are set and attached again
        /// at the end. They stay detached if an exception is rethrown.
        /// </summary>
        public void Populate(ProfileElement element)
        {
            if (element == null) { return; }
            EditingProfileName = element.Name;
            Editing = true;

            cmbSource.SelectionChangeCommitted -= this.cmbSource_SelectionChangeCommitted;
            cmbTarget.SelectionChangeCommitted -= this.cmbTarget_SelectionChangeCommitted;

            /* setting up the source */
            try
            {
                // The stored Type string picks the manager class. Load returns a control filled
                // from the saved settings, and that control is placed in the panel.
                sourceConfigManager = getManagerByType(element.Source.Type);
                sourceConfigManager.ManagerType = ManagerTypes.Source;
                // FindString matches a case-insensitive prefix and FindStringExact below needs the
                // whole string. Either returns -1 when nothing matches, which leaves no item
                // selected.
                cmbSource.SelectedIndex =  cmbSource.FindString(sourceConfigManager.Name);
                this.panelSource.Controls.Add(sourceConfigManager.Load(element.Source));
            }
            catch (ManagerNotFoundException)
            {
                // After this message the source tab stays empty and sourceConfigManager keeps its
                // previous value, which is null on a fresh form, so Save then asks for a source
                // type.
                MessageBox.Show("The configManager corrosponding to the selected source type was not found! This could be caused by a bug in the software or a corrupt installation. Will not load this tab.");
            }
            catch (Exception exc)
            {
                MessageBox.Show("Unhandled Exception in AddEditProfiles.Populate. Exception message: " + exc.Message);
                throw;
            }


            /* setting up the target */
            try
            {
                targetConfigManager = getManagerByType(element.Target.Type);
                targetConfigManager.ManagerType = ManagerTypes.Target;
                cmbTarget.SelectedIndex = cmbTarget.FindStringExact(targetConfigManager.Name);
                this.panelTarget.Controls.Add(targetConfigManager.Load(element.Target));
            }
            catch (ManagerNotFoundException)
            {
                MessageBox.Show("The configManager corrosponding to the selected target type was not found! This could be caused by a bug in the software or a corrupt installation. Will not load this tab.");
            }
            catch (Exception exc)
            {
                MessageBox.Show("Unhandled Exception in AddEditProfiles.Populate. Exception message: " + exc.Message);
                Close();
                throw;
            }


            // The general fields are filled only after both tabs, so they are set even when a
            // manager was not found.
            txtName.Text = element.Name;
            txtDescription.Text = element.Description;
            chbEnabled.Checked = element.IsEnabled;
            txtFilePattern.Text = element.FileSearchPattern;
            chbArchiveEnabled.Checked = element.ArchiveSettings.IsEnabled;
            txtArchivePath.Text = element.ArchiveSettings.Path;
            txtTransferAttempts.Text = element.GeneralTransferSettings.ReconnectAttempts.ToString();
            // The checkbox takes only the target's OverWrite value, although Save writes it back
            // to both sides.
            chbOverwrite.Checked = element.Target.OverWrite;
            txtPollRate.Text = element.PollRate.ToString();

            cmbSource.SelectionChangeCommitted += this.cmbSource_SelectionChangeCommitted;
            cmbTarget.SelectionChangeCommitted += this.cmbTarget_SelectionChangeCommitted;

        }   //end Populate

        /// <summary>
        /// Replaces the source settings with a blank control for the newly chosen type. Anything
        /// already entered in the old control is disposed and lost.
        /// </summary>
        public void cmbSource_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Clearing out all the controls.

            foreach (UserControl control in panelSource.Controls)
            {
                panelSource.Controls.Remove(control);
                control.Dispose();
            }

            // Populating the panel to house the selected configManager
            try
            {
                // If the lookup throws, the assignment is skipped. The panel is already empty
                // while the previous manager stays in the field.
                sourceConfigManager = getManager(cmbSource.SelectedItem.ToString());
                sourceConfigManager.ManagerType = ManagerTypes.Source;
            }
            catch (ManagerNotFoundException)
            {
                MessageBox.Show("The configManager corrosponding to the selected target or source type was not found! This could be caused by a bug in the software or a corrupt installation.");
                return;
            }
            panelSource.Controls.Add(sourceConfigManager.NewControl());
        }

        /// <summary>
        /// Same steps as the source handler, applied to the target panel and targetConfigManager.
        /// </summary>
        public void cmbTarget_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Clearing out all the controls.

            foreach (UserControl control in panelTarget.Controls)
            {
                panelTarget.Controls.Remove(control);
                control.Dispose();
            }

            // Populating the panel to house the selected configManager
            try
            {
                targetConfigManager = getManager(cmbTarget.SelectedItem.ToString());
                targetConfigManager.ManagerType = ManagerTypes.Target;
            }
            catch (ManagerNotFoundException)
            {
                MessageBox.Show("The configManager corrosponding to the selected target or source type was not found! This could be caused by a bug in the software or a corrupt installation.");
                return;
            }
            panelTarget.Controls.Add(targetConfigManager.NewControl());
        }

        /// <summary>
        /// Maps drop-down display text to a new manager instance. Each call creates a separate
        /// object, and text with no matching case throws ManagerNotFoundException.
        /// </summary>
        private ConfigManager getManager(string whichManager) //goes from DropDown item to manager type
        {
            ConfigManager retMe;
            switch (whichManager)
            {
                case "File System":
                    retMe = new FileSystemManager();
                    break;
                case "SFTP":
                    retMe = new SFTPManager();
                    break;
                case "FTP":
                    retMe = new FTPManager();
                    break;
                case "WIMS Cache":
                    retMe = new WIMSCacheManager();
                    break;
                case "SIMPLEMSSQLDB":
                    retMe = new SimpleMSSQLdbManager();
                    break;
                default:
                    throw new ManagerNotFoundException("Could not find manager related to name: " + whichManager);
            }

            return retMe;
        }            

        /// <summary>
        /// Maps a saved element Type to a manager by comparing it with each manager class's
        /// ElementType in turn. The first equal value wins, and no match throws
        /// ManagerNotFoundException.
        /// </summary>
        private ConfigManager getManagerByType(string whichManager) //goes from saved config name to manager type
        {
            ConfigManager retMe;
            if (whichManager == FileSystemManager.ElementType)
            {
                retMe = new FileSystemManager();
            }
            else if (whichManager == SFTPManager.ElementType)
            {
                retMe = new SFTPManager();
            }
            else if (whichManager == FTPManager.ElementType)
            {
                retMe = new FTPManager();
            }
            else if (whichManager == WIMSCacheManager.ElementType)
            {
               retMe = new WIMSCacheManager();
            }
            else if (whichManager == SimpleMSSQLdbManager.ElementType)
            {
                retMe = new SimpleMSSQLdbManager();
            }
            else
            {
                throw new ManagerNotFoundException("Could not find manager related to type: " + whichManager);
            }

            return retMe;
        }

        private void btnArchiveBrowser_Click(object sender, System.EventArgs e)
        {
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                // The dialog result is not checked. The text box changes only when SelectedPath
                // names an existing directory, so cancelling with an empty path leaves it as it
                // was.
                fbd.ShowDialog();
                if (Directory.Exists(fbd.SelectedPath))
                {
                    txtArchivePath.Text = fbd.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Empty, but the designer subscribes it to SelectedIndexChanged, so deleting it also means
        /// removing that subscription.
        /// </summary>
        private void cmbTarget_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }

        private void btnShowHelp_Click(object sender, EventArgs e)
        {
            // Opens help.chm at the fixed topic id given here, with the form as the help owner.
            Help.ShowHelp(this, "help.chm",HelpNavigator.TopicId,"12658");
        }

        /// <summary>
        /// Empty, and it is wired by the designer the same way as the target handler.
        /// </summary>
        private void cmbSource_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
    }
}
