using System;
using System.Net;
using System.Windows.Forms;
using Garlavia.WIMS.Interfaces.Dispatcher.Classes;
using Garlavia.WIMS.Interfaces.Dispatcher.Config;
using log4net;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// This class is in charge of loading config and saving config for the <code>FTPElement</code>.
    /// </summary>
    public class FTPManager : ConfigManager
    {
        #region instance fields
        #endregion

        #region constructors
        /// <summary>
        /// This is the default constructor for this class.
        /// </summary>
        public FTPManager()
            : base()
        {
            // No control exists until Load or NewControl runs, so Verify and Save throw
            // ControlIsNullException before either is called.
            m_myControl = null;

            // The name, control type and element type set here are what the base class uses to
            // match this manager to its control and element.
            m_name = getName;
            m_ControlType = typeof(FTPConfigControl);
            m_CustomElementType = typeof(FTPElement);
        }

        #endregion

        #region public methods

        /// <see cref="Garlavia.WIMS.Interfaces.Dispatcher.Config.ConfigManager"/>
        public override UserControl Load(TargetElement target)
        {
            //throw exception if target is null
            if (target == null)
            {
                // The settings are read from target.FTP, so a null target is rejected here before
                // any property is touched.
                throw new System.ArgumentNullException("target");
            }

            FTPConfigControl newControl = new FTPConfigControl();

            newControl.HostName = target.FTP.Host;
            newControl.Port = target.FTP.Port;
            newControl.FTPPath = target.FTP.FTPPath;
            newControl.UserName = target.FTP.Username;
            newControl.UsePassord = target.FTP.UsePassword;
            newControl.Password = target.FTP.Password;
            
            // The control is placed at the top left corner of whatever container the caller adds
            // it to.
            newControl.Location = new System.Drawing.Point(0, 0);

            // Keeping the control lets later Verify and Save calls read what the user typed into
            // it.
            m_myControl = newControl;

            return newControl;
        }

        /// <see cref="Garlavia.WIMS.Interfaces.Dispatcher.Config.ConfigManager"/>
        public override UserControl NewControl()
        {
            FTPConfigControl newControl = new FTPConfigControl();
            newControl.Location = new System.Drawing.Point(0, 0);

            // The new control replaces any earlier one, so Verify and Save then see only the blank
            // control.
            m_myControl = newControl;
            return newControl;
        }

        /// <see cref="Garlavia.WIMS.Interfaces.Dispatcher.Config.ConfigManager"/>
        public override void Verify()
        {
            //throw exception if the control is null
            if (m_myControl == null)
            {
                // Verify needs a control made by Load or NewControl to have anything to check.
                throw new ControlIsNullException("The control for this manager has not been set! The control cannot be saved.");
            }

            //make sure the type of myControl == m_ControlType
            VerifyControlType(m_myControl.GetType());

            //cast control as a FTPConfiGControl
            FTPConfigControl FTPControl = (FTPConfigControl)m_myControl;

            //let's check if the host is null
            if (FTPControl.HostName == "")
            {
                // Only an empty string fails here; a host of spaces passes.
                throw new VerifyFailedException("Please verify that the Host Name is filled out.");
            }

            //let's check if the port is valid
            int port;
            // Reading Port may throw if the typed text is not a number, and the error is wrapped
            // so the user sees a message about the port.
            try
            {
                port = FTPControl.Port;

            }
            catch (Exception ex)
            {
                throw new VerifyFailedException("Please verify that the Port is correct and filled out.", ex);
            }

            if (port < 1 || port > IPEndPoint.MaxPort)
            {
                throw new VerifyFailedException("Please verify that the Port is correct and filled out. Got a port that is not between 1 and 65535.");
            }

            //let's check if the username has been filled in
            if (FTPControl.UserName == "")
            {
                throw new VerifyFailedException("Please verify that the Username is filled out and a valid.");              
            }

            //let's check if the password is filled in
            if (FTPControl.UsePassord && FTPControl.Password == "")
            {
                // A password is required only when the password option is ticked, so an empty
                // password with the option off passes.
                throw new VerifyFailedException("Please verify that the Password is filled out.");
            }


        }

        /// <see cref="Garlavia.WIMS.Interfaces.Dispatcher.Config.ConfigManager"/>
        public override TargetElement Save()
        {
            //throw exception if the control is null
            if (m_myControl == null)
            {
                throw new ControlIsNullException("The control for this manager has not been set! The control cannot be saved.");
            }

            //make sure the type of myControl == m_ControlType
            VerifyControlType(m_myControl.GetType());

            //cast control as an FTP config control
            FTPConfigControl FTPControl = (FTPConfigControl)m_myControl;

            //create our new target element
            TargetElement te = new TargetElement();

            // The type name of FTPElement is stored so the saved element can be matched back to
            // this manager.
            te.Type = CustomElementType.ToString();
            te.FTP.Host = FTPControl.HostName;
            // Save runs no checks of its own, so Verify should be called first.
            te.FTP.Port = FTPControl.Port;
            te.FTP.FTPPath = FTPControl.FTPPath;
            te.FTP.Username = FTPControl.UserName;
            te.FTP.Password = FTPControl.Password;
            te.FTP.UsePassword = FTPControl.UsePassord;

            // A new TargetElement is built on each call, and the control's values are copied into
            // it.
            return te;
        }

        /// <summary>
        /// A const, so its value is built into any code that reads it.
        /// </summary>
        public const string getName = "FTP";

        public static string ElementType = typeof(FTPElement).ToString();
        #endregion
    }
}
