using System.Configuration;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// The profiles of the GarlaviaWimsProfiles section, written as &lt;Profile&gt; elements and
    /// keyed by their Name.
    /// </summary>
    [ConfigurationCollection(typeof(ProfileElement), AddItemName = "Profile")]
    public class ProfileCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// Never read only, so profiles can be added and removed in a loaded section.
        /// </summary>
        public override bool IsReadOnly()
        {
            return false;
        }

        /// <summary>
        /// Gets the profile of the given name, or null when there is none.
        /// </summary>
        public new ProfileElement this[string name]
        {
            get { return (ProfileElement)BaseGet(name); }
        }

        /// <summary>
        /// Adds a profile.
        /// </summary>
        public void Add(ProfileElement element)
        {
            BaseAdd(element);
        }

        /// <summary>
        /// Removes a profile.
        /// </summary>
        public void Remove(ProfileElement element)
        {
            BaseRemove(GetElementKey(element));
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new ProfileElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ProfileElement)element).Name;
        }
    }
}
