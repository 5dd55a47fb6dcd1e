/*
 * Feeds OPSDATAXML readings from a File System source folder through Dispatch.Run into database
 * targets and reads the rows back over SqlConnection. The WIMS Cache test checks site and tag
 * translation, one batch per file, and that a file waits at the source while the cache is full.
 * The SIMPLEMSSQLDB and hqweb tests share AssertSiteTableWrites, which expects a reading to be
 * inserted, a later one for the same time to update it, and a file for a site with no table to
 * stay behind.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using Garlavia.WIMS.Interfaces.Dispatcher.Config;
using Garlavia.WIMS.Interfaces.Dispatcher.Config.CustomTargets.DB;
using Xunit;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Tests
{
    /// <summary>
    /// OPSDATAXML readings into the WIMS Cache, SIMPLEMSSQLDB and hqweb targets, through
    /// DispatchWorker and the SQL Server stand-in.
    /// </summary>
    public class DatabaseTargetTests
    {
        /// <summary>
        /// dateAndValue holds pairs, a timestamp then its value, so an odd count would index past
        /// the end; Readings("S1", "T1", d1, "1.5", d2, "2") gives one site S1 with one tag T1
        /// holding two r elements, wrapped in the opsdata envelope of Dispatch.ReadingsOf.
        /// </summary>
        private static string Readings(string site, string tag, params string[] dateAndValue)
        {
            string readings = "";
            for (int i = 0; i < dateAndValue.Length; i += 2)
            {
                readings += "<r><d>" + dateAndValue[i] + "</d><v>" + dateAndValue[i + 1] + "</v></r>";
            }
            return string.Format(Dispatch.ReadingsOf, "<s><s_id>" + site + "</s_id><s_d>Site " + site + "</s_d><t><t_id>" + tag + "</t_id><t_d>Tag " + tag + "</t_d>" + readings + "</t></s>");
        }

        [Fact]
        public void WIMSCacheTakesTranslatedReadingsOneBatchPerFileAndRefusesWhileFull()
        {
            WIMSCacheElement cache = SqlServer.NewCache();
            // Maps site S1 and tag T1 to the names the cache should store.
            cache.TranslationListXML = "<Translations><Translation From=\"S1\" To=\"Plant One\" /><Translation From=\"T1\" To=\"Flow\" /></Translations>";
            WIMSCacheManager manager = new WIMSCacheManager();
            using (SqlConnection conn = manager.CacheConnection(cache))
            {
                // The cache tables must exist before the profile is checked.
                Assert.True(SqlServer.Utilities(conn).CreateCache());
            }
            Assert.Equal(RecordStatus.added, manager.CheckProfile(cache, true));
            TargetElement target = new TargetElement();
            target.Type = WIMSCacheManager.ElementType;
            target.WIMSCache = cache;
            string source;
            ProfileElement profile = Dispatch.Profile(Dispatch.Folder(out source), target);
            // Last write times two and one minute back make first.xml the older file; the test
            // expects the newer second.xml to become batch 2, holding 7.25.
            Dispatch.Write(source, "first.xml", Readings("S1", "T1", "2026-01-02T03:04:05Z", "1.5", "2026-01-02T03:05:00Z", "2"), DateTime.Now.AddMinutes(-2));
            Dispatch.Write(source, "second.xml", Readings("S1", "T1", "2026-01-02T03:04:30Z", "7.25"), DateTime.Now.AddMinutes(-1));

            Dispatch.Run(() => Directory.GetFiles(source).Length == 0, profile);

            using (SqlConnection conn = manager.CacheConnection(cache))
            {
                Assert.Equal("Plant One", SqlServer.Scalar(conn, "SELECT name FROM server"));
                Assert.Equal("Flow", SqlServer.Scalar(conn, "SELECT tag FROM tag"));
                Assert.Equal(2, Convert.ToInt32(SqlServer.Scalar(conn, "SELECT COUNT(*) FROM batch")));
                Assert.Equal(2, Convert.ToInt32(SqlServer.Scalar(conn, "SELECT COUNT(*) FROM reading")));
                Assert.Equal(7.25, SqlServer.Scalar(conn, "SELECT reading FROM reading WHERE batchFK = 2"));
            }

            // The cache already holds readings, so a limit of one record makes it full.
            target.WIMSCache.MaxRecords = 1;
            Dispatch.Write(source, "third.xml", Readings("S1", "T1", "2026-01-03T00:00:00Z", "3"), DateTime.Now);
            // A new profile on the same source folder gets a fresh name, and Logged only counts
            // events logged under that name, so earlier runs cannot satisfy the wait.
            ProfileElement full = Dispatch.Profile(ProfilesSectionTests.FileSystem(source, ""), target);
            // Waits for the profile to log that third.xml stays at the source, checks that it is
            // still there, then empties the reading table so the cache has room and a later poll
            // can move the file.
            Dispatch.Run(() => Dispatch.Logged(full, "File third.xml is left at the source."),
                delegate
                {
                    Assert.True(File.Exists(Path.Combine(source, "third.xml")));
                    using (SqlConnection conn = manager.CacheConnection(cache))
                    {
                        SqlServer.Scalar(conn, "DELETE FROM reading");
                    }
                },
                () => !File.Exists(Path.Combine(source, "third.xml")), full);
            Assert.False(File.Exists(Path.Combine(source, "third.xml")));
        }

        private static void AssertSiteTableWrites(TargetElement target, string host, string user, string password, string database)
        {
            using (SqlConnection conn = new SqlConnection("Data Source=" + host + ";Initial Catalog=" + database + ";User Id=" + user + ";Password=" + password + ";"))
            {
                conn.Open();
                SqlServer.Scalar(conn, "CREATE TABLE [site1] (tag int, datestamp datetime, curvalue float)");
                string source;
                ProfileElement profile = Dispatch.Profile(Dispatch.Folder(out source), target);
                Dispatch.Write(source, "first.xml", Readings("site1", "10", "2026-01-02T03:04:05Z", "1.5", "2026-01-02T03:05:00Z", "2"), DateTime.Now.AddMinutes(-2));
                // Same site, tag and timestamp as the first reading of first.xml, now with value
                // 9.5, so that row must be updated rather than added.
                Dispatch.Write(source, "second.xml", Readings("site1", "10", "2026-01-02T03:04:05Z", "9.5"), DateTime.Now.AddMinutes(-1));
                Dispatch.Write(source, "third.xml", Readings("nosuchsite", "10", "2026-01-02T03:04:05Z", "1"), DateTime.Now);

                // The dispatcher's threads take the culture of the thread that starts them; this
                // one writes 9,5 for 9.5.
                CultureInfo culture = CultureInfo.CurrentCulture;
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    // Stops once second.xml is gone; third.xml never leaves, so waiting for an
                    // empty folder would run into the 30 s limit.
                    Dispatch.Run(() => !File.Exists(Path.Combine(source, "second.xml")), profile);
                }
                finally
                {
                    // Restored in finally so that a failed run does not leave the German culture
                    // on this thread.
                    CultureInfo.CurrentCulture = culture;
                }

                Assert.Equal(new[] { Path.Combine(source, "third.xml") }, Directory.GetFiles(source));
                // Three readings went in, but the repeated timestamp updates its row, leaving two
                // rows.
                Assert.Equal(2, Convert.ToInt32(SqlServer.Scalar(conn, "SELECT COUNT(*) FROM site1")));
                // Reading back 9.5 shows the value survived the German culture set above.
                Assert.Equal(9.5, SqlServer.Scalar(conn, "SELECT curvalue FROM site1 WHERE datestamp LIKE '2026-01-02 03:04:05%'"));
            }
        }

        [Fact]
        public void SimpleMSSQLdbInsertsThenUpdatesSiteReadings()
        {
            TargetElement target = new TargetElement();
            target.Type = SimpleMSSQLdbManager.ElementType;
            target.SIMPLEMSSQLDB.IP = SqlServer.Host;
            // A new database name per run, db followed by 32 hex digits, keeps runs apart.
            target.SIMPLEMSSQLDB.Dbname = "db" + Guid.NewGuid().ToString("N");
            target.SIMPLEMSSQLDB.Username = SqlServer.User;
            target.SIMPLEMSSQLDB.Password = SqlServer.Password;
            target.SIMPLEMSSQLDB.UsePassword = true;
            target.SIMPLEMSSQLDB.UseUTC = true;
            AssertSiteTableWrites(target, SqlServer.Host, SqlServer.User, SqlServer.Password, target.SIMPLEMSSQLDB.Dbname);
        }

        [Fact]
        public void HqwebWritesSiteReadingsAsOpssys()
        {
            TargetElement target = new TargetElement();
            // The hqweb target is selected by the full type name of HqwebOpssysElement.
            target.Type = typeof(HqwebOpssysElement).FullName;
            target.HQWeb.Password = Environment.GetEnvironmentVariable("GARLAVIA_HQWEB_PASSWORD");
            // DataSource is a static member of the worker, so it applies to every hqweb worker in
            // the process.
            HqwebOpssysWorker.DataSource = Environment.GetEnvironmentVariable("GARLAVIA_HQWEB_HOST");
            AssertSiteTableWrites(target, HqwebOpssysWorker.DataSource, "opssys", target.HQWeb.Password, "hqweb");
        }
    }
}
