/*
 * Exercises the WIMS cache, giving each test a database of its own. It covers connecting with
 * right and wrong passwords, creating the six tables twice, registering a profile, and a Load,
 * Verify and Save round trip through WIMSCacheManager. It also adds, finds, updates and counts
 * records with DatabaseUtilities. NewCreatedCache opens a connection through the manager and
 * creates the tables; the caller owns and disposes that connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Garlavia.WIMS.Interfaces.Dispatcher.Config;
using Xunit;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Tests
{
    /// <summary>
    /// The WIMS Cache jobs and DatabaseUtilities against the SQL Server stand-in.
    /// </summary>
    public class WIMSCacheTests
    {
        private static SqlConnection NewCreatedCache(WIMSCacheElement element)
        {
            SqlConnection conn = new WIMSCacheManager().CacheConnection(element);
            Assert.True(SqlServer.Utilities(conn).CreateCache());
            return conn;
        }

        [Fact]
        public void TestConnectionOpensAndReportsAWrongPassword()
        {
            WIMSCacheElement element = SqlServer.NewCache();
            WIMSCacheManager manager = new WIMSCacheManager();
            // CacheConnection hands back a connection even when login fails: success is the Open
            // state with an empty ManagerError, failure a connection that is not open with the
            // server's login message in ManagerError.
            using (SqlConnection conn = manager.CacheConnection(element))
            {
                Assert.Equal(ConnectionState.Open, conn.State);
                Assert.Equal(string.Empty, manager.ManagerError);
            }

            element.Password = "wrong";
            using (SqlConnection conn = manager.CacheConnection(element))
            {
                Assert.NotEqual(ConnectionState.Open, conn.State);
                Assert.Contains("Login failed for user '" + SqlServer.User + "'", manager.ManagerError);
            }
        }

        [Fact]
        public void CreateCacheMakesSixIndexedTablesAndLeavesThemOnASecondRun()
        {
            using (SqlConnection conn = NewCreatedCache(SqlServer.NewCache()))
            {
                DatabaseUtilities utilities = SqlServer.Utilities(conn);
                foreach (string table in new[] { "settings", "profile", "server", "tag", "batch", "reading" })
                {
                    Assert.True(utilities.TableExist(table));
                }
                // AddRecord returns the new row's ID, so the same values added twice give 1 then
                // 2.
                Dictionary<string, object> server = new Dictionary<string, object> { { "ProfileFK", 1 }, { "name", "S1" }, { "description", "" } };
                Assert.Equal(1, utilities.AddRecord("server", server));
                Assert.Equal(2, utilities.AddRecord("server", server));
                Assert.Equal("IX_server_name", SqlServer.Scalar(conn, "SELECT name FROM sqlite_master WHERE type = 'index' AND name = 'IX_server_name'"));

                // A second CreateCache still succeeds and keeps the existing rows.
                Assert.True(utilities.CreateCache());
                Assert.Equal(2, Convert.ToInt32(SqlServer.Scalar(conn, "SELECT COUNT(*) FROM server")));
            }
        }

        [Fact]
        public void RegisterProfileAddsThenVerifiesThenFindsAnotherID()
        {
            WIMSCacheElement element = SqlServer.NewCache();
            // Only the tables are needed here, so the connection is disposed at once.
            NewCreatedCache(element).Dispose();
            WIMSCacheManager manager = new WIMSCacheManager();

            // With false a missing profile is only reported; with true it is added and the
            // element's ProfileID becomes the new ID 1, and a second call reports it as verified.
            Assert.Equal(RecordStatus.doesNotExist, manager.CheckProfile(element, false));
            Assert.Equal(RecordStatus.added, manager.CheckProfile(element, true));
            Assert.Equal(1, element.ProfileID);
            Assert.Equal(RecordStatus.verified, manager.CheckProfile(element, true));

            // A profile of the same name under another ID is reported as exists, with the ID
            // found, 1, in FoundProfileID.
            element.ProfileID = 7;
            Assert.Equal(RecordStatus.exists, manager.CheckProfile(element, true));
            Assert.Equal(1, manager.FoundProfileID);

            element.Password = "wrong";
            // A failed login gives the error status rather than an exception.
            Assert.Equal(RecordStatus.error, manager.CheckProfile(element, true));
        }

        [Fact]
        public void SaveWritesMaxRecordsToTheCacheAndLoadReadsThem()
        {
            WIMSCacheElement element = SqlServer.NewCache();
            NewCreatedCache(element).Dispose();
            Assert.Equal(RecordStatus.added, new WIMSCacheManager().CheckProfile(element, true));

            WIMSCacheManager manager = new WIMSCacheManager();
            TargetElement target = new TargetElement();
            target.Type = WIMSCacheManager.ElementType;
            target.WIMSCache = element;
            SimpleMSSQLdbControl control = (SimpleMSSQLdbControl)manager.Load(target);
            // The value is changed on the control that Load returns; Save reads it back into a new
            // TargetElement.
            control.MaxRecords = 2500;
            manager.Verify();
            Assert.True(manager.Verified);
            TargetElement saved = manager.Save();
            Assert.Equal(2500, saved.WIMSCache.MaxRecords);
            Assert.Equal(element.ProfileID, saved.WIMSCache.ProfileID);

            // Changing the saved element to 10 does not reach the loaded control, which still
            // shows 2500, so Load takes MaxRecords from the cache database.
            saved.WIMSCache.MaxRecords = 10;
            SimpleMSSQLdbControl loaded = (SimpleMSSQLdbControl)new WIMSCacheManager().Load(saved);
            Assert.Equal(2500, loaded.MaxRecords);

            // Load, Verify and Save give their connections back to the pool, which keeps reusing one.
            int open = SqlServer.OpenConnections();
            // A hundred rounds would leave many sockets open if connections were not returned; up
            // to five more than before are allowed.
            for (int i = 0; i < 100; i++)
            {
                manager.Load(saved);
                manager.Verify();
                manager.Save();
            }
            Assert.InRange(SqlServer.OpenConnections(), 0, open + 5);
        }

        [Fact]
        public void RecordsAreAddedUpdatedFoundAndCounted()
        {
            using (SqlConnection conn = NewCreatedCache(SqlServer.NewCache()))
            {
                DatabaseUtilities utilities = SqlServer.Utilities(conn);
                Assert.False(utilities.TableExist("nothing"));
                // ID null leaves the key to the database.
                Dictionary<string, object> reading = new Dictionary<string, object>
                {
                    { "ID", null }, { "tagFK", 1 }, { "batchFK", 1 }, { "dateStamp", new DateTime(2020, 1, 2, 3, 4, 0) }, { "reading", 1.5 }
                };
                int first = utilities.AddRecord("reading", reading);
                utilities.AddRecord("reading", new Dictionary<string, object> { { "tagFK", 2 }, { "batchFK", 1 }, { "dateStamp", DateTime.Now }, { "reading", 3.0 } });

                // With reading and ID both null, the record is still found by its other values, so
                // null entries do not take part in the match.
                reading["reading"] = null;
                Assert.Equal(first, utilities.RetreiveRecordID("reading", reading));
                reading["ID"] = first;
                reading["reading"] = 9.25;
                // UpdateRecord picks the row by its ID entry and returns that ID.
                Assert.Equal(first, utilities.UpdateRecord("reading", reading));
                Assert.Equal(9.25, SqlServer.Scalar(conn, "SELECT reading FROM reading WHERE ID = @ID", new SqlParameter("@ID", first)));
                // No match gives -1.
                Assert.Equal(-1, utilities.RetreiveRecordID("reading", new Dictionary<string, object> { { "tagFK", 99 } }));

                // Two readings are stored: a limit of 1 is reached, 2 is not, and 0 is never full.
                Assert.True(utilities.DatabaseFull(1));
                Assert.False(utilities.DatabaseFull(2));
                Assert.False(utilities.DatabaseFull(0));
            }
        }

        [Fact]
        public void ClosedConnectionIsReportedNotUsed()
        {
            // The connection is never opened; the assertions fix what each call returns on it:
            // TableExist true, AddRecord -1, AddTable false.
            DatabaseUtilities utilities = SqlServer.Utilities(new SqlConnection());
            Assert.True(utilities.TableExist("settings"));
            Assert.Equal(-1, utilities.AddRecord("settings", new Dictionary<string, object> { { "key", "k" } }));
            Assert.False(utilities.AddTable("settings", new System.Collections.ArrayList()));
        }
    }
}
