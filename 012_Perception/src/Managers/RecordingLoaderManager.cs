/*
 * Loads recording-file loader plugins from the FileLoaders folder beside the executable and
 * registers them with the recording manager. The first access to Instance creates the singleton,
 * whose constructor queues the plugin loading on the thread pool. Instance therefore returns
 * before any loader is registered. AddPreferences offers loaders that implement ISettings to a
 * settings list, and adds nothing until the background load has filled m_Loaders.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using Perception.Common;
using Perception.Core;
using Perception.Core.TechnicalUnits;
using Perception.Managers;
using Perception.Properties;
using Perception.Win32;
using RecordingInterface;

namespace Perception.Managers
{
    using Perception.ILO.Engine;

    internal class RecordingLoaderManager
    {
        private PluginManager.PluginManager<IRecordingLoader> m_LoaderManager;
        private static RecordingLoaderManager m_Instance;
        /// <summary>
        /// Static, and null until the background load completes; it stays null if loading throws
        /// first.
        /// </summary>
        private static System.Collections.ObjectModel.ReadOnlyCollection<IRecordingLoader> m_Loaders;

        private const string s_LoadersFolder = "FileLoaders";

        public static RecordingLoaderManager Instance
        {
            get
            {
                Init();
                return m_Instance;
            }
        }

        private RecordingLoaderManager()
        {
            ThreadPool.QueueUserWorkItem(InitManager, this);
        }

        private static void InitManager(object stateObject)
        {
            var manager = stateObject as RecordingLoaderManager;
            if (manager == null) return;

            manager.InitManager();
        }

        private void InitManager()
        {
            try
            {
                var strLoadersFolder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.ExecutablePath), s_LoadersFolder);
                m_LoaderManager = new PluginManager.PluginManager<IRecordingLoader>(strLoadersFolder);
                // Plugins load into the current AppDomain rather than a separate one.
                m_LoaderManager.UseAppDomain = false;

                m_LoaderManager.PublicKeyCheckNeeded = KeyCheck;
                m_LoaderManager.Start();

                // Stored before the null and empty checks, so AddPreferences sees the same
                // collection that is registered below.
                m_Loaders = m_LoaderManager.CreateAll();

                if (m_Loaders == null) return;

                if (m_Loaders.Count == 0) return;

                var loaders = GlobalManager.Instance.RecordingManager.FileLoaders;
                foreach (var loader in m_Loaders)
                {
                    loaders.RegisterLoader(loader);
                }
            }
            catch (Exception ex)
            {
                // Any failure during discovery or registration is reported to the native assertion
                // handler; loaders registered before the failure stay registered.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        /// <summary>
        /// Tells the plugin manager that a public key check is needed whenever SecurityKeyHelper
        /// does not allow option 256.
        /// </summary>
        private bool KeyCheck(object Data)
        {
            return !SecurityKeyHelper.Instance.OptionAllowed(256);
        }

        internal static void Init()
        {
            if (m_Instance == null)
                m_Instance = new RecordingLoaderManager();
        }

        /// <summary>
        /// Only loaders that also implement ISettings are added; if loading has not finished or
        /// found nothing, lstSettings is left unchanged.
        /// </summary>
        internal static void AddPreferences(System.Collections.Generic.List<ISettings> lstSettings)
        {
            if (m_Loaders == null) return;
            if (m_Loaders.Count <= 0) return;

            foreach (var loader in m_Loaders)
            {
                if (loader is ISettings settings)
                    lstSettings.Add(settings);
            }
        }
    }
}
