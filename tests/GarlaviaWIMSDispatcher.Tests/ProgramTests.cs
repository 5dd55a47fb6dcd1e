/*
 * Runs the built dispatcher end to end against a temporary file-system profile. OutputFolder
 * copies the build output into a fresh folder, and Install writes a dispatcher.config there whose
 * single profile polls a source folder, then puts one file in that folder. Each test starts the
 * program and waits for the file to reach the target. The console test stops the program through
 * its standard input. The service test starts it with mono-service and stops it with SIGTERM, then
 * checks the lock file and the log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Tests
{
    /// <summary>
    /// The dispatcher program started as a user starts it, from a copy of the shared output
    /// folder: in a console (NOSERVICE) and under mono-service.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// Walks up from the test's base directory to the folder holding the solution file, then
        /// copies every file of its bin/Debug except dispatcher.config, so each test gets a private
        /// copy and writes its own configuration.
        /// </summary>
        internal static string OutputFolder()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(folder, "GarlaviaWIMSInterfacesDispatcher.sln")))
            {
                // BaseDirectory ends with a slash; without the trim GetDirectoryName would only
                // drop that slash and the loop would not climb.
                folder = Path.GetDirectoryName(folder.TrimEnd('/'));
            }
            string copy = TestPaths.NewFolder();
            foreach (string file in Directory.GetFiles(Path.Combine(folder, "bin", "Debug")))
            {
                if (Path.GetFileName(file) != "dispatcher.config")
                {
                    File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
                }
            }
            return copy;
        }

        private static string Install(string serviceName, out string source, out string target)
        {
            string folder = OutputFolder();
            source = TestPaths.NewFolder();
            target = TestPaths.NewFolder();
            // One profile, fs, with PollRate 1 and a FileSearchPattern of .*; KeepLogsFor 0 and
            // Verbosity All are set, and the service name given by the test is NOSERVICE for the
            // console run.
            File.WriteAllText(Path.Combine(folder, "dispatcher.config"),
                "<GarlaviaWimsProfiles Path=\"" + folder + "\" KeepLogsFor=\"0\" Verbosity=\"All\" ServiceName=\"" + serviceName + "\" ServiceDisplayName=\"Dispatcher\"><Profiles>"
                + "<Profile Name=\"fs\" PollRate=\"1\" FileSearchPattern=\".*\"><Source Type=\"Garlavia.WIMS.Interfaces.Dispatcher.Config.FileSystemElement\"><FileSystem Directory=\"" + source + "\" /></Source>"
                + "<Target Type=\"Garlavia.WIMS.Interfaces.Dispatcher.Config.FileSystemElement\"><FileSystem Directory=\"" + target + "\" /></Target></Profile>"
                + "</Profiles></GarlaviaWimsProfiles>");
            File.WriteAllText(Path.Combine(source, "reading.xml"), "<data />");
            return folder;
        }

        private static void WaitFor(Func<bool> done)
        {
            // At most 150 checks 200 ms apart, about 30 seconds, before the final assertion fails.
            for (int i = 0; i < 150 && !done(); i++)
            {
                Thread.Sleep(200);
            }
            Assert.True(done());
        }

        private static Process Start(string program, string arguments, string folder)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments);
            start.WorkingDirectory = folder;
            // UseShellExecute must be false for the redirections; standard input carries the Enter
            // that stops a console run.
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            return Process.Start(start);
        }

        [Fact]
        public void ConsoleRunMovesFilesUntilEnterIsPressed()
        {
            string source, target;
            string folder = Install("NOSERVICE", out source, out target);
            using (Process dispatcher = Start("mono", "GarlaviaWIMSDispatcher.exe", folder))
            {
                WaitFor(() => File.Exists(Path.Combine(target, "reading.xml")));
                // An empty line is the Enter the program waits for.
                dispatcher.StandardInput.WriteLine();
                Assert.True(dispatcher.WaitForExit(20000));
                // Output is read only after exit, so it holds everything the program printed.
                Assert.Contains("Press Enter to stop", dispatcher.StandardOutput.ReadToEnd());
            }
        }

        [Fact]
        public void ServiceRunsUnderMonoServiceUntilTerminated()
        {
            string source, target;
            string folder = Install("GarlaviaWIMSDispatcher", out source, out target);
            string lockFile = Path.Combine(folder, "dispatcher.lock");
            // mono-service returns once the service is launched; -l names the lock file that holds
            // the service's process ID and -d sets its working directory.
            Start("mono-service", "-l:" + lockFile + " -d:" + folder + " " + Path.Combine(folder, "GarlaviaWIMSDispatcher.exe"), folder).WaitForExit();
            WaitFor(() => File.Exists(Path.Combine(target, "reading.xml")));

            // The process ID in the lock file gets SIGTERM; the lock file vanishing shows the
            // service stopped, and the first file under the folder's log directory must record the
            // stop.
            Process.Start("kill", "-TERM " + File.ReadAllText(lockFile).Trim()).WaitForExit();
            WaitFor(() => !File.Exists(lockFile));
            Assert.Contains("Stopping the dispatcher.", File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "log"))[0]));
        }
    }
}
