/*
 * Links a SimpleMSSQLdbControl editor to WIMSCacheElement settings and to the cache database they
 * point at. NewControl or Load builds the control and stores it in m_myControl, and Save and
 * Verify read from that stored control, so one of the first two must run before them. Load and
 * Save open connections through CacheConnection to read or write the maximum reading-record count,
 * while CheckProfile looks up a profile row by its unique name and can add one. CacheConnection
 * does not throw when opening fails: it puts the message in ManagerError and returns the closed
 * connection, and the other methods test its State before using it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using log4net;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// This Cache Manager has the sole responsibility of managing the cache connection strings
    /// and only that.
    /// </summary>
    public class WIMSCacheManager : ConfigManager
    {
        /// <summary>
        /// The type name of the element handled by this manager.
        /// </summary>
        public static string ElementType = typeof(WIMSCacheElement).ToString();

        /// <summary>
        /// The default name for this manager
        /// </summary>
        public const string getName = "WIMS Cache";
        public ILog Logger;
        /// <summary>
        /// Text of the last failure: CacheConnection stores only ex.Message, CheckProfile stores
        /// the full ex.ToString(). CheckProfile clears it at its start, and Verify shows it to the
        /// user.
        /// </summary>
        public string ManagerError = string.Empty;
        /// <summary>
        /// Holds the ID found by the last lookup in CheckProfile, or -1 when none was found. It is
        /// set before any insert, so after a profile is added it still holds -1 rather than the new
        /// ID.
        /// </summary>
        public int FoundProfileID = -1;

        /// <summary>
        /// Constructor.
        /// </summary>
        public WIMSCacheManager()
        {
            // No control exists until NewControl or Load creates one; Save throws while this stays
            // null.
            m_myControl = null;
            m_name = WIMSCacheManager.getName;
            m_ControlType = typeof(SimpleMSSQLdbControl);
            m_CustomElementType = typeof(WIMSCacheElement);

            Logger = LogManager.GetLogger(this.Name);
            Logger.Info("Initializing Cache Manager.");
        }

        /// <summary>
        /// This method creates a new object and returns it.
        /// This method will be used at the start of the Config program.
        /// </summary>
        /// <returns></returns>
        override public UserControl NewControl()
        {

            SimpleMSSQLdbControl uc = new SimpleMSSQLdbControl();
            uc.SetupForWIMSCache();
            uc.Location = new System.Drawing.Point(0, 0);
            // Kept so that a later Save or Verify reads the values the user edits in this control.
            m_myControl = uc;
            return uc;
        }

        /// <summary>
        /// Builds a control filled from target.WIMSCache and makes it the current control; target
        /// must not be null.
        /// </summary>
        override public UserControl Load(TargetElement target)
        {
            //Program Flow Check
            if (target == null)
            {
                throw new System.ArgumentNullException("target");
            }

            // Creates a control and loads a target object with it's data:
            SimpleMSSQLdbControl tmpGenericControl = new SimpleMSSQLdbControl();

            tmpGenericControl.HostName = target.WIMSCache.IP;
            tmpGenericControl.UserName = target.WIMSCache.Username;
            tmpGenericControl.Password = target.WIMSCache.Password;
            tmpGenericControl.UseUTC = target.WIMSCache.UseUTC;
            tmpGenericControl.UsePassord = target.WIMSCache.UsePassword;
            tmpGenericControl.Dbname = target.WIMSCache.Dbname;
            tmpGenericControl.ProfileName = target.WIMSCache.ProfileName;
            tmpGenericControl.ProfileID = target.WIMSCache.ProfileID;
            tmpGenericControl.TranslationListXML = target.WIMSCache.TranslationListXML;

            // Get the current max records from the cache and show it:
            long result = GetMaxRecords(target.WIMSCache);
            // A value of -1 means no count was read, for example because the connection did not
            // open. With 5000 in the database and 1000 in the config file, the control shows 5000.
            if (result > -1)
            {
                tmpGenericControl.MaxRecords = result;
            }
            else
            {
                // The config value is shown and written to the database; if the connection still
                // cannot open, SaveMaxRecords writes nothing and no error is raised.
                tmpGenericControl.MaxRecords = target.WIMSCache.MaxRecords;
                // The remote host is a new cache.  Populate it with the max records that were read
                // from the config file.
                SaveMaxRecords(target.WIMSCache);
            }


            // Runs after the fields are filled, on the same control that NewControl also prepares
            // this way.
            tmpGenericControl.SetupForWIMSCache();

            tmpGenericControl.Location = new System.Drawing.Point(0, 0);

            m_myControl = tmpGenericControl;

            return tmpGenericControl;
        }
        override public TargetElement Save()
        {
            //Program Flow Check
            if (m_myControl == null)
            {
                // Reached when Save is called before NewControl or Load.
                throw new ControlIsNullException("The control for this manager has not been set! The control cannot be saved.");
            }
            // Called before the cast below, so the control type is checked before the cast is
            // made.
            VerifyControlType(m_myControl.GetType());


            //Save the dbConfig
            TargetElement RetElement = new TargetElement();

            SimpleMSSQLdbControl tmpcontrol = ((SimpleMSSQLdbControl)m_myControl);

                RetElement.Type = this.CustomElementType.ToString();
                RetElement.WIMSCache.IP = tmpcontrol.HostName;
                RetElement.WIMSCache.Username = tmpcontrol.UserName;
                RetElement.WIMSCache.Password = tmpcontrol.Password;
                RetElement.WIMSCache.UsePassword = tmpcontrol.UsePassord;
                RetElement.WIMSCache.UseUTC = tmpcontrol.UseUTC;
                RetElement.WIMSCache.Dbname = tmpcontrol.Dbname;
                RetElement.WIMSCache.ProfileName = tmpcontrol.ProfileName;
                RetElement.WIMSCache.ProfileID = tmpcontrol.ProfileID;
                RetElement.WIMSCache.MaxRecords = tmpcontrol.MaxRecords;
                RetElement.WIMSCache.TranslationListXML = tmpcontrol.TranslationListXML;

                // Every Save also writes MaxRecords to the cache database as a side effect; this
                // is skipped without error when the connection cannot open.
                SaveMaxRecords(RetElement.WIMSCache);
            

            return RetElement;

        }//end Save

        override public void Verify()
        {
            SimpleMSSQLdbControl tmpcontrol = ((SimpleMSSQLdbControl)m_myControl);

            // Only the connection and profile fields are copied, since CheckProfile needs nothing
            // else; MaxRecords and TranslationListXML are left out.
            TargetElement RetElement = new TargetElement();
            RetElement.Type = this.CustomElementType.ToString();
            RetElement.WIMSCache.IP = tmpcontrol.HostName;
            RetElement.WIMSCache.Username = tmpcontrol.UserName;
            RetElement.WIMSCache.Password = tmpcontrol.Password;
            RetElement.WIMSCache.UsePassword = tmpcontrol.UsePassord;
            RetElement.WIMSCache.UseUTC = tmpcontrol.UseUTC;
            RetElement.WIMSCache.Dbname = tmpcontrol.Dbname;
            RetElement.WIMSCache.ProfileName = tmpcontrol.ProfileName;
            RetElement.WIMSCache.ProfileID = tmpcontrol.ProfileID;

            // Passing false means verifying never inserts a profile row.
            RecordStatus res = CheckProfile(RetElement.WIMSCache, false);
            // The user decides here: answering Yes sets Verified to true even though the profile
            // is missing.
            if (res == RecordStatus.doesNotExist)
            {
                String BuildString = "The Profile Name could not be verified as registered.";
                BuildString += "\n To solve this click on the Register Profile button.";
                BuildString += "\n\n Do you wish to save anyway?";
                DialogResult result = MessageBox.Show(BuildString, "Verify Data", MessageBoxButtons.YesNo);
                if (result != DialogResult.Yes)
                {
                    Verified = false;
                }
                else
                {
                    Verified = true;
                }
            }
            else if (res == RecordStatus.error)
            {
                // On an error Verified is not assigned, so it keeps whatever value it held before
                // this call.
                String BuildString = "There was an error while trying to register the profile.";
                BuildString += "\n Error: " + ManagerError;
                MessageBox.Show(BuildString, "Notify Supervisor", MessageBoxButtons.OK);
            }
            else
            {
                // Covers both verified and exists, so a profile under the same name but with a
                // different ID still counts as verified.
                Verified = true;
            }
            // The host check comes after the profile check and any dialogs, and throws whatever
            // Verified was set to.
            if (tmpcontrol.HostName == string.Empty)
            {
                throw new VerifyFailedException("Please verify that the Connection String is filled out.");
            }
        }

        /// <summary>
        /// Checks to see if the profile exists in this this WIMSCache database.
        /// If the database can be connected to, but the profile is not found. The manger has the
        /// option to add the profile.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="addIfDoesNotExist"></param>
        /// <returns></returns>
        public RecordStatus CheckProfile(WIMSCacheElement element, Boolean addIfDoesNotExist)
        {
            // The status starts as error, so a connection that fails to open returns error, with
            // the reason already left in ManagerError by CacheConnection.
            int result = -1;
            RecordStatus status = RecordStatus.error;
            try
            {
                ManagerError = String.Empty;
                using (SqlConnection conn = CacheConnection(element))
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        DatabaseUtilities dbU = new DatabaseUtilities();
                        dbU.conn = conn;
                        dbU.Logger = Logger;

                        Dictionary<string, object> recordData = new Dictionary<string, object>();
                        recordData.Add("uniqueName", element.ProfileName);
                        // The lookup matches the uniqueName column of the profile table against
                        // element.ProfileName.
                        result = dbU.RetreiveRecordID("profile", recordData);
                        this.FoundProfileID = result;
                        // An insert that returns -1 leaves the status at error and ProfileID
                        // unchanged.
                        if ((result == -1) && (addIfDoesNotExist == true))
                        {
                            result = dbU.AddRecord("profile", recordData);
                            if (result > -1)
                            {
                                status = RecordStatus.added;
                                // The new row's ID is written back into the caller's element.
                                element.ProfileID = result;
                            }
                        }
                        else if (result > -1)
                        {
                            // If the lookup returns 12 and element.ProfileID is 12 the result is
                            // verified; if element.ProfileID is 7 the result is exists.
                            if (result == element.ProfileID)
                            {
                                status = RecordStatus.verified;
                            }
                            else
                            {
                                //A different record with the same name was found
                                status = RecordStatus.exists;
                            }
                        }
                        else
                        {
                            // Reached when nothing was found and adding was not requested.
                            status = RecordStatus.doesNotExist;
                        }

                    }//end if conn.state
                }
            }
            catch (Exception ex)
            {
                // Any exception from the lookup or insert is turned into an error status instead
                // of being passed on.
                ManagerError = ex.ToString();
                status = RecordStatus.error;
            }
            return status;
        }//end CheckProfile

        /// <summary>
        /// Returns -1 when the connection did not open; exceptions from the database read are not
        /// caught here.
        /// </summary>
        private long GetMaxRecords(WIMSCacheElement element)
        {
            long result = -1;
            using (SqlConnection conn = CacheConnection(element))
            {
                if (conn.State == ConnectionState.Open)
                {
                    DatabaseUtilities dbU = new DatabaseUtilities();
                    dbU.conn = conn;
                    dbU.Logger = Logger;
                    result = dbU.GetMaxReadingRecords();
                }
            }
            return result;
        }

        /// <summary>
        /// Does nothing when the connection did not open, so the caller cannot tell whether the
        /// value was written.
        /// </summary>
        private void SaveMaxRecords(WIMSCacheElement element)
        {
            using (SqlConnection conn = CacheConnection(element))
            {
                if (conn.State == ConnectionState.Open)
                {
                    DatabaseUtilities dbU = new DatabaseUtilities();
                    dbU.conn = conn;
                    dbU.Logger = Logger;
                    dbU.SaveMaxReadingRecords(element.MaxRecords);
                }
            }
        }

        /// <summary>
        /// The caller owns the returned connection and must dispose of it, as the callers here do
        /// with using; it may be returned closed.
        /// </summary>
        public SqlConnection CacheConnection(WIMSCacheElement element)
        {
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = element.FullConnectionStringSimple;

            try
            {
                conn.Open();
            }
            catch (Exception ex)
            {
                // The failure is recorded but not rethrown, so callers must check conn.State.
                ManagerError = ex.Message;
            }

            return conn;
        }//end connection


    }//end class WIMS CacheManager


}
