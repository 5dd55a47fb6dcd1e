using System;
using System.Configuration;
using System.IO;
using log4net;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// Base of every worker: one end of a profile, either the source that files are taken from
    /// or the target that they are pushed to.
    /// </summary>
    public abstract class CustomWorker
    {
        /// <summary>
        /// The end of the profile a worker serves.
        /// </summary>
        public enum WorkerTypes
        {
            /// <summary>
            /// Files are taken from this worker.
            /// </summary>
            SourceType,

            /// <summary>
            /// Files are pushed to this worker.
            /// </summary>
            TargetType
        }

        /// <summary>
        /// The logger of the profile this worker serves.
        /// </summary>
        public ILog Logger;

        /// <summary>
        /// The end of the profile this worker serves.
        /// </summary>
        public WorkerTypes WorkerType;

        /// <summary>
        /// How often a connection or a transfer is tried before it fails.
        /// </summary>
        protected int m_retryAttempts;

        /// <summary>
        /// The regular expression that the names of the files to take must match.
        /// </summary>
        protected string m_searchPattern;

        /// <summary>
        /// The folder that taken files are archived to.
        /// </summary>
        protected string m_ArchivePath;

        /// <summary>
        /// Whether taken files are archived.
        /// </summary>
        protected bool m_ArchiveEnabled;

        /// <summary>
        /// Whether a pushed file may replace a file of the same name.
        /// </summary>
        protected bool m_Overwrite;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomWorker"/> class.
        /// </summary>
        /// <param name="logger">The logger of the profile</param>
        protected CustomWorker(ILog logger)
        {
            Logger = logger;
        }

        /// <summary>
        /// Takes the settings of the worker from its element of the profile.
        /// </summary>
        public abstract void LoadSettings(ConfigurationElement configElement, int retryAttempts, string searchPattern, bool archiveEnabled, string archivePath);

        /// <summary>
        /// Connects to the place the worker serves.
        /// </summary>
        public abstract void LogIn();

        /// <summary>
        /// Disconnects from the place the worker serves.
        /// </summary>
        public abstract void LogOut();

        /// <summary>
        /// Checks that the place can be reached; throws when it cannot.
        /// </summary>
        public abstract bool Ping();

        /// <summary>
        /// Gets whether detected files wait to be taken.
        /// </summary>
        public abstract bool MoreFilesToProcess { get; }

        /// <summary>
        /// Queues the files at the source that wait to be taken.
        /// </summary>
        public abstract void DetectFiles();

        /// <summary>
        /// Takes the oldest queued file.
        /// </summary>
        /// <param name="filename">The name of the file</param>
        /// <returns>The content of the file</returns>
        public abstract Stream GetFile(out string filename);

        /// <summary>
        /// Archives the file last taken, when archiving is on.
        /// </summary>
        public abstract void ArchiveFile();

        /// <summary>
        /// Removes the file last taken from the source.
        /// </summary>
        public abstract void RemoveFile();

        /// <summary>
        /// Ends the transfer of the file last pushed.
        /// </summary>
        public abstract void CompleteFile();

        /// <summary>
        /// Pushes a file to the target.
        /// </summary>
        /// <param name="streamToPush">The content of the file</param>
        /// <param name="FileName">The name of the file</param>
        public abstract void PushFile(Stream streamToPush, string FileName);
    }

    /// <summary>
    /// A worker error that must end the profile's pass.
    /// </summary>
    public class FatalException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FatalException"/> class.
        /// </summary>
        public FatalException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FatalException"/> class.
        /// </summary>
        public FatalException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// One reading of an OPSDATAXML file (revision 3).
    /// </summary>
    public struct OPSDataXMLrecord3
    {
        /// <summary>
        /// When the reading was taken.
        /// </summary>
        public DateTime dateStamp;

        /// <summary>
        /// The reading, as written in the file.
        /// </summary>
        public string value;

        /// <summary>
        /// The tag (t_id) of the reading.
        /// </summary>
        public string tag_id;

        /// <summary>
        /// The site (s_id) of the reading.
        /// </summary>
        public string s_id;
    }
}
