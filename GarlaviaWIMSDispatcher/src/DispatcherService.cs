using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using log4net;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// The dispatcher: one DispatchWorker thread per enabled profile of the GarlaviaWimsProfiles
    /// section, run as a Windows service or, with ServiceName NOSERVICE, in a console.
    /// </summary>
    public class DispatcherService : ServiceBase
    {
        /// <summary>
        /// The ServiceName that runs the dispatcher in a console.
        /// </summary>
        public const string NoService = "NOSERVICE";

        private ILog Logger = LogManager.GetLogger("GarlaviaWIMSDispatcher");
        private ProfilesSection m_section;
        private List<DispatchWorker> m_workers = new List<DispatchWorker>();
        private Timer m_logEraser;

        /// <summary>
        /// Initializes a new instance of the <see cref="DispatcherService"/> class.
        /// </summary>
        /// <param name="section">The dispatcher's settings and profiles</param>
        public DispatcherService(ProfilesSection section)
        {
            m_section = section;
            ServiceName = section.ServiceName;
        }

        protected override void OnStart(string[] args)
        {
            StartProfiles();
        }

        protected override void OnStop()
        {
            StopProfiles();
        }

        /// <summary>
        /// Starts a worker thread for each enabled profile; a profile whose workers fail to load
        /// is logged and skipped. Old logs are erased now and once a day.
        /// </summary>
        public void StartProfiles()
        {
            Logger.Info("Starting the dispatcher.");
            m_logEraser = new Timer(EraseOldLogs, null, TimeSpan.Zero, TimeSpan.FromDays(1));
            foreach (ProfileElement profile in m_section.Profiles)
            {
                if (!profile.IsEnabled)
                {
                    continue;
                }
                DispatchWorker worker;
                try
                {
                    worker = new DispatchWorker(profile);
                }
                catch (Exception e)
                {
                    Logger.Error("Profile " + profile.Name + " could not be loaded and is skipped.", e);
                    continue;
                }
                worker.KeepWorking = true;
                new Thread(worker.DoWork) { IsBackground = true, Name = profile.Name }.Start();
                worker.ThreadInit.WaitOne();
                m_workers.Add(worker);
            }
            Logger.Info(m_workers.Count + " profile(s) started.");
        }

        /// <summary>
        /// Ends every worker thread.
        /// </summary>
        public void StopProfiles()
        {
            Logger.Info("Stopping the dispatcher.");
            foreach (DispatchWorker worker in m_workers)
            {
                worker.KeepWorking = false;
                worker.OwningThread.Abort();
            }
            m_workers.Clear();
            if (m_logEraser != null)
            {
                m_logEraser.Dispose();
            }
        }

        /// <summary>
        /// Deletes the log files in the section's Path older than KeepLogsFor days; 0 keeps them.
        /// </summary>
        public void EraseOldLogs(object state)
        {
            if (m_section.KeepLogsFor <= 0 || !Directory.Exists(m_section.Path))
            {
                return;
            }
            DateTime oldest = DateTime.Now.AddDays(-m_section.KeepLogsFor);
            foreach (FileInfo log in new DirectoryInfo(m_section.Path).GetFiles("*.log"))
            {
                if (log.LastWriteTime < oldest)
                {
                    try
                    {
                        log.Delete();
                    }
                    catch (IOException e)
                    {
                        Logger.Error("Could not erase log file " + log.FullName, e);
                    }
                }
            }
        }
    }
}
