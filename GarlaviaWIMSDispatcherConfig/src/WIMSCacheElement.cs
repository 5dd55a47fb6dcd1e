using System.Configuration;
using System.Xml.Serialization;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
   /// <summary>
   /// The root element for the configuration file.
   /// </summary>
   public class WIMSCacheElement : ConfigurationElement, IElementCopy
   {
      /// <summary>
      /// The default display name of this element.
      /// </summary>
      public static string DisplayName = "WIMSCache";
      /// <summary>
      /// Return the connection string for this WIMS cache
      /// </summary>
      [ConfigurationProperty("ConnectionString", IsRequired = true)]
      public string ConnectionString
      {
         // Each ToString-based getter here throws NullReferenceException if the stored value is
         // null, while the "as string" getters below return null instead.
         get { return this["ConnectionString"].ToString(); }
         set { this["ConnectionString"] = value; }
      }
      /// <summary>
      /// Gets or sets the Username of the database.
      /// </summary>
      /// <value>The username.</value>
      [ConfigurationProperty("Username", IsRequired = false)]
      public string Username
      {
         get { return this["Username"].ToString(); }
         set { this["Username"] = value; }
      }
      /// <summary>
      /// Gets or sets the Password of the database.  This is an encrypted string.
      /// </summary>
      /// <value>The password.</value>
      [ConfigurationProperty("Password", IsRequired = false)]
        public string Password
      {
         get { return this["Password"].ToString(); }
         set { this["Password"] = value; }
      }
      /// <summary>
      /// Gets or sets the translation list XML.
      /// </summary>
      /// <value>The translation list XML.</value>
      [ConfigurationProperty("TranslationListXML", IsRequired = true)]
      public string TranslationListXML
      {
          get { return this["TranslationListXML"] as string; }
          set { this["TranslationListXML"] = value; }
      }
      /// <summary>
      /// Gets or sets the IP.
      /// </summary>
      /// <value>The IP.</value>
      [ConfigurationProperty("IP", IsRequired = true)]
      public string IP
      {
          get { return this["IP"] as string; }
          set { this["IP"] = value; }
      }
      /// <summary>
      /// Gets or sets the dbname.
      /// </summary>
      /// <value>The dbname.</value>
      [ConfigurationProperty("Dbname", IsRequired = true)]
      public string Dbname
      {
          get { return this["Dbname"] as string; }
          set { this["Dbname"] = value; }
      }
      /// <summary>
      /// Gets or sets a value indicating whether [use password].
      /// </summary>
      /// <value><c>true</c> if [use password]; otherwise, <c>false</c>.</value>
      [ConfigurationProperty("UsePassword", IsRequired = true)]
      public bool UsePassword
      {
          // bool.Parse accepts "true" or "false" in any letter case and surrounding white space;
          // any other text, such as "yes" or "1", throws FormatException.
          get { return bool.Parse(this["UsePassword"].ToString()); }
          set { this["UsePassword"] = value; }
      }
      /// <summary>
      /// Gets or sets a value indicating whether [use UTC].
      /// </summary>
      /// <value><c>true</c> if [use UTC]; otherwise, <c>false</c>.</value>
      [ConfigurationProperty("UseUTC", IsRequired = true)]
      public bool UseUTC
      {
          get { return bool.Parse(this["UseUTC"].ToString()); }
          set { this["UseUTC"] = value; }
      }
      /// <summary>
      /// Gets or sets the name of the profile.
      /// </summary>
      /// <value>The name of the profile.</value>
      [ConfigurationProperty("ProfileName", IsRequired = true)]
      public string ProfileName
      {
          get { return this["ProfileName"] as string; }
          set { this["ProfileName"] = value; }
      }
      /// <summary>
      /// Gets or sets the profile ID.
      /// </summary>
      /// <value>The profile ID.</value>
      [ConfigurationProperty("ProfileID", IsRequired = true)]
      public int ProfileID
      {
          // int.Parse throws FormatException for non-numeric text and OverflowException outside
          // the int range.
          get { return int.Parse(this["ProfileID"].ToString()); }
          set { this["ProfileID"] = value; }
      }
      /// <summary>
      /// Gets or sets the max number of records allowed in the local miscellaneous cache.
      /// </summary>
      /// <value>The max records.</value>
      [ConfigurationProperty("MaxRecords", IsRequired = true)]
      public long MaxRecords
      {
          // Stored as text in the file and parsed on every read, so an unparsable value fails at
          // the read, not when it is assigned.
          get { return long.Parse(this["MaxRecords"].ToString()); }
          set { this["MaxRecords"] = value; }
      }
      /// <summary>
      /// Create a new copy of this object.  Warning, this is a shallow copy of 
      /// the elements of this class.
      /// </summary>
      /// <returns></returns>
      public System.Configuration.ConfigurationElement ElementCopy()
      {
         // Each value is written through the copy's setter, so the copy keeps its own property
         // values and later changes to either element do not affect the other.
         WIMSCacheElement Copy = new WIMSCacheElement();
          Copy.ConnectionString = ConnectionString;
          Copy.IP = IP;
          Copy.Dbname = Dbname;
          Copy.Password = Password;
          Copy.Username = Username;
          Copy.UsePassword = UsePassword;
          Copy.UseUTC = UseUTC;
          Copy.ProfileName = ProfileName;
          Copy.ProfileID = ProfileID;
          Copy.MaxRecords = MaxRecords;
          Copy.TranslationListXML = TranslationListXML;

         return Copy;
      }

      /// <summary>
      /// Builds the optional database username and password part of the connection string.
      /// </summary>
      /// <value>The connection string.</value>
      public string FullConnectionString
      {
         get
         {
            // Returns only a fragment that begins with a semicolon and is meant to be appended to
            // a base string. It is empty unless both Username and Password are non-empty. For
            // example, Username "u" and Password "p" give ";User ID=u;Password=p".
            string ConnectString = string.Empty;
            if ((Username != string.Empty) && (Password != string.Empty))
            {
               ConnectString += ";User ID=" + Username;
               ConnectString += ";Password=" + Password;
            }
            return ConnectString;
         }
      }
      /// <summary>
      /// Gets the full connection string simple.  All of this logic is managed via the UsePassword
      /// setting so that the validation of this configuration is easy to see.  There are many variations
      /// of the connection string format that are all valid, provided they include certain fields.  Using this
      /// method stops us from managing all sorts of different scenarios we may not want to allow.
      /// </summary>
      public string FullConnectionStringSimple
      {
         get
         {
            string ConnectString = string.Empty;
            if (UsePassword) { ConnectString = "Data Source=" + IP + ";Initial Catalog=" + Dbname + ";User Id=" + Username + ";Password=" + Password + ";Trusted_Connection=False;"; }
            else { ConnectString = "Data Source=" + IP + ";Initial Catalog=" + Dbname + ";Trusted_Connection=True;"; }

           return ConnectString;
         }
      }
   }//class
}//namespace
