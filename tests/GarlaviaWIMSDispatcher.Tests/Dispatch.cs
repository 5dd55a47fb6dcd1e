using System;
using System.IO;
using System.Linq;
using System.Threading;
using Garlavia.WIMS.Interfaces.Dispatcher.Config;
using log4net.Appender;
using log4net.Config;
using Xunit;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Tests
{
    /// <summary>
    /// Runs profiles through the dispatcher as its service starts them, and the places and
    /// files the dispatcher tests use.
    /// </summary>
    internal static class Dispatch
    {
        public const string ReadingsOf = "<opsdata><spec>3</spec><data>{0}</data><trace /></opsdata>";

        private static readonly MemoryAppender Log = new MemoryAppender();

        static Dispatch()
        {
            BasicConfigurator.Configure(Log);
        }

        /// <summary>
        /// Tells whether the profile has logged the text, with the error it logged.
        /// </summary>
        public static bool Logged(ProfileElement profile, string text)
        {
            return Count(profile, text) > 0;
        }

        /// <summary>
        /// How many times the profile has logged the text, with the error it logged.
        /// </summary>
        public static int Count(ProfileElement profile, string text)
        {
            return Log.GetEvents().Count(e => e.LoggerName == profile.Name && (e.RenderedMessage + e.GetExceptionString()).Contains(text));
        }

        /// <summary>
        /// Starts the profiles, waits until done holds (30 s at most), and stops them.
        /// </summary>
        public static void Run(Func<bool> done, params ProfileElement[] profiles)
        {
            Run(() => true, () => { }, done, profiles);
        }

        /// <summary>
        /// Starts the profiles, waits until first holds, runs then, waits until done holds (30 s
        /// at most each), and stops them.
        /// </summary>
        public static void Run(Func<bool> first, Action then, Func<bool> done, params ProfileElement[] profiles)
        {
            ProfilesSection section = new ProfilesSection();
            section.Path = TestPaths.NewFolder();
            foreach (ProfileElement profile in profiles)
            {
                profile.PollRate = 1;
                section.Profiles.Add(profile);
            }
            DispatcherService service = new DispatcherService(section);
            service.StartProfiles();
            try
            {
                Assert.True(Wait(first), "the run did not reach its first state");
                then();
                Wait(done);
                Thread.Sleep(500);
            }
            finally
            {
                service.StopProfiles();
            }
        }

        private static bool Wait(Func<bool> state)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!state() && DateTime.Now < end)
            {
                Thread.Sleep(200);
            }
            return state();
        }

        public static ProfileElement Profile(TargetElement source, TargetElement target)
        {
            ProfileElement profile = ProfilesSectionTests.NewProfile(Guid.NewGuid().ToString("N"), source, target);
            profile.ArchiveSettings.Path = TestPaths.NewFolder();
            return profile;
        }

        /// <summary>
        /// A File System profile end on a new folder.
        /// </summary>
        public static TargetElement Folder(out string folder, string dateFormat = "")
        {
            folder = TestPaths.NewFolder();
            return ProfilesSectionTests.FileSystem(folder, dateFormat);
        }

        /// <summary>
        /// Writes a file with the given last write time.
        /// </summary>
        public static void Write(string folder, string name, string content, DateTime time)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, content);
            File.SetLastWriteTime(path, time);
        }

        /// <summary>
        /// A folder of its own under a server's root, open to the server's login.
        /// </summary>
        public static string ServerFolder(string rootSetting, out string localFolder)
        {
            string name = Guid.NewGuid().ToString("N");
            localFolder = Path.Combine(Environment.GetEnvironmentVariable(rootSetting), name);
            Directory.CreateDirectory(localFolder);
            System.Diagnostics.Process.Start("chmod", "777 " + localFolder).WaitForExit();
            return name;
        }

        public static void AssertMoved(string source, string target, params string[] names)
        {
            foreach (string name in names)
            {
                Assert.False(File.Exists(Path.Combine(source, name)), name + " is still at the source");
                Assert.True(File.Exists(Path.Combine(target, name)), name + " is not at the target");
            }
        }
    }
}
