using System.Configuration;
using Garlavia.WIMS.Interfaces.Dispatcher.Config.CustomTargets.DB;
using log4net;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// Target worker for the hqweb custom target: SimpleMSSQLdbWorker's writing, to the hqweb
    /// database of the SQL Server on this machine, as login opssys with the element's password.
    /// </summary>
    class HqwebOpssysWorker : SimpleMSSQLdbWorker
    {
        /// <summary>
        /// Type name of the element this worker serves.
        /// </summary>
        public static new string ElementType = typeof(HqwebOpssysElement).ToString();

        /// <summary>
        /// The SQL Server on this machine (host, or host,port).
        /// </summary>
        public static string DataSource = "localhost";

        /// <summary>
        /// Initializes a new instance of the <see cref="HqwebOpssysWorker"/> class.
        /// </summary>
        public HqwebOpssysWorker(ILog logger)
            : base(logger)
        {
        }

        public override void LoadSettings(ConfigurationElement configElement, int retryAttempts, string searchPattern, bool archiveEnabled, string archivePath)
        {
            TargetElement targetClass = (TargetElement)configElement;
            TargetElement hqweb = new TargetElement();
            hqweb.Type = SimpleMSSQLdbWorker.ElementType;
            hqweb.OverWrite = targetClass.OverWrite;
            hqweb.SIMPLEMSSQLDB.IP = DataSource;
            hqweb.SIMPLEMSSQLDB.Dbname = "hqweb";
            hqweb.SIMPLEMSSQLDB.Username = "opssys";
            hqweb.SIMPLEMSSQLDB.Password = targetClass.HQWeb.Password;
            hqweb.SIMPLEMSSQLDB.UsePassword = true;
            hqweb.SIMPLEMSSQLDB.UseUTC = true;
            base.LoadSettings(hqweb, retryAttempts, searchPattern, archiveEnabled, archivePath);
        }
    }
}
