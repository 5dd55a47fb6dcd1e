using System;
using System.Drawing;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// This manager is for configuring the filesystem target element.
    /// </summary>
    public class FileSystemManager : ConfigManager
    {
        /// <summary>
        /// Holds the name of this manager
        /// </summary>
        public const string getName = "File System";
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemManager"/> class.
        /// </summary>
        public FileSystemManager()
        {
            // Save writes the full name of the custom element type into TargetElement.Type.
            // Type.ToString gives that full name, the same form as ElementType.
            m_myControl = null;
            m_name = getName;
            m_ControlType = typeof(FileSystemConfigControl);
            m_CustomElementType = typeof(FileSystemElement);
        }
        /// <summary>
        /// Initializes the control
        /// </summary>
        /// <param name="target">The target that defines the initial values.</param>
        /// <returns>A User Control that represents the FileSystem controls.</returns>
        public override System.Windows.Forms.UserControl Load(TargetElement target)
        {
            if (target == null)
            {
                throw new System.ArgumentNullException("target");
            }
            FileSystemConfigControl fileSystemControl = new FileSystemConfigControl();
            // Only target is null-checked. target.FileSystem is dereferenced directly.
            fileSystemControl.WorkingPath = target.FileSystem.Directory;
            fileSystemControl.FileNameDateFormat = target.FileSystem.FILENAMEDATEFORMAT;
            fileSystemControl.Location = new Point(0, 0);
            fileSystemControl.SetAsManagerType(this.ManagerType);
            // The control is kept so that Save and Verify read this same instance. Each call to
            // Load or NewControl replaces the previous control.
            m_myControl = fileSystemControl;
            return fileSystemControl;
        }
        /// <summary>
        /// Called to save the target element configured by this manager to whatever output form the manager provides.
        /// </summary>
        /// <returns>A TargetElement.</returns>
        public override TargetElement Save()
        {
            // Load or NewControl must be called first.
            if (m_myControl == null)
            {
                throw new ControlIsNullException("The control for this manager has not been set! The control cannot be saved.");
            }
            this.VerifyControlType(m_myControl.GetType());
            FileSystemConfigControl fileSystemControl = (FileSystemConfigControl)m_myControl;
            // A new element is built, so only Type, Directory and FILENAMEDATEFORMAT are carried
            // into the result.
            TargetElement retTarg = new TargetElement();
            retTarg.Type = CustomElementType.ToString();
            retTarg.FileSystem.Directory = fileSystemControl.WorkingPath;
            retTarg.FileSystem.FILENAMEDATEFORMAT = fileSystemControl.FileNameDateFormat;
            return retTarg;
        }
        /// <summary>
        /// Returns a new control, which is the user control to use when entering data.
        /// </summary>
        /// <returns></returns>
        public override System.Windows.Forms.UserControl NewControl()
        {
            FileSystemConfigControl fileSystemControl = new FileSystemConfigControl();
            fileSystemControl.Location = new Point(0, 0);
            fileSystemControl.SetAsManagerType(this.ManagerType);
            m_myControl = fileSystemControl;
            return fileSystemControl;
        }
        /// <summary>
        /// The element that this manager writes to the config sections for
        /// </summary>
        public static string ElementType = typeof(Garlavia.WIMS.Interfaces.Dispatcher.Config.FileSystemElement).ToString();
        /// <summary>
        /// Verifies the file system control. Throws VerifyFailedException if verification fails.
        /// </summary>
        public override void Verify()
        {
            //If the control is null, stop, the programmer is doing something wrong!
            if (m_myControl == null)
            {
                throw new ControlIsNullException("The control for this manager has not been set! The control cannot be saved.");
            }
            this.VerifyControlType(m_myControl.GetType());
            FileSystemConfigControl fileSystemControl = (FileSystemConfigControl)m_myControl;

                //If the directory doesn't exist, we have a major verification problem.
                if (!System.IO.Directory.Exists(fileSystemControl.WorkingPath))
                {
                    //Throw an exception that details the reason the verification failed.
                    throw new VerifyFailedException("Please verify that the Working Directory is filled out and a valid path.");
                }
        }//public call Verify
    }//public class FileSystemManager
}//namespace
