namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// A row of the profiles grid; each property feeds the grid column of the same name.
    /// </summary>
    public class ProfileData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileData"/> class.
        /// </summary>
        public ProfileData(bool enabled, string profileName, string description, string sourceName, string targetName)
        {
            colEnabled = enabled;
            colProfileName = profileName;
            colDescription = description;
            colSourceName = sourceName;
            colTargetName = targetName;
        }

        /// <summary>
        /// Gets or sets whether the profile is enabled.
        /// </summary>
        public bool colEnabled { get; set; }

        /// <summary>
        /// Gets or sets the name of the profile.
        /// </summary>
        public string colProfileName { get; set; }

        /// <summary>
        /// Gets or sets the description of the profile.
        /// </summary>
        public string colDescription { get; set; }

        /// <summary>
        /// Gets or sets the display name of the source type.
        /// </summary>
        public string colSourceName { get; set; }

        /// <summary>
        /// Gets or sets the display name of the target type.
        /// </summary>
        public string colTargetName { get; set; }
    }
}
