/*
 * Runs one configured transfer profile. It builds a source worker and a target worker from the
 * profile's config, then loops: it connects to both, moves each file the source offers to the
 * target, and sleeps between passes. A thread-pool timer also calls RefreshFileList every PollRate
 * seconds, so SourceWorker.DetectFiles can run at the same time as the DoWork thread. DoWork runs
 * until KeepWorking is false; it records its thread in OwningThread and signals ThreadInit once
 * started. For each file the calls go GetFile, PushFile, CompleteFile, ArchiveFile, then
 * RemoveFile.
 */
using System;
using System.Threading;
using Garlavia.WIMS.Interfaces.Dispatcher.Config;
using log4net;
using System.IO;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// 
    /// </summary>
    public class DispatchWorker
    {
        /// <summary>
        /// 
        /// </summary>
        private bool m_KeepWorking;

        /// <summary>
        /// 
        /// </summary>
        public bool KeepWorking
        {
            // Reads and writes go through lockObj, so a stop request set from another thread is
            // seen by the DoWork loops at their next check.
            get
            {
                lock (lockObj)
                {
                    return m_KeepWorking;
                }
            }
            set
            {
                lock (lockObj)
                {
                    m_KeepWorking = value;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        object lockObj = new object();

        /// <summary>
        /// 
        /// </summary>
        public log4net.ILog Logger;

        /// <summary>
        /// 
        /// </summary>
        Thread owningThread;

        /// <summary>
        /// 
        /// </summary>
        public Thread OwningThread
        {
            // Null until DoWork has started; a caller can wait on ThreadInit before reading it.
            get { return owningThread; }
        }

        /// <summary>
        /// 
        /// </summary>
        public ManualResetEvent ThreadInit
        {
            // Set in DoWork right after OwningThread is assigned and never reset in this class, so
            // once it is set, every wait on it returns at once.
            get { return threadInit; }
        }

        /// <summary>
        /// 
        /// </summary>
        ManualResetEvent threadInit = new ManualResetEvent(false);

        /// <summary>
        /// 
        /// </summary>
        Timer pollTimer;

        /// <summary>
        /// 
        /// </summary>
        ProfileElement myProfileConfig;

        /// <summary>
        /// 
        /// </summary>
        CustomWorker SourceWorker;

        /// <summary>
        /// 
        /// </summary>
        CustomWorker TargetWorker;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="myProfile"></param>
        public DispatchWorker(ProfileElement myProfile)
        {
            myProfileConfig = myProfile;
            // The logger is named after the profile, and LoadWorker hands this same logger to both
            // workers, so all of their messages are filed under the profile name.
            Logger = LogManager.GetLogger(myProfile.Name);
            Logger.Info("Initializing Profile.");

            // Any failure while loading or configuring either worker propagates out of the
            // constructor, so no poll timer is created for a partly built profile.
            try
            {
                Logger.Info("Loading Source Worker.");
                SourceWorker = LoadWorker(myProfileConfig.Source);

                Logger.Info("Loading Source Settings.");
                SourceWorker.WorkerType = CustomWorker.WorkerTypes.SourceType;
                // Both workers get the same retry count, search pattern and archive settings from
                // the profile; only the first argument, the source or target element, differs.
                SourceWorker.LoadSettings(myProfileConfig.Source, myProfileConfig.GeneralTransferSettings.ReconnectAttempts, myProfileConfig.FileSearchPattern, myProfileConfig.ArchiveSettings.IsEnabled, myProfileConfig.ArchiveSettings.Path);

                Logger.Info("Loading Target Worker.");
                TargetWorker = LoadWorker(myProfileConfig.Target);

                Logger.Info("Loading Target Settings.");
                TargetWorker.WorkerType = CustomWorker.WorkerTypes.TargetType;
                TargetWorker.LoadSettings(myProfileConfig.Target, myProfileConfig.GeneralTransferSettings.ReconnectAttempts, myProfileConfig.FileSearchPattern, myProfileConfig.ArchiveSettings.IsEnabled, myProfileConfig.ArchiveSettings.Path);
                Logger.Info("After Target Settings.");
            }
            catch (Exception)
            {
                throw; // Stop Entire Profile Initialization
            }

            Logger.Info("Before Timer Setup.");

            TimerCallback timerDelegate = new TimerCallback(RefreshFileList);
            Logger.Info("After Timer Setup.");

            // The first tick comes 120 seconds after construction, then one every PollRate
            // seconds; with PollRate 30 the ticks fall at 120 s, 150 s, 180 s. The timer runs on a
            // pool thread independently of DoWork and is disposed only in DoWork.
            pollTimer = new Timer(timerDelegate, null, TimeSpan.FromSeconds(120), TimeSpan.FromSeconds(myProfileConfig.PollRate));

            Logger.Info("Profile Initialized.");

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="targetElement"></param>
        /// <returns></returns>
        private CustomWorker LoadWorker(TargetElement targetElement)
        {
            CustomWorker output;

            // Picks the worker class whose static ElementType string equals the configured Type;
            // for SimpleMSSQLdbWorker that is the full type name of SimpleMSSQLdbElement. Any
            // other value throws, which aborts the constructor.
            if (targetElement.Type == FileSystemWorker.ElementType)
            {
                output = new FileSystemWorker(Logger);
            }
            else if (targetElement.Type == FTPWorker.ElementType)
            {
                output = new FTPWorker(Logger);
            }
            else if (targetElement.Type == SFTPWorker.ElementType)
            {
                output = new SFTPWorker(Logger);
            }
            else if (targetElement.Type == HqwebOpssysWorker.ElementType)
            {
                output = new HqwebOpssysWorker(Logger);
            }
            else if (targetElement.Type == WIMSCacheWorker.ElementType)
            {
                output = new WIMSCacheWorker(Logger);
            }
            else if (targetElement.Type == SimpleMSSQLdbWorker.ElementType)
            {
                output = new SimpleMSSQLdbWorker(Logger);
            }
            else
            {
                throw new Exception("Could not find CustomWork corrosponding to config type: " + targetElement.Type);
            }
            return output;
        }

        /**
         *  The function: RefreshFileList: Asks the source worker to detect which new files are available.
         */
        private void RefreshFileList(object state)
        {
            // Exceptions are logged and swallowed, so a failing detection neither breaks the timer
            // callback nor leaves DoWork; nothing is stopped here, and the next tick or pass calls
            // DetectFiles again.
            try
            {
                SourceWorker.DetectFiles();
            }
            catch (Exception e)
            {
                Logger.Error("Error detecting files. Thead shutting down.", e);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void DoWork()
        {
            // Outer loop: restarts the whole connect cycle after a broken pass or an unexpected
            // exception, until KeepWorking is false.
            while (KeepWorking)
            {
                try
                {
                    // Assigned and signalled on every outer pass; only the first Set changes
                    // ThreadInit.
                    owningThread = Thread.CurrentThread;

                    threadInit.Set();

                    // get files before connections.
                    RefreshFileList(null);

                    // Inner loop: each pass pings and logs in to both ends, drains the source,
                    // logs out and sleeps PollRate seconds. A break from the ping or login steps
                    // skips the logout and falls through to the sleep after this loop.
                    while (KeepWorking)
                    {

                        Logger.Info("Attempting to ping source.");
                        try
                        {
                            // Only a FatalException from the source ping ends the pass. Any other
                            // exception is logged and the pass goes on to the target, still
                            // logging the success message.
                            SourceWorker.Ping();
                        }
                        catch(FatalException e)
                        {
                            Logger.Fatal("Source could not be pinged. Thread is shutting down. Error Returned: ", e);
                            break;
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Error Pinging Source. Error was not deemed fatal. Attempting to contine.", e);
                        }
                        Logger.Info("Sucessfully pinged source.");

                        Logger.Info("Attempting to ping target.");
                        try
                        {
                            // Unlike the source ping, any exception from the target ping ends the
                            // pass.
                            TargetWorker.Ping();
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Target could not be pinged. Thread is shutting down. Error Returned: " + e.Message);
                            break;
                        }
                        Logger.Info("Sucessfully pinged target.");

                        Logger.Info("Attempting to login to source.");
                        try
                        {
                            SourceWorker.LogIn();
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Could not login to source. Error Returned: " + e.Message);
                            break;
                        }
                        Logger.Info("Sucessfully Logged In.");

                        Logger.Info("Attempting to login to target.");
                        try
                        {
                            TargetWorker.LogIn();
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Could not login to target. Error Returned: " + e.Message);
                            // The source is already logged in at this point, so it is logged out
                            // before leaving; the target never got a session.
                            SourceWorker.LogOut();
                            break;
                        }
                        Logger.Info("Sucessfully Logged In.");

                        // Start Work
                        Logger.Info("Begining work on dispatching files.");


                        // Refreshed again after login, so files that arrived while connecting are
                        // included in this drain.
                        RefreshFileList(null);

                        try
                        {
                            // An exception from MoreFilesToProcess, or one escaping the per-step
                            // handlers, lands in the catch below. That ends the drain, but both
                            // workers are still logged out.
                            while (SourceWorker.MoreFilesToProcess)  //while there are forecastedly more files to process
                            {
                                // Reset for each file, so a failed GetFile logs an empty name
                                // unless the source assigned the out parameter before throwing.
                                string filename = "";

                                Stream fileStream = null;

                                // Checked once per file, so a stop request takes effect between
                                // files, not in the middle of a transfer.
                                if (!KeepWorking)
                                {
                                    Logger.Info("We were told to shut down. Thread Existing.");
                                    break;
                                }

                                try
                                {
                                    fileStream = SourceWorker.GetFile(out filename);
                                }
                                catch (FatalException e)
                                {
                                    Logger.Fatal("Fatal Error! This thread cannot continue processing. Thread Shutting Down.", e.InnerException);
                                    // This break leaves only the file loop. Logout and the
                                    // PollRate sleep still run, and the loops then reconnect while
                                    // KeepWorking is true.
                                    break;
                                }
                                catch (Exception e)
                                {
                                    Logger.Error("File " + filename + " could not be processed. Skipping this file.", e);
                                    // Continue goes back to the MoreFilesToProcess check without
                                    // touching the target.
                                    continue;
                                }

                                if (fileStream != null)
                                {

                                    // Rewinds the stream so the target reads it from the start;
                                    // this needs a seekable stream.
                                    fileStream.Position = 0;

                                    Logger.Info("Processing File: " + filename);

                                    try
                                    {
                                        try
                                        {
                                            // A break or continue from inside this try still runs
                                            // the finally, so the stream is closed. A failed push
                                            // or CompleteFile skips ArchiveFile and RemoveFile, so
                                            // the source file stays in place.
                                            TargetWorker.PushFile(fileStream, filename);
                                        }
                                        catch (FatalException e)
                                        {
                                            Logger.Fatal("Fatal Error! This thread cannot continue processing. Thread Shutting Down.", e.InnerException);
                                            break;
                                        }
                                        catch (Exception e)
                                        {
                                            Logger.Error("File " + filename + " could not be processed. Skipping this file.", e);
                                            continue;
                                        }

                                        try
                                        {
                                            // Runs only after PushFile has returned normally.
                                            TargetWorker.CompleteFile();
                                        }
                                        catch (Exception e)
                                        {
                                            Logger.Error("File transfer incomplete. Skipping this file.", e);
                                            continue;
                                        }
                                        try
                                        {
                                            // An archive failure is only logged; the original file
                                            // is still removed below.
                                            SourceWorker.ArchiveFile();
                                        }
                                        catch (Exception e)
                                        {
                                            Logger.Error("Could not archive this file. Skipping Archive Portion. /n Error Stack:", e);
                                        }
                                    }
                                    finally
                                    {
                                        // The stream is closed before RemoveFile is called on the
                                        // source.
                                        if (fileStream != null)
                                            fileStream.Close();
                                    }

                                    try
                                    {
                                        // Reached only when PushFile and CompleteFile both
                                        // succeeded.
                                        SourceWorker.RemoveFile();
                                    }
                                    catch (Exception e)
                                    {
                                        Logger.Error("Could not remove original file.", e);
                                    }

                                    Logger.Info("Processing Complete for file " + filename + ".");
                                }
                                else
                                {
                                    // A null stream is logged and the loop asks MoreFilesToProcess
                                    // again.
                                    Logger.Error("Source returned a null file.");
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Error determining if more files that need to be processed exist.", e);
                        }
                        Logger.Info("All available files have been dispatched.");

                        try
                        {
                            // Each end is logged out independently; a failure is logged and does
                            // not stop the pass.
                            SourceWorker.LogOut();
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Could not log out of source! Error Returned: " + e.Message, e);
                        }
                        try
                        {
                            TargetWorker.LogOut();
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Could not log out of target! Error Returned: " + e.Message, e);
                        }

                        // After a full drain the thread sleeps PollRate seconds, then the inner
                        // loop reconnects and repeats.
                        TimeSpan sleepTime = TimeSpan.FromSeconds(myProfileConfig.PollRate);
                        Logger.InfoFormat("Profile going to sleep for {0} seconds", sleepTime.TotalSeconds);
                        Thread.Sleep(sleepTime);
                    }
                    // A failed ping or login ends the pass above; the connect cycle starts again
                    // after PollRate.
                    Thread.Sleep(TimeSpan.FromSeconds(myProfileConfig.PollRate));
                }
                catch (ThreadAbortException) // the thread is getting aborted
                {
                    // Disposing stops further timer ticks. The runtime rethrows
                    // ThreadAbortException at the end of this catch, so the thread still ends.
                    pollTimer.Dispose();
                }
                catch (Exception e) // unexcepted error, report it then place thread back in loop
                {
                    Logger.Error("Unhandled Error Occured, Will attempt to reconnect.", e);
                    // Waits 20 seconds before the outer loop reconnects, so a repeating error does
                    // not spin.
                    Thread.Sleep(20000);
                }
            }
            // Stops the poll timer once KeepWorking is false and both loops have exited.
            pollTimer.Dispose();
        }
    }
}
