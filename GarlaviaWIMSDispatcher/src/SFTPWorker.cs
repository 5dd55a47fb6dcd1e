/*
 * Gives FileTransferWorker the file operations of an SFTP folder through SSH.NET's SftpClient.
 * LogIn opens one connection, which later operations share under m_clientLock, and LogOut closes
 * it. Any operation run without that connection opens, uses and disposes a connection of its own
 * through Session. Ping only tests that the TCP port answers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using log4net;
using Renci.SshNet;
using Renci.SshNet.Sftp;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// Worker for a folder (FTPPath) on an SFTP server, through SSH.NET; logs in by password
    /// and/or private key file.
    /// </summary>
    class SFTPWorker : FileTransferWorker
    {
        /// <summary>
        /// Type name of the element this worker serves.
        /// </summary>
        public static string ElementType = typeof(SFTPElement).ToString();

        /// <summary>
        /// Settings set in LoadElement; NewClient, RemotePath, Ping and ListFiles read them.
        /// </summary>
        private SFTPElement myConfig;

        /// <summary>
        /// The connection between LogIn and LogOut.
        /// </summary>
        private SftpClient m_client;

        /// <summary>
        /// Guards m_client so that replacing, disposing and using the shared connection happen one
        /// at a time.
        /// </summary>
        private object m_clientLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="SFTPWorker"/> class.
        /// </summary>
        public SFTPWorker(ILog logger)
            : base(logger)
        {
        }

        protected override void LoadElement(TargetElement target)
        {
            myConfig = (SFTPElement)target.SFTP.ElementCopy();
        }

        private SftpClient NewClient()
        {
            List<AuthenticationMethod> methods = new List<AuthenticationMethod>();
            // The password and key methods are added independently, so a profile may offer both.
            if (myConfig.UsePassword)
            {
                methods.Add(new PasswordAuthenticationMethod(myConfig.Username, myConfig.Password));
            }
            if (myConfig.UsePK)
            {
                methods.Add(new PrivateKeyAuthenticationMethod(myConfig.Username, new PrivateKeyFile(myConfig.PK)));
            }
            SftpClient client = new SftpClient(new ConnectionInfo(myConfig.IP, myConfig.Port, myConfig.Username, methods.ToArray()));
            // Connect throws on a refused connection or a failed authentication, which LogIn's
            // Retry counts as a failed attempt.
            client.Connect();
            return client;
        }

        private string RemotePath(string name)
        {
            // Example: FTPPath "/out/" and name "a.csv" give "/out/a.csv"; a null or empty FTPPath
            // gives "/a.csv".
            return (myConfig.FTPPath ?? "").TrimEnd('/') + "/" + name;
        }

        /// <summary>
        /// Runs an operation on the logged in connection, or outside LogIn and LogOut (when the
        /// dispatcher detects files) on a connection of its own.
        /// </summary>
        private T Session<T>(Func<SftpClient, T> operation)
        {
            lock (m_clientLock)
            {
                // A connection that dropped after LogIn is not reused; the operation runs on a
                // new, short-lived connection instead.
                if (m_client != null && m_client.IsConnected)
                {
                    return operation(m_client);
                }
                using (SftpClient client = NewClient())
                {
                    return operation(client);
                }
            }
        }

        public override bool Ping()
        {
            using (new TcpClient(myConfig.IP, myConfig.Port))
            {
            }
            return true;
        }

        public override void LogIn()
        {
            Retry(delegate
            {
                lock (m_clientLock)
                {
                    // A failed attempt throws before this assignment, leaving m_client as it was.
                    m_client = NewClient();
                }
            });
        }

        public override void LogOut()
        {
            lock (m_clientLock)
            {
                if (m_client != null)
                {
                    m_client.Dispose();
                    // Nulling the field makes later Session calls open their own connections
                    // instead of using the disposed one.
                    m_client = null;
                }
            }
        }

        protected override IEnumerable<KeyValuePair<string, DateTime>> ListFiles()
        {
            return Session(delegate(SftpClient client)
            {
                List<KeyValuePair<string, DateTime>> files = new List<KeyValuePair<string, DateTime>>();
                // Lists myConfig.FTPPath as given, not through RemotePath, and keeps only regular
                // files, dropping folders and links.
                foreach (ISftpFile file in client.ListDirectory(myConfig.FTPPath))
                {
                    if (file.IsRegularFile)
                    {
                        files.Add(new KeyValuePair<string, DateTime>(file.Name, file.LastWriteTime));
                    }
                }
                // The list is filled inside the session, so it is complete before a connection of
                // its own is disposed.
                return files;
            });
        }

        protected override byte[] ReadFile(string name)
        {
            return Session(client => client.ReadAllBytes(RemotePath(name)));
        }

        protected override void WriteFile(string name, Stream content)
        {
            Session(delegate(SftpClient client)
            {
                // Overwrite is passed as true here; PushFile has already made the overwrite check
                // through FileExists.
                client.UploadFile(content, RemotePath(name), true);
                // Session needs a result; this value is ignored.
                return true;
            });
        }

        protected override bool FileExists(string name)
        {
            return Session(client => client.Exists(RemotePath(name)));
        }

        protected override void DeleteFile(string name)
        {
            Session(delegate(SftpClient client)
            {
                client.DeleteFile(RemotePath(name));
                return true;
            });
        }
    }
}
