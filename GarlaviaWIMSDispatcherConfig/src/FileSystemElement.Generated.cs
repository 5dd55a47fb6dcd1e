using System.IO;
using System.Configuration;
using System.ComponentModel;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{ 
	/// <summary>
	/// Target that writes to a folder on the local machine.
	/// </summary>
	public class FileSystemElement: ConfigurationElement, IElementCopy
	{
        public static string DisplayName = "Local File System";

		
		[ConfigurationProperty("Directory",IsRequired=true)]
		// Directory pointed to by this element
		public string Directory {
			get {
				return base["Directory"] as string;			}
			set {
				base["Directory"] = value;			}
		}

		
		[ConfigurationProperty("FILENAMEDATEFORMAT",IsRequired=false, DefaultValue = "")]
		// Specifies the format of the datetime stamp attached to a filename where the format specifiers are those specified for .Net
		public string FILENAMEDATEFORMAT {
			get {
				return base["FILENAMEDATEFORMAT"] as string;			}
			set {
				base["FILENAMEDATEFORMAT"] = value;			}
		}
        /// <summary>
        /// Returns a new, unattached element with the same values, so the copy can be edited
        /// without touching this one.
        /// </summary>
        public ConfigurationElement ElementCopy()
        {
            FileSystemElement copy = new FileSystemElement();
            copy.Directory = Directory;
            copy.FILENAMEDATEFORMAT = FILENAMEDATEFORMAT;
            return copy;
        }
	}
	
	/// <summary>
	/// FTP target; the password is kept encoded the same way as in the other targets.
	/// </summary>
	public class FTPElement: ConfigurationElement, IElementCopy
	{
        public static string DisplayName = "FTP";
		
		[ConfigurationProperty("Port",IsRequired=true)]
		// Port to connect to the host IP address
		public int Port {
			get {
				// Reads through ToString and parses, so the stored value must be text of a valid
				// integer or this throws.
				return int.Parse(base["Port"].ToString());			}
			set {
				base["Port"] = value;			}
		}

		
		[ConfigurationProperty("Host",IsRequired=true)]
		// IP address of FTP server
		public string Host {
			get {
				return base["Host"] as string;			}
			set {
				base["Host"] = value;			}
		}

		
		[ConfigurationProperty("UsePassword",IsRequired=true)]
		// Whether this connection should use usename/password authentication or not
		public bool UsePassword {
			get {
				// Parses the stored text, so a value other than true or false throws here.
				return bool.Parse(base["UsePassword"].ToString());			}
			set {
				base["UsePassword"] = value;			}
		}

		
		[ConfigurationProperty("Username",IsRequired=true)]
		// Username to use with auth
		public string Username {
			get {
				return base["Username"] as string;			}
			set {
				base["Username"] = value;			}
		}

		
		[ConfigurationProperty("Password",IsRequired=true)]
		// Password to use with auth
		public string Password {
			get {
                PasswordConverter converter = new PasswordConverter();
                // Decodes the stored attribute; callers always get the decoded password.
                return converter.ConvertFrom(null, null, base["Password"] as string) as string;			}
			set {
                PasswordConverter converter = new PasswordConverter();
                base["Password"] = converter.ConvertTo(null, null, value, null);			}
		}

		
		[ConfigurationProperty("FTPPath",IsRequired=true)]
		// The folder where the task requests are to be uploaded to
		public string FTPPath {
			get {
				return base["FTPPath"] as string;			}
			set {
				base["FTPPath"] = value;			}
		}
        /// <summary>
        /// Password goes through the public getter and setter, so the copy decodes it and encodes
        /// it again rather than sharing the stored text.
        /// </summary>
        public ConfigurationElement ElementCopy()
        {
            FTPElement copy = new FTPElement();
            copy.Port = Port;
            copy.Host = Host;
            copy.UsePassword = UsePassword;
            copy.Password = Password;
            copy.Username = Username;
            copy.FTPPath = FTPPath;
            return copy;
        }
    }
	
    /// <summary>
    /// SFTP target supporting password and private key authentication, each switched by its own
    /// flag.
    /// </summary>
    public class SFTPElement : ConfigurationElement, IElementCopy
    {
        public static string DisplayName = "SFTP";

		
		[ConfigurationProperty("Port",IsRequired=true)]
		// Port to connect to the host IP address
		public int Port {
			get {
				return int.Parse(base["Port"].ToString());			}
			set {
				base["Port"] = value;			}
		}

		
		[ConfigurationProperty("IP",IsRequired=true)]
		// IP address of SFTP server
		public string IP {
			get {
				return base["IP"] as string;			}
			set {
				base["IP"] = value;			}
		}

		
		[ConfigurationProperty("Username",IsRequired=true)]
		// Username to use with auth
		public string Username {
			get {
				return base["Username"] as string;			}
			set {
				base["Username"] = value;			}
		}

		
		[ConfigurationProperty("Password",IsRequired=true)]
		// Password to use with auth
		public string Password {
			get {
                PasswordConverter converter = new PasswordConverter();
                return converter.ConvertFrom(null, null, base["Password"] as string) as string;			}
			set {
                PasswordConverter converter = new PasswordConverter();
                base["Password"] = converter.ConvertTo(null, null, value, null);			}
		}

		
		[ConfigurationProperty("PK",IsRequired=true)]
		// Private key to use with PK authentication
		public string PK {
			get {
				return base["PK"] as string;			}
			set {
				base["PK"] = value;			}
		}

		
		[ConfigurationProperty("UsePK",IsRequired=true)]
		// Whether this connection should use PK authentication or not
		public bool UsePK {
			get {
				// Both flags are independent booleans, so nothing here stops both or neither from
				// being set.
				return bool.Parse(base["UsePK"].ToString());			}
			set {
				base["UsePK"] = value;			}
		}

		
		[ConfigurationProperty("UsePassword",IsRequired=true)]
		// Whether this connection should use usename/password authentication or not
		public bool UsePassword {
			get {
				return bool.Parse(base["UsePassword"].ToString());			}
			set {
				base["UsePassword"] = value;			}
		}

		
		[ConfigurationProperty("FTPPath",IsRequired=true)]
		// The folder where the task requests are to be uploaded to
		public string FTPPath {
			get {
				return base["FTPPath"] as string;			}
			set {
				base["FTPPath"] = value;			}
		}
        /// <summary>
        /// Copies every property, including both auth flags, so the copy authenticates exactly like
        /// the source.
        /// </summary>
        public ConfigurationElement ElementCopy()
        {
            SFTPElement copy = new SFTPElement();
            copy.IP = IP;
            copy.Port = Port;
            copy.FTPPath =  FTPPath;
            copy.Username = Username;
            copy.Password = Password;
            copy.PK = PK;
            copy.UsePassword = UsePassword;
            copy.UsePK = UsePK;
            return copy;
        }
    }
}
