using System;
using System.IO;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Tests
{
    /// <summary>
    /// Fresh folders for the tests, under the system's temporary folder.
    /// </summary>
    internal static class TestPaths
    {
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "garlavia-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
