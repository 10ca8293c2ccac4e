/*
 * Starts the desktop application and runs it until its GUI closes. RealMain wraps
 * ExceptionFilteredMain, which prepares preferences, culture, the thread pool and the logger, then
 * goes through TryMethod and RegisterApplication to CreateNewInstance, which runs the ordered
 * startup and blocks in Application.Run. A named global mutex decides whether this process becomes
 * the running instance or sends its command line over IPC to the instance that already holds the
 * mutex. Startup state is kept in static fields shared across the methods: the mutex, the startup
 * dialog host, the recovery and default-workbench flags, and the Shown handler, which detaches
 * itself after its first call. The hardware platform is kept in a file so it survives restarts,
 * while SetModes derives the user mode from switches, recovery state, workbench files and
 * licensing.
 */
using COM;
using ValvaTia;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.UserControls;
using Perception.Common.UserControls.CustomDialog_UserControls;
using Perception.Components;
using Perception.Controls;
using Perception.Controls.Disk_Performance;
using Perception.Core.Diagnostics;
using Perception.CSI.Support;
using Perception.Dialogs;
using Perception.Helpers;
using Perception.Ipc;
using Perception.Managers;
using Perception.ManagedExport.ExportFramework.Helpers;
using Perception.Processing;
using Perception.Properties;
using Perception.Sheets;
using Perception.Settings.Display;
using Perception.SystemMonitor;
using Perception.Video;
using Perception.Win32;
using Perception.WavCalc;
using Perception.RWTSupport;
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using TimeDisplayLib;
using TimeView;

namespace Perception
{
	// Program serves as main entry point into application.
	//
	// The primary job of this file is to determine how Perception is being run.
	// The 2 modes are external (full mode) or embedded (no dialogs, freemode only)
	//
	// The application thread is declared "here" and is started within Application.Run().

	// Main application provides some main functionality:
	// 	1. Security Key check (Network or local)
	//  2. Init Preferences
	//  3. Init the diagnostics logger
	//  4. Startup sequence:
	//      i. Checks command line for options.
	//      ii. Checks license validity and expiration.
	//      iii. Selects the user mode and runs the application.

	internal class Program
	{
		#region Constructor
		/// <summary>
		/// Records when the Program object was built; CreateNewInstance subtracts this from
		/// DateTime.Now just before the message loop starts.
		/// </summary>
		internal Program( )
		{
          s_applicationStartTime = DateTime.Now;
		}
		#endregion

		#region Main Loop: Entry point for the Application.

		/// <summary>
		/// Runs the whole process lifetime on the calling thread. The keyboard and mouse hook is
		/// started before ExceptionFilteredMain and stopped only after it returns, which is after
		/// Application.Run has exited, so the hook spans the entire GUI session.
		/// </summary>
		internal void RealMain( string[] args )
		{
		    // The start message is logged on a thread-pool task, so the first log call does not
		    // hold up startup.
		    Task.Run( ( ) =>
		    {
		        percLib32.PERC_LOG( "Starting Perception...", percLib32.PercLogCategory.Information );
		        return;
		    } );

			TaskBar.AppUserModelId = "SELDAVIK.Perception";

            // Starts a low level keyboard and mouse hook
		    Interceptor.Start( );

		    // ExceptionFilteredMain is passed as a delegate to ExceptionUtils.ExecuteWithDump, so
		    // every startup step and the message loop run inside that wrapper.
		    ExceptionUtils.ExecuteWithDump( delegate { ExceptionFilteredMain( args ); } );

            // Stops the low level keyboard and mouse hook
		    Interceptor.Stop( );

		    // Counterpart to the PERCRegisterThreadName call made in ExceptionFilteredMain.
		    percLib32.PERCUnregisterThreadName( );
		}

        /// <summary>
        /// Prepares process-wide state and then drives startup through TryMethod. The outer finally
        /// saves the settings and shuts down the singletons even when startup throws. When
        /// InitPreferences returns false because a /resetpref switch was handled, the method
        /// returns before the logger task, the mutex or any GUI is created.
        /// </summary>
        private void ExceptionFilteredMain( string[] args )
		{
			SetComExceptionHandlingOption();

			// This will catch any thread exceptions, such as the ones thrown when consuming the bounds of an array or containers
			Application.ThreadException += OnThreadException;

			// InitPreferences has to run before ProgramCulture reads its culture from the
			// settings, because it may convert, upgrade, validate or reset those settings.
			if ( InitPreferences() == false )
			{
				return;
			}

            // Get the machine language from the regional settings in the GUI
			ProgramCulture.SetCultureFromSettings();

            // Sets the minimum number of threads the system creates as new threads are requested by the thread pool
		    int workerThreads, completionPortThreads;
		    ThreadPool.GetMinThreads( out workerThreads, out completionPortThreads );
		    // Raises both thread-pool minimums to five times their current value, with a floor of
		    // 100. For example, a minimum of 8 worker threads becomes max(40, 100) = 100, and a
		    // minimum of 32 becomes 160. Startup bursts of tasks then get threads at once instead
		    // of waiting for the pool to add them gradually.
		    ThreadPool.SetMinThreads( Math.Max( workerThreads * 5, 100 ), Math.Max( completionPortThreads * 5, 100 ) );

		    // Creates and starts the logger singleton on a pool thread in parallel with startup.
		    // The finally block reads loggerTask.Result, which blocks until this start has
		    // finished before Stop is called.
		    Task<Logger> loggerTask = Task<Logger>.Factory.StartNew(
		                                                            ( ) =>
		                                                            {
		                                                                Logger logger = Logger.Instance;
		                                                                logger.Start( );
		                                                                return logger;
		                                                            } );
		    try
			{
				// Kept in an instance field of this Program object for the rest of the run.
				m_processInit = new ProcessInit( );
                
                // This causes the Main thread to be named "GUI thread"
		        percLib32.PERCRegisterThreadName( "GUI thread" );

		        // Tells CleanupMethod whether TryMethod threw. The exception is reported here
		        // rather than rethrown, so the outer finally always goes on to save and dispose.
		        bool exceptionThrown = false;
				try
				{
					TryMethod( args );
				}
				catch ( Exception ex )
				{
					exceptionThrown = true;
					// Always log!!!
					DiagnosticsLogger.ReportException( ex );
				}
				finally
				{
					CleanupMethod( args, exceptionThrown );
				}
			}
			finally
			{
			    // Saves the settings however startup ended, so changes made in dialogs during the
			    // session are written once more at exit.
			    Properties.Settings.Default.Save( );

				// Everything has been closed
				s_DataAutomation = null;

				// Disposal runs in this order: the automation and export helpers, then
				// GlobalManager, then the mutex, then the security key helper.
				DataAutomation.DisposeInstance( );
				AutomationProcess.DisposeInstance( );
				ExportToHelper.DisposeInstance( );
				GlobalManager.Instance.Dispose( );

				// s_Mutex is null here once RegisterApplication has closed and cleared it.
				if ( s_Mutex != null )
				{
					s_Mutex.Close();
				}

				SecurityKeyHelper.Instance.Shutdown();

			    loggerTask.Result.Stop( );
			}
		}

		#endregion

		/// <summary>
		/// Once this handler is attached, Windows Forms sends unhandled UI-thread exceptions here
		/// instead of to its default error dialog. They are only reported, and the application
		/// keeps running.
		/// </summary>
		void OnThreadException(object sender, ThreadExceptionEventArgs e)
		{
			DiagnosticsLogger.ReportException(e.Exception);
		}

		#region Helper Methods

		/// <summary>
		/// Changes the COM exception handling option only in builds where
		/// VersionInfo.IsReleasedVersion is false; released builds keep the default.
		/// </summary>
		void SetComExceptionHandlingOption( )
		{
			FileVersionInfo fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo( System.Windows.Forms.Application.ExecutablePath );
			if ( VersionInfo.IsReleasedVersion == false )
			{
				// Debug and Internal version
				// This will catch any unhandled exception thrown in a COM callback thread
				COMGlobalOptions.SetComExceptionHandling( ComExceptionHandling.PropagateInDebuggerOnly );
			}
		}

		/// <summary>
		/// Returns false only after one of the three /resetpref switches has been handled, which
		/// makes ExceptionFilteredMain stop, so a reset run never opens the GUI. Otherwise it
		/// converts legacy preferences, then upgrades, validates and reloads the settings, and
		/// forces the sweep units to their defaults. Any exception in that sequence is reported,
		/// and the method still returns true.
		/// </summary>
		private static bool InitPreferences( )
		{
			try
			{
				// Check if Upgrade/Preferences should be deleted
				if ( IsParameterPresent( "/resetpref:3i", false ) )
				{
					// Clears every stored preference group first, then writes the settings that
					// make the next start go straight into Genesis3i user mode without asking.
					RemoveCurrentPreferences();

					// Set the UserMode to Genesis3i, AskForUserMode to false, RememberUserMode to true
					Properties.Settings.Default.DefaultUserMode = ( int )UserMode.Genesis3i;
					Properties.Settings.Default.AskForUserMode = false;
					Properties.Settings.Default.RememberUserMode = true;

					// Remember the Perception Start Selection
					Properties.Settings.Default.AskForPerceptionStartSelection = false;
					Properties.Settings.Default.RememberedPerceptionStartSelection = (int)DialogResult.OK;
					Properties.Settings.Default.RememberPerceptionStartSelection = true;

					// Save the settings
					Properties.Settings.Default.Save();

					// Write and Apply DisplaySettings
					SettingsDisplay.Instance.Default();
				    ( ( IDPageProp )( ( IDLayoutProp )( ( IDLayout )( ( ITimeDisplay )SettingsDisplay.Instance.Display ).Layout ).LayoutProp ).PageProp ).YAnnoCursorMode = YAnnoCursorModeType.Relative;
				    Display compDisp = SettingsDisplay.Instance.DisplayEx as Display;
					if ( compDisp != null )
					{
						compDisp.SetDefaults( PlatformType.Genesis3i );
					}
					SettingsDisplay.Instance.Apply();

					// set the Plattform to 3iGenesis (for not showing start dialog)
					HardwarePlatform = PlatformType.Genesis3i;

					return false;
				}
				if ( IsParameterPresent( "/resetpref:factory", false ) )
				{
					// Unlike the 3i reset, this branch writes no user-mode settings, so after Save
					// the settings stay at their defaults and PC is stored as the platform.
					RemoveCurrentPreferences();

					Properties.Settings.Default.Save();

					// Write and Apply DisplaySettings
					SettingsDisplay.Instance.Default();
					Display compDisp = SettingsDisplay.Instance.DisplayEx as Display;
					if ( compDisp != null )
					{
						compDisp.SetDefaults( PlatformType.PC );
					}
					SettingsDisplay.Instance.Apply();

					// set the Plattform to PC (for showing start dialog)
					HardwarePlatform = PlatformType.PC;

					return false;
				}
				if ( IsParameterPresent( "/resetpref:printer", false ) )
				{
					// Changes only the printing preference; no stored preferences are removed.
					Trace.TraceInformation( "Setting default multi-threaded printing" );
					Properties.Settings.Default.UsePrinterThreaded = true; // This is the new default
					Properties.Settings.Default.Save();

					return false;
				}

				// Converting must be done before calling SettingsHelper.UpgradeSettings()
				ConvertPreferences();

				SettingsHelper.UpgradeSettings();

				// Validate the files before doing anything with them
				ValidatePreferences();

				// Rereads the settings from disk after the upgrade and validation, because those
				// steps may have rewritten or deleted the user configuration file.
				Properties.Settings.Default.Reload();

				// This represents a change where we ALWAYS assume that the sweep length and sweep trigger units
				// are ALWAYS hz. This will prevent people having differing rev/hr and rev/min settings anywhere.
				// This also forces sweep freq units to be constant.
				Properties.Settings.Default.SweepLengthUnits = Properties.Settings.Default.SweepLengthUnitsDefault;
				Properties.Settings.Default.SweepTriggerUnits = Properties.Settings.Default.SweepTriggerUnitsDefault;
			}
			catch ( Exception e )
			{
				// An exception here does not stop startup; InitPreferences still returns true.
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
			}

			return true;
		}

