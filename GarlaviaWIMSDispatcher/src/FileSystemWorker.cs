/*
 * Gives FileTransferWorker the file operations of the local folder myConfig.Directory, using
 * System.IO calls on paths joined to it. LogIn only checks, with retries, that the folder exists.
 * Names of pushed files can carry a time stamp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using log4net;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// Worker for a folder on this machine.
    /// </summary>
    class FileSystemWorker : FileTransferWorker
    {
        /// <summary>
        /// Type name of the element this worker serves.
        /// </summary>
        public static string ElementType = typeof(FileSystemElement).ToString();

        private FileSystemElement myConfig;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemWorker"/> class.
        /// </summary>
        public FileSystemWorker(ILog logger)
            : base(logger)
        {
        }

        protected override void LoadElement(TargetElement target)
        {
            myConfig = (FileSystemElement)target.FileSystem.ElementCopy();
        }

        public override bool Ping()
        {
            // Ping throws rather than returning false, so Retry in LogIn counts a missing folder
            // as a failed attempt.
            if (!Directory.Exists(myConfig.Directory))
            {
                throw new DirectoryNotFoundException("Directory " + myConfig.Directory + " does not exist.");
            }
            return true;
        }

        public override void LogIn()
        {
            Retry(delegate { Ping(); });
        }

        public override void LogOut()
        {
        }

        protected override IEnumerable<KeyValuePair<string, DateTime>> ListFiles()
        {
            List<KeyValuePair<string, DateTime>> files = new List<KeyValuePair<string, DateTime>>();
            // Lists only the files directly in the folder, not those in subfolders. Their local
            // last write times set the queue order.
            foreach (FileInfo file in new DirectoryInfo(myConfig.Directory).GetFiles())
            {
                files.Add(new KeyValuePair<string, DateTime>(file.Name, file.LastWriteTime));
            }
            return files;
        }

        protected override byte[] ReadFile(string name)
        {
            return File.ReadAllBytes(Path.Combine(myConfig.Directory, name));
        }

        protected override void WriteFile(string name, Stream content)
        {
            // FileMode.Create truncates a file of the same name. When overwriting is off, PushFile
            // has already refused an existing name through FileExists.
            using (FileStream file = new FileStream(Path.Combine(myConfig.Directory, name), FileMode.Create, FileAccess.Write))
            {
                content.CopyTo(file);
            }
        }

        protected override bool FileExists(string name)
        {
            return File.Exists(Path.Combine(myConfig.Directory, name));
        }

        protected override void DeleteFile(string name)
        {
            File.Delete(Path.Combine(myConfig.Directory, name));
        }

        /// <summary>
        /// Attaches the current time in FILENAMEDATEFORMAT to the name, before its extension.
        /// </summary>
        protected override string TargetFileName(string name)
        {
            if (string.IsNullOrEmpty(myConfig.FILENAMEDATEFORMAT))
            {
                return name;
            }
            // Example: name data.csv and format _HHmm at 14:05 give data_1405.csv. PushFile checks
            // for an existing file under this stamped name, not under the name it was given.
            return Path.GetFileNameWithoutExtension(name) + DateTime.Now.ToString(myConfig.FILENAMEDATEFORMAT) + Path.GetExtension(name);
        }
    }
}
