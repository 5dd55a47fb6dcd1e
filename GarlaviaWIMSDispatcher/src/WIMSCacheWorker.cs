/*
 * Writes the servers, tags and readings of OPSDATAXML content into a WIMS cache, acting only as a
 * target. LoadSettings keeps the WIMSCache settings and the name translations. LogIn checks that
 * the profile is registered and opens the connection held in m_conn. PushFile writes through that
 * connection and LogOut closes it, so LogIn has to come before any PushFile. For each file,
 * PushFile refuses a full cache, parses the XML and adds one batch, then walks the servers, tags
 * and readings. At each level it looks a record up by its key fields and adds it when missing. The
 * source-side members report no files or throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Text;
using log4net;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// Target worker that writes the servers, tags and readings of OPSDATAXML files into a WIMS
    /// cache, under the cache's registered profile, one batch per file.
    /// </summary>
    class WIMSCacheWorker : CustomWorker
    {
        /// <summary>
        /// Type name of the element this worker serves.
        /// </summary>
        public static string ElementType = typeof(WIMSCacheElement).ToString();

        private WIMSCacheElement myConfig;

        /// <summary>
        /// The name the cache stores for each server or tag name of a file.
        /// </summary>
        private Dictionary<string, string> m_translations;

        /// <summary>
        /// The cache connection between LogIn and LogOut.
        /// </summary>
        private SqlConnection m_conn;

        /// <summary>
        /// Initializes a new instance of the <see cref="WIMSCacheWorker"/> class.
        /// </summary>
        public WIMSCacheWorker(ILog logger)
            : base(logger)
        {
        }

        public override void LoadSettings(ConfigurationElement configElement, int retryAttempts, string searchPattern, bool archiveEnabled, string archivePath)
        {
            TargetElement targetClass = (TargetElement)configElement;
            // LogIn, Ping and PushFile read the profile and connection settings from the element
            // that ElementCopy returns for the WIMSCache part.
            myConfig = (WIMSCacheElement)targetClass.WIMSCache.ElementCopy();
            // The translations are parsed once here, and Translate applies them to every server
            // and tag name that PushFile reads.
            m_translations = WIMSCacheNameTranslation.ParseTranslations(myConfig.TranslationListXML);
            this.m_retryAttempts = retryAttempts;
            this.m_searchPattern = searchPattern;
            this.m_ArchivePath = archivePath;
            this.m_ArchiveEnabled = archiveEnabled;
            this.m_Overwrite = targetClass.OverWrite;
        }

        /// <summary>
        /// Opens the cache and checks that the profile is registered in it.
        /// </summary>
        public override void LogIn()
        {
            WIMSCacheManager manager = new WIMSCacheManager();
            RecordStatus status = manager.CheckProfile(myConfig, false);
            // Any status other than verified stops the login with an exception that carries the
            // status and the manager's error text, so no connection is opened.
            if (status != RecordStatus.verified)
            {
                throw new Exception("Profile " + myConfig.ProfileName + " (ID " + myConfig.ProfileID + ") is not registered in the cache (" + status + "). " + manager.ManagerError);
            }
            m_conn = manager.CacheConnection(myConfig);
            // A connection that is not Open counts as a failure. The manager's ManagerError is
            // then the only detail given.
            if (m_conn.State != ConnectionState.Open)
            {
                throw new Exception("Could not open the cache: " + manager.ManagerError);
            }
        }

        public override void LogOut()
        {
            // m_conn is cleared after closing, so LogOut does nothing when called twice or without
            // a LogIn.
            if (m_conn != null)
            {
                m_conn.Close();
                m_conn = null;
            }
        }

        public override bool Ping()
        {
            WIMSCacheManager manager = new WIMSCacheManager();
            // Ping opens its own connection and disposes it at once, leaving m_conn as it is. It
            // reports an unreachable cache by throwing rather than by returning false.
            using (SqlConnection conn = manager.CacheConnection(myConfig))
            {
                if (conn.State != ConnectionState.Open)
                {
                    throw new Exception("Could not reach the cache: " + manager.ManagerError);
                }
            }
            return true;
        }

        public override bool MoreFilesToProcess
        {
            // This worker is only used as a target.
            get { return false; }
        }

        public override void DetectFiles()
        {
            // As a target-only worker, every source operation throws.
            throw new NotSupportedException();
        }

        public override Stream GetFile(out string filename)
        {
            throw new NotSupportedException();
        }

        public override void ArchiveFile()
        {
            throw new NotSupportedException();
        }

        public override void RemoveFile()
        {
            throw new NotSupportedException();
        }

        public override void CompleteFile()
        {
        }

        private string Translate(string name)
        {
            string translated;
            // A name with no entry passes through unchanged; with a map holding PLANT1 to Plant 1,
            // PLANT1 becomes Plant 1 and PLANT2 stays PLANT2.
            return m_translations.TryGetValue(name, out translated) ? translated : name;
        }

        /// <summary>
        /// Walks the file (data; s with s_id, s_d; t with t_id, t_d; r with d, v) and adds the
        /// batch, the missing servers and tags, and each reading, or updates a reading of the same
        /// tag and time. A full cache refuses the file.
        /// </summary>
        public override void PushFile(Stream streamToPush, string FileName)
        {
            DatabaseUtilities dbUtil = new DatabaseUtilities();
            dbUtil.conn = m_conn;
            dbUtil.Logger = Logger;
            // The fullness check runs before anything is parsed or written, so a refused file adds
            // no batch.
            if (dbUtil.DatabaseFull(myConfig.MaxRecords))
            {
                throw new Exception("The cache holds more than " + myConfig.MaxRecords + " readings. File " + FileName + " is left at the source.");
            }

            // The whole content is read into memory and decoded as UTF-8 before Chilkat parses it.
            byte[] buffer = new BinaryReader(streamToPush).ReadBytes((int)streamToPush.Length);
            Chilkat.Xml xml = new Chilkat.Xml();
            // Content that fails to load, or that has no data child, is rejected before the batch
            // is created.
            if (!xml.LoadXml(Encoding.UTF8.GetString(buffer)) || xml.GetChildWithTag("data") == null)
            {
                throw new Exception("File " + FileName + " is not an OPSDATAXML file.");
            }

            Dictionary<string, object> profileFields = new Dictionary<string, object> { { "uniqueName", myConfig.ProfileName } };
            // The profile row is found by the cache profile's unique name. Its ID ties every
            // server of this file to that profile.
            int profileFK = dbUtil.RetreiveRecordID("profile", profileFields);
            Dictionary<string, object> batchFields = new Dictionary<string, object> { { "batchNumber", dbUtil.NewBatchNumber }, { "dateStamp", DateTime.Now } };
            // One batch per file, stamped with local time. Every reading added or updated below
            // points to it through batchFK.
            int batchFK = dbUtil.AddRecord("batch", batchFields);

            // Starts at the first s child of data and follows its siblings; the tag and reading
            // loops below walk the same way.
            for (Chilkat.Xml server = xml.GetChildWithTag("data").GetChildWithTag("s"); server != null; server = server.NextSibling())
            {
                Dictionary<string, object> serverFields = new Dictionary<string, object>
                {
                    { "name", Translate(server.GetChildContent("s_id")) }, { "profileFK", profileFK }
                };
                int serverFK = dbUtil.RetreiveRecordID("server", serverFields);
                // A lookup result of -1 is taken as no such server. The description is only set
                // when the server is added, so an existing server keeps its own.
                if (serverFK == -1)
                {
                    serverFields["description"] = server.GetChildContent("s_d");
                    serverFK = dbUtil.AddRecord("server", serverFields);
                }

                for (Chilkat.Xml tag = server.GetChildWithTag("t"); tag != null; tag = tag.NextSibling())
                {
                    Dictionary<string, object> tagFields = new Dictionary<string, object>
                    {
                        { "serverFK", serverFK }, { "tag", Translate(tag.GetChildContent("t_id")) }
                    };
                    int tagFK = dbUtil.RetreiveRecordID("tag", tagFields);
                    // Tags are keyed by their server and translated t_id, so the same t_id under
                    // two servers gives two tag rows.
                    if (tagFK == -1)
                    {
                        tagFields["description"] = tag.GetChildContent("t_d");
                        tagFK = dbUtil.AddRecord("tag", tagFields);
                    }

                    for (Chilkat.Xml reading = tag.GetChildWithTag("r"); reading != null; reading = reading.NextSibling())
                    {
                        // A trailing "Z" marks UTC; otherwise the time is local. Seconds are cut.
                        string d = reading.GetChildContent("d");
                        // Parsing uses the current UI culture. A value ending in Z is converted to
                        // UTC, and any other value is taken as local time.
                        DateTime stamp = DateTime.Parse(d, CultureInfo.CurrentUICulture, d.EndsWith("Z") ? DateTimeStyles.AdjustToUniversal : DateTimeStyles.AssumeLocal);
                        Dictionary<string, object> readingFields = new Dictionary<string, object>
                        {
                            { "tagFK", tagFK }, { "dateStamp", stamp.AddSeconds(-stamp.Second).AddMilliseconds(-stamp.Millisecond) }
                        };
                        // The lookup uses only the tag and the stamp with seconds cut
                        // (10:15:42.500 becomes 10:15:00.000). So two readings of one tag in the
                        // same minute share a row, and the later one overwrites the earlier.
                        int readingFK = dbUtil.RetreiveRecordID("reading", readingFields);
                        readingFields["reading"] = reading.GetChildContent("v");
                        readingFields["batchFK"] = batchFK;
                        if (readingFK == -1)
                        {
                            dbUtil.AddRecord("reading", readingFields);
                        }
                        else
                        {
                            // When a row was found, its ID is added so UpdateRecord replaces that
                            // row's value and batch.
                            readingFields["ID"] = readingFK;
                            dbUtil.UpdateRecord("reading", readingFields);
                        }
                    }
                }
            }
            Logger.Info("File " + FileName + " written to the cache as batch " + batchFK + ".");
        }
    }
}