		/// <summary>
		/// Removes the recovery file, the workbench backup and each stored preference group through
		/// SettingsHelper. The in-memory Properties.Settings values are not touched here, so
		/// callers save the settings and re-apply the display defaults afterwards.
		/// </summary>
		private static void RemoveCurrentPreferences()
		{
			// Delete all settings
			VWBRecoverer VWBRecoverer = new VWBRecoverer();
			if ( VWBRecoverer != null )
			{
				VWBRecoverer.RemoveRecoveryFile();
			}
			VWBReverter VWBReverter = new VWBReverter();
			if ( VWBReverter != null )
			{
				VWBReverter.RemoveBackUp();
			}
			SettingsHelper.RemoveSettings();
			SettingsHelper.RemoveEngineSettings();
			SettingsHelper.RemovePersistentInfo();
			SettingsHelper.RemoveSheetStartupSettings();
			SettingsHelper.RemoveUnitStrings();
			SettingsHelper.RemoveGenSimulatorConfig();
			SettingsHelper.RemoveStoragePerformanceResults();
		}

		/// <summary>
		/// Decides which process becomes the single running instance. It takes the named mutex
		/// while an IPCHandler is open. If another instance already owns the mutex, or none could
		/// be obtained, it sends this command line to that instance and returns with s_Program left
		/// null. Only when this process owns the mutex does it go on to RegisterApplication, after
		/// the IPCHandler has been disposed. NoInlining keeps this method as its own frame in stack
		/// traces.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		private static void TryMethod( object UserData )
		{
			s_Program = null;
			// Casts the argument back from object; a caller passing anything other than a string
			// array yields null args.
			string[] args = UserData as string[];

			using ( IPCHandler ipc = new IPCHandler( true ) )
			{
				s_Mutex = IsMutexRunning( out bool bAlreadyRunning );
				if ( ( bAlreadyRunning == true ) || ( s_Mutex == null ) )
				{
					try
					{
						// Another instance is running, send parms to the other instance
						ipc.Send( args );
					}
					catch ( Exception e )
					{
					    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
					}
					return;
				}
			}

			RegisterApplication( args );
		}

		/// <summary>
		/// Only writes a trace line marking that cleanup has been reached.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		private static void CleanupMethod( object UserData, bool ExceptionThrown )
		{
			Trace.TraceInformation( "CleanupCode" );
		}

		/// <summary>
		/// Reads the "automation" and "embedded" entries parsed from the command line. A missing
		/// entry leaves a null string, which bool.TryParse turns into false, so each flag is true
		/// only when its value parses as "true", in any letter case.
		/// </summary>
		private static void CheckAutomationEmbeddedParameters( out bool Automation, out bool Embedded )
		{
			string StrValue, StrValue1;
			Parameters.Items.TryGetValue( "automation", out StrValue );
			Parameters.Items.TryGetValue( "embedded", out StrValue1 );
			bool.TryParse( StrValue, out Automation );
			bool.TryParse( StrValue1, out Embedded );
		}

		/// <summary>
		/// Uses the same scheme as CheckAutomationEmbeddedParameters for the "regserver" and
		/// "unregserver" entries. When either is true, CreateNewInstance returns before licensing
		/// checks and GUI creation.
		/// </summary>
		private static void CheckUnregServerParameters( out bool RegServer, out bool UnregServer )
		{
			string StrValue, StrValue1;
			Parameters.Items.TryGetValue( "regserver", out StrValue );
			Parameters.Items.TryGetValue( "unregserver", out StrValue1 );
			bool.TryParse( StrValue, out RegServer );
			bool.TryParse( StrValue1, out UnregServer );
		}

		/// <summary>
		/// Compares the OS version with 5.1: an equal or later version passes. An earlier version
		/// shows a topmost warning and returns false, and CreateNewInstance then returns before the
		/// startup dialog exists.
		/// </summary>
		private static bool CheckWindows2000()
		{
			// Check OS
			if ( System.Environment.OSVersion.Version.CompareTo( new Version( 5, 1, 0, 0 ) ) >= 0 )
			{
				return true;
			}
			else
			{
				// Show MessageBox
				LabelControl TitleControl = new LabelControl();
				TitleControl.LabelText = String.Format( Perception.Properties.Resources.IDS_WINDOWS_2000_WARNING, System.Environment.NewLine );
				PerceptionMessageBox PerceptionMessageBox = new PerceptionMessageBox();
				PerceptionMessageBox.TitleControl = TitleControl;
				PerceptionMessageBox.ContentControl = null;
				PerceptionMessageBox.MessageBoxButtons = MessageBoxButtons.OK;
				PerceptionMessageBox.MessageBoxIcon = MessageBoxIcon.Warning;
				PerceptionMessageBox.Text = System.Windows.Forms.Application.ProductName;
				PerceptionMessageBox.TopMost = true;
				PerceptionMessageBox.StartPosition = FormStartPosition.CenterScreen;
				PerceptionMessageBox.ShowDialog();
				PerceptionMessageBox.Dispose();

				return false;
			}
		}

		/// <summary>
		/// Prompts only when the splash screen is enabled and the license is not registered. Cancel
		/// ends the check. Retry offers to save the license request text to a file named from the
		/// license ID and the resource extension, such as "&lt;LicenseID&gt;.&lt;ext&gt;". An empty
		/// request skips the save dialog.
		/// </summary>
		private static void CheckIfRegistered()
		{
			bool bRegistered = SecurityKeyHelperWinforms.Instance.IsRegistered();

			if ( SplashScreenEnabled() )
			{
				if ( bRegistered == false )
				{
					string strLicenseID = SecurityKeyHelperWinforms.Instance.LicenseID;
					string strMsg = string.Format( Perception.Properties.Resources.IDS_LICENSE_NOT_REGISTERED, strLicenseID );
					if ( PerceptionMessageBox.Show( null, strMsg, Application.ProductName, PerceptionMessageBoxButtons.RetryCancel, PerceptionMessageBoxIcon.Information, MessageBoxDefaultButton.Button1 ) == DialogResult.Cancel )
					{
						return;
					}

					// Print the Request code out to file
					string strLicenseRequest = SecurityKeyHelperWinforms.Instance.LicenseRequest;
					if ( string.IsNullOrEmpty( strLicenseRequest ) == false )
					{
						SaveFileDialog LicRegSaveFileDialog = new SaveFileDialog();
						LicRegSaveFileDialog.FileName = string.Format( "{0}.{1}", strLicenseID, Perception.Properties.Resources.IDS_FILE_SAVE_LICENSE_REQUEST_DEFAULT_EXTENSION );
						LicRegSaveFileDialog.DefaultExt = Perception.Properties.Resources.IDS_FILE_SAVE_LICENSE_REQUEST_DEFAULT_EXTENSION;
						LicRegSaveFileDialog.Filter = Perception.Properties.Resources.IDS_FILE_SAVE_LICENSE_REQUEST_FILTER;
						LicRegSaveFileDialog.Title = Perception.Properties.Resources.IDS_FILE_SAVE_LICENSE_REQUEST_TITLE;
						LicRegSaveFileDialog.CreatePrompt = false;
						LicRegSaveFileDialog.OverwritePrompt = true;
						LicRegSaveFileDialog.CheckPathExists = true;
						if ( LicRegSaveFileDialog.ShowDialog() == DialogResult.OK )
						{
							File.WriteAllText( LicRegSaveFileDialog.FileName, strLicenseRequest );
						}
					}
				}
			}
		}

