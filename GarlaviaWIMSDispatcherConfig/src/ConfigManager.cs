namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
  using System;
  using System.Windows.Forms;

  /// <summary>
  /// Abstract Base Class for all Configuration Element
  /// Managers
  /// </summary>
  public abstract class ConfigManager
  {
    /// <summary>
    /// The friendly name of the config manager
    /// </summary>
    protected string m_name;

    /// <summary>
    /// Track the type of control we are expecting
    /// </summary>
    protected Type m_ControlType;

    /// <summary>
    /// Track the type of element we are expecting for casting
    /// </summary>
    protected Type m_CustomElementType;

    /// <summary>
    /// Track what type of manager this is
    /// </summary>
    protected ManagerTypes m_ManagerType;

    /// <summary>
    /// Ongoing instance of the control that will reside within the controls
    /// </summary>
    protected UserControl m_myControl;

    /// <summary>
    /// Flag for whether or not the control was verified
    /// </summary>
    protected bool m_Verified = true;

    /// <summary>
    /// Getter for the Name of the manager
    /// </summary>
    public string Name
    {
      // The name is set only by derived constructors; SimpleMSSQLdbManager uses its getName
      // constant, "SIMPLEMSSQLDB".
      get
      {
        return m_name;
      }
    }

    /// <summary>
    /// Getter for the Type of the Control for this manager
    /// </summary>
    public Type ControlType
    {
      get
      {
        return m_ControlType;
      }
    }

    /// <summary>
    /// Getter for the CustomElement Type for this Manager
    /// </summary>
    public Type CustomElementType
    {
      get
      {
        return m_CustomElementType;
      }
    }

    /// <summary>
    /// Getter and setter for whether or not the manager has been verified
    /// </summary>
    public bool Verified
    {
      get
      {
        // The flag starts as true and changes only through this setter. The Verify shown in
        // SimpleMSSQLdbManager reports failure by throwing, not by clearing this flag.
        return m_Verified;
      }

      set
      {
        m_Verified = value;
      }
    }

    /// <summary>
    /// Getter for ManagerType
    /// Setter for Manager Type
    /// </summary>
    public virtual ManagerTypes ManagerType
    {
      get
      {
        return m_ManagerType;
      }

      set
      {
        m_ManagerType = value;
      }
    }

    /// <summary>
    /// Getter for the control;
    /// This will lazily create the control if it does not exist
    /// </summary>
    public virtual UserControl MyControl
    {
      get
      {
        // The control is created on first read only. NewControl in SimpleMSSQLdbManager also
        // stores it in m_myControl, so every later read returns that same instance until Load or
        // NewControl replaces it.
        if (m_myControl == null)
        {
          m_myControl = NewControl();
          return m_myControl;
        }

        return m_myControl;
      }
    }

    /// <summary>
    /// Creates the new UserControl for this manager
    /// </summary>
    /// <returns>Returns a new filled out control</returns>
    public abstract UserControl NewControl();

    /// <summary>
    /// Load the ConfigurationManager with an already
    /// created Target Element
    /// </summary>
    /// <param name="target">The target element to fill the controls with</param>
    /// <returns>Returns the newly created User Control if it doesn't already exist</returns>
    public abstract UserControl Load(TargetElement target);

    /// <summary>
    /// Saves the Control to a TargetElement of the Derived type
    /// </summary>
    /// <returns>A newly created target element</returns>
    public abstract TargetElement Save();

    /// <summary>
    /// Verify that the Control information is correct and thrown descriptive
    /// errors if the control is incorrectly filled out
    /// </summary>
    public abstract void Verify();

    /// <summary>
    /// Check type to verify whether or not the control we are given is correct
    /// </summary>
    /// <param name="controlType">the type of control</param>
    protected void VerifyControlType(Type controlType)
    {
      // Exact type equality is required, so even a subclass of ControlType is rejected. The check
      // runs before callers cast m_myControl, so a wrong control gives this exception and not an
      // InvalidCastException.
      if (ControlType != controlType)
      {
        throw new IncorrectControlExecption("Incorrect Control was passed to FileSystemManager Class. Expected: " + ControlType + " and got: " + controlType);
      }
    }
  }

  /// <summary>
  /// Exception to throw if the control that is passed is the incorrect type
  /// </summary>
  public class IncorrectControlExecption : Exception
  {
    /// <summary>
    /// Initializes a new instance of the IncorrectControlExecption class"/>
    /// </summary>
    /// <param name="message">The error message</param>
    public IncorrectControlExecption(string message) : base(message)
    {
    }
  }

  /// <summary>
  /// Exception if somehow the Control class was not initialized
  /// </summary>
  public class ControlIsNullException : Exception
  {
    /// <summary>
    /// Initializes a new instance of the ControlIsNullException class"/>
    /// </summary>
    /// <param name="message">The error message</param>
    public ControlIsNullException(string message) : base(message)
    {
    }
  }
}
