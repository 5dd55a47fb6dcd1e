namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
  using System.Configuration;

  /// <summary>
  /// ConfigurationElement definition for logging
  /// </summary>
  public class LoggingElement : ConfigurationElement, IElementCopy
  {
    /// <summary>
    /// Stores the Text Path for the User to use
    /// </summary>
    [ConfigurationProperty("Path", IsRequired = true)]
    public string Path
    {
      get
      {
        return this["Path"] as string;
      }

      set
      {
        this["Path"] = value;
      }
    }

    /// <summary>
    /// Stores the number of days the users wishes to keep logs
    /// </summary>
    [ConfigurationProperty("KeepLogsFor", IsRequired = true, DefaultValue = "0")]
    public int KeepLogsFor
    {
      get
      {
        // Parsing the ToString result covers both the string default "0" and the int the setter
        // stores.
        return int.Parse(this["KeepLogsFor"].ToString());
      }

      set
      {
        this["KeepLogsFor"] = value;
      }
    }

    /// <summary>
    /// Stores the verbosity number of the logs
    /// </summary>
    [ConfigurationProperty("Verbosity", IsRequired = true, DefaultValue = "0")]
    [IntegerValidator(MinValue = 0, MaxValue = 9)]
    public int Verbosity
    {
      get
      {
        return int.Parse(this["Verbosity"].ToString());
      }

      set
      {
        // Out-of-range values are clamped rather than rejected, so the 0 to 9 IntegerValidator
        // never fails on values set here. For example, 12 is stored as 9 and -3 as 0.
        if (value > 9)
        {
          this["Verbosity"] = 9;
          return;
        }

        if (value < 0)
        {
          this["Verbosity"] = 0;
          return;
        }

        this["Verbosity"] = value;
      }
    }

    /// <summary>
    /// Copy this as cast type
    /// </summary>
    /// <returns>Copied configuration element</returns>
    public ConfigurationElement ElementCopy()
    {
      LoggingElement newElement = new LoggingElement();
      newElement.Path = this.Path;
      newElement.KeepLogsFor = this.KeepLogsFor;
      // Going through the setter clamps again, which leaves an in-range value unchanged.
      newElement.Verbosity = this.Verbosity;

      return newElement;
    }
  }
}