		/// <summary>
		/// Skipped for automation or embedded runs, and for integrated systems that are restarting
		/// after power-failure recovery. Otherwise the dialog appears when 60 or fewer days remain
		/// and the stored reminder value has been reached; an expired key shows 0 days. After the
		/// dialog the reminder moves DaysReminder days ahead, so choosing 7 today hides the dialog
		/// for the next 7 days.
		/// </summary>
		private static void CheckExpiration()
		{
			// Check expiration of license
			bool bAutomation, bEmbedded;
			CheckAutomationEmbeddedParameters( out bAutomation, out bEmbedded );
			if ( bAutomation || bEmbedded )
			{
				return;
			}

			if ( RunningIntegrated )
			{
				if ( PowerRecovered )
				{
					// Do not show a message when performing a Power Wizard shutDown-Recovery initialization
					return;
				}
			}

			int nDays;
			bool bExpired = SecurityKeyHelperWinforms.Instance.IsExpired( out nDays );
			// Only show reminder if of today's date
			if ( ( nDays <= 60 ) && ( Properties.Settings.Default.ExpirationReminder <= SecurityKeyHelperWinforms.Instance.CalculateDateValue( DateTime.Now ) ) )
			{
				ExpirationDialog ExpirationDialog = new ExpirationDialog();
				ExpirationDialog.Icon = Perception.Properties.Resources.mainicon;

				if ( bExpired )
				{
					ExpirationDialog.DaysLeft = 0;
				}
				else
				{
					// Days to expire
					ExpirationDialog.DaysLeft = nDays;
				}

				ExpirationDialog.ShowDialog();

				// Save reminder
				DateTime Date = DateTime.Now;
				Date = Date.AddDays( ExpirationDialog.DaysReminder );
				int Reminder = SecurityKeyHelperWinforms.Instance.CalculateDateValue( Date );
				Properties.Settings.Default.ExpirationReminder = Reminder;
				Properties.Settings.Default.Save();
			}
		}

		/// <summary>
		/// Returns the first argument after the executable that passes three tests: the Parameters
		/// table classifies it as a file name, its extension maps to a FileType inside validTypes,
		/// and it exists on disk. Otherwise, or on any exception, it returns an empty string.
		/// </summary>
		static string GetFileNameFromCommandArguments( FileType validTypes )
		{
			try
			{
                string[] args = System.Environment.GetCommandLineArgs( );
				for ( int i = 1; i < args.Length; i++ )
				{	// The first one is usually the executable name
					ParameterType ptType;
					if ( Parameters.TryGetParameterType( args[ i ], out ptType ) && ( ptType == ParameterType.FileName ) )
					{ // We have a (valid) filename command line Parameter
						FileInfo fi = new FileInfo( args[ i ] );
						FileType ft = DDEHandler.GetFileType( fi.Extension );
						// The mask test (ft & validTypes) == ft passes when every flag of ft is
						// also in validTypes; ft = Workbench with validTypes = Workbench passes.
						if ( ( ft & validTypes ) == ft && File.Exists( args[ i ] ) )
						{
							return args[ i ]; // We have found our first possible filename
						}
					}
				}
			}
			catch ( Exception e )
			{
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
			}// and ignore any problems incurred

			return string.Empty;
		}

		/// <summary>
		/// A workbench file on the command line decides the user mode; without one the user mode is
		/// FreeMode.
		/// </summary>
		static void SetUserModeByFilename()
		{
			string strFileName = GetFileNameFromCommandArguments( FileType.Workbench );
			if ( string.IsNullOrEmpty( strFileName ) == false )
			{
				SetUserModeByWorkbench( strFileName );
				return;
			}
			else
			{
				GlobalManager.Instance.UserMode = UserMode.FreeMode;
			}
		}

		/// <summary>
		/// Reads the user mode stored in a workbench file. It opens the file as an Nss container,
		/// loads the container's R_LAYOUT region as XML and reads /Options/UserMode. A value the
		/// converter accepts, such as the member name "FreeMode", is used. An empty or unknown
		/// value, or any exception, falls back to Genesis3i. The finally block closes the stream
		/// before disposing the container that produced it.
		/// </summary>
		private static void SetUserModeByWorkbench( string FileName )
		{
			Nss nssImport = null;
			Stream stream = null;
			try
			{
				nssImport = Nss.OpenNssFile( FileName );
				nssImport.Open( NssRegion.R_LAYOUT, out stream );
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load( stream );
				XmlNode userMode = xmlDocument.SelectSingleNode( @"/Options/UserMode" );
				string innerXmlText = userMode == null ? null : userMode.InnerText;
				// TypeDescriptor returns the enum converter for UserMode, which parses member
				// names.
				var TypeConverter = TypeDescriptor.GetConverter( typeof( UserMode ) );
				if ( string.IsNullOrEmpty( innerXmlText ) == false && TypeConverter.IsValid( innerXmlText ) )
				{
					UserMode eMode = ( UserMode )TypeConverter.ConvertFrom( innerXmlText );
					GlobalManager.Instance.UserMode = eMode;
				}
				else
				{
					GlobalManager.Instance.UserMode = UserMode.Genesis3i;
				}
			}
			catch ( Exception e )
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
				GlobalManager.Instance.UserMode = UserMode.Genesis3i;
			}
			finally
			{
				if ( stream != null )
				{
					stream.Close();
				}
				if ( nssImport != null )
				{
					nssImport.Dispose();
				}
			}
		}

		/// <summary>
		/// Chooses the startup user mode. Without hardware-control licensing the mode is FreeMode.
		/// Otherwise, unless "mode" equals "q" in any case, the first source that applies wins: a
		/// workbench file on the command line, an accepted power-failure recovery, the quick-start
		/// default workbench, then automation or embedded runs. Everything else, including "q",
		/// ends at Genesis3i. Every path returns true.
		/// </summary>
		private static bool SetModes()
		{
			ApplicationMode applicationMode = GetAppModeParam();
			// An application mode already set on GlobalManager takes precedence over the /appmode
			// switch; the switch below writes back the same value for Unknown and FreeMode.
			if ( GlobalManager.ApplicationMode != ApplicationMode.Unknown )
			{
				applicationMode = GlobalManager.ApplicationMode;
			}
			switch ( applicationMode )
			{
			case ApplicationMode.Unknown:
				GlobalManager.ApplicationMode = ApplicationMode.Unknown;
				break;
			case ApplicationMode.FreeMode:
				GlobalManager.ApplicationMode = ApplicationMode.FreeMode;
				break;
			}

			if ( HardwareControlAllowed == false )
			{
				// Hardware control is not allowed, so free mode.
				GlobalManager.Instance.UserMode = UserMode.FreeMode;
				return true;
			}

			// Get startup user mode
			string strValue;
			bool bQuestion = false;
			if ( Parameters.Items.TryGetValue( "mode", out strValue ) )
			{
				// /mode:Q and /mode:q both set bQuestion, which skips all file and recovery
				// checks.
				bQuestion = ( string.Compare( "q", strValue, true ) == 0 );
			}

			if ( bQuestion == false )
			{
				if ( FilenameParameterPresent )
				{
					// if /appmode and filename is given, set user mode according to filename
					SetUserModeByFilename();
					return true;
				}

				if ( PowerRecovered )
				{
					// If Power Recovery, try VWB
					if ( SetUserModeAfterPowerFailure() )
					{
						return true;
					}
				}

				if ( UseDefaultVWB )
				{
					// Otherwise, try default VWB
					SetUserModeByDefaultVWB();
					return true;
				}

				bool bAutomation, bEmbedded;
				CheckAutomationEmbeddedParameters( out bAutomation, out bEmbedded );
				if ( bAutomation || bEmbedded )
				{
					// If embedded, do not show start dialog
					GlobalManager.Instance.UserMode = UserMode.Genesis3i;
					return true;
				}
			}

			// If no VWB, use the default user mode
			UserMode eUserMode = UserMode.Genesis3i;

			GlobalManager.Instance.UserMode = eUserMode;
			return true;
		}

