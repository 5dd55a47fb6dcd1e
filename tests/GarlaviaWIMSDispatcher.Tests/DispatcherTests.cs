/*
 * Runs the dispatcher's file system, FTP and SFTP workers against real local folders and servers
 * whose ports, roots and logins come from environment variables, and also checks log pruning. Each
 * test builds profiles with the Dispatch helpers and writes source files with staggered write
 * times, because those times set the order files are taken in. It then hands Dispatch.Run a
 * condition for when the transfers are done, together with the profiles, and asserts on the target
 * folders, archive folders and profile logs. MovesBothWays runs a download profile and an upload
 * profile together, so the FTP and SFTP tests share one set of checks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Garlavia.WIMS.Interfaces.Dispatcher.Config;
using Xunit;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Tests
{
    /// <summary>
    /// The dispatcher's File System, FTP and SFTP workers, through DispatchWorker.
    /// </summary>
    public class DispatcherTests
    {
        [Fact]
        public void FileSystemMovesMatchingFilesOldestFirstArchivedAndStamped()
        {
            string source, target;
            // The second argument gives the target a _yyyyMMdd file name date format, so moved
            // files are expected with today's stamp inserted before the extension.
            ProfileElement profile = Dispatch.Profile(Dispatch.Folder(out source), Dispatch.Folder(out target, "_yyyyMMdd"));
            // b_old is older than a_new, so it is expected to move first even though it sorts
            // after it by name.
            Dispatch.Write(source, "b_old.xml", "<old />", DateTime.Now.AddHours(-2));
            Dispatch.Write(source, "a_new.xml", "<new />", DateTime.Now.AddHours(-1));
            // notes.txt is the oldest file of all, yet it must remain at the source because it
            // does not match the .xml pattern.
            Dispatch.Write(source, "notes.txt", "not moved", DateTime.Now.AddHours(-3));
            // The expected target names are the source name, then this stamp, then the extension,
            // as in b_old plus stamp plus .xml.
            string stamp = DateTime.Now.ToString("_yyyyMMdd");
            // A profile whose target cannot be pinged tries again once each PollRate (1 s).
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            closed.Stop();
            // An FTP element with an empty folder gets the path "/". It is then pointed at the
            // closed port so that its ping fails.
            TargetElement unreachable = Ftp("");
            unreachable.FTP.Port = ((IPEndPoint)closed.LocalEndpoint).Port;
            ProfileElement waiting = Dispatch.Profile(Dispatch.Folder(out _), unreachable);
            Stopwatch run = Stopwatch.StartNew();

            // The stop condition only concerns the file system profile, so the unreachable profile
            // keeps retrying for as long as the other one takes.
            Dispatch.Run(() => Directory.GetFiles(target).Length == 2, profile, waiting);

            Assert.True(Dispatch.Logged(waiting, "Target could not be pinged."));
            // The attempt count has to lie between one and the elapsed seconds plus two. For
            // example, a 3.4 s run allows at most 5.4, so a retry loop much faster than once a
            // second fails here.
            Assert.InRange(Dispatch.Count(waiting, "Attempting to ping source."), 1, run.Elapsed.TotalSeconds + 2);

            FileInfo old = new FileInfo(Path.Combine(target, "b_old" + stamp + ".xml"));
            FileInfo young = new FileInfo(Path.Combine(target, "a_new" + stamp + ".xml"));
            Assert.Equal("<new />", File.ReadAllText(young.FullName));
            // The later write time of the moved a_new file is taken as evidence that it arrived
            // after b_old.
            Assert.True(old.LastWriteTimeUtc < young.LastWriteTimeUtc, "the older file was not moved first");
            Assert.Equal(new[] { Path.Combine(source, "notes.txt") }, Directory.GetFiles(source));
            // The archived copy keeps its original name, without the date stamp.
            Assert.Equal("<old />", File.ReadAllText(Path.Combine(profile.ArchiveSettings.Path, "b_old.xml")));
        }

        [Fact]
        public void FileThatWouldReplaceAnotherStaysAtTheSourceUnlessOverwriteIsOnAndMovesOnceTheOtherIsGone()
        {
            string source, target, source2, target2;
            // kept has archiving off and overwrite off, so a name clash in its target must leave
            // the file at the source.
            ProfileElement kept = Dispatch.Profile(Dispatch.Folder(out source), Dispatch.Folder(out target));
            kept.ArchiveSettings.IsEnabled = false;
            kept.Target.OverWrite = false;
            // replaced keeps the default overwrite setting, and it is expected to replace the
            // existing target file.
            ProfileElement replaced = Dispatch.Profile(Dispatch.Folder(out source2), Dispatch.Folder(out target2));
            replaced.ArchiveSettings.IsEnabled = false;
            // Both sources get the same pair of files. free.xml is the older of the two and has no
            // clash in either target.
            foreach (string folder in new[] { source, source2 })
            {
                Dispatch.Write(folder, "taken.xml", "<new />", DateTime.Now.AddMinutes(-1));
                Dispatch.Write(folder, "free.xml", "<free />", DateTime.Now.AddMinutes(-2));
            }
            // A taken.xml already present in each target creates the clash.
            File.WriteAllText(Path.Combine(target, "taken.xml"), "<first />");
            File.WriteAllText(Path.Combine(target2, "taken.xml"), "<first />");

            // The first condition waits until kept has logged its failure on taken.xml, kept has
            // delivered free.xml, and replaced has moved its taken.xml. The delegate then checks
            // that state and removes the blocking file. The last condition waits for kept to move
            // taken.xml once the clash is gone.
            Dispatch.Run(() => Dispatch.Logged(kept, "File taken.xml could not be processed") && File.Exists(Path.Combine(target, "free.xml")) && !File.Exists(Path.Combine(source2, "taken.xml")),
                delegate
                {
                    Assert.True(File.Exists(Path.Combine(source, "taken.xml")));
                    Assert.Equal("<first />", File.ReadAllText(Path.Combine(target, "taken.xml")));
                    Assert.Equal("<new />", File.ReadAllText(Path.Combine(target2, "taken.xml")));
                    // Deleting the blocking file while the run continues is what lets kept's next
                    // attempt succeed.
                    File.Delete(Path.Combine(target, "taken.xml"));
                },
                () => !File.Exists(Path.Combine(source, "taken.xml")), kept, replaced);

            Assert.Equal("<new />", File.ReadAllText(Path.Combine(target, "taken.xml")));
        }

        /// <summary>
        /// Builds an FTP element for the local test server. The folder is appended to "/", and
        /// int.Parse throws if the port variable is unset.
        /// </summary>
        private static TargetElement Ftp(string folder)
        {
            TargetElement ftp = new TargetElement();
            ftp.Type = FTPManager.ElementType;
            ftp.FTP.Host = "127.0.0.1";
            ftp.FTP.Port = int.Parse(Environment.GetEnvironmentVariable("GARLAVIA_FTP_PORT"));
            ftp.FTP.FTPPath = "/" + folder;
            ftp.FTP.Username = Environment.GetEnvironmentVariable("GARLAVIA_FTP_USER");
            ftp.FTP.UsePassword = true;
            ftp.FTP.Password = Environment.GetEnvironmentVariable("GARLAVIA_FTP_PASSWORD");
            return ftp;
        }

        /// <summary>
        /// Moves two files from a server folder into a local folder and two from a local folder
        /// into a server folder, in one run of both profiles.
        /// </summary>
        private static void MovesBothWays(string rootSetting, Func<string, TargetElement> remoteSource, Func<string, TargetElement> remoteTarget)
        {
            // The string ServerFolder returns becomes the remote element's folder setting. The out
            // path is that same folder on the local disk, so the test writes and checks
            // server-side files directly.
            string remoteIn, remoteOut, source, target;
            ProfileElement download = Dispatch.Profile(remoteSource(Dispatch.ServerFolder(rootSetting, out remoteIn)), Dispatch.Folder(out target));
            ProfileElement upload = Dispatch.Profile(Dispatch.Folder(out source), remoteTarget(Dispatch.ServerFolder(rootSetting, out remoteOut)));
            // Each pair has one file two minutes old and one a minute old.
            Dispatch.Write(remoteIn, "one.xml", "<one />", DateTime.Now.AddMinutes(-2));
            Dispatch.Write(remoteIn, "two.xml", "<two />", DateTime.Now.AddMinutes(-1));
            Dispatch.Write(source, "three.xml", "<three />", DateTime.Now.AddMinutes(-2));
            Dispatch.Write(source, "four.xml", "<four />", DateTime.Now.AddMinutes(-1));

            // Both profiles run together, and the run ends when each destination holds two files.
            Dispatch.Run(() => Directory.GetFiles(target).Length == 2 && Directory.GetFiles(remoteOut).Length == 2, download, upload);

            Dispatch.AssertMoved(remoteIn, target, "one.xml", "two.xml");
            Dispatch.AssertMoved(source, remoteOut, "three.xml", "four.xml");
            Assert.Equal("<two />", File.ReadAllText(Path.Combine(target, "two.xml")));
            Assert.Equal("<four />", File.ReadAllText(Path.Combine(remoteOut, "four.xml")));
            // Only the download profile's archive is checked, and only for one.xml.
            Assert.True(File.Exists(Path.Combine(download.ArchiveSettings.Path, "one.xml")));
        }

        [Fact]
        public void FTPSourceAndTarget()
        {
            // The root setting tells ServerFolder where the FTP server's files live on disk. The
            // same builder serves both directions.
            MovesBothWays("GARLAVIA_FTP_ROOT", Ftp, Ftp);
        }

        /// <summary>
        /// byKey turns on exactly one login method and sets the other's value to empty. Unlike Ftp,
        /// the path is the server root joined with the folder.
        /// </summary>
        private static TargetElement Sftp(string folder, bool byKey)
        {
            TargetElement sftp = new TargetElement();
            sftp.Type = SFTPManager.ElementType;
            sftp.SFTP.IP = "127.0.0.1";
            sftp.SFTP.Port = int.Parse(Environment.GetEnvironmentVariable("GARLAVIA_SFTP_PORT"));
            sftp.SFTP.FTPPath = Path.Combine(Environment.GetEnvironmentVariable("GARLAVIA_SFTP_ROOT"), folder);
            sftp.SFTP.Username = Environment.GetEnvironmentVariable("GARLAVIA_SFTP_USER");
            sftp.SFTP.UsePassword = !byKey;
            sftp.SFTP.Password = byKey ? "" : Environment.GetEnvironmentVariable("GARLAVIA_SFTP_PASSWORD");
            sftp.SFTP.UsePK = byKey;
            sftp.SFTP.PK = byKey ? Environment.GetEnvironmentVariable("GARLAVIA_SFTP_KEY") : "";
            return sftp;
        }

        [Fact]
        public void SFTPSourceByPasswordAndTargetByPrivateKey()
        {
            // The download logs in by password and the upload by private key, so one run covers
            // both login methods.
            MovesBothWays("GARLAVIA_SFTP_ROOT", folder => Sftp(folder, false), folder => Sftp(folder, true));
        }

        [Fact]
        public void OldLogsAreErasedAndZeroKeepsThem()
        {
            ProfilesSection section = new ProfilesSection();
            section.Path = TestPaths.NewFolder();
            // The log files are three days and one day old.
            Dispatch.Write(section.Path, "old.log", "", DateTime.Now.AddDays(-3));
            Dispatch.Write(section.Path, "new.log", "", DateTime.Now.AddDays(-1));
            DispatcherService service = new DispatcherService(section);

            // With KeepLogsFor set to 0, nothing is erased and both files stay.
            section.KeepLogsFor = 0;
            service.EraseOldLogs(null);
            Assert.Equal(2, Directory.GetFiles(section.Path).Length);
            // With a two-day limit, only the three-day-old file is past it.
            section.KeepLogsFor = 2;
            service.EraseOldLogs(null);
            Assert.Equal(new[] { Path.Combine(section.Path, "new.log") }, Directory.GetFiles(section.Path));
        }
    }
}
