using System.Configuration;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// One dispatcher profile: a source, a target and the settings of the transfer between them.
    /// </summary>
    public class ProfileElement : ConfigurationElement, IElementCopy
    {
        /// <summary>
        /// Never read only, so a loaded profile can be edited and saved back.
        /// </summary>
        public override bool IsReadOnly()
        {
            return false;
        }

        /// <summary>
        /// Gets or sets the name of the profile, its key in the profile collection.
        /// </summary>
        [ConfigurationProperty("Name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return this["Name"] as string; }
            set { this["Name"] = value; }
        }

        /// <summary>
        /// Gets or sets the description of the profile.
        /// </summary>
        [ConfigurationProperty("Description", IsRequired = false, DefaultValue = "")]
        public string Description
        {
            get { return this["Description"] as string; }
            set { this["Description"] = value; }
        }

        /// <summary>
        /// Gets or sets whether the dispatcher runs this profile.
        /// </summary>
        [ConfigurationProperty("IsEnabled", IsRequired = false, DefaultValue = true)]
        public bool IsEnabled
        {
            get { return (bool)this["IsEnabled"]; }
            set { this["IsEnabled"] = value; }
        }

        /// <summary>
        /// Gets or sets the regular expression that the names of the files to move must match.
        /// </summary>
        [ConfigurationProperty("FileSearchPattern", IsRequired = false, DefaultValue = "")]
        public string FileSearchPattern
        {
            get { return this["FileSearchPattern"] as string; }
            set { this["FileSearchPattern"] = value; }
        }

        /// <summary>
        /// Gets or sets the number of seconds between two passes.
        /// </summary>
        [ConfigurationProperty("PollRate", IsRequired = false, DefaultValue = 60)]
        public int PollRate
        {
            get { return (int)this["PollRate"]; }
            set { this["PollRate"] = value; }
        }

        /// <summary>
        /// Gets or sets where the files come from.
        /// </summary>
        [ConfigurationProperty("Source", IsRequired = true)]
        public TargetElement Source
        {
            get { return this["Source"] as TargetElement; }
            set { this["Source"] = value; }
        }

        /// <summary>
        /// Gets or sets where the files go to.
        /// </summary>
        [ConfigurationProperty("Target", IsRequired = true)]
        public TargetElement Target
        {
            get { return this["Target"] as TargetElement; }
            set { this["Target"] = value; }
        }

        /// <summary>
        /// Gets or sets the retry settings of the transfer.
        /// </summary>
        [ConfigurationProperty("GeneralTransferSettings", IsRequired = false)]
        public TransferElement GeneralTransferSettings
        {
            get { return this["GeneralTransferSettings"] as TransferElement; }
            set { this["GeneralTransferSettings"] = value; }
        }

        /// <summary>
        /// Gets or sets whether and where the source files are archived.
        /// </summary>
        [ConfigurationProperty("ArchiveSettings", IsRequired = false)]
        public ArchiveElement ArchiveSettings
        {
            get { return this["ArchiveSettings"] as ArchiveElement; }
            set { this["ArchiveSettings"] = value; }
        }

        /// <summary>
        /// Returns a new, unattached profile holding copies of every setting.
        /// </summary>
        public ConfigurationElement ElementCopy()
        {
            ProfileElement copy = new ProfileElement();
            copy.Name = Name;
            copy.Description = Description;
            copy.IsEnabled = IsEnabled;
            copy.FileSearchPattern = FileSearchPattern;
            copy.PollRate = PollRate;
            copy.Source = (TargetElement)Source.ElementCopy();
            copy.Target = (TargetElement)Target.ElementCopy();
            copy.GeneralTransferSettings = (TransferElement)GeneralTransferSettings.ElementCopy();
            copy.ArchiveSettings = (ArchiveElement)ArchiveSettings.ElementCopy();
            return copy;
        }
    }

    /// <summary>
    /// Archiving of the source files of a profile.
    /// </summary>
    public class ArchiveElement : ConfigurationElement, IElementCopy
    {
        /// <summary>
        /// Gets or sets whether source files are copied to the archive folder.
        /// </summary>
        [ConfigurationProperty("IsEnabled", IsRequired = false, DefaultValue = false)]
        public bool IsEnabled
        {
            get { return (bool)this["IsEnabled"]; }
            set { this["IsEnabled"] = value; }
        }

        /// <summary>
        /// Gets or sets the archive folder.
        /// </summary>
        [ConfigurationProperty("Path", IsRequired = false, DefaultValue = "")]
        public string Path
        {
            get { return this["Path"] as string; }
            set { this["Path"] = value; }
        }

        /// <summary>
        /// Returns a new, unattached element with the same values.
        /// </summary>
        public ConfigurationElement ElementCopy()
        {
            ArchiveElement copy = new ArchiveElement();
            copy.IsEnabled = IsEnabled;
            copy.Path = Path;
            return copy;
        }
    }
}