		/// <summary>
		/// Returns false when /NoDirect3dTest is present; Direct3DSupported then keeps its support
		/// flag true without querying.
		/// </summary>
		internal static bool PerformDirect3DTest()
		{
			// Check for /NoDirect3dTest Perception parameter
			if ( IsParameterPresent( "/NoDirect3dTest", false ) )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Only the whole switch /appmode:free, in any case, yields FreeMode; any other form gives
		/// Unknown.
		/// </summary>
		internal static ApplicationMode GetAppModeParam()
		{
			// Check for /appmode parameter
			if ( IsParameterPresent( "/appmode:free", false ) )
			{
				return ApplicationMode.FreeMode;
			}
			else
			{
				return ApplicationMode.Unknown;
			}
		}

		/// <summary>
		/// Sets the user mode from the quick-start workbench and flags it, so that
		/// PerformWorkbookShownStuff opens the default workbench after the primary workbook has
		/// been shown.
		/// </summary>
		private static void SetUserModeByDefaultVWB()
		{
			// Set UserMode By default VWB
			SetUserModeByWorkbench( Path.Combine( Folders.CommonApplicationData, Perception.Properties.Resources.IDS_DEFAULT_VWB_FILENAME ) );
			m_bDefaultVwbPresent = true;
		}

		/// <summary>
		/// Returns true only when a valid recovery workbench exists and the user answers Yes. The
		/// user mode then comes from the recovery file, and m_bRecoverVwbPresent tells
		/// PerformWorkbookShownStuff to recover and start later. Declining, or an invalid recovery,
		/// deletes the recovery file and returns false, so SetModes tries its other sources.
		/// </summary>
		private static bool SetUserModeAfterPowerFailure()
		{
			string strMessage = string.Empty;

			// If there is a valid last workbench
			if ( GlobalManager.Instance.InternalWorkbench.Recoverer.RecoveryValid )
			{
				// Recovery Workbench is valid.
				strMessage = String.Format( Perception.Properties.Resources.IDS_RECOVERY_MESSAGE_VALID, System.Environment.NewLine );
				if ( PerceptionMessageBox.Show( null, strMessage, Perception.Properties.Resources.IDS_RECOVERY_CAPTION, PerceptionMessageBoxButtons.YesNo, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, 30 ) != DialogResult.Yes )
				{
					// Delete recovery workbench
					GlobalManager.Instance.InternalWorkbench.Recoverer.RemoveRecoveryFile();

					// Go back to normal startup procedure
					return false;
				}
				SetUserModeByWorkbench( Path.Combine( Folders.CommonApplicationData, Perception.Properties.Resources.IDS_RECOVERY_VWB_FILENAME ) );
				m_bRecoverVwbPresent = true;
			}
			else
			{
				// Recovery Workbench is invalid, so there is nothing to recover.
				strMessage = String.Format( Perception.Properties.Resources.IDS_RECOVERY_MESSAGE_INVALID, System.Environment.NewLine );
				PerceptionMessageBox.Show( null, strMessage, Perception.Properties.Resources.IDS_RECOVERY_CAPTION, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1 );

				GlobalManager.Instance.InternalWorkbench.Recoverer.RemoveRecoveryFile();

				return false;
			}

			return true;
		}

		#endregion

		/// <summary>
		/// Acquires the mutex again if s_Mutex is null. CreateNewInstance returns once the GUI loop
		/// has ended or startup was abandoned. The mutex is then closed and cleared, so
		/// ExceptionFilteredMain's finally finds nothing left to close.
		/// </summary>
		static void RegisterApplication( string[] args )
		{
			if ( s_Mutex == null )
			{
				// Check if already running
				bool bAlreadyRunning;
				s_Mutex = IsMutexRunning( out bAlreadyRunning );
			}

			CreateNewInstance( args );

			// We are exiting, close our mutex if we have one
			if ( s_Mutex != null )
			{
				s_Mutex.Close();
				s_Mutex = null;
			}
		}

		/// <summary>
		/// A missing or empty "nosplash" value keeps the splash screen and "true" disables it;
		/// "false" or an unparsable value keeps it.
		/// </summary>
		private static bool SplashScreenEnabled()
		{
			string strValue;
			if ( Parameters.Items.TryGetValue( "nosplash", out strValue ) == false )
			{
				return true;
			}
			if ( string.IsNullOrEmpty( strValue ) )
			{
				return true;
			}

			bool bValue;
			bool.TryParse( strValue, out bValue );
			return bValue == false;
		}

		/// <summary>
		/// Runs the ordered startup on the GUI thread and returns only when Application.Run ends or
		/// a check abandons startup. Direct3D support and key validity are checked on background
		/// tasks started first, and their results are awaited where needed. The startup dialog host
		/// is destroyed in the finally block unless a modal dialog has already done so.
		/// </summary>
		private static void CreateNewInstance( string[] args )
		{
			Application.EnableVisualStyles();

			Application.SetCompatibleTextRenderingDefault( false );

			UIInvokers.Initialize();
			FileNameBuilderDeserializer.RegisterCustomDeserializationActions();

            
		    // Started early so the Direct3D query overlaps the key check and sheet loading; its
		    // result is awaited only after LoadSheets has been called.
		    Task<bool> direct3DSupportedTask = Task.Run( ( ) => Direct3DSupported( ) );

			// Validate SecurityKey
			KeyError Error = KeyError.NoError;
			int buildFile = 0;
			int buildKey = 0;
			// The task writes Error, buildFile and buildKey. SetMaximumAppMode sets the mode to
			// Unknown just before the condition below, so the && evaluates validKeyTask.Result
			// before Error is read.
			Task<bool> validKeyTask = Task.Run(() => SecurityKeyHelperWinforms.Instance.CheckValidity( false, out Error, out buildFile, out buildKey ));

			if ( CheckWindows2000() == false )
			{
				return;
			}
			// Disable visual styles for toolstrip windows (MessageFilterHost.UIForm)
			ToolStripManager.VisualStylesEnabled = false;
			
			// Runs before any startup dialog, so the scaling warning can appear first.
			PerformScreenScaling();
			
			GCSupport.Init();
			AllowIncompatibleForm.Startup();

			traceHost = new Dialogs.StartupDlgHost();
			try
			{
				traceHost.CreateDialog();

				// Loading common resources
				traceHost.SetInformation( InformationMode.Screen, "IDS_INIT_STARTING_UP" );
				traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_OS_VERSION", System.Environment.OSVersion );
				traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_APP_VERSION", Application.ProductName + " " + Application.ProductVersion );
				Trace.TraceInformation("Startup Parameters: {0}", System.Environment.CommandLine);
				NotificationManager.Create();

				SetNetworkKeySettings();

				// Sets the application mode to Unknown, so the license-failure branch below is
				// reached whenever the key check fails with an error.
				SetMaximumAppMode();

				// Free or Licensed Mode ?
				if ( ( GlobalManager.ApplicationMode == ApplicationMode.Unknown ) && ( validKeyTask.Result == false ) &&
					// Lock might exist, no license, invalid key?
					( Error != KeyError.NoError ) )
					// else use Evaluation or Uncounted...
				{
					// The startup dialog is hidden while the key error is shown and shown again
					// afterwards. ShowKeyError returning false ends startup.
					traceHost.HideDialog();
					if ( SecurityKeyHelperWinforms.Instance.ShowKeyError( null, Error, buildFile, buildKey, true ) == false )
					{
						// Quit application if Exit selected
						return;
					}
					Properties.Settings.Default.AskStartInFreeModeWhenNoLicense = SecurityKeyHelper.AskStartInFreeModeWhenNoLicense;
					traceHost.ShowDialog();
				}

				// Load all the sheets
				traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_LOAD_SHEETS" );
				SheetManager.Instance.LoadSheets();
                
			    // Blocks until the Direct3D task finishes. False means the error box and the
			    // dxdiag run have already happened, so startup ends.
			    if ( direct3DSupportedTask.Result == false )
			    {
			        return;
			    }

				Upgrade.Win32ToX64( );

				Upgrade.SELDAVIKToBELROFEN( );
				// Check Perception startup parameters
				traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_SCAN_STARTUP_PARAMS" );
				// Must run before SetModes and workbook_Shown, which read the parameter types
				// recorded here.
				Parameters.ScanParameterTypes( args );

                
				var startManager = StartManager.Instance;

				// Register DDE Handler
				traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_REGISTER_DDE_HANDLER" );
				// Registers an IPCHandler, constructed with false unlike the one in TryMethod, as
				// the DDE parser before command-line parameters are parsed.
				DDEHandler.RegisterParser( new IPCHandler( false ) );

				// Parse command line arguments
				traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_PARSE_CMDLINE_PARAMS" );
				// Parses the command-line switches now; file names are parsed separately near the
				// end, once the GUI exists.
				DDEHandler.ParseCommandLine( args, ParameterType.Parameter );

			    MainframeUpgraderConsumer.Initialize( );

                // Check if Performance Test needs to be performed
			    if ( !SkipPerformanceTest )
			    {
			        // The performance test runs with the startup dialog hidden, and the dialog is
			        // shown again afterwards.
			        traceHost.HideDialog( );
			        SystemPerformanceTestHelper testHelper = new SystemPerformanceTestHelper( );
			        testHelper.PerformTests( null, false );
			        traceHost.ShowDialog( );
			    }

			    RecordingLoaderManager.Init();
			    DriverManager.Init();

                // Check if /regserver or /unregserver is in command line
                traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_CHK_SERVER_PARAMS" );
				bool bRegServer, bUnregServer;
				CheckUnregServerParameters( out bRegServer, out bUnregServer );
				// A registration-only run ends here, before licensing checks and GUI creation; the
				// finally block still destroys the startup dialog.
				if ( bRegServer || bUnregServer )
				{
					return;
				}

				// Add the license information to the cloud metadata
				CloudHelper.AddMetaData( "ApplicationMode", GlobalManager.ApplicationMode.ToString() );
				// The registration and expiration checks apply only in licensed (Unknown) mode;
				// free mode skips them.
				if ( GlobalManager.ApplicationMode == ApplicationMode.Unknown )
				{
					CloudHelper.AddMetaData( "LicenseID", SecurityKeyHelperWinforms.Instance.LicenseID );

					// Checks if the license is registered
					CheckIfRegistered();

					// Check expiration of license (for evaluation versions)
					CheckExpiration();
				}

				// wait until all sheets are loaded
				while ( !SheetManager.Instance.FinishedLoading )
				{
					// Polls every 50 ms, with no upper limit, until SheetManager reports that the
					// loading started by LoadSheets has finished.
					System.Threading.Thread.Sleep( 50 );
				}

				// Set user mode
				traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_SETTING_USER_MODE" );
				traceHost.HideDialog();
				if ( SetModes() == false )
				{
					return;
				}

				traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_USER_MODE_SET_TO", GlobalManager.Instance.UserMode );
				traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_CREATE_GLOBAL_MANAGER" );
				// From here s_Program is non-null; InitializeGui passes it to a new primary
				// workbook.
				s_Program = GlobalManager.Instance;
				ProgramProvider.Program = s_Program;

				if ( ProgramProvider.SilentMode )
				{
					percLib32.PERC_LOG( "Perception set to silent mode", percLib32.PercLogCategory.Information );
				}

				// Set hardware platform
				CheckHardwarePlatform();

				// re-display this dialog only if the splash screen is not going to be used
				if ( !SplashScreenEnabled() )
				{
					traceHost.ShowDialog();
				}

				traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_SPLASH_SCREEN" );
				// Receives the platform that CheckHardwarePlatform has just written to the
				// platform file and read back through HardwarePlatform.
				Splashscreen.Init( ( IntPtr )0, "{77D72379-3232-005A-BBAA-2B6F0E8172EA}", HardwarePlatform );
				Splashscreen.SetText( 0, Perception.Properties.Resources.IDS_SPLASH_LOADINGSHEETS );

				s_RWTSupport = new Perception.RWTSupport.RWTSupport( s_Program );

				// Always create automation dispatcher only
				traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_CREATE_AUTOMATION" );
				// Assigned to the public static field so other code can reach the automation
				// object; ExceptionFilteredMain clears the field before DisposeInstance.
				s_DataAutomation = DataAutomation.Instance;

				InitializeGui( traceHost );

				Trace.TraceInformation("Checking for Demo version");
				DemoHelper.Instance.CheckDemo();

				// start some remoting services if we are supposed to
				StartRemotingServices( traceHost );

				// Parse command line file names
				traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_PARSE_CMD_FILENAMES" );
				// File names from the command line are handled only now, after the primary
				// workbook exists.
				DDEHandler.ParseCommandLine( args, ParameterType.FileName );

				SecurityKeyHelperWinforms.Instance.StartRandomReader();

				if ( s_Mutex != null )
				{
					// Allow other instances to register with this one
					s_Mutex.ReleaseMutex();
				}

				// start the actual Perception application thread
				traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_START_MAIN_APP_THREAD" );

				var appStartDuration = DateTime.Now - s_applicationStartTime;

				if ( GlobalManager.ApplicationMode == ApplicationMode.Unknown )
				{
					// Do the system monitoring only when running in licensed mode
					OSSystemMonitor.Start( );
				}

				OSProcessMonitor.Start( );
				MainframeChecker.Start( );

				traceHost.HideDialog();

				// The first modal dialog on this thread after this point destroys the startup
				// dialog host, through Application_EnterThreadModal.
				Application.EnterThreadModal += new System.EventHandler(Application_EnterThreadModal);
				SecurityKeyHelperWinforms.NotifyExpiration();

				ActivateApp();

				MsgCounter.AddMessageFilter();

				// Check for Updates
				if ( Properties.Settings.Default.CheckForUpdatesOnStartup )
				{
					UpdateHelper.BackgroundUpdateChecker bc = new UpdateHelper.BackgroundUpdateChecker( UpdateFoundCallback );
					Thread t = new Thread( new ThreadStart( bc.UpdateCheck ) );
					// Runs the update check on its own thread; UpdateFoundCallback then moves the
					// update onto the workbook's UI thread.
					t.Start();
				}

				// Blocks here for the whole session; a message loop started without a form ends
				// only when Application.Exit or ExitThread is called.
				Application.Run(); // Start the GUI thread

				MsgCounter.RemoveMessageFilter();
			}
			finally
			{
			    // Runs whether startup completed or was abandoned, and stops the monitors, the
			    // driver manager and the startup dialog. RWT support is released after the finally
			    // block, only when control falls out of the try block after Application.Run.
			    MainframeUpgraderConsumer.Dispose( );

				MainframeChecker.Stop( );
				OSProcessMonitor.Stop( );
				( ( IDisposable )DriverManager.Instance )?.Dispose( );


				if ( traceHost != null )
				{
					traceHost.DestroyDialog();
					traceHost = null;
				}
			}
			// After the GUI message loop exits, release the RWT support
			(s_RWTSupport as IDisposable)?.Dispose( );
		}

		/// <summary>
		/// Polls once per second, for up to WAIT_FOR_UI_TIMEOUT (10 s), for the primary workbook to
		/// exist with a window handle. Called off the UI thread, it re-posts itself with
		/// BeginInvoke. That second call finds the handle at once and, now on the UI thread, runs
		/// the manual update.
		/// </summary>
		private static void UpdateFoundCallback()
		{
			Stopwatch sw = Stopwatch.StartNew();
			Workbook workbook = null;
			while ( sw.ElapsedMilliseconds < WAIT_FOR_UI_TIMEOUT )
			{
				workbook = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;
				if ( workbook != null && workbook.IsHandleCreated )
				{
					break;
				}
				Thread.Sleep( 1000 );
			}

			if ( workbook == null )
			{
				// Didn't get the workbook handle
				return;
			}
			if ( workbook.InvokeRequired )
			{
				workbook.BeginInvoke( new MethodInvoker( UpdateFoundCallback ) );
			}
			else
			{
				UpdateHelper.Update( RunType.Manual, null );
			}
		}

		/// <summary>
		/// Writes the platform file from the live system type. Genesis3i and Genesis7i systems log
		/// their presence and store their platform; any other type stores PC.
		/// </summary>
		private static void CheckHardwarePlatform()
		{
			switch ( GlobalManager.Instance.AcquisitionSystem.IntegratedSystemType )
			{
			default:
				HardwarePlatform = PlatformType.PC;
				break;
			case Perception.ILO.Engine.CtrlIntegratedSystemType.DaqIntegratedSystemTypeGenesis3i:
				traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_GENESIS_3I_PRESENT" );
				HardwarePlatform = PlatformType.Genesis3i;
				break;
			case Perception.ILO.Engine.CtrlIntegratedSystemType.DaqIntegratedSystemTypeGenesis7i:
				traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_GENESIS_7I_PRESENT" );
				HardwarePlatform = PlatformType.Genesis7i;
				break;
			}
		}

		private static void SetMaximumAppMode()
		{
			GlobalManager.ApplicationMode = ApplicationMode.Unknown;
		}

		/// <summary>
		/// Runs on a pool thread from CreateNewInstance. Returns false only when the Direct3D query
		/// reports no support: an error box is shown and dxdiag is started with /t to write a text
		/// report into the Diagnostics folder. Differing monitor refresh rates only produce a
		/// warning. An exception is reported and the method returns true.
		/// </summary>
		private static bool Direct3DSupported()
		{
			try
			{
				bool bSupport = true;
				TimeView.IDirect3DInformation Direct3DInfo = new CDirect3DInformationClass();
				if ( Direct3DInfo != null )
				{

					if ( PerformDirect3DTest() )
					{
                        bSupport = Direct3DInfo.Direct3DSupported;
					}
					if ( bSupport == false )
					{
						string Caption = Perception.Properties.Resources.IDS_PERCEPTION_VIDEO_DIAG_TITLE;
						string Message = String.Format( Perception.Properties.Resources.IDS_PERCEPTION_VIDEO_DIAG_MES, System.Environment.NewLine, "  " );

						PerceptionMessageBox.Show( null, Message, Caption, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1 );

						// Run dxdiag and save dump file to Diagnostics
						Process DxDiag = new Process();
						DxDiag.StartInfo.FileName = "dxdiag.exe";
						string DxDiagLog = Path.Combine( Folders.Diagnostics, "dxdiag_log.txt" );
						// The log path is quoted so that a Diagnostics path containing spaces
						// stays a single argument.
						DxDiag.StartInfo.Arguments = "/t \"" + DxDiagLog + "\"";
						try
						{
							DxDiag.Start();
						}
						catch ( Exception e )
						{
							percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
							Trace.TraceInformation( "Cannot start DxDiag.exe, " + e.Message );
						}
					    
						return false;
					}
					if ( Direct3DInfo.AllMonitorsSameRefreshRate == false )
					{
						ShowMonitorRefreshRateWarning();
					}
				}
			}
			catch ( Exception e )
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
			}

			return true;
		}

