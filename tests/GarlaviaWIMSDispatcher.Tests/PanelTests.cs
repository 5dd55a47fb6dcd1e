/*
 * Drives the configuration panel through a separate PanelDriver program run under Mono, with each
 * test working in its own copy of the programs' folder. NewPanelFolder adds the driver to that
 * copy. Drive feeds the driver tab-separated steps on standard input and returns its printed
 * lines. Rows and Saved read back the profile grid and the saved profiles section. The driver
 * marks its output lines with prefixes: row for grid rows, box for message boxes, logging and
 * service for tab states, and pressed for timed button presses. Tests compare these lines, and the
 * config files left in the folder, with the values the steps entered. Because Saved re-reads the
 * file on every call, a test can run Drive again on the same folder and see the earlier saves.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Garlavia.WIMS.Interfaces.Dispatcher.Config;
using Xunit;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Tests
{
    /// <summary>
    /// The configuration panel's jobs, clicked through by tests/PanelDriver in a copy of the
    /// programs' folder.
    /// </summary>
    public class PanelTests
    {
        /// <summary>
        /// OutputFolder provides the copied programs, and the driver's built files are copied in
        /// beside them.
        /// </summary>
        private static string NewPanelFolder()
        {
            string folder = ProgramTests.OutputFolder();
            // The trailing slash is trimmed first, because otherwise the first GetDirectoryName
            // would only strip the slash. From tests/X.Tests/bin/Debug/net48, four calls give
            // tests, and PanelDriver/bin/Debug/net48 is resolved under it.
            string driver = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'))))), "PanelDriver", "bin", "Debug", "net48");
            // The pattern matches PanelDriver.exe and any file whose name starts with it, such as
            // its .config.
            foreach (string file in Directory.GetFiles(driver, "PanelDriver.exe*"))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            return folder;
        }

        /// <summary>
        /// Runs the steps (a verb and name=value settings each) and gives the lines the driver
        /// printed.
        /// </summary>
        private static string[] Drive(string folder, params string[][] steps)
        {
            // The working directory is the copied folder, so the config files the driver reads and
            // writes are the ones Saved and the tests look at.
            ProcessStartInfo start = new ProcessStartInfo("mono", "PanelDriver.exe");
            start.WorkingDirectory = folder;
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            using (Process driver = Process.Start(start))
            {
                foreach (string[] step in steps)
                {
                    // Each step goes on one line with its parts joined by tabs, so setting values
                    // must not contain tabs or line breaks.
                    driver.StandardInput.WriteLine(string.Join("\t", step));
                }
                // Closing input tells the driver there are no more steps. Reading all output
                // before waiting keeps the driver from blocking on a full output pipe.
                driver.StandardInput.Close();
                string output = driver.StandardOutput.ReadToEnd();
                // The driver gets one minute. A nonzero exit fails the test with the whole output
                // as the message.
                Assert.True(driver.WaitForExit(60000));
                Assert.True(driver.ExitCode == 0, output);
                // Splitting on \n and trimming \r makes the lines compare the same whichever line
                // ending the driver uses.
                return output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            }
        }

        /// <summary>
        /// Returns the row lines printed between the last two "end" lines, which is the grid as
        /// shown after the final step.
        /// </summary>
        private static string[] Rows(string[] lines)
        {
            // For example, with "end" at indexes 5 and 8, last is 8 and first is 6, so the two
            // lines at 6 and 7 are taken. If there is only one "end", first becomes 0 and
            // everything before it is used.
            int last = Array.LastIndexOf(lines, "end", lines.Length - 1);
            int first = Array.LastIndexOf(lines, "end", last - 1) + 1;
            return lines.Skip(first).Take(last - first).Where(l => l.StartsWith("row ")).ToArray();
        }

        /// <summary>
        /// Builds an add step for a File System to File System profile. Any extra name=value
        /// settings are appended after these.
        /// </summary>
        private static string[] AddFileSystem(string name, string source, string target, params string[] more)
        {
            return new[] { "add", "txtName=" + name, "txtDescription=" + name + " files", "cmbSource=File System", "cmbTarget=File System",
                "source.WorkingPath=" + source, "target.WorkingPath=" + target }.Concat(more).ToArray();
        }

        /// <summary>
        /// Opens the panel's exe config through a file map and returns the profiles section as the
        /// configuration system resolves it. Each call reads the files again.
        /// </summary>
        private static ProfilesSection Saved(string folder)
        {
            System.Configuration.ExeConfigurationFileMap map = new System.Configuration.ExeConfigurationFileMap();
            map.ExeConfigFilename = Path.Combine(folder, "GarlaviaWIMSDispatcherConfigPanel.exe.config");
            return (ProfilesSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection(ProfilesSection.SECTION_NAME);
        }

        [Fact]
        public void OpenWritesAnInitialConfigThenLoadsProfilesWithoutHqweb()
        {
            string folder = NewPanelFolder();
            // The panel itself is started here, not the driver. The test polls up to 100 times at
            // 200 ms, about 20 s, until dispatcher.config ends with its closing tag, then kills
            // the panel.
            using (Process panel = Process.Start(new ProcessStartInfo("mono", "GarlaviaWIMSDispatcherConfigPanel.exe") { WorkingDirectory = folder, UseShellExecute = false }))
            {
                string written = Path.Combine(folder, "dispatcher.config");
                for (int i = 0; i < 100 && !(File.Exists(written) && File.ReadAllText(written).TrimEnd().EndsWith("</GarlaviaWimsProfiles>")); i++)
                {
                    System.Threading.Thread.Sleep(200);
                }
                panel.Kill();
                panel.WaitForExit();
            }
            ProfilesSection initial = Saved(folder);
            // A first run is expected to save a log folder under the program folder, 30 days, All
            // verbosity and no profiles.
            Assert.Equal(new object[] { Path.Combine(folder, "log"), 30, "All", "GarlaviaWIMSDispatcher", 0 },
                new object[] { initial.Path, initial.KeepLogsFor, initial.Verbosity, initial.ServiceName, initial.Profiles.Count });

            // Replaces the config with two profiles. Only the first has an FTP target. The
            // second's target is the HQWeb element type.
            File.WriteAllText(Path.Combine(folder, "dispatcher.config"), "<GarlaviaWimsProfiles Path=\"/logs\" KeepLogsFor=\"4\" Verbosity=\"Error\" ServiceName=\"GarlaviaWIMSDispatcher\" ServiceDisplayName=\"Dispatcher\"><Profiles>"
                + "<Profile Name=\"files\" Description=\"d\"><Source Type=\"Garlavia.WIMS.Interfaces.Dispatcher.Config.FileSystemElement\"><FileSystem Directory=\"/in\" /></Source><Target Type=\"Garlavia.WIMS.Interfaces.Dispatcher.Config.FTPElement\"><FTP Host=\"h\" Port=\"21\" UsePassword=\"false\" Username=\"u\" Password=\"\" FTPPath=\"/\" /></Target></Profile>"
                + "<Profile Name=\"hq\"><Source Type=\"Garlavia.WIMS.Interfaces.Dispatcher.Config.FileSystemElement\"><FileSystem Directory=\"/in\" /></Source><Target Type=\"Garlavia.WIMS.Interfaces.Dispatcher.Config.CustomTargets.DB.HqwebOpssysElement\"><HQWeb Password=\"\" /></Target></Profile>"
                + "</Profiles></GarlaviaWimsProfiles>");
            string[] lines = Drive(folder, new[] { "help" });
            // Each row holds the enabled flag, name, description and the display names of the
            // source and target types. Only the FTP-target profile is listed.
            Assert.Equal(new[] { "row True|files|d|Local File System|FTP" }, Rows(lines));
            Assert.Contains("logging /logs|4|Error", lines);
            // The service line carries the service text, its state and an empty last field.
            Assert.Contains("service Service Name: GarlaviaWIMSDispatcher  |  Description: Dispatcher|Stopped|", lines);
            Assert.True(File.Exists(Path.Combine(folder, "help.chm")));
        }

        [Fact]
        public void AddProfileSavesItAndItsChecksShowTheirMessages()
        {
            string folder = NewPanelFolder(), source = TestPaths.NewFolder(), target = TestPaths.NewFolder(), archive = TestPaths.NewFolder();
            // Six add steps run at once: one valid profile, then a duplicate name, an empty name,
            // an archive path that does not exist, a source directory that does not exist, and a
            // step that chooses no target type.
            string[] lines = Drive(folder,
                AddFileSystem("files", source, target, "target.FileNameDateFormat=_yyyyMMdd", "chbArchiveEnabled=true", "txtArchivePath=" + archive, "txtPollRate=15", "txtTransferAttempts=4", "chbOverwrite=false"),
                AddFileSystem("files", source, target),
                AddFileSystem("", source, target),
                AddFileSystem("noarchive", source, target, "chbArchiveEnabled=true", "txtArchivePath=" + Path.Combine(archive, "missing")),
                AddFileSystem("nosource", Path.Combine(source, "missing"), target),
                new[] { "add", "txtName=notarget", "txtDescription=d", "cmbSource=File System", "source.WorkingPath=" + source });

            // Only the first profile is saved. Each rejected step leaves exactly one message box,
            // and the boxes appear in step order.
            Assert.Equal(new[] { "row True|files|files files|Local File System|Local File System" }, Rows(lines));
            Assert.Equal(new[]
            {
                "box Profile name already exists! Please choose a new name.",
                "box Profile Settings Name must be set!",
                "box Please enter a valid Archive Path.",
                "box Source verification failed. Please verify that the Working Directory is filled out and a valid path.",
                "box Please select a target type."
            }, lines.Where(l => l.StartsWith("box ")).ToArray());
            ProfileElement saved = Saved(folder).Profiles["files"];
            // txtTransferAttempts is saved as ReconnectAttempts and chbOverwrite as
            // Target.OverWrite, while the file pattern keeps its .xml default.
            Assert.Equal(new object[] { @".*\.xml", 15, 4, true, archive, false, source, target, "_yyyyMMdd" },
                new object[] { saved.FileSearchPattern, saved.PollRate, saved.GeneralTransferSettings.ReconnectAttempts, saved.ArchiveSettings.IsEnabled, saved.ArchiveSettings.Path,
                    saved.Target.OverWrite, saved.Source.FileSystem.Directory, saved.Target.FileSystem.Directory, saved.Target.FileSystem.FILENAMEDATEFORMAT });
        }

        [Fact]
        public void AddProfilesOfEveryOtherType()
        {
            // A real cache database is created and CheckProfile is expected to add its profile
            // record, all before the panel adds a cache target that points at that database.
            WIMSCacheElement cache = SqlServer.NewCache();
            WIMSCacheManager manager = new WIMSCacheManager();
            using (System.Data.SqlClient.SqlConnection conn = manager.CacheConnection(cache))
            {
                Assert.True(SqlServer.Utilities(conn).CreateCache());
            }
            Assert.Equal(RecordStatus.added, manager.CheckProfile(cache, true));
            string folder = NewPanelFolder(), local = TestPaths.NewFolder();
            // These login settings are shared by the FTP source and the SFTP target, with a
            // source. or target. prefix added.
            string[] login = { "HostName=127.0.0.1", "Port=21", "FTPPath=/in", "UserName=user", "Password=pw" };
            // The cache step's translation=S1>Plant One must be saved as a From S1 To Plant One
            // entry in the translation XML.
            string[] lines = Drive(folder,
                new[] { "add", "txtName=ftp", "txtDescription=d", "cmbSource=FTP", "cmbTarget=File System", "target.WorkingPath=" + local }.Concat(login.Select(s => "source." + s)).ToArray(),
                new[] { "add", "txtName=sftp", "txtDescription=d", "cmbSource=File System", "cmbTarget=SFTP", "source.WorkingPath=" + local, "target.UsePK=true", "target.PK=/keys/id" }.Concat(login.Select(s => "target." + s)).ToArray(),
                new[] { "add", "txtName=cache", "txtDescription=d", "cmbSource=File System", "cmbTarget=WIMS Cache", "source.WorkingPath=" + local, "target.HostName=" + cache.IP, "target.Dbname=" + cache.Dbname,
                    "target.UserName=" + cache.Username, "target.Password=" + cache.Password, "target.ProfileName=" + cache.ProfileName, "target.ProfileID=" + cache.ProfileID, "target.MaxRecords=500",
                    "translation=S1>Plant One" },
                new[] { "add", "txtName=sql", "txtDescription=d", "cmbSource=File System", "cmbTarget=SIMPLEMSSQLDB", "source.WorkingPath=" + local, "target.HostName=" + SqlServer.Host, "target.Dbname=sites",
                    "target.UserName=sa", "target.Password=pw", "target.UseUTC=false" });

            Assert.Equal(new[] { "row True|ftp|d|FTP|Local File System", "row True|sftp|d|Local File System|SFTP", "row True|cache|d|Local File System|WIMSCache", "row True|sql|d|Local File System|SIMPLEMSSQLDB" }, Rows(lines));
            ProfilesSection saved = Saved(folder);
            // The SFTP port 21 comes from the shared login. MaxRecords compares as 500L because
            // the saved value is a long.
            Assert.Equal(new object[] { "127.0.0.1", 21, "pw", "/keys/id", true, cache.Dbname, 500L, "<Translations><Translation From=\"S1\" To=\"Plant One\" /></Translations>", false },
                new object[] { saved.Profiles["ftp"].Source.FTP.Host, saved.Profiles["sftp"].Target.SFTP.Port, saved.Profiles["sftp"].Target.SFTP.Password, saved.Profiles["sftp"].Target.SFTP.PK, saved.Profiles["sftp"].Target.SFTP.UsePK,
                    saved.Profiles["cache"].Target.WIMSCache.Dbname, saved.Profiles["cache"].Target.WIMSCache.MaxRecords, saved.Profiles["cache"].Target.WIMSCache.TranslationListXML, saved.Profiles["sql"].Target.SIMPLEMSSQLDB.UseUTC });
        }

        [Fact]
        public void EditRenamesTheSelectedProfileAndRemoveDeletesIt()
        {
            string folder = NewPanelFolder(), source = TestPaths.NewFolder(), target = TestPaths.NewFolder();
            // The edit step picks the profile by name, then renames, redescribes and disables it.
            string[] lines = Drive(folder,
                AddFileSystem("first", source, target),
                AddFileSystem("second", source, target),
                new[] { "edit", "profile=first", "txtName=renamed", "txtDescription=changed", "chbEnabled=false" });
            // The renamed profile is listed after second.
            Assert.Equal(new[] { "row True|second|second files|Local File System|Local File System", "row False|renamed|changed|Local File System|Local File System" }, Rows(lines));
            // Looking up a name that no longer exists gives null.
            Assert.Null(Saved(folder).Profiles["first"]);
            Assert.Equal(source, Saved(folder).Profiles["renamed"].Source.FileSystem.Directory);

            // A second driver run on the same folder starts from the saved profiles. answer=Yes
            // replies to the removal confirmation.
            lines = Drive(folder, new[] { "remove", "profile=second", "answer=Yes" });
            Assert.Equal(new[] { "row False|renamed|changed|Local File System|Local File System" }, Rows(lines));
            Assert.Equal(1, Saved(folder).Profiles.Count);
        }

        [Fact]
        public void SaveSettingsWritesBothConfigFiles()
        {
            string folder = NewPanelFolder(), logs = TestPaths.NewFolder();
            // The logging step sets the log path, days to keep and verbosity on the panel's
            // logging tab.
            Drive(folder, new[] { "logging", "path=" + logs, "days=9", "verbosity=Warn" });
            ProfilesSection saved = Saved(folder);
            Assert.Equal(new object[] { logs, 9, "Warn" }, new object[] { saved.Path, saved.KeepLogsFor, saved.Verbosity });
            // The same settings must also reach dispatcherLogging.config, as the level and as a
            // dated log file name in the chosen folder.
            string logging = File.ReadAllText(Path.Combine(folder, "dispatcherLogging.config"));
            Assert.Contains("<level value=\"Warn\" />", logging);
            Assert.Contains(Path.Combine(logs, "DispatcherServiceLog_%date{yyyyMMdd}.log"), logging);
        }

        [Fact]
        public void ServiceTabStartsStopsAndRestartsTheDispatcherWhileItRetriesARefusedLogin()
        {
            string folder = NewPanelFolder();
            // The single profile has an FTP source with a one-second poll rate, a logging user and
            // UsePassword false, and it logs into the program folder with KeepLogsFor 0.
            File.WriteAllText(Path.Combine(folder, "dispatcher.config"), "<GarlaviaWimsProfiles Path=\"" + folder + "\" KeepLogsFor=\"0\" Verbosity=\"All\" ServiceName=\"GarlaviaWIMSDispatcher\" ServiceDisplayName=\"Dispatcher\"><Profiles>"
                + "<Profile Name=\"refused\" PollRate=\"1\"><Source Type=\"Garlavia.WIMS.Interfaces.Dispatcher.Config.FTPElement\"><FTP Host=\"127.0.0.1\" Port=\"" + Environment.GetEnvironmentVariable("GARLAVIA_FTP_PORT")
                + "\" Username=\"" + Environment.GetEnvironmentVariable("GARLAVIA_FTP_USER") + "\" UsePassword=\"false\" /></Source><Target Type=\"Garlavia.WIMS.Interfaces.Dispatcher.Config.FileSystemElement\"><FileSystem Directory=\"" + folder + "\" /></Target></Profile>"
                + "</Profiles></GarlaviaWimsProfiles>");
            // The server takes about 3 s to refuse a login: Stop comes during the first attempt.
            string[] lines = Drive(folder, new[] { "Start" }, new[] { "state" }, new[] { "state" }, new[] { "Stop" }, new[] { "Restart" }, new[] { "Stop" });
            // The third field of each service line is the state: one line after Start, one after
            // each state step, then one after each later press.
            Assert.Equal(new[] { "Running", "Running", "Running", "Stopped", "Running", "Stopped" },
                lines.Where(l => l.StartsWith("service ")).Select(l => l.Split('|')[2]).ToArray());
            // Each press ends within a few seconds, with the dispatcher that ran before it gone.
            string[] pressed = lines.Where(l => l.StartsWith("pressed ")).ToArray();
            Assert.Equal(new[] { "Start", "Stop", "Restart", "Stop" }, pressed.Select(l => l.Split(' ')[1]).ToArray());
            // Each pressed line is the button, then a whole number of seconds that must be under
            // 10, then a last field that must be False.
            Assert.All(pressed, l => Assert.True(int.Parse(l.Split(' ')[2]) < 10 && l.EndsWith(" False"), l));
        }
    }
}
