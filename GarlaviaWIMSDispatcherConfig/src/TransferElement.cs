/*
 * A configuration element holding one integer, stored under the attribute FileRetryAttempts
 * (default 10) but exposed as ReconnectAttempts.
 */
using System.Configuration;
using System.ComponentModel;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    public class TransferElement : ConfigurationElement, IElementCopy
    {
        [ConfigurationProperty("FileRetryAttempts", IsRequired = false, DefaultValue = 10)]
        public int ReconnectAttempts
        {
            get { return (int)this["FileRetryAttempts"]; }
            set { this["FileRetryAttempts"] = value; }
        }

        /// <summary>
        /// Returns a new element carrying only ReconnectAttempts.
        /// </summary>
        public ConfigurationElement ElementCopy()
        {
            TransferElement element = new TransferElement();

            element.ReconnectAttempts = this.ReconnectAttempts;
            return element;
        }
    }
}
