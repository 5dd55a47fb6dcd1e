/*
 * Acts as a dispatch target that writes OPSDATAXML revision 3 readings into SQL Server. Each
 * pushed stream is parsed into flat records of site, tag, timestamp and value, and each record is
 * then updated or inserted in a table named after its site. LoadSettings must run first, because
 * it builds the connection string that LogIn and WriteToDB use. The source-side operations throw
 * NotSupportedException, while Ping, LogOut and CompleteFile do nothing beyond returning.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Chilkat;
using log4net;
using Garlavia.WIMS.Interfaces.Dispatcher.Config;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;


namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// 
    /// </summary>
    class SimpleMSSQLdbWorker : CustomWorker
    {
        /// <summary>
        /// DispatchWorker.LoadWorker compares this to the configured Type; Type.ToString gives the
        /// full name, namespace included.
        /// </summary>
        public static string ElementType = typeof(SimpleMSSQLdbElement).ToString();

        /// <summary>
        /// Holds the records parsed from the current file only; it is cleared at the start of each
        /// PushFile.
        /// </summary>
        private List<OPSDataXMLrecord3> GatheredValues;

        // Statistics
        private Int32 records_written;
        /// <summary>
        /// Together with records_written these are per-file counts; inserted plus updated always
        /// equals written, since each successful command bumps exactly one of them before written
        /// is incremented.
        /// </summary>
        private Int32 records_inserted;
        private Int32 records_updated;

        /// <summary>
        /// 
        /// </summary>
        private SimpleMSSQLdbElement myConfig;
        /// <summary>
        /// Empty until LoadSettings builds it.
        /// </summary>
        private string myCnnString;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="logger"></param>
        public SimpleMSSQLdbWorker(ILog logger)
            : base(logger)
        {
            myCnnString = "";
            GatheredValues = new List<OPSDataXMLrecord3>();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="configElement"></param>
        /// <param name="retryAttempts"></param>
        /// <param name="searchPattern"></param>
        /// <param name="archiveEnabled"></param>
        /// <param name="archivePath"></param>
        public override void LoadSettings(ConfigurationElement configElement, int retryAttempts, string searchPattern, bool archiveEnabled, string archivePath)
        {
            TargetElement targetClass = (TargetElement)configElement;
            // Only the SIMPLEMSSQLDB child of the target element is kept; a configElement that is
            // not a TargetElement makes the cast throw InvalidCastException.
            myConfig = (SimpleMSSQLdbElement)targetClass.SIMPLEMSSQLDB.ElementCopy();

            // UsePassword selects a SQL Server login with the configured user and password;
            // otherwise Trusted_Connection=True connects as the process's Windows identity.
            if (myConfig.UsePassword)
            {
                myCnnString = "Data Source=" + myConfig.IP + ";Initial Catalog=" + myConfig.Dbname + ";User Id=" + myConfig.Username + ";Password=" + myConfig.Password + ";";
            }
            else
            {
                myCnnString = "Data Source=" + myConfig.IP + ";Initial Catalog=" + myConfig.Dbname + ";Trusted_Connection=True;";
            }
            this.m_retryAttempts = retryAttempts;
            this.m_searchPattern = searchPattern;
            this.m_ArchivePath = archivePath;
            this.m_ArchiveEnabled = archiveEnabled;
            this.m_Overwrite = targetClass.OverWrite;
        }

        /// <summary>
        /// 
        /// </summary>
        public override void LogIn()
        {
            Logger.Debug("Attempting to login to : " + myConfig.IP);

            // Opens a connection, runs a trivial query and disposes everything, so this only shows
            // that the server and database accept these credentials. No connection stays open;
            // WriteToDB opens its own.
            using (SqlConnection newCnn = new SqlConnection(myCnnString))
            {
                using (SqlCommand dbVersionCheck = new SqlCommand("select getdate()", newCnn))
                {
                    newCnn.Open();
                    dbVersionCheck.ExecuteNonQuery();
                }
            }

            Logger.Debug("Login successful to " + myConfig.IP);

        }

        /// <summary>
        /// 
        /// </summary>
        public override void LogOut()
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override bool Ping()
        {
            // Always reports success; actual reachability is tested in LogIn.
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        public override bool MoreFilesToProcess
        {
            // Always true; DispatchWorker reads this property only on its source worker, never on
            // the target.
            get { return true; }
        }


        /// <summary>
        /// 
        /// </summary>
        public override void DetectFiles()
        {
            // Source-side operation; DispatchWorker calls this only on its source worker, so this
            // class works only as a target.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public override Stream GetFile(out string filename)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 
        /// </summary>
        public override void ArchiveFile()
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// 
        /// </summary>
        public override void RemoveFile()
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// 
        /// </summary>
        public override void CompleteFile()
        {

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="streamToPush"></param>
        /// <param name="FileName"></param>
        public override void PushFile(Stream streamToPush, string FileName)
        {
            // Arguments are checked before anything is cleared or read.
            if (FileName == null)
            {
                Logger.Error("FileName cannot be null.");
                throw new ArgumentNullException("FileName", "FileName cannot be passed in as null.");
            }

            if (streamToPush == null)
            {
                Logger.Error("File Passed was null. Cannot push file " + FileName + ".");
                throw new ArgumentNullException("streamToPush", "streamToPush cannot be passed in as null");
            }

            // Resetting here makes the log line after WriteToDB describe this file only.
            GatheredValues.Clear();
            records_written = 0;
            records_inserted = 0;
            records_updated = 0;

            #region Load Stream
            // The cast limits files to int.MaxValue bytes.
            byte[] buffer = new BinaryReader(streamToPush).ReadBytes((int)streamToPush.Length);
            // Reads the stream from its current position and decodes it as UTF-8; DispatchWorker
            // rewinds it to 0 before calling.
            string xmlContent = System.Text.Encoding.UTF8.GetString(buffer);
            #endregion
            #region Load Xml
            Chilkat.Xml xml = new Chilkat.Xml();
            xml.LoadXml(xmlContent);
            #endregion
            #region Validate Xml
            // The root must have exactly one spec, one data and one trace child; any other count
            // throws, and DispatchWorker then logs the file as skipped.
            Int32 myChildrenCount = xml.NumChildrenHavingTag("spec");
            if (myChildrenCount != 1)
            {
                throw new Exception("Xml Format was not recognized as Revision 3 of OPSDATAXML (spec)");
            }
            myChildrenCount = xml.NumChildrenHavingTag("data");
            if (myChildrenCount != 1)
            {
                throw new Exception("Xml Format was not recognized as Revision 3 of OPSDATAXML (data)");
            }
            myChildrenCount = xml.NumChildrenHavingTag("trace");
            if (myChildrenCount != 1)
            {
                throw new Exception("Xml Format was not recognized as Revision 3 of OPSDATAXML (trace)");
            }
            #endregion
            Chilkat.Xml data = xml.GetChildWithTag("data");
            int siteCount = data.NumChildrenHavingTag("s");
            for (int i = 0; i < siteCount; i++)
            {
                // Children of data are fetched by position while the count covers only s elements,
                // so data is expected to hold nothing but s elements; three s children are read at
                // indexes 0, 1 and 2.
                Chilkat.Xml site = data.GetChild(i);

                #region Validate Xml
                // Each site needs exactly one s_id and one s_d.
                myChildrenCount = site.NumChildrenHavingTag("s_id");
                if (myChildrenCount != 1)
                {
                    throw new Exception("Xml Format was not recognized as Revision 3 of OPSDATAXML (s_id)");
                }
                myChildrenCount = site.NumChildrenHavingTag("s_d");
                if (myChildrenCount != 1)
                {
                    throw new Exception("Xml Format was not recognized as Revision 3 of OPSDATAXML (s_d)");
                }
                #endregion


                string siteId = site.GetChildContent("s_id"); //s_id -> site ID
                // s_d is required but its content is discarded.
                site.GetChildContent("s_d");

                Int32 tagCount = site.NumChildrenHavingTag("t");
                for (int k = 0; k < tagCount; k++)
                {
                    // Tags are fetched at k + 2, which relies on s_id and s_d being the site's
                    // first two children: with children s_id, s_d, t, t the tags are at indexes 2
                    // and 3.
                    Chilkat.Xml tag = site.GetChild(k + 2);
                    #region Validate Xml
                    myChildrenCount = tag.NumChildrenHavingTag("t_id");
                    if (myChildrenCount != 1)
                    {
                        throw new Exception("Xml Format was not recognized as Revision 3 of OPSDATAXML (t_id)");
                    }
                    myChildrenCount = tag.NumChildrenHavingTag("t_d");
                    if (myChildrenCount != 1)
                    {
                        throw new Exception("Xml Format was not recognized as Revision 3 of OPSDATAXML (t_d)");
                    }
                    #endregion
                    string tagId = tag.GetChildContent("t_id"); // t_id -> tag ID
                    tag.GetChildContent("t_d");

                    Int32 readingCount = tag.NumChildrenHavingTag("r");
                    for (int m = 0; m < readingCount; m++)
                    {
                        // The same layout rule one level down: t_id and t_d come first, so reading
                        // m is child m + 2.
                        Chilkat.Xml reading = tag.GetChild(m + 2);
                        #region Validate Xml
                        myChildrenCount = reading.NumChildrenHavingTag("d");
                        if (myChildrenCount != 1)
                        {
                            throw new Exception("Xml Format was not recognized as Revision 3 of OPSDATAXML (d)");
                        }
                        myChildrenCount = reading.NumChildrenHavingTag("v");
                        if (myChildrenCount != 1)
                        {
                            throw new Exception("Xml Format was not recognized as Revision 3 of OPSDATAXML (v)");
                        }
                        #endregion
                        string readingValue = reading.GetChildContent("v");

                        DateTime readingTimestamp;
                        // UseUTC decides how the XML time is normalised before storage: a value
                        // carrying a +02:00 offset is shifted to UTC when UseUTC is set, and to
                        // the machine's local zone otherwise.
                        if (myConfig.UseUTC)
                        {
                            readingTimestamp = XmlConvert.ToDateTime(reading.GetChildContent("d"), XmlDateTimeSerializationMode.Utc);
                        }
                        else
                        {
                            readingTimestamp = XmlConvert.ToDateTime(reading.GetChildContent("d"), XmlDateTimeSerializationMode.Local);
                        }

                        // The record is filled field by field without new, which C# allows only
                        // for a struct, so each Add stores its own copy.
                        OPSDataXMLrecord3 values;
                        values.dateStamp = readingTimestamp;
                        values.value = readingValue;
                        values.tag_id = tagId;
                        values.s_id = siteId;
                        GatheredValues.Add(values);
                    }
                }
            }

            // A file with no readings writes nothing and opens no connection.
            if (GatheredValues.Count > 0)
            {
                try
                {
                    WriteToDB();
                    // Skipped counts records whose tag or value failed to parse; 10 gathered and 8
                    // written logs Skipped 2.
                    Logger.Info("Wrote " + records_written + " records (new : " + records_inserted + " , changes : " + records_updated + "); Skipped " + (GatheredValues.Count - records_written) + " records");
                }
                catch (Exception e)
                {
                    Logger.Error("Unable to write stream to database. Error Returned: " + e.Message);
                    // Rethrown so DispatchWorker treats the file as failed: CompleteFile is not
                    // called and the source file is not removed.
                    throw;
                }
            }
        }

        /// <summary>
        /// Uses one connection for the whole file and issues a count query, then an update or an
        /// insert, for each record. There is no enclosing transaction, so rows written before a
        /// failure remain.
        /// </summary>
        private void WriteToDB()
        {
            bool inDB;

            using (SqlConnection newCnn = new SqlConnection(myCnnString))
            {
                newCnn.Open();
                foreach (OPSDataXMLrecord3 record in GatheredValues)
                {
                    int tagNum;
                    double curValue;

                    // A record is skipped unless its tag id parses as an int and its value as a
                    // double in the invariant culture; thousands separators and exponents are
                    // accepted, so "1,234.5" gives 1234.5 and "1.2E3" gives 1200.
                    if (int.TryParse(record.tag_id, out tagNum) && double.TryParse(record.value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out curValue))
                    {
                        inDB = false;
                        // The site id becomes a bracket-quoted table name with any ] doubled, so
                        // site A]1 gives [A]]1]; a null site id gives [].
                        string tableName = "[" + (record.s_id ?? "").Replace("]", "]]") + "]";
                        // Tag and timestamp are sent as parameters; only the table name is spliced
                        // into the SQL text.
                        string selString = "select count(tag) from " + tableName + " where tag=@tag and datestamp=@datestamp";

                        using (SqlCommand tagExist = new SqlCommand(selString, newCnn))
                        {

                            tagExist.Parameters.Add("@tag", SqlDbType.Int);
                            tagExist.Parameters[0].Value = tagNum;
                            tagExist.Parameters.Add("@datestamp", SqlDbType.DateTime);
                            tagExist.Parameters[1].Value = record.dateStamp;

                            // Any existing row with this tag and timestamp turns the write into an
                            // update of curvalue.
                            Int32 count = Convert.ToInt32(tagExist.ExecuteScalar());
                            if (count > 0)
                            {
                                inDB = true;
                            }
                            else
                            {
                                inDB = false;
                            }
                        }

                        if (inDB)
                        {
                            string updString = "update " + tableName + " set curvalue=@curvalue where tag=@tag and datestamp=@datestamp";
                            using (SqlCommand updateCommand = new SqlCommand(updString, newCnn))
                            {
                                updateCommand.Parameters.Add("@tag", SqlDbType.Int);
                                updateCommand.Parameters[0].Value = tagNum;
                                updateCommand.Parameters.Add("@datestamp", SqlDbType.DateTime);
                                updateCommand.Parameters[1].Value = record.dateStamp;
                                updateCommand.Parameters.Add("@curvalue", SqlDbType.Float);
                                updateCommand.Parameters[2].Value = curValue;
                                updateCommand.ExecuteNonQuery();
                                records_updated++;
                            }
                        }
                        else
                        {
                            // The insert names no columns, so the table's columns must line up in
                            // order with tag, datestamp and curvalue.
                            string insString = "insert into " + tableName + " values(@tag,@datestamp,@curvalue)";
                            using (SqlCommand insertCommand = new SqlCommand(insString, newCnn))
                            {
                                insertCommand.Parameters.Add("@tag", SqlDbType.Int);
                                insertCommand.Parameters[0].Value = tagNum;
                                insertCommand.Parameters.Add("@datestamp", SqlDbType.DateTime);
                                insertCommand.Parameters[1].Value = record.dateStamp;
                                insertCommand.Parameters.Add("@curvalue", SqlDbType.Float);
                                insertCommand.Parameters[2].Value = curValue;
                                insertCommand.ExecuteNonQuery();
                                records_inserted++;
                            }
                        }
                        // Counted only after the update or insert has succeeded.
                        records_written++;
                    }
                }
            }
        }

    }
}
