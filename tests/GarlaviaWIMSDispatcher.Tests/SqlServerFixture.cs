/*
 * Reads the SQL Server's address and login from environment variables, failing at once when one is
 * missing. It builds cache elements that each name a database of their own, so tests share no
 * data. OpenConnections counts this process's established TCP connections to the server's port by
 * matching the socket inodes behind /proc/self/fd against /proc/net/tcp. This lets a test see
 * whether connections go back to the pool.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Garlavia.WIMS.Interfaces.Dispatcher.Config;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Tests
{
    /// <summary>
    /// The SQL Server that the tests use (stubs/sqlserver, started by .ci/run), found through
    /// GARLAVIA_SQL_HOST, GARLAVIA_SQL_USER and GARLAVIA_SQL_PASSWORD; each call of NewCache
    /// names a database of its own.
    /// </summary>
    internal static class SqlServer
    {
        public static string Host
        {
            get { return Setting("GARLAVIA_SQL_HOST"); }
        }

        public static string User
        {
            get { return Setting("GARLAVIA_SQL_USER"); }
        }

        public static string Password
        {
            get { return Setting("GARLAVIA_SQL_PASSWORD"); }
        }

        /// <summary>
        /// An unset and an empty variable both throw, naming the variable.
        /// </summary>
        private static string Setting(string name)
        {
            string value = Environment.GetEnvironmentVariable(name);
            if (string.IsNullOrEmpty(value))
            {
                throw new InvalidOperationException(name + " is not set: start stubs/sqlserver as .ci/run does.");
            }
            return value;
        }

        public static WIMSCacheElement NewCache()
        {
            WIMSCacheElement element = new WIMSCacheElement();
            element.IP = Host;
            // A GUID in format N is 32 hex digits with no hyphens, so each call gives a new
            // database name.
            element.Dbname = "db" + Guid.NewGuid().ToString("N");
            element.Username = User;
            element.Password = Password;
            element.UsePassword = true;
            element.UseUTC = true;
            // ProfileID stays 0 until the profile is registered; the tests expect registration to
            // set it to 1.
            element.ProfileName = "plant";
            element.ProfileID = 0;
            element.MaxRecords = 0;
            element.TranslationListXML = "";
            return element;
        }

        public static DatabaseUtilities Utilities(SqlConnection conn)
        {
            DatabaseUtilities utilities = new DatabaseUtilities();
            utilities.conn = conn;
            utilities.Logger = log4net.LogManager.GetLogger("tests");
            return utilities;
        }

        [DllImport("libc")]
        private static extern int readlink(string path, byte[] buffer, int size);

        /// <summary>
        /// Counts this process's open connections to the SQL Server stand-in.
        /// </summary>
        public static int OpenConnections()
        {
            HashSet<string> sockets = new HashSet<string>();
            byte[] link = new byte[64];
            foreach (string fd in Directory.GetFiles("/proc/self/fd"))
            {
                // readlink returns the link's length and writes no terminating zero, so only that
                // many bytes are decoded, e.g. socket:[12345].
                int length = readlink(fd, link, link.Length);
                if (length > 0)
                {
                    sockets.Add(Encoding.ASCII.GetString(link, 0, length));
                }
            }
            // Host has the form host,port; /proc/net/tcp writes ports as four upper-case hex
            // digits, so port 1433 becomes :0599.
            string port = ":" + int.Parse(Host.Split(',')[1]).ToString("X4");
            // After the header line, field 2 is the remote address, field 3 the state (01 is
            // established) and field 9 the socket inode, which must belong to one of this
            // process's descriptors.
            return File.ReadAllLines("/proc/net/tcp").Skip(1).Select(line => line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Count(f => f[2].EndsWith(port) && f[3] == "01" && sockets.Contains("socket:[" + f[9] + "]"));
        }

        /// <summary>
        /// ExecuteScalar gives the first column of the first row.
        /// </summary>
        public static object Scalar(SqlConnection conn, string sql, params SqlParameter[] parameters)
        {
            using (SqlCommand command = new SqlCommand(sql, conn))
            {
                command.Parameters.AddRange(parameters);
                return command.ExecuteScalar();
            }
        }
    }
}