		/// <summary>
		/// Activates the last open form that implements IPrimaryWorkbook, and only if that form is
		/// visible.
		/// </summary>
		private static void ActivateApp()
		{
			Form startWorkbook = null;
			foreach ( Form f in Application.OpenForms )
			{
				if ( f is IPrimaryWorkbook )
				{
					startWorkbook = f;
				}
			}

			if ( startWorkbook != null && startWorkbook.Visible )
			{
				startWorkbook.Activate();
			}
		}

		/// <summary>
		/// Always writes the trace line and a negative video notification. The dialog appears only
		/// while ShowVideoAdviceRefreshRate is true, and ticking the dialog's hide option clears
		/// that setting.
		/// </summary>
		private static void ShowMonitorRefreshRateWarning()
		{
			Trace.TraceInformation(string.Format(Resources.IDS_PERCEPTION_DIRECT3DWARN_MULTIPLEREFRESHRATES, Environment.NewLine));

			NotificationManager.NotifyUser(NotificationType.Video, NotifyType.Negative, Application.ProductName, Resources.IDS_PERCEPTION_DIRECT3DWARN_MULTIPLEREFRESHRATES_NOTIFY,
										   Resources.IDS_PERCEPTION_DIRECT3DWARN_MULTIPLEREFRESHRATES_NOTIFY);

			if ( Properties.Settings.Default.ShowVideoAdviceRefreshRate == false )
			{
				return;
			}

			VideoPerformanceDialog dlg = new VideoPerformanceDialog();
			dlg.Message = string.Format( Resources.IDS_PERCEPTION_DIRECT3DWARN_MULTIPLEREFRESHRATES, Environment.NewLine );
			dlg.ShowHidePerformanceDialog = true;
			dlg.TopMost = true;
			dlg.StartPosition = FormStartPosition.CenterScreen;
			dlg.ShowDialog();

			Properties.Settings.Default.ShowVideoAdviceRefreshRate = !dlg.HidePerformanceDialog;
		}

		/// <summary>
		/// Runs once: the first modal dialog after the handler is attached destroys the startup
		/// dialog host and detaches the handler. Removing it with a new delegate instance works
		/// because delegates with the same target and method compare equal.
		/// </summary>
		private static void Application_EnterThreadModal( object sender, EventArgs e )
		{
			if ( traceHost == null )
			{
				return;
			}

			traceHost.DestroyDialog();
			traceHost = null;

			Application.EnterThreadModal -= new System.EventHandler( Application_EnterThreadModal );
		}

