/*
 * Configuration element with one required Password attribute, whose stored value passes through
 * PasswordConverter: the setter stores the result of ConvertTo and the getter returns the result
 * of ConvertFrom, so callers read and write the converted-back value.
 */
using System.Configuration;
using System.ComponentModel;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config.CustomTargets.DB
{ 
	public class HqwebOpssysElement: ConfigurationElement, IElementCopy
	{
        /// <summary>
        /// Static and writable, so one value is shared by every instance; it is not a configuration
        /// attribute.
        /// </summary>
        public static string DisplayName = "hqweb";

        [ConfigurationProperty("Password",IsRequired=true)]
        public string Password 
        {
            get
            {

                PasswordConverter converter = new PasswordConverter();
                return (string)converter.ConvertFrom(null, null, base["Password"]);
            }
            set
            {
                PasswordConverter converter = new PasswordConverter();
                base["Password"]=converter.ConvertTo(null, null,value,null);
            }
        }


        /// <summary>
        /// The copy decodes the stored attribute and sets it through the Password setter, which
        /// encodes it once again.
        /// </summary>
        public ConfigurationElement ElementCopy()
        {
            HqwebOpssysElement copy = new HqwebOpssysElement();
            copy.Password = Password;
            return copy;
        }

	}
}
