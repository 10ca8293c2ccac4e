using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Perception.Controls.Dialogs.Licensing;
using Perception.Controls.Generic.Helpers;
using Perception.Core;
using Perception.Core.Attributes;
using Perception.Core.FileSystem;
using Perception.DXperience;
using Perception.Helpers;
using Perception.BELROFENMigration;
using Perception.Properties;

namespace Perception
{
    internal static class StartupCode
    {
        public const int RPC_C_AUTHN_LEVEL_DEFAULT = 0;

        public const int RPC_C_AUTHN_LEVEL_NONE = 1;

        public const int RPC_C_AUTHN_LEVEL_CONNECT = 2;

        public const int RPC_C_AUTHN_LEVEL_CALL = 3;

        public const int RPC_C_AUTHN_LEVEL_PKT = 4;

        public const int RPC_C_AUTHN_LEVEL_PKT_INTEGRITY = 5;

        public const int RPC_C_AUTHN_LEVEL_PKT_PRIVACY = 6;

        public const int RPC_C_IMP_LEVEL_DEFAULT = 0;

        public const int RPC_C_IMP_LEVEL_ANONYMOUS = 1;

        public const int RPC_C_IMP_LEVEL_IDENTIFY = 2;

        public const int RPC_C_IMP_LEVEL_IMPERSONATE = 3;

        public const int RPC_C_IMP_LEVEL_DELEGATE = 4;

        #region Required Methods

        [DllImport(@"ole32")]
        public static extern int CoInitializeSecurity
        (
            IntPtr pVoid,
            int cAuthSvc,
            IntPtr asAuthSvc,
            IntPtr pReserved1,
            int dwAuthnLevel,
            int dwImpLevel,
            IntPtr pAuthList,
            int dwCapabilities,
            IntPtr pReserved3
        );

        /// <summary>
        /// HostingMain is called by the Streaming Bridge when it wants us to run.
        /// Note: The command line args get ignored.
        /// </summary>
        /// <param name="strCmdLine">Command line args</param>
        /// <returns>1 or you'll get an exception</returns>
        public static int HostingMain(string strCmdLine)
        {
            // strCmdLine is ignored. Unlike the args the runtime passes to Main, the first element
            // here is the executable path.
            Main(Environment.GetCommandLineArgs());
            // The return value is always 1, whatever Main did.
            return 1;
        }

        private static void AssemblyInitializer(object sender, AssemblyLoadEventArgs args)
        {
            AssemblyInitializer(args.LoadedAssembly);
        }

        private static void AssemblyInitializer(Assembly assembly)
        {
            // Reflection-only assemblies cannot run code, so their attributes are not acted on.
            if (!assembly.ReflectionOnly)
            {
                try
                {
                    foreach (object attr in assembly.GetCustomAttributes(typeof(InitializeOnLoadAttribute), false))
                    {
                        InitializeOnLoadAttribute initOnLoad = (InitializeOnLoadAttribute)attr;

                        // A class constructor runs at most once, so an assembly seen both here and
                        // in the load event is not initialized twice.
                        RuntimeHelpers.RunClassConstructor(initOnLoad.Type.TypeHandle);
                    }
                }
                catch (Exception ex)
                {
                    // A failure skips the remaining attributes of that assembly but does not stop
                    // startup.
                    Trace.WriteLine(ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Windows Forms, WPF and COM need a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            //If we can't run these, don't launch
            if (RunElevatedCommands())
                return;
            
            //Perform migration if applicable
            if (!Directory.Exists(Folders.CommonApplicationData))
            {
                Migration.MigrateToBELROFEN();
            }
            
            // Subscribe before walking the loaded assemblies, so assemblies that load during or
            // after the loop are still initialized.
            AppDomain.CurrentDomain.AssemblyLoad += AssemblyInitializer;

            // Pre-load all of the assemblies using the Initialize on Load mechanism, giving them
            // the opportunity to plug into this if they need that startup time.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                AssemblyInitializer(assembly);
            }

            // AppContext switches are read when WPF first uses them, so this has to be set before
            // WPF is enabled below.
            AppContext.SetSwitch(@"Switch.System.Windows.Media.HostVisual.DisconnectsOnWrongThread", true);

            BELROFENSkin.Init();

            //Initialize WPF for Win Forms
            new Action(() => WpfInFormsHelper.EnableWpfInFormsApp())();

            Program mainForm = new Program();
            mainForm.RealMain(args);
        }

        private static bool RunElevatedCommands()
        {
            //These are "HARD" ON processes.  That is, they are absolutely required to be complete properly for us
            //to launch, thus they are critical path. IE: (HARD ON > SOFT ON)
            var commandLine = Environment.CommandLine.ToUpperInvariant();
            // The check is case-insensitive and matches anywhere in the command line, including
            // inside other arguments.
            var migrate = commandLine.Contains(@"/MIGRATE");
            var grant = commandLine.Contains(@"/GRANT");
            var firewall = commandLine.Contains(@"/FIREWALL");
            var license = commandLine.Contains(@"/REQUESTLICENSE");
            // With both /GRANT and /MIGRATE, access is granted, migration runs, and access is
            // granted again.
            if (migrate || grant)
            {
                if (grant)
                {
                    Trace.WriteLine(@"Grant access");
                    AccessGranter.ProcessGrantArgument();
                    Trace.WriteLine(@"Access granted");
                }

                Trace.WriteLine(@"Migrating");
                if (migrate)
                {
                    Migration.MigrateToBELROFEN();

                    //Grant access again after migration.
                    if (grant)
                    {
                        AccessGranter.ProcessGrantArgument();
                    }
                }
            }
            
            //These are "SOFT ON" processes.  That is, they are ancillary to the main operation
            //and do not (explicitly) warrant failing an application launch operation.  The major
            //issue with this is that you cannot rely on these when making critical decisions, because
            //their failure will go undetected within Sweep.
            if (firewall)
            {
                FirewallEnabler.EnableFirewall();
            }

            // /REQUESTLICENSE alone does not end startup. Only /MIGRATE, /GRANT or /FIREWALL make
            // this method return true.
            if (license)
            {
                new PCLicenseRequest().StartGeneratingRequest(null, Resources.mainicon);
            }

            /*
             * We SHOULD NOT run through the rest of StartupCode if performing these elevated actions.
             * This is because we might catch a null pointer due to running app as admin and settings don't exist from non-elevated context.
             * Leads to races, can be confusing so just end immediately.
             */
            return (migrate || grant || firewall);
        }

        #endregion
    }
}
