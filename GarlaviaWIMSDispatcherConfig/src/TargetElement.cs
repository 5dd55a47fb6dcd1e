namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
  using System;
  using System.Configuration;
  using Garlavia.WIMS.Interfaces.Dispatcher.Config.CustomTargets.DB;

  /// <summary>
  /// Definition of a targetting Element That is consumed by configuration Manager
  /// The TargetElement class is used to describe the where the output files are placed after they are translated
  /// </summary>
  public class TargetElement : ConfigurationElement, IElementCopy
  {
    /// <summary>
    /// Never Read Only
    /// </summary>
    /// <returns>
    /// True if the property is read-only; otherwise, false.
    /// </returns>
    public override bool IsReadOnly()
    {
      // Returning false lets the setters below assign even where the base class would report the
      // element as read-only.
      return false;
    }

    /// <summary>
    /// Gets or sets the Type of this element
    /// </summary>
    [ConfigurationProperty("Type", IsRequired = true)]
    public string Type
    {
      get
      {
        return this["Type"] as string;
      }

      set
      {
        this["Type"] = value;
      }
    }

    /// <summary>
    /// Gets or sets whether or not the destination will be overwritten
    /// </summary>
    [ConfigurationProperty("OverWriteDestination", IsRequired = false, DefaultValue = true)]
    public bool OverWrite
    {
      get
      {
        // The cast is direct because the DefaultValue of true keeps a bool in this property.
        return (bool)this["OverWriteDestination"];
      }

      set
      {
        this["OverWriteDestination"] = value;
      }
    }

    /// <summary>
    /// Copy whats relevant so we can delete the instance of this class
    /// without deleting whats relevant
    /// </summary>
    /// <returns>A copy of this class with proper type casting</returns>
    public ConfigurationElement ElementCopy()
    {
      TargetElement copy = new TargetElement();
      copy.Type = this.Type;
      copy.OverWrite = this.OverWrite;

      // Type holds a full type name, such as the one SimpleMSSQLdbManager.Save writes. Only the
      // sub-element it names is deep-copied. The others are assigned null, which their setters
      // replace with new empty elements.
      if (Type == typeof(FileSystemElement).FullName)
      {
        copy.SFTP = null;
        copy.HQWeb = null;
        copy.FTP = null;
        copy.WIMSCache = null;
        copy.SIMPLEMSSQLDB = null;
        // The matching sub-element is copied through its own ElementCopy, so the copy shares no
        // element instance with this one.
        copy.FileSystem = (FileSystemElement)this.FileSystem.ElementCopy();
      }
      else if (Type == typeof(SFTPElement).FullName)
      {
        copy.FileSystem = null;
        copy.HQWeb = null;
        copy.FTP = null;
        copy.WIMSCache = null;
        copy.SIMPLEMSSQLDB = null;
        copy.SFTP = (SFTPElement)this.SFTP.ElementCopy();
      }
      else if (Type == typeof(FTPElement).FullName)
      {
        copy.FileSystem = null;
        copy.HQWeb = null;
        copy.SFTP = null;
        copy.WIMSCache = null;
        copy.SIMPLEMSSQLDB = null;
        copy.FTP = (FTPElement)this.FTP.ElementCopy();
      }
      else if (Type == typeof(HqwebOpssysElement).FullName)
      {
        copy.FileSystem = null;
        copy.SFTP = null;
        copy.FTP = null;
        copy.WIMSCache = null;
        copy.SIMPLEMSSQLDB = null;
        copy.HQWeb = (HqwebOpssysElement)this.HQWeb.ElementCopy();
      }
      else if (Type == typeof(WIMSCacheElement).FullName)
      {
        copy.FileSystem = null;
        copy.HQWeb = null;
        copy.SFTP = null;
        copy.FTP = null;
        copy.SIMPLEMSSQLDB = null;
        copy.WIMSCache = (WIMSCacheElement)this.WIMSCache.ElementCopy();
      }
      else if (Type == typeof(SimpleMSSQLdbElement).FullName)
      {
        copy.FileSystem = null;
        copy.SFTP = null;
        copy.FTP = null;
        copy.HQWeb = null;
        copy.WIMSCache = null;
        copy.SIMPLEMSSQLDB = (SimpleMSSQLdbElement)this.SIMPLEMSSQLDB.ElementCopy();
      }
      else
      {
        // an invalid type was passed
        throw new ConfigurationErrorsException(string.Format("Invalid element {0}", Type));
      }

      // An unknown or null Type throws above, so Type must be set before a TargetElement can be
      // copied.
      return copy;
    }

    /// <summary>
    /// Gets or sets the File System Element
    /// </summary>
    [ConfigurationProperty("FileSystem", IsRequired = false)]
    public FileSystemElement FileSystem
    {
      get
      {
        // "as" yields null, not an exception, if the stored value is of another type.
        return this["FileSystem"] as FileSystemElement;
      }

      set
      {
        // null clears the element, as on .NET; Mono cannot save a null element
        this["FileSystem"] = value ?? new FileSystemElement();
      }
    }

    /// <summary>
    /// Gets or sets the SFTP Element
    /// </summary>
    [ConfigurationProperty("SFTP", IsRequired = false)]
    public SFTPElement SFTP
    {
      get
      {
        return this["SFTP"] as SFTPElement;
      }

      set
      {
        // Null is handled as for FileSystem: a new empty element is stored in its place, so this
        // getter returns an instance after any assignment.
        this["SFTP"] = value ?? new SFTPElement();
      }
    }

    /// <summary>
    /// Gets or sets the FTP Element
    /// </summary>
    [ConfigurationProperty("FTP", IsRequired = false)]
    public FTPElement FTP
    {
      get
      {
        return this["FTP"] as FTPElement;
      }

      set
      {
        this["FTP"] = value ?? new FTPElement();
      }
    }

    /// <summary>
    /// Gets or sets the HQWeb Element
    /// </summary>
    [ConfigurationProperty("HQWeb", IsRequired = false)]
    public HqwebOpssysElement HQWeb
    {
      get
      {
        return this["HQWeb"] as HqwebOpssysElement;
      }

      set
      {
        this["HQWeb"] = value ?? new HqwebOpssysElement();
      }
    }

    /// <summary>
    /// Gets or sets the WIMSCache Element
    /// </summary>
    [ConfigurationProperty("WIMSCache", IsRequired = false)]
    public WIMSCacheElement WIMSCache
    {
      get
      {
        return this["WIMSCache"] as WIMSCacheElement;
      }

      set
      {
        this["WIMSCache"] = value ?? new WIMSCacheElement();
      }
    }

    /// <summary>
    /// Gets or sets the SimpleMSSQLdb Element
    /// </summary>
    [ConfigurationProperty("SIMPLEMSSQLDB", IsRequired = false)]
    public SimpleMSSQLdbElement SIMPLEMSSQLDB
    {
      get
      {
        return this["SIMPLEMSSQLDB"] as SimpleMSSQLdbElement;
      }

      set
      {
        this["SIMPLEMSSQLDB"] = value ?? new SimpleMSSQLdbElement();
      }
    }
  }
}
