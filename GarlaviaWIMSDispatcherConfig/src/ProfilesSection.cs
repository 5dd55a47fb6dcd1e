using System.Configuration;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// Provides access to the GarlaviaWimsProfiles configuration section.
    /// </summary>
    public class ProfilesSection : System.Configuration.ConfigurationSection
    {
        /// <summary>
        /// This constant holds the name of this section.
        /// </summary>
        public const string SECTION_NAME = "GarlaviaWimsProfiles";
        /// <summary>
        /// Initializes a new instance of the <see cref="ProfilesSection"/> class.
        /// </summary>
        public ProfilesSection()
        {
            // Set in the constructor so that, when the section is saved, its content goes to a
            // separate dispatcher.config file instead of the main configuration file.
            this.SectionInformation.ConfigSource = "dispatcher.config";
        }
        /// <summary>
        /// Gets or sets the profile collection.
        /// </summary>
        /// <value>The profiles.</value>
        [ConfigurationCollection(typeof(ProfileCollection), AddItemName = "Profile")]
        [ConfigurationProperty("Profiles")]
        public ProfileCollection Profiles
        {
            // AddItemName makes each collection entry appear as a <Profile> element in place of
            // the default <add>.
            get { return (ProfileCollection)this["Profiles"]; }
            set { this["Profiles"] = value; }
        }
        /// <summary>
        /// Gets or sets the installation path.
        /// </summary>
        /// <value>The installation path.</value>
        [ConfigurationProperty("Path", IsRequired = true)]
        public string Path
        {
            // Because the attribute is required, loading a file that lacks it throws
            // ConfigurationErrorsException, so the default values below apply only to sections
            // created in code.
            get { return this["Path"] as string; }
            set { this["Path"] = value; }
        }
        /// <summary>
        /// Gets or sets the numer of days to keep logs for.  Zero disables auto erasing of logs.
        /// </summary>
        /// <value>The keep logs for.</value>
        [ConfigurationProperty("KeepLogsFor", IsRequired = true, DefaultValue = "0")]
        public int KeepLogsFor
        {
            // The default is the string "0" and a set value is an int. ToString followed by
            // int.Parse reads both forms.
            get { return int.Parse(this["KeepLogsFor"].ToString()); }
            set { this["KeepLogsFor"] = value; }
        }
        /// <summary>
        /// Gets or sets the verbosity of the system.
        /// </summary>
        /// <value>The verbosity.</value>
        [ConfigurationProperty("Verbosity", IsRequired = true, DefaultValue = "All")]
        public string Verbosity
        {
            get { return this["Verbosity"].ToString(); }
            set { this["Verbosity"] = value; }
        }
        /// <summary>
        /// Gets or sets the name of the service, or use the word NOSERVICE to ensure that the dispatcher isn't started as a service.
        /// </summary>
        /// <value>The name of the service.</value>
        [ConfigurationProperty("ServiceName", IsRequired = true, DefaultValue = "GarlaviaWIMSDispatcher")]
        public string ServiceName
        {
            get { return this["ServiceName"].ToString(); }
            set { this["ServiceName"] = value; }
        }
        /// <summary>
        /// Gets or sets the service display name.
        /// </summary>
        /// <value>The service display name.</value>
        [ConfigurationProperty("ServiceDisplayName", IsRequired = true, DefaultValue = "Garlavia WIMS Dispatcher Service")]
        public string ServiceDisplayName
        {
            get { return this["ServiceDisplayName"].ToString(); }
            set { this["ServiceDisplayName"] = value; }
        }
        /// <summary>
        /// Returns a value indicating that this section is not read only.
        /// </summary>
        /// <returns></returns>
        public override bool IsReadOnly()
        {
            // Returning false lets the setters change a section loaded from file, so edited
            // settings can be saved back.
            return false;
        }
        //Fields of the class are not needed for this. The fields are properties of the class.
    }//public class ProfilesSection : System.Configuration.ConfigurationSection
}//namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
