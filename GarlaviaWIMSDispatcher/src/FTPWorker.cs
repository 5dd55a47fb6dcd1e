/*
 * Moves files to and from one folder of an FTP server. Each operation builds its own FtpWebRequest
 * from the settings loaded in LoadElement and holds no connection, so LogOut has nothing to do.
 * LogIn only proves, within the retry limit, that a directory listing succeeds. Listing costs one
 * name-list request plus one time stamp request per entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using log4net;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// Worker for a folder (FTPPath) on an FTP server, through System.Net's FTP client.
    /// </summary>
    class FTPWorker : FileTransferWorker
    {
        /// <summary>
        /// Type name of the element this worker serves.
        /// </summary>
        public static string ElementType = typeof(FTPElement).ToString();

        /// <summary>
        /// Settings read by every request; null until LoadSettings has run LoadElement.
        /// </summary>
        private FTPElement myConfig;

        /// <summary>
        /// Initializes a new instance of the <see cref="FTPWorker"/> class.
        /// </summary>
        public FTPWorker(ILog logger)
            : base(logger)
        {
        }

        protected override void LoadElement(TargetElement target)
        {
            myConfig = (FTPElement)target.FTP.ElementCopy();
        }

        private FtpWebRequest Request(string name, string method)
        {
            string folder = (myConfig.FTPPath ?? "").Trim('/');
            string uri = "ftp://" + myConfig.Host + ":" + myConfig.Port + "/" + (folder.Length > 0 ? folder + "/" : "") + name;
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            // With UsePassword off, the login is sent with an empty password.
            request.Credentials = new NetworkCredential(myConfig.Username, myConfig.UsePassword ? myConfig.Password : "");
            request.UsePassive = true;
            request.UseBinary = true;
            // Passive, binary transfers, with KeepAlive off so each request opens and closes its
            // own control connection.
            request.KeepAlive = false;
            return request;
        }

        private string Text(FtpWebRequest request)
        {
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        public override bool Ping()
        {
            // Only opens and closes a TCP connection to the port, without logging in; an
            // unreachable host throws from the TcpClient constructor.
            using (new TcpClient(myConfig.Host, myConfig.Port))
            {
            }
            return true;
        }

        public override void LogIn()
        {
            Retry(delegate { Text(Request("", WebRequestMethods.Ftp.ListDirectory)); });
        }

        public override void LogOut()
        {
        }

        protected override IEnumerable<KeyValuePair<string, DateTime>> ListFiles()
        {
            List<KeyValuePair<string, DateTime>> files = new List<KeyValuePair<string, DateTime>>();
            // The name list is split on CR and LF with empty lines dropped, and Path.GetFileName
            // strips any folder part a server puts before a name.
            foreach (string line in Text(Request("", WebRequestMethods.Ftp.ListDirectory)).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = Path.GetFileName(line);
                // A name whose time stamp request throws a WebException is left out of the list,
                // so DetectFiles can never queue it.
                try
                {
                    using (FtpWebResponse response = (FtpWebResponse)Request(name, WebRequestMethods.Ftp.GetDateTimestamp).GetResponse())
                    {
                        files.Add(new KeyValuePair<string, DateTime>(name, response.LastModified));
                    }
                }
                catch (WebException)
                {
                    // a folder has no time stamp and is not moved
                }
            }
            return files;
        }

        protected override byte[] ReadFile(string name)
        {
            using (WebResponse response = Request(name, WebRequestMethods.Ftp.DownloadFile).GetResponse())
            using (MemoryStream content = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(content);
                return content.ToArray();
            }
        }

        protected override void WriteFile(string name, Stream content)
        {
            FtpWebRequest request = Request(name, WebRequestMethods.Ftp.UploadFile);
            using (Stream upload = request.GetRequestStream())
            {
                content.CopyTo(upload);
            }
            // The upload only completes once the request stream is closed and the server's reply
            // is read; closing the response releases it.
            request.GetResponse().Close();
        }

        protected override bool FileExists(string name)
        {
            try
            {
                Request(name, WebRequestMethods.Ftp.GetDateTimestamp).GetResponse().Close();
                return true;
            }
            catch (WebException e)
            {
                FtpWebResponse response = e.Response as FtpWebResponse;
                // Only the file-unavailable reply (550) means the file is absent; any other
                // failure propagates to PushFile.
                if (response != null && response.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                {
                    return false;
                }
                throw;
            }
        }

        protected override void DeleteFile(string name)
        {
            Request(name, WebRequestMethods.Ftp.DeleteFile).GetResponse().Close();
        }
    }
}
