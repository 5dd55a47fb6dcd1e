using System;
using System.Net;

using Garlavia.WIMS.Interfaces.Dispatcher.Classes;
using System.Windows.Forms;
using Garlavia.WIMS.Interfaces.Dispatcher.Config;
using log4net;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// This class is in charge of loading config and saving config for the <code>SFTPElement</code>.
    /// </summary>
    public class SFTPManager : ConfigManager
    {
        #region instance fields
        #endregion

        #region constructors
        /// <summary>
        /// This is the default constructor for this class.
        /// </summary>
        public SFTPManager()
            : base()
        {
            // No control exists until Load or NewControl runs, so Verify and Save throw
            // ControlIsNullException before either is called.
            m_myControl = null;

            // The name, control type and element type set here are what the base class uses to
            // match this manager to its control and element.
            m_name = getName;
            m_ControlType = typeof(SFTPConfigControl);
            m_CustomElementType = typeof(SFTPElement);
        }
        #endregion

        #region public methods

        /// <see cref="Garlavia.WIMS.Interfaces.Dispatcher.Config.ConfigManager"/>
        public override UserControl Load(TargetElement target)
        {
            //throw exception if target is null
            if (target == null)
            {
                // The settings are read from target.SFTP, so a null target is rejected here before
                // any property is touched.
                throw new System.ArgumentNullException("target");
            }

            SFTPConfigControl newControl = new SFTPConfigControl();

            // The SFTP element keeps the host in its IP field, which the control shows as
            // HostName.
            newControl.HostName = target.SFTP.IP;
            newControl.Port = target.SFTP.Port;
            newControl.FTPPath = target.SFTP.FTPPath;
            newControl.UserName = target.SFTP.Username;
            newControl.Password = target.SFTP.Password;
            // PK and UsePK exist only for SFTP; the FTP manager has no private key.
            newControl.PK = target.SFTP.PK;
            newControl.UsePassord = target.SFTP.UsePassword;
            newControl.UsePK = target.SFTP.UsePK;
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
            SFTPConfigControl newControl = new SFTPConfigControl();
            newControl.Location = new System.Drawing.Point(0, 0);
            
            // The new control replaces any earlier one, so Verify and Save then see only the blank
            // control.
            m_myControl = newControl;
            return newControl;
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

            //cast control as sftp config control
            SFTPConfigControl SFTPControl = (SFTPConfigControl)m_myControl;

            //let's create our new target element
            TargetElement te = new TargetElement();

            // The type name of SFTPElement is stored so the saved element can be matched back to
            // this manager.
            te.Type = CustomElementType.ToString();
            // HostName is written back into the IP field, the same field Load reads from.
            te.SFTP.IP = SFTPControl.HostName;
            // Save runs no checks of its own, so Verify should be called first.
            te.SFTP.Port = SFTPControl.Port;
            te.SFTP.FTPPath = SFTPControl.FTPPath;
            te.SFTP.Username = SFTPControl.UserName;
            te.SFTP.Password = SFTPControl.Password;
            te.SFTP.PK = SFTPControl.PK;
            te.SFTP.UsePassword = SFTPControl.UsePassord;
            te.SFTP.UsePK = SFTPControl.UsePK;

            return te;
        }

        /// <see cref="Garlavia.WIMS.Interfaces.Dispatcher.Config.ConfigManager"/>
        public override void Verify()
        {
            //throw exception if the control is null
            if (m_myControl == null)
            {
                throw new ControlIsNullException("The control for this manager has not been set! The control cannot be saved.");
            }

            //make sure the type of myControl == m_ControlType
            VerifyControlType(m_myControl.GetType());

            //cast control as a SFTPConfigControl
            SFTPConfigControl SFTPControl = (SFTPConfigControl)m_myControl;

            //let's check if the host is null
            if (SFTPControl.HostName == "")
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
                port = SFTPControl.Port;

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
            if (SFTPControl.UserName == "")
            {
                throw new VerifyFailedException("Please verify that the Username is filled out and a valid.");
            }

            //let's check if the password is filled in
            if (SFTPControl.UsePassord && SFTPControl.Password == "")
            {
                // A password is required only when the password option is ticked.
                throw new VerifyFailedException("Please verify that the Password is filled out.");
            }
            
            //let's check if the private key is filled in
            if (SFTPControl.UsePK && SFTPControl.PK == "")
            {
                // Only an empty key is rejected here; the path itself is not checked for
                // existence.
                throw new VerifyFailedException("Please verify that the Private Key is filled out and a valid path.");
            }

            return;
        }
        #endregion

        #region public properties
        /// <summary>
        /// This field holds the name of the type of Element that this class represents.
        /// </summary>
        public const string getName = "SFTP";
        
        /// <summary>
        /// Holds the full type name of SFTPElement, the same string Save writes to te.Type.
        /// </summary>
        public static string ElementType = typeof(SFTPElement).ToString();        
        #endregion
    }
}
