namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
  using System;
  using System.Windows.Forms;

  /// <summary>
  /// The manager for the SimpleMSSQLdbElement Configuration
  /// </summary>
  public class SimpleMSSQLdbManager : ConfigManager
  {
    /// <summary>
    /// the friendly element name
    /// </summary>
    public const string getName = "SIMPLEMSSQLDB";

    /// <summary>
    /// Captures the fully qualified element type
    /// </summary>
    public static string ElementType = typeof(SimpleMSSQLdbElement).ToString();

    /// <summary>
    /// Initializes a new instance of the SimpleMSSQLdbManager class"/>
    /// </summary>
    public SimpleMSSQLdbManager()
    {
      this.m_myControl = null;
      // m_ManagerType is not set here and keeps its default value.
      this.m_name = getName;
      this.m_ControlType = typeof(SimpleMSSQLdbControl);
      this.m_CustomElementType = typeof(SimpleMSSQLdbElement);
    }

    /// <summary>
    /// Creates a control from an incoming @TargetElement
    /// </summary>
    /// <param name="target">The Target to load the control from</param>
    /// <returns>A created control</returns>
    public override UserControl Load(TargetElement target)
    {
      // sanity check
      if (target == null)
      {
        throw new ArgumentNullException("target");
      }

      // create the control
      SimpleMSSQLdbControl control = new SimpleMSSQLdbControl();
      // Fields are read from target.SIMPLEMSSQLDB whatever target.Type holds.
      control.HostName = target.SIMPLEMSSQLDB.IP;
      control.UserName = target.SIMPLEMSSQLDB.Username;
      control.Password = target.SIMPLEMSSQLDB.Password;
      control.UseUTC = target.SIMPLEMSSQLDB.UseUTC;
      control.UsePassord = target.SIMPLEMSSQLDB.UsePassword;
      control.Dbname = target.SIMPLEMSSQLDB.Dbname;

      // sanity check for the users sake
      control.Location = new System.Drawing.Point(0, 0);

      // Replacing the stored control makes later Save and Verify act on this loaded control, not
      // on one created earlier through MyControl.
      m_myControl = control;

      return control;
    }

    /// <summary>
    /// Creates a new Control for this manage
    /// </summary>
    /// <returns>A new Control</returns>
    public override UserControl NewControl()
    {
      SimpleMSSQLdbControl control = new SimpleMSSQLdbControl();
      // The control is placed at the origin so it sits at the top-left of its host.
      control.Location = new System.Drawing.Point(0, 0);

      m_myControl = control;

      return control;
    }

    /// <summary>
    /// Saves the control to a Target Element
    /// </summary>
    /// <returns>A filled out TargetElement</returns>
    public override TargetElement Save()
    {
      // sanity check
      if (m_myControl == null)
      {
        throw new ControlIsNullException("The control for this manager has not been set! The control cannot be saved.");
      }

      // verify the control type
      VerifyControlType(m_myControl.GetType());

      SimpleMSSQLdbControl control = (SimpleMSSQLdbControl)m_myControl;
      TargetElement t = new TargetElement();
      // ToString of this non-generic type gives its full name. TargetElement.ElementCopy matches
      // that name to choose the SIMPLEMSSQLDB branch.
      t.Type = CustomElementType.ToString();

      // Only the SIMPLEMSSQLDB sub-element is filled; the others keep whatever a new TargetElement
      // gives them.
      t.SIMPLEMSSQLDB.IP = control.HostName;
      t.SIMPLEMSSQLDB.Username = control.UserName;
      t.SIMPLEMSSQLDB.Password = control.Password;
      t.SIMPLEMSSQLDB.UsePassword = control.UsePassord;
      t.SIMPLEMSSQLDB.UseUTC = control.UseUTC;
      t.SIMPLEMSSQLDB.Dbname = control.Dbname;      

      return t;
    }

    /// <summary>
    /// Verifies this control
    /// </summary>
    public override void Verify()
    {
      // sanity check
      if (m_myControl == null)
      {
        throw new ControlIsNullException("The control for this manager has not been set! The control cannot be saved.");
      }

      // verify the control type
      VerifyControlType(m_myControl.GetType());

      SimpleMSSQLdbControl control = (SimpleMSSQLdbControl)m_myControl;

      // host name not empty
      if (control.HostName == string.Empty)
      {
        throw new VerifyFailedException("Please verify that the Host Name is filled out.");
      }

      // Usename is not empty
      if (control.UserName == string.Empty)
      {
        throw new VerifyFailedException("Please verify that the Username is filled out and a valid.");
      }

      // password is valid if using password
      if (control.UsePassord && control.Password == string.Empty)
      {
        throw new VerifyFailedException("Please verify that the Password is filled out.");
      }
    }
  }
}
