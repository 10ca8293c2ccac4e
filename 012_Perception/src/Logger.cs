/*
 * Sends the application's System.Diagnostics.Trace output to an XML log file in the diagnostics
 * folder. A single instance, created on first use of Instance, fixes the file path. Start creates
 * an XmlTools logger, registers it as a Trace listener and replaces any listener it registered
 * before. Stop flushes, unregisters and disposes that listener.
 */
using System;
using System.IO;
using Perception.Win32;
using Perception.XmlTools;

namespace Perception
{
    /// <summary>
    /// A singleton class to handle application logging
    /// </summary>
    internal class Logger
    {
        private const string LOG_PREFIX = "Perception";
        private const string LOG_BACKUP = "Perception_old_";
        private const string LOG_EXTENSION = ".xml";
        /// <summary>
        /// 512 * 1024 = 524288, passed to BackupInfo.MaxSize each time a listener is created.
        /// </summary>
        private const int MAX_LOGSIZE = 512 * 1024;

        /// <summary>
        /// Created on the first read of Instance. The constructor is private, so this is the only
        /// Logger of this type.
        /// </summary>
        private static Logger m_Instance = null;

        private string m_strFileName = null;
        private string m_strLogsDirectory = null;

        /// <summary>
        /// The currently registered listener, or null while not logging. AddListener and
        /// RemoveListener test this for null to decide what to do.
        /// </summary>
        private Perception.XmlTools.Logger m_Log;

        /// <summary>
        /// The file name associated with the log.
        /// </summary>
        public string Filename { get { return m_strFileName; } }

        /// <summary>
        /// The directory where the log is located.
        /// </summary>
        public string LogPath { get { return m_strLogsDirectory; } }

        private Logger()
        {
            string strFile = string.Format("{0}{1}", LOG_PREFIX, LOG_EXTENSION);
            m_strLogsDirectory = Perception.Common.Folders.Diagnostics;
            // For example, the file is "Perception.xml" inside the Diagnostics folder.
            m_strFileName = Path.Combine(m_strLogsDirectory, strFile);
        }

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static Logger Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new Logger();
                }
                return (m_Instance);
            }
        }

        /// <summary>
        /// Start logging to the file.
        /// </summary>
        public void Start()
        {
            try
            {
                if (string.IsNullOrEmpty(m_strFileName))
                {
                    return;
                }
                AddListener();
            }
            catch (Exception e)
            {
                // Exceptions from creating or registering the listener go to
                // PERC_ASSERT_FAILURE_EXCEPTION instead of reaching the caller of Start.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
        }
                
        /// <summary>
        /// Stop logging to the file
        /// </summary>
        public void Stop()
        {
            RemoveListener();
        }

        private void AddListener()
        {
            // Without this, a second Start would add a second listener and lose the reference to
            // the first, so Stop could no longer remove it.
            if (m_Log != null)
            {
                //Stop old logger
                RemoveListener();
            }

            //Start new logger
            string strVersion = System.Windows.Forms.Application.ProductVersion;
            // IntPtr.Size is 8 only in a 64-bit process, so the version written to the log header
            // gains the suffix " X64" there.
            if (IntPtr.Size == 8)
            {
                strVersion += " X64";
            }

            LogInfo info = new LogInfo("Perception Log",
                System.Windows.Forms.Application.ProductName, strVersion, DateTime.Now);
            BackupInfo bk = new BackupInfo();
            bk.MaxSize = MAX_LOGSIZE;
            m_Log = new Perception.XmlTools.Logger(m_strFileName, info, bk);


            System.Diagnostics.Trace.Listeners.Add(m_Log);
            // With AutoFlush on, listeners are flushed after each Trace write, so entries reach
            // the file without explicit Flush calls.
            System.Diagnostics.Trace.AutoFlush = true;

        }

        private void RemoveListener()
        {
            if (m_Log == null)
            {
                //Already removed
                return;
            }
            // Flushing first writes buffered entries before the listener is detached. Disposal and
            // clearing happen even if the listener was already taken out of the collection, so a
            // later Stop returns early.
            if (System.Diagnostics.Trace.Listeners.Contains(m_Log))
            {
                System.Diagnostics.Trace.Flush();
                System.Diagnostics.Trace.Listeners.Remove(m_Log);
            }
            m_Log.Dispose();
            m_Log = null;
        }
    }
}
//EOF
