using System;
using System.Windows.Forms;
using System.Configuration;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// Created a Simple section for the database info.
    /// </summary>
    public class SimpleMSSQLdbElement : System.Configuration.ConfigurationElement, IElementCopy
    {
        /// <summary>
        /// A global object that contains the type of this element.
        /// </summary>
        public static string DisplayName = "SIMPLEMSSQLDB";

        [ConfigurationProperty("IP", IsRequired = true)]
        public String IP
        {
            get
            {
                return this["IP"] as String;
            }
            set
            {
                this["IP"] = value;
            }

        }

        [ConfigurationProperty("Dbname", IsRequired = true)]
        public String Dbname
        {
            get
            {
                return this["Dbname"] as String;
            }
            set
            {
                this["Dbname"] = value;
            }

        }

        [ConfigurationProperty("Username", IsRequired = true)]
        public String Username
        {
            get
            {
                return this["Username"] as String;
            }
            set
            {
                this["Username"] = value;
            }

        }

        /// <summary>
        /// The stored attribute holds the value returned by PasswordConverter.ConvertTo. The getter
        /// converts it back, so callers always get the value as given to the setter.
        /// </summary>
        [ConfigurationProperty("Password", IsRequired = true)]
        public String Password
        {
            get
            {
                PasswordConverter pc = new PasswordConverter();
                return pc.ConvertFrom(null, null, (this["Password"] as String)) as String;
            }
            set
            {
                PasswordConverter pc = new PasswordConverter();
                this["Password"] = pc.ConvertTo(null, null, value, null);
            }

        }

        /// <summary>
        /// If true the connection strings use the username and password.
        /// If false connection strings use a different method.
        /// </summary>
        [ConfigurationProperty("UsePassword", IsRequired = true)]
        public Boolean UsePassword
        {
            get
            {
                // Boolean.Parse throws FormatException on any stored text other than a true/false
                // form, such as a hand-edited value.
                return Boolean.Parse(this["UsePassword"].ToString());
            }
            set
            {
                this["UsePassword"] = value;
            }

        }

        [ConfigurationProperty("UseUTC", IsRequired = true)]
        public Boolean UseUTC
        {
            get
            {
                return Boolean.Parse(this["UseUTC"].ToString());
            }
            set
            {
                this["UseUTC"] = value;
            }
        }

        /// <summary>
        /// ElementCopy interface method. This method allows for making copies of a
        /// section element.  (poor mans deep copy)
        /// </summary>
        /// <returns></returns>
        public System.Configuration.ConfigurationElement ElementCopy()
        {
            // Each required property is set below so the copy can be serialised without
            // missing-attribute errors.
            SimpleMSSQLdbElement copy = new SimpleMSSQLdbElement();

            copy.IP = this.IP;

            copy.Username = this.Username;

            copy.Password = this.Password;

            copy.UsePassword = this.UsePassword;

            copy.UseUTC = this.UseUTC;

            copy.Dbname = this.Dbname;

            return copy; 
            
        }

    }
}
