using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using log4net;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// What the File System, FTP and SFTP workers share: as a source, the queue of detected
    /// files (oldest first), taking, archiving and removing them; as a target, pushing a file
    /// under its name, replacing an existing file only when overwriting is on. The derived
    /// workers give the file operations of their place.
    /// </summary>
    public abstract class FileTransferWorker : CustomWorker
    {
        private DatePriorityQueue m_queue = new DatePriorityQueue();
        private string m_currentFile;
        private byte[] m_currentData;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileTransferWorker"/> class.
        /// </summary>
        protected FileTransferWorker(ILog logger)
            : base(logger)
        {
        }

        /// <summary>
        /// Takes the settings of the place from the worker's element of the profile.
        /// </summary>
        protected abstract void LoadElement(TargetElement target);

        /// <summary>
        /// Lists the files at the place, each with its last write time.
        /// </summary>
        protected abstract IEnumerable<KeyValuePair<string, DateTime>> ListFiles();

        /// <summary>
        /// Reads a file at the place.
        /// </summary>
        protected abstract byte[] ReadFile(string name);

        /// <summary>
        /// Writes a file at the place, replacing one of the same name.
        /// </summary>
        protected abstract void WriteFile(string name, Stream content);

        /// <summary>
        /// Tells whether a file exists at the place.
        /// </summary>
        protected abstract bool FileExists(string name);

        /// <summary>
        /// Deletes a file at the place.
        /// </summary>
        protected abstract void DeleteFile(string name);

        /// <summary>
        /// Gives the name a pushed file is written under.
        /// </summary>
        protected virtual string TargetFileName(string name)
        {
            return name;
        }

        /// <summary>
        /// Runs a connection attempt up to the profile's retry attempts, rethrowing the last
        /// failure, or the first once the dispatcher stops the thread (Mono can lose the abort
        /// inside a request).
        /// </summary>
        protected void Retry(Action attempt)
        {
            for (int tries = 1; ; tries++)
            {
                try
                {
                    attempt();
                    return;
                }
                catch (Exception e)
                {
                    if (tries >= m_retryAttempts || (Thread.CurrentThread.ThreadState & ThreadState.AbortRequested) != 0)
                    {
                        throw;
                    }
                    Logger.Warn("Attempt " + tries + " failed, trying again. Error Returned: " + e.Message);
                    Thread.Sleep(1000);
                }
            }
        }

        /// <see cref="CustomWorker"/>
        public override void LoadSettings(ConfigurationElement configElement, int retryAttempts, string searchPattern, bool archiveEnabled, string archivePath)
        {
            TargetElement targetClass = (TargetElement)configElement;
            LoadElement(targetClass);
            this.m_retryAttempts = retryAttempts;
            this.m_searchPattern = searchPattern;
            this.m_ArchivePath = archivePath;
            this.m_ArchiveEnabled = archiveEnabled;
            this.m_Overwrite = targetClass.OverWrite;
        }

        /// <see cref="CustomWorker"/>
        public override bool MoreFilesToProcess
        {
            get
            {
                lock (m_queue)
                {
                    // The file last taken is done with: moved, or left for a later pass.
                    m_currentFile = null;
                    return m_queue.Count > 0;
                }
            }
        }

        /// <see cref="CustomWorker"/>
        public override void DetectFiles()
        {
            // The whole name must match the pattern; the file being moved is not queued again.
            Regex pattern = new Regex("^(?:" + m_searchPattern + ")$");
            foreach (KeyValuePair<string, DateTime> file in ListFiles())
            {
                lock (m_queue)
                {
                    if (pattern.IsMatch(file.Key) && file.Key != m_currentFile && !m_queue.Contains(file.Key))
                    {
                        m_queue.Enqueue(file.Value, file.Key);
                    }
                }
            }
        }

        /// <see cref="CustomWorker"/>
        public override Stream GetFile(out string filename)
        {
            lock (m_queue)
            {
                m_currentFile = m_queue.Dequeue();
            }
            filename = m_currentFile;
            m_currentData = ReadFile(m_currentFile);
            return new MemoryStream(m_currentData);
        }

        /// <see cref="CustomWorker"/>
        public override void ArchiveFile()
        {
            if (m_ArchiveEnabled)
            {
                File.WriteAllBytes(Path.Combine(m_ArchivePath, m_currentFile), m_currentData);
            }
        }

        /// <see cref="CustomWorker"/>
        public override void RemoveFile()
        {
            DeleteFile(m_currentFile);
            m_currentFile = null;
        }

        /// <see cref="CustomWorker"/>
        public override void PushFile(Stream streamToPush, string FileName)
        {
            string name = TargetFileName(FileName);
            if (!m_Overwrite && FileExists(name))
            {
                throw new IOException("File " + name + " already exists at the target and overwriting is off.");
            }
            WriteFile(name, streamToPush);
        }

        /// <see cref="CustomWorker"/>
        public override void CompleteFile()
        {
        }
    }
}
