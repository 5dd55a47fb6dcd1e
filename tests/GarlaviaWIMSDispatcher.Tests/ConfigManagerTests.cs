/*
 * Checks each config manager by driving the control it hands out. Each test fills the control's
 * fields and expects Verify to throw VerifyFailedException while one field is missing or wrong. It
 * then fixes that field, verifies, saves to a TargetElement and loads that element into a fresh
 * manager to compare the fields. The last test checks that a manager with no control refuses to
 * save or verify.
 */
using System;
using System.IO;
using Garlavia.WIMS.Interfaces.Dispatcher.Classes;
using Garlavia.WIMS.Interfaces.Dispatcher.Config;
using Xunit;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Tests
{
    /// <summary>
    /// Load, NewControl, Verify and Save of the managers, through their real controls.
    /// </summary>
    public class ConfigManagerTests
    {
        [Fact]
        public void FileSystemRoundTripAndMissingFolder()
        {
            string folder = TestPaths.NewFolder();
            FileSystemManager manager = new FileSystemManager();
            manager.ManagerType = ManagerTypes.Target;
            FileSystemConfigControl control = (FileSystemConfigControl)manager.NewControl();
            // A subfolder that is never created, so Verify must refuse this working path.
            control.WorkingPath = Path.Combine(folder, "missing");
            Assert.Throws<VerifyFailedException>(() => manager.Verify());

            control.WorkingPath = folder;
            control.FileNameDateFormat = "yyyyMMdd";
            manager.Verify();
            TargetElement saved = manager.Save();
            // Save tags the element with the file system manager's ElementType string.
            Assert.Equal(FileSystemManager.ElementType, saved.Type);

            // A fresh manager's Load gives back its own control, filled only from the saved
            // element, so nothing carries over from the first control.
            FileSystemConfigControl loaded = (FileSystemConfigControl)new FileSystemManager().Load(saved);
            Assert.Equal(folder, loaded.WorkingPath);
            Assert.Equal("yyyyMMdd", loaded.FileNameDateFormat);
        }

        [Fact]
        public void FTPRoundTripAndPortThatIsNoNumber()
        {
            FTPManager manager = new FTPManager();
            FTPConfigControl control = (FTPConfigControl)manager.NewControl();
            control.HostName = "127.0.0.1";
            control.FTPPath = "/in";
            control.UserName = "user";
            control.UsePassord = true;
            control.Password = "secret";
            // Port is not set yet, so Verify fails and carries a FormatException as its inner
            // exception.
            VerifyFailedException failed = Assert.Throws<VerifyFailedException>(() => manager.Verify());
            Assert.IsType<FormatException>(failed.InnerException);

            control.Port = 2121;
            manager.Verify();
            TargetElement saved = manager.Save();
            // The saved Password property differs from the typed password, yet Load below gives
            // back the typed one, so Save stores it in a form that Load turns back.
            Assert.NotEqual("secret", (string)saved.FTP.ElementInformation.Properties["Password"].Value);

            FTPConfigControl loaded = (FTPConfigControl)new FTPManager().Load(saved);
            Assert.Equal(new object[] { "127.0.0.1", 2121, "/in", "user", true, "secret" },
                new object[] { loaded.HostName, loaded.Port, loaded.FTPPath, loaded.UserName, loaded.UsePassord, loaded.Password });
        }

        [Fact]
        public void SFTPRoundTripAndMissingPrivateKey()
        {
            SFTPManager manager = new SFTPManager();
            SFTPConfigControl control = (SFTPConfigControl)manager.NewControl();
            control.HostName = "localhost";
            control.Port = 22;
            control.FTPPath = "/out";
            control.UserName = "user";
            control.UsePassord = false;
            control.UsePK = true;
            // Private-key login is on but no key path is set.
            Assert.Throws<VerifyFailedException>(() => manager.Verify());

            control.PK = "/keys/id_rsa";
            manager.Verify();
            SFTPConfigControl loaded = (SFTPConfigControl)new SFTPManager().Load(manager.Save());
            // Password was never set and password login is off, so it loads back as an empty
            // string.
            Assert.Equal(new object[] { "localhost", 22, "/out", "user", false, "", "/keys/id_rsa", true },
                new object[] { loaded.HostName, loaded.Port, loaded.FTPPath, loaded.UserName, loaded.UsePassord, loaded.Password, loaded.PK, loaded.UsePK });
        }

        [Fact]
        public void SimpleMSSQLdbRoundTripAndMissingPassword()
        {
            SimpleMSSQLdbManager manager = new SimpleMSSQLdbManager();
            SimpleMSSQLdbControl control = (SimpleMSSQLdbControl)manager.NewControl();
            // Host and port joined by a comma stay one host name through the round trip.
            control.HostName = "127.0.0.1,1433";
            control.Dbname = "sites";
            control.UserName = "sa";
            control.UsePassord = true;
            // Password login is on but no password is set.
            Assert.Throws<VerifyFailedException>(() => manager.Verify());

            control.Password = "pw";
            control.UseUTC = false;
            manager.Verify();
            SimpleMSSQLdbControl loaded = (SimpleMSSQLdbControl)new SimpleMSSQLdbManager().Load(manager.Save());
            Assert.Equal(new object[] { "127.0.0.1,1433", "sites", "sa", true, "pw", false },
                new object[] { loaded.HostName, loaded.Dbname, loaded.UserName, loaded.UsePassord, loaded.Password, loaded.UseUTC });
        }

        [Fact]
        public void ManagersRefuseSaveWithoutControl()
        {
            // Neither manager has had NewControl or Load called, so no control exists yet.
            Assert.Throws<ControlIsNullException>(() => new FTPManager().Save());
            Assert.Throws<ControlIsNullException>(() => new SFTPManager().Verify());
        }
    }
}