		/// <summary>
		/// Starts the RPC remoting server only when RemotingServerRpcAutoStart is set; a failure is
		/// reported and startup continues.
		/// </summary>
		private static void StartRemotingServices( Dialogs.StartupDlgHost traceHost )
		{
			try
			{
				if ( Properties.Settings.Default.RemotingServerRpcAutoStart )
				{
					traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_START_RPC_REMOTING" );
					GlobalManager.Instance.RemotingRpcServer.Start();
				}
			}
			catch ( Exception e )
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
			}
		}

		/// <summary>
		/// Pushes the network key preferences into SecurityKeyHelper. The free-mode question
		/// preference is copied there, and CreateNewInstance copies it back after a key error.
		/// </summary>
		private static void SetNetworkKeySettings()
		{
			try
			{
				SecurityKeyHelper.Network( Properties.Settings.Default.CheckNetworkKey, Properties.Settings.Default.LicenseServer );
				SecurityKeyHelper.AskStartInFreeModeWhenNoLicense = Properties.Settings.Default.AskStartInFreeModeWhenNoLicense;
			}
			catch ( Exception e )
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
				Trace.TraceError( "Exception occured while setting network key preferences: {0} {1}", e.Message, e.StackTrace );
			}
		}

		/// <summary>
		/// Shown handler used when a primary workbook already existed. It detaches itself through
		/// s_ShownHandler, then shows the application sheet first if there is one, applies the
		/// sheet defaults and activates the correct sheet. The update deferral covers only the
		/// detaching.
		/// </summary>
		private static void workbook_ShownFromSwitch( object sender, EventArgs e )
		{
			Workbook workbook = sender as Workbook;
			if ( workbook == null )
			{
				return;
			}

			Perception.Common.UpdatePerformanceManager.FireBeginDeferUpdatesEvent( Perception.Common.UpdatePerformanceManager.Action.BeginWorkbookShown );

			if ( s_ShownHandler != null )
			{
				workbook.Shown -= s_ShownHandler;
				s_ShownHandler = null;
			}
			s_bHookedShown = false;

			Perception.Common.UpdatePerformanceManager.FireEndDeferUpdatesEvent( Perception.Common.UpdatePerformanceManager.Action.BeginWorkbookShown );

			IApplicationSheet appSheet = SheetManager.Instance.ApplicationSheet;

			// Make sure sheets that need to appear first will appear first
			if ( appSheet != null )
			{
				appSheet.PerformAction( ActionState.Pre, Sheets.Action.Show, new object[] { true } );
			}
			SheetManager.Instance.SetDefaultBehavior();
			workbook.ActivateCorrectSheet();
			Misc.ShowWorkbooks();
		}

        
		/// <summary>
		/// If no primary workbook exists yet, creates one bound to s_Program and registers it. It
		/// then hides the workbooks, hooks workbook_Shown and workbook_VisibleChanged, and records
		/// the disk speed of the recording storage location. An existing workbook only gets
		/// workbook_ShownFromSwitch. In both cases Workbook_Disposed is attached and the workbook
		/// is shown.
		/// </summary>
		internal static void InitializeGui( Dialogs.StartupDlgHost traceHost )
		{
			Workbook primaryWorkbook = GlobalManager.Instance.Workbench.PrimaryWorkbook as Workbook;
			if ( primaryWorkbook == null )
			{
				primaryWorkbook = new PrimaryWorkbook();
                primaryWorkbook.Initialize(s_Program);

				Trace.TraceInformation("Adding workbook to internal workbench.");
				GlobalManager.Instance.InternalWorkbench.Add(primaryWorkbook);

				traceHost.SetInformation( InformationMode.Trace, "IDS_INIT_CREATE_PRIMARY_WORKBOOK" );

				Misc.HideWorkbooks();

				// Hook it up to event and show it
				s_ShownHandler = new System.EventHandler( workbook_Shown );
				primaryWorkbook.Shown += s_ShownHandler;
				s_bHookedShown = true;
				primaryWorkbook.VisibleChanged += new System.EventHandler( workbook_VisibleChanged );

				// Find the performance of this system
				string remotePath = GlobalManager.Instance.RecordingManager.RemoteStorageLocation;
				StorageDevice storageDevice = StorageDeviceProvider.Instance.GetStorageDevice( remotePath );
				if ( storageDevice != null )
					GlobalManager.Instance.AcquisitionSystem.PCDiskSpeed = storageDevice.Performance;
			}
			else
			{
				s_ShownHandler = new System.EventHandler( workbook_ShownFromSwitch );
				primaryWorkbook.Shown += s_ShownHandler;
				s_bHookedShown = true;
			}

			primaryWorkbook.Disposed += new System.EventHandler(Workbook_Disposed);

			Trace.TraceInformation("Showing primary workbook");
			primaryWorkbook.Show();	// If visible property is set already, we won't reach the Shown event...

			// Garbage collect
			primaryWorkbook = null;
			Misc.ShowWorkbooks();
		}

		/// <summary>
		/// If the workbook is disposed while its Shown handler is still attached, the handler is
		/// detached and the splash screen closed here, because the Shown path normally closes it.
		/// </summary>
		private static void Workbook_Disposed( object sender, EventArgs e )
		{
			Workbook currentActive = sender as Workbook;
			if ( currentActive == null )
			{
				return;
			}

			if ( s_bHookedShown && s_ShownHandler != null )
			{
				currentActive.Shown -= s_ShownHandler;
				s_bHookedShown = false;
				s_ShownHandler = null;
				Splashscreen.Exit();
			}
		}

		/// <summary>
		/// Returns 0 when no mainframe collection is available.
		/// </summary>
		public static int ConnectedMainframesCount()
		{
			Perception.ILO.Engine.CtrlMainFrames MainFrames = GlobalManager.Instance.AcquisitionSystem.MainFrames;
			if ( MainFrames == null )
			{
				return 0;
			}

			return MainFrames.Count;
		}

		internal static string IntegratedName()
		{
			return IntegratedName( GlobalManager.Instance.AcquisitionSystem.IntegratedSystemType );
		}

		/// <summary>
		/// Maps the Genesis3i and Genesis7i system types to GEN3i and GEN7i; any other type gives
		/// an empty string.
		/// </summary>
		internal static string IntegratedName( Perception.ILO.Engine.CtrlIntegratedSystemType eType )
		{
			string strName = string.Empty;

			switch ( eType )
			{
			case Perception.ILO.Engine.CtrlIntegratedSystemType.DaqIntegratedSystemTypeGenesis3i:
				strName = GENESIS3i;
				break;
			case Perception.ILO.Engine.CtrlIntegratedSystemType.DaqIntegratedSystemTypeGenesis7i:
				strName = GENESIS7i;
				break;
			}
			return strName;
		}

		/// <summary>
		/// A type with no name mapping is never reported as connected.
		/// </summary>
		public static bool IsConnected( Perception.ILO.Engine.CtrlIntegratedSystemType eType )
		{
			string strName = IntegratedName( eType );
			if ( string.IsNullOrEmpty( strName ) )
			{
				return false;
			}

			return IsConnected( strName );
		}

		/// <summary>
		/// True only when the mainframe collection is non-empty and its name indexer returns an
		/// entry for strMainframe.
		/// </summary>
		public static bool IsConnected( string strMainframe )
		{
			Perception.ILO.Engine.CtrlMainFrames MainFrames = GlobalManager.Instance.AcquisitionSystem.MainFrames;
			if ( MainFrames == null || MainFrames.Count < 1 )
			{
				return false;
			}
			if ( MainFrames[ strMainframe ] == null )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Opening the configuration throws ConfigurationErrorsException when the user
		/// configuration is unreadable. The file named by the exception, or by its inner exception,
		/// is deleted and the settings are reset to defaults. If neither names a file, the empty
		/// path fails File.Exists and only the reset happens.
		/// </summary>
		private static void ValidatePreferences()
		{
			try
			{
				ConfigurationManager.OpenExeConfiguration( ConfigurationUserLevel.PerUserRoamingAndLocal );
			}
			catch ( ConfigurationErrorsException e )
			{
				string userConfigFilename = "";

				if ( !string.IsNullOrEmpty( e.Filename ) )
				{
					userConfigFilename = e.Filename;
				}
				else
				{
					ConfigurationErrorsException inner = e.InnerException as ConfigurationErrorsException;
					if ( inner != null && !string.IsNullOrEmpty( inner.Filename ) )
					{
						userConfigFilename = inner.Filename;
					}
				}

				if ( File.Exists( userConfigFilename ) )
				{
					File.Delete( userConfigFilename );
				}

				Properties.Settings.Default.Reset();

				Trace.TraceError( e.Message );
			}
		}

		/// <summary>
		/// Converts legacy preferences that PreferenceHelper finds into the current store; a
		/// failure is reported and startup continues.
		/// </summary>
		private static void ConvertPreferences()
		{
			try
			{
				PreferenceHelper preferenceHelper = new PreferenceHelper();
				string legacyPreferencesPath;
				if ( preferenceHelper.PreferenceConversionRequired( out legacyPreferencesPath ) )
				{
					preferenceHelper.ConvertPreferences( legacyPreferencesPath );
				}
			}
			catch ( Exception e )
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
			}
		}

		/// <summary>
		/// True for the Genesis3i and Genesis7i integrated system types; CheckExpiration and
		/// SkipPerformanceTest read it.
		/// </summary>
		internal static bool RunningIntegrated
		{
			get
			{
				var eStationType = GlobalManager.Instance.AcquisitionSystem.IntegratedSystemType;
				if ( eStationType == Perception.ILO.Engine.CtrlIntegratedSystemType.DaqIntegratedSystemTypeGenesis3i || eStationType == Perception.ILO.Engine.CtrlIntegratedSystemType.DaqIntegratedSystemTypeGenesis7i )
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// True when ScanParameterTypes has recorded at least one file-name argument.
		/// </summary>
		private static bool FilenameParameterPresent
		{
			get { return ( Parameters.UsedStartupParameterTypes & ParameterType.FileName ) == ParameterType.FileName; }
		}

		/// <summary>
		/// True when "mode" is present, non-empty and not "q" in any case.
		/// </summary>
		private static bool UserModeParamPresent
		{
			get
			{
				string strMode;
				if ( Parameters.Items.TryGetValue( "mode", out strMode ) )
				{
					return string.IsNullOrEmpty( strMode ) ? false : string.Compare( strMode, "q", true ) != 0;
				}
				return false;
			}
		}

		private static bool ApplicationSheetUserModePresent
		{
			get
			{
				return GetFirstApplicationSheetUserModeAttribute() != null;
			}
		}

		/// <summary>
		/// Returns the user-mode preference attribute of the first loaded application sheet type
		/// whose startup behavior is anything but LoadAndDontShow, or null when no such type has
		/// one.
		/// </summary>
		private static UserModePreferenceAttribute GetFirstApplicationSheetUserModeAttribute()
		{
			foreach ( var type in SheetManager.Instance.GetAllLoadedTypes<IApplicationSheet>() )
			{
				if ( SheetManager.Instance.GetStartupBehavior( type ) != SheetStartupBehavior.LoadAndDontShow )
				{
					var userModeAttribute = SheetManager.Instance.GetUserModePreferenceAttribute( type );
					if ( userModeAttribute != null )
					{
						return userModeAttribute;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Read from the workbench recoverer; SetModes and CheckExpiration use it to detect a
		/// restart after power failure.
		/// </summary>
		private static bool PowerRecovered
		{
			get
			{
				return GlobalManager.Instance.InternalWorkbench.Recoverer.RecoveryRequired;
			}
		}

		/// <summary>
		/// Requires both that the default workbench file exists and that UseQuickStart is enabled.
		/// </summary>
		private static bool UseDefaultVWB
		{
			// Check if Perception was started using quickstart
			get
			{
				return File.Exists( Path.Combine( Folders.CommonApplicationData, Perception.Properties.Resources.IDS_DEFAULT_VWB_FILENAME ) ) &&
					   Properties.Settings.Default.UseQuickStart;
			}
		}

		/// <summary>
		/// Either of the two licensed options passed to OptionAllowed is enough to allow hardware
		/// control.
		/// </summary>
		private static bool HardwareControlAllowed
		{
			get
			{
				// Perception has access to the hardware if one of these options is licensed
				return ( SecurityKeyHelper.Instance.OptionAllowed( 2 ) ||
					SecurityKeyHelper.Instance.OptionAllowed( 4 ) );
			}
		}

		/// <summary>
		/// True when GetAppModeParam recognizes an /appmode switch, on integrated systems, or when
		/// "mode" is exactly "r". This comparison is case-sensitive, so /mode:R does not skip the
		/// test.
		/// </summary>
		private static bool SkipPerformanceTest
		{
			// Check if performance test should be skipped
			get
			{
				if ( GetAppModeParam() != ApplicationMode.Unknown )
				{
					// For /appmode parameter, no performance test
					return true;
				}
				if ( RunningIntegrated )
				{
					// If RunningEmbedded, no performance test
					return true;
				}

				// Check Command line for /mode:r (Ready)
				string strMode;
				if ( Parameters.Items.TryGetValue( "mode", out strMode ) )
				{
					return ( string.Compare( "r", strMode ) == 0 );
				}
				return false;
			}
		}

		/// <summary>
		/// Only the /SkipDiskSpeedTest switch, in any case, skips the disk speed test in
		/// PerformWorkbookShownStuff.
		/// </summary>
		private static bool SkipDiskSpeedTest
		{
			get
			{
				if ( IsParameterPresent( "/SkipDiskSpeedTest", false ) )
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Kept in a file under CommonApplicationData. The getter parses the first line as a
		/// PlatformType name and falls back to PC when the file is missing or unreadable; the
		/// setter overwrites the file.
		/// </summary>
		private static PlatformType HardwarePlatform
		{
			get
			{
				try
				{
					String strFile = Path.Combine( Folders.CommonApplicationData, Perception.Properties.Resources.IDS_PLATFORMTYPE_FILENAME );
					if ( File.Exists( strFile ) )
					{
						using ( StreamReader sr = new StreamReader( strFile ) )
						{
							// Enum.Parse also accepts numeric text, so a line such as "1" maps to
							// the member with that value.
							return (PlatformType)Enum.Parse( typeof( PlatformType ), sr.ReadLine() );
						}
					}
					else
					{
						return PlatformType.PC;
					}
				}
				catch ( Exception e )
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
					Trace.TraceError( "Unable to read HardwarePlatformType file" );
					return PlatformType.PC;
				}
			}
			set
			{
				SetHardwarePlatform( value );
			}
		}
		/// <summary>
		/// Writes the enum name as a single line, replacing the file's contents; write errors are
		/// reported and not rethrown.
		/// </summary>
		private static void SetHardwarePlatform( PlatformType newType )
		{
			// Write to file
			try
			{
				using ( StreamWriter sw = new StreamWriter( Path.Combine( Folders.CommonApplicationData, Perception.Properties.Resources.IDS_PLATFORMTYPE_FILENAME ), false ) )
				{
					sw.WriteLine( Enum.GetName( typeof( PlatformType ), newType ) );
				}
			}
			catch ( Exception e )
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
				Trace.TraceError( "Unable to write HardwarePlatformType file" );
			}
		}

		// Checks if a string is in command line parameters
		internal static bool IsParameterPresent( string Parameter, bool CaseSensitive )
		{
			// Compares each raw argument with Parameter as a whole string, including the
			// executable path. With CaseSensitive false, "/skipstartupdialog" matches
			// "/SkipStartupDialog", but "/SkipStartupDialog:1" does not.
			string[] args = System.Environment.GetCommandLineArgs();
			foreach ( string str in args )
			{
				if ( string.Compare( str, Parameter, !CaseSensitive ) == 0 )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Creates the global mutex owned by this thread; AlreadyRunning is true when the mutex
		/// already existed. If creation throws, it opens the existing mutex, waits on it and
		/// reports AlreadyRunning as true. When this process is the first owner, other processes
		/// with the same name are killed before the mutex is returned.
		/// </summary>
		private static Mutex IsMutexRunning( out bool AlreadyRunning )
		{
			Mutex Mutex = null;

			try
			{
				bool bCreatedNew;
				// With initiallyOwned true, ownership is granted only if this call created the
				// mutex.
				Mutex = new Mutex( true, MUTEX, out bCreatedNew );
				AlreadyRunning = !bCreatedNew;
			}
			catch
			{
				try
				{
					Mutex = Mutex.OpenExisting( MUTEX );
					if ( Mutex != null )
					{
						// Blocks until the owner releases the mutex, which CreateNewInstance does
						// once startup has finished.
						Mutex.WaitOne();
					}
				}
				catch ( Exception e )
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
				}

				AlreadyRunning = true;
			}

			if ( AlreadyRunning == false )
			{
				KillSiblingProcesses();
			}

			return Mutex;
		}

        /// <summary>
        /// Kills every process that shares this process's name, except itself. It runs only after
        /// this process created the mutex, so none of those processes holds it. An exception from
        /// one Kill ends the loop and is reported.
        /// </summary>
        static void KillSiblingProcesses()
        {
            try
            {
                var self = Process.GetCurrentProcess();
                var siblings = Process.GetProcessesByName( self.ProcessName );
                for ( int i = 0; i < siblings.Length; i++ )
                {
                    if ( siblings[ i ].Id != self.Id )
                    {
                        Trace.TraceInformation( "Closing ghost Perception" );
                        siblings[ i ].Kill( );
                    }
                }
            }
            catch ( Exception ex )
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION( ex );
            }
        }

		/// <summary>
		/// Detaches itself the first time the workbook becomes visible and sets the tab order at
		/// that point.
		/// </summary>
		private static void workbook_VisibleChanged( object sender, EventArgs e )
		{
			Workbook workbook = sender as Workbook;
			if ( workbook == null )
			{
				return;
			}
			if ( workbook.Visible )
			{
				workbook.VisibleChanged -= new System.EventHandler( workbook_VisibleChanged );
				if ( !workbook.IsDisposed )
				{
					// Only Visible Controls collect the TriStateCheckboxes, so set Taborder now
					workbook.SetTabOrder();
				}
			}
		}

		/// <summary>
		/// Runs once for a newly created primary workbook: it detaches itself, then runs the
		/// post-show work with the workbooks hidden. If that work showed no start dialog, the start
		/// dialog is shown unless files were given, /SkipStartupDialog is present or the user mode
		/// is FreeMode.
		/// </summary>
		private static void workbook_Shown( object sender, EventArgs e )
		{
			Workbook workbook = sender as Workbook;
			if ( workbook == null )
			{
				return;
			}

			if ( s_ShownHandler != null )
			{
				workbook.Shown -= s_ShownHandler;
				s_ShownHandler = null;
			}
			s_bHookedShown = false;

			Misc.HideWorkbooks();

			bool bPerceptionStartDialogShown = PerformWorkbookShownStuff( workbook );

			Misc.ShowWorkbooks();

			if ( bPerceptionStartDialogShown == false )
			{
				// Check Perception startup parameters
				if ( ( Parameters.UsedStartupParameterTypes & ParameterType.FileName ) == ParameterType.FileName )
				{
					// Do nothing, if files are given by Command Line
				}
				else
				{
					// Check commandline for /SkipStartupDialog or free user mode
					bool SkipStartupDialog = IsParameterPresent( "/SkipStartupDialog", false );
					bool bQuestion = GlobalManager.Instance.UserMode == UserMode.FreeMode;
					if ( SkipStartupDialog )
					{
						return;
					}
					else if ( bQuestion )
					{
						// In free user mode, do not show start dialog
						return;
					}
					else
					{
						// Show UserMode Selection Dialog (if PerceptionStart dialog not yet shown)
						PerceptionStart.PerformPerceptionStartDialog( workbook, true );
					}
				}
			}
		}

		// Returns true if Perception Start Dialog was shown
		private static bool PerformWorkbookShownStuff( Perception.Workbook workbook )
		{
			// Runs after the primary workbook is shown, inside an update deferral. It closes the
			// splash screen, cleans the Diagnostics folder and runs the video test. When the
			// recording storage has no measured performance (NaN), it announces and runs a disk
			// test, and the drive check comes last. A pending recovery or default workbench is
			// then opened and the method returns true; otherwise true means the application sheet
			// was shown.
			Perception.Common.UpdatePerformanceManager.FireBeginDeferUpdatesEvent( Perception.Common.UpdatePerformanceManager.Action.BeginWorkbookShown );

			IApplicationSheet appSheet = SheetManager.Instance.ApplicationSheet;
			Splashscreen.Exit();

			DiagnosticsFolderCleaner.Clean();

			// Play Video - do not play modal
			if ( SkipPerformanceTest == false )
			{
				VideoTest.StartTest(false);
			}

			// Try to do a full io test on a file
			if ( SkipDiskSpeedTest == false )
			{
				string remotePath = GlobalManager.Instance.RecordingManager.RemoteStorageLocation;
				string strMessage = Perception.Properties.Resources.IDS_MSG_PROFLIE_MESSAGE;
				// With more than one storage device, the other message variant is used.
				if ( StorageDeviceProvider.Instance.StorageDevicesCount > 1 )
				{
					strMessage = Perception.Properties.Resources.IDS_MSG_PROFLIE_MESSAGE_CHANGED;
				}
				strMessage = string.Format( strMessage, System.Environment.NewLine );
				StorageDevice storageDevice = StorageDeviceProvider.Instance.GetStorageDevice( remotePath );
				if ( storageDevice != null && double.IsNaN( storageDevice.Performance ) )
				{
					PerceptionMessageBox.Show( null, strMessage, Perception.Properties.Resources.IDS_MSG_PROFILE_CAPTION, MessageBoxButtons.OK, PerceptionMessageBoxIcon.Information,
											   MessageBoxDefaultButton.Button1, 30 );
					storageDevice.DoPerformanceTest( remotePath );
				}
			}

			// Restore the workbook layout
			PrimaryWorkbook.RestoreWorkbookLayout( workbook );

			// Check if e-Drive exists - but add all other checks before this one!!!
			PerformeDriveCheck();

			Perception.Common.UpdatePerformanceManager.FireEndDeferUpdatesEvent( Perception.Common.UpdatePerformanceManager.Action.BeginWorkbookShown );

			if ( m_bRecoverVwbPresent )
			{
				GlobalManager.Instance.InternalWorkbench.Recoverer.Recover();
				m_bRecoverVwbPresent = false;
				string strErrorInfo;
				ILO.Engine.CtrlAsyncCommand Job;
				// After recovery, the recovered setup is started on the primary workbook through
				// StartManager.
				StartManager.Instance.Start(GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook, null, out strErrorInfo, out Job);
				return true;
			}
			else if ( m_bDefaultVwbPresent )
			{
				GlobalManager.Instance.Workbench.OpenDefault();
				m_bDefaultVwbPresent = false;
				return true;
			}

			// By default, Perception Start Dialog will appear
			bool bPerceptionStartDialogShown = false;
			if ( appSheet != null )
			{
				appSheet.PerformAction( ActionState.Pre, Sheets.Action.Show, new object[] { true } );
				bPerceptionStartDialogShown = true;
			}
			SheetManager.Instance.SetDefaultBehavior();
			workbook.ActivateCorrectSheet();
			return bPerceptionStartDialogShown;
		}

		/// <summary>
		/// Shows the warning only when both the eDrive and enterprise options are licensed and the
		/// process is 32-bit, where IntPtr.Size is 4.
		/// </summary>
		private static void PerformeDriveCheck()
		{
			bool eDriveEnabled = SecurityKeyHelper.Instance.OptionAllowed( PerceptionOptions.eDrive );
			bool PackageEnterprise = SecurityKeyHelper.Instance.OptionAllowed( PerceptionOptions.PackageEnterprise );
			if ( eDriveEnabled && PackageEnterprise )
			{
				// e-Drive and Enterprise are licensed
				// The bitness of the application needs to be checked to see whether to show
				// the eDrive warning about 32-bit problems.
				if ( IntPtr.Size != 8 )
				{
					// We are running as a 32-bit application
					ShoweDriveWarning();
				}
			}
		}

		/// <summary>
		/// Does nothing once ShoweDriveWarning is false; ticking the do-not-show-again box clears
		/// and saves that setting.
		/// </summary>
		private static void ShoweDriveWarning()
		{
			// Check preference setting
			if ( Properties.Settings.Default.ShoweDriveWarning == false )
			{
				return;
			}
            
			// Show MessageBox
            
			ContentDoNotShowAgain ContentDoNotShowAgain = new ContentDoNotShowAgain();
			LabelControl TitleControl = new LabelControl();

			// Show Warning:
			string strMessage = string.Format( Perception.Properties.Resources.IDS_EDRIVEWARNING, System.Environment.NewLine );
			TitleControl.LabelText = strMessage;
			PerceptionMessageBox PerceptionMessageBox = new PerceptionMessageBox();
			PerceptionMessageBox.TitleControl = TitleControl;
			PerceptionMessageBox.ContentControl = ContentDoNotShowAgain;
			PerceptionMessageBox.MessageBoxButtons = MessageBoxButtons.OK;
			PerceptionMessageBox.MessageBoxIcon = MessageBoxIcon.Information;
			PerceptionMessageBox.Text = Application.ProductName;
			PerceptionMessageBox.StartPosition = FormStartPosition.CenterParent;
			PerceptionMessageBox.TopMost = true;
			PerceptionMessageBox.ShowDialog();
            
			if ( ContentDoNotShowAgain.DontShowAgain )
			{
				// Set preference
				Properties.Settings.Default.ShoweDriveWarning = false;
				Properties.Settings.Default.Save();
			}
			PerceptionMessageBox.Dispose();
		}

		/// <summary>
		/// GDI GetDeviceCaps indices: vertical resolution in pixels, logical pixels per inch
		/// vertically, and the desktop's physical vertical resolution.
		/// </summary>
		private enum DeviceCap : int
		{
			VERTRES = 10,
			LOGPIXELSY = 90,
			DESKTOPVERTRES = 117
		}

		private static void PerformScreenScaling()
		{
			if (ShowScalingFactorWarning())
			{
				ShowScreenScalingWarning();
			}
		}

		/// <summary>
		/// Detects display scaling in two ways: the ratio of physical to reported vertical
		/// resolution, and logical DPI over 96. At 150 % scaling, LOGPIXELSY is 144, so 144 / 96 =
		/// 1.5 and the method returns true; at 100 % both ratios are 1 and it returns false.
		/// </summary>
		private static bool ShowScalingFactorWarning()
		{
			System.Drawing.Graphics screen = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
			IntPtr hDC = screen.GetHdc();
			int screenHeight = Gdi.GetDeviceCaps(hDC, (int)DeviceCap.VERTRES);
			int physicalScreenHeight = Gdi.GetDeviceCaps(hDC, (int)DeviceCap.DESKTOPVERTRES);
			int logicalPixels = Gdi.GetDeviceCaps(hDC, ( int )DeviceCap.LOGPIXELSY);
			screen.ReleaseHdc(hDC);
			screen.Dispose();
			float logicalScreenHeight = (float)physicalScreenHeight / (float)screenHeight;
			float logicalScreenHeightBetter = logicalPixels / 96.0f;
			if ( logicalScreenHeight > 1f || logicalScreenHeightBetter > 1f )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Uses the same do-not-show-again scheme as ShoweDriveWarning, with the ShowScalingWarning
		/// setting.
		/// </summary>
		private static void ShowScreenScalingWarning()
		{
			// Check preference setting
			if ( Properties.Settings.Default.ShowScalingWarning == false )
			{
				return;
			}

			// Show MessageBox

			ContentDoNotShowAgain ContentDoNotShowAgain = new ContentDoNotShowAgain();
			LabelControl TitleControl = new LabelControl();

			// Show Warning:
			string strMessage = string.Format( Perception.Properties.Resources.IDS_SCALINGWARNING, System.Environment.NewLine );
			TitleControl.LabelText = strMessage;
			PerceptionMessageBox PerceptionMessageBox = new PerceptionMessageBox();
			PerceptionMessageBox.TitleControl = TitleControl;
			PerceptionMessageBox.ContentControl = ContentDoNotShowAgain;
			PerceptionMessageBox.MessageBoxButtons = MessageBoxButtons.OK;
			PerceptionMessageBox.MessageBoxIcon = MessageBoxIcon.Information;
			PerceptionMessageBox.Text = Application.ProductName;
			PerceptionMessageBox.StartPosition = FormStartPosition.CenterParent;
			PerceptionMessageBox.TopMost = true;
			PerceptionMessageBox.ShowDialog();

			if ( ContentDoNotShowAgain.DontShowAgain )
			{
				// Set preference
				Properties.Settings.Default.ShowScalingWarning = false;
				Properties.Settings.Default.Save();
			}
			PerceptionMessageBox.Dispose();
		}

		/// <summary>
		/// Formats the fatal error message with the log file name and the current date and time,
		/// then opens the log path through the shell.
		/// </summary>
		private static void ShowErrorMessageBox()
		{
			DateTime dt = DateTime.Now;

			string strMessage = string.Format(Resources.IDS_FATAL_ERROR, Environment.NewLine, Perception.Logger.Instance.Filename, dt.ToShortDateString(),
											  dt.ToLongTimeString() );

			PerceptionMessageBox.Show( null, strMessage, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1 );

			Process.Start( Perception.Logger.Instance.LogPath );
		}

		/// <summary>
		/// Determine current platform by daqsystem
		/// </summary>
		public static PlatformType CurrentPlatformType
		{
			// Reads the live acquisition system each time, whereas HardwarePlatform reads the
			// stored file.
			get
			{
				switch ( GlobalManager.Instance.AcquisitionSystem.IntegratedSystemType )
				{
				case Perception.ILO.Engine.CtrlIntegratedSystemType.DaqIntegratedSystemTypeGenesis3i:
					return PlatformType.Genesis3i;
				case Perception.ILO.Engine.CtrlIntegratedSystemType.DaqIntegratedSystemTypeGenesis7i:
					return PlatformType.Genesis7i;
				default:
					return PlatformType.PC;
				}
			}
		}

		/// <summary>
		/// The Global\ prefix puts the mutex in the global kernel namespace, so instances in
		/// different user sessions see the same mutex.
		/// </summary>
		const string MUTEX = "Global\\PerceptionRunning";

		/// <summary>
		/// Null until CreateNewInstance assigns GlobalManager.Instance after SetModes.
		/// </summary>
		private static IProgram s_Program;
		/// <summary>
		/// Held by this process only when it won the single-instance check; RegisterApplication
		/// closes and clears it.
		/// </summary>
		private static Mutex s_Mutex;

		public static DataAutomation s_DataAutomation;
        private static Perception.RWTSupport.RWTSupport s_RWTSupport;

		public const string GENESIS3i = "GEN3i";
		public const string GENESIS7i = "GEN7i";

		/// <summary>
		/// Set by SetUserModeAfterPowerFailure and SetUserModeByDefaultVWB, then read and cleared
		/// by PerformWorkbookShownStuff.
		/// </summary>
		private static bool m_bRecoverVwbPresent = false;
		private static bool m_bDefaultVwbPresent = false;

		/// <summary>
		/// Static, yet written by the instance constructor.
		/// </summary>
		private static DateTime s_applicationStartTime;

		private ProcessInit m_processInit;

		//
		// Hangup debugging
		//
		const string strDbgCat = " + Hangup debugging";

		/// <summary>
		/// Non-null from its creation in CreateNewInstance until the first modal dialog or the end
		/// of CreateNewInstance destroys it.
		/// </summary>
		private static Dialogs.StartupDlgHost traceHost;

		/// <summary>
		/// In milliseconds: 10 × 1000 = 10 seconds.
		/// </summary>
		private const int WAIT_FOR_UI_TIMEOUT = 10 * 1000;

		/// <summary>
		/// Tracks whether s_ShownHandler is still attached, so Workbook_Disposed detaches only a
		/// handler that has not yet run.
		/// </summary>
		private static bool s_bHookedShown = false;
		// Holds the real shown handler since the designer adds its own Shown handler
		private static EventHandler s_ShownHandler = null;
    }
}
