// Stand-in for System.ServiceProcess.ServiceController, which Mono does not implement (it throws
// NotImplementedException) and which has no Windows service control manager to talk to here.
// The configuration panel builds this file in its place off Windows. It drives the dispatcher
// through Debian's mono-service, the service host here: the service named ServiceName is
// <ServiceName>.exe in the panel's folder, run as
//     mono-service -l:<temp folder>/<ServiceName>.lock -d:<folder> <folder>/<ServiceName>.exe
// It is Running while the process named in the lock file lives; Stop sends that process SIGTERM,
// and the service is StopPending until that process has exited (mono-service removes the lock
// file at once).
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace System.ServiceProcess
{
    /// <summary>
    /// The states of a service.
    /// </summary>
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }

    /// <summary>
    /// Starts, stops and shows the state of a service run by mono-service.
    /// </summary>
    public class ServiceController : Component
    {
        private Process m_stopping;

        /// <summary>
        /// Gets or sets the name of the service: the program &lt;ServiceName&gt;.exe beside the panel.
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Gets or sets the friendly name of the service.
        /// </summary>
        public string DisplayName { get; set; }

        private string Folder
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        private string Program
        {
            get
            {
                string program = Path.Combine(Folder, ServiceName + ".exe");
                if (!File.Exists(program))
                {
                    throw new InvalidOperationException("Service " + ServiceName + " was not found on computer '.'.");
                }
                return program;
            }
        }

        private string LockFile
        {
            get { return Path.Combine(Path.GetTempPath(), ServiceName + ".lock"); }
        }

        /// <summary>
        /// Gives the process of the running service, or null when it does not run.
        /// </summary>
        private Process ServiceProcess()
        {
            try
            {
                Process process = Process.GetProcessById(int.Parse(File.ReadAllText(LockFile).Trim()));
                return process.HasExited ? null : process;
            }
            catch (Exception e) when (e is IOException || e is FormatException || e is ArgumentException || e is InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the state of the service; throws InvalidOperationException when it is not installed.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                string program = Program;
                if (m_stopping != null && !m_stopping.HasExited)
                {
                    return ServiceControllerStatus.StopPending;
                }
                m_stopping = null;
                return ServiceProcess() == null ? ServiceControllerStatus.Stopped : ServiceControllerStatus.Running;
            }
        }

        /// <summary>
        /// The state is read afresh on each call of Status.
        /// </summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// Starts the service under mono-service and waits (30 s at most) until it runs.
        /// </summary>
        public void Start()
        {
            string program = Program;
            if (Status != ServiceControllerStatus.Stopped)
            {
                throw new InvalidOperationException("An instance of the service is already running.");
            }
            ProcessStartInfo start = new ProcessStartInfo("mono-service", "-l:\"" + LockFile + "\" -d:\"" + Folder + "\" \"" + program + "\"");
            start.UseShellExecute = false;
            try
            {
                Process.Start(start).WaitForExit();
            }
            catch (Win32Exception e)
            {
                throw new InvalidOperationException("Cannot start service " + ServiceName + ".", e);
            }
            for (int i = 0; i < 150 && ServiceProcess() == null; i++)
            {
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Asks the service to stop (SIGTERM to its mono-service process).
        /// </summary>
        public void Stop()
        {
            string program = Program;
            Process process = ServiceProcess();
            if (process == null)
            {
                throw new InvalidOperationException("Cannot stop service " + ServiceName + ": the service has not been started.");
            }
            m_stopping = process;
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
        }
    }
}
