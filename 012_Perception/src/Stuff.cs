#define TRACE
using System;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Threading;
using Perception.Win32;
using Perception.Common;
using Perception.Dialogs.Threads;
using Perception.Dialogs;
using Perception.Properties;
using Perception.Components;
using Perception.DXperience;
using System.Windows.Forms;
using System.Drawing;
using Perception.Sheets;
using System.Text.RegularExpressions;
using DevExpress.XtraTabbedMdi;

namespace Perception
{
	/// <summary>
	/// This class takes care of producing a vwb backup file and of reverting to the latter
	/// Use it as a class member variable, it is a stateful object by design
	/// </summary>
	[Serializable]
	internal class VWBReverter
	{
		//During MakeBackup this variable will serve as the original vwb file that is currently open.
		//During RevertBackUp fcn this variable will serve as the filename that will be reverted to
		string m_strSourceFile;

		//During MakeBackup This variable will serve as the name of the backup file
		//as well as a flag indicating if there is a backup file that
		//can be reverted to.
		string m_strBackUpFile;

		/// <summary>
		/// This model produces a copy of the original vwb file in a temp folder.
		/// It assumes that the original is already opened
		/// If fails is ok. (the Vwb will not be able to revert but everything else still works)
		/// </summary>
		/// <param name="strSourceFile">file that was open</param>
		public void MakeBackup( string strSourceFile )
		{
			// Any earlier backup is deleted and both fields are cleared first, so a failed or
			// skipped call leaves no stale backup for RevertBackUp to restore.
			RemoveBackUp();

			string strExt = Path.GetExtension( strSourceFile );
			// Only workbench files are backed up; for anything else both fields stay empty and
			// RevertBackUp will create a new workbench instead.
			if( !Workbench.IsWorkbench( strSourceFile ) )	//Not a vwb file
				return;

			m_strSourceFile = strSourceFile;

			// GetTempFileName creates an empty file to reserve a unique name; the backup uses that
			// name with the workbench extension, so the reserved file is deleted inside the try
			// below.
			string strTempFolder = Path.GetTempFileName();
			m_strBackUpFile = Path.ChangeExtension( strTempFolder, strExt );

			try
			{
				File.Delete( strTempFolder );
				File.Copy( m_strSourceFile, m_strBackUpFile, true );
				// The copy may keep read-only or hidden attributes from the source; resetting to
				// Normal lets the later copy back and RemoveBackUp overwrite or delete it.
				File.SetAttributes( m_strBackUpFile, FileAttributes.Normal );
			}
			catch( Exception e )
			{
				// On failure the backup name is cleared, so reverting falls back to a new
				// workbench rather than opening a partial copy.
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
				//We will not be able to revert to the backup!
				RemoveBackUp();
			}
		}

		/// <summary>
		/// Removes the old backup file if it exists
		/// </summary>
		public void RemoveBackUp()
		{
			if( !string.IsNullOrEmpty( m_strBackUpFile ) )
			{
				try
				{
					if( File.Exists( m_strBackUpFile ) )
					{
						File.Delete( m_strBackUpFile );
					}
				}
				catch( Exception e )
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
				}
			}
			// Clearing both fields marks that no backup exists, even when the delete itself
			// failed.
			m_strBackUpFile = string.Empty;
			m_strSourceFile = string.Empty;
		}



		/// <summary>
		/// This function reverts the VWB to the state it was on the previous call to MakeBackup
		/// If no backup is available then function starts from scratch ocreating a new Vwb.
		/// This function should only be used to revert to the vwb that was open.
		/// Using this fcn directs the Vwb to load a file from the temp folder.  It should not be
		/// used to direct the Vwb to load a file stored public the temp folder.
		/// </summary>
		/// <param name="workbench">Pass in the current workbench</param>
		public void RevertBackUp(Workbench workbench)
		{
			Misc.HideWorkbooks();
			//Create and initialize the progress and UI thread
			ProgressInfo info = new ProgressInfo(false);

			info.Message = Resources.IDS_MSG_REVERT_PROGRESS;

			Image imgStdLifeBelt = ImageHelper.GetResizedImageFromIcon( Resources.Revert_lifebelt, 32, 32 );

			ProgressWaitDialog frm = new ProgressWaitDialog(null, info, true, imgStdLifeBelt);

			frm.Text = Resources.IDS_MSG_REVERT_PROGRESS_CAPTION;

			// The progress dialog runs modally on its own UI thread so it keeps painting while
			// this thread is busy loading. The thread owns the icon image and disposes it when the
			// dialog closes.
			Thread workThread = PerceptionThread.CreateUIThread( new ThreadStart(() =>
			{
				try
				{
					frm.ShowDialog();
				}
				catch( Exception exc )
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION( exc );
				}
				finally
				{
					imgStdLifeBelt.Dispose();
					imgStdLifeBelt = null;
				}
			}), "Revert_Thread");

			workThread.IsBackground = true;
			workThread.Start();
			// Dialogs are suppressed while loading so no prompt blocks the unattended reload; the
			// finally block always turns this back off.
			Misc.SupressDialogs = true;
			try
			{
				UpdatePerformanceManager.FireBeginDeferUpdatesEvent( UpdatePerformanceManager.Action.Loading_Vwb );
				if ( string.IsNullOrEmpty( m_strBackUpFile ) )	//there is no backup so just initialize a new vwb
				{
					Vwb.Instance.New();
				}
				else  //Get the backupfile and copy it to the opened file then LoadVwb(strFileName) again
				{
					// The backup copy is written over the original file and the original path is
					// opened, so the workbench keeps its real file name instead of the temp path.
					string strTempFile = m_strBackUpFile;	//open the temp not the back up copy
					string strSourceFile = m_strSourceFile;
					try
					{
						// A failed copy is only logged; the open below still runs against whatever
						// the source file holds.
						File.Copy( strTempFile, strSourceFile, true );
					}
					catch( Exception exc )
					{
						percLib32.PERC_ASSERT_FAILURE_EXCEPTION( exc );
					}
					Vwb.Instance.Open( strSourceFile, NssRegion.Global_All, false, true );
					// After a revert the application is always back in display mode, never definer
					// mode.
					GlobalManager.Instance.DefinerMode = false;	//Revert always put us in display mode
					workbench.CurrentVwb = strSourceFile;	//Need to remember the projectfile name
					GlobalManager.Instance.InternalWorkbench.CurrentVwb = strSourceFile;	//Need to remember the projectfile name
					workbench.BackUpVWB = strSourceFile;
					GlobalManager.Instance.InternalWorkbench.BackUpVWB = strSourceFile;
				}
			}
			catch( Exception exc )
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION( exc );
				// A later Save must not write the half-loaded state over the workbench file.
				workbench.CurrentVwb = string.Empty;
				GlobalManager.Instance.InternalWorkbench.CurrentVwb = string.Empty;
			}
			finally
			{
				Misc.SupressDialogs = false;
				Misc.ShowWorkbooks();
				// This runs even after a failure, so workbooks are shown again and the dialog is
				// closed in every case.
				Workbench.FinalizeOpenWorkbook( m_strSourceFile );
				if( frm != null )
				{
					frm.SafeDispose();
					frm = null;
				}
			}
		}

	}

	/// <summary>
	/// This class handles recovery when perception.exe crashes
	/// </summary>
	[Serializable]
	internal class VWBRecoverer
	{
		public void MakeRecoveryFile()
		{
			// The timer only logs steps that take over one second, so slow disk operations show up
			// in the log.
			Stopwatch recoveryTimer = new Stopwatch();

			recoveryTimer.Start();

			this.RemoveRecoveryFile();

			if( recoveryTimer.ElapsedMilliseconds > 1000 )
			{
				percLib32.PERC_LOG( string.Format("Removing previous recoveryFile took {0} ms", recoveryTimer.ElapsedMilliseconds), percLib32.PercLogCategory.Vwb);
			}
			try
			{
				// The recovery file is hidden after saving. Its existence alone is what
				// RecoveryRequired treats as a sign of a crash.
				Vwb.Instance.SaveAs(this.RecoveryFile, NssRegion.Global_All);

				File.SetAttributes(this.RecoveryFile, File.GetAttributes(this.RecoveryFile) | FileAttributes.Hidden); 

			}
			catch (Exception e)
			{

				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
				// A failed save deletes any partial file so the next startup does not try to
				// recover from it.
				RemoveRecoveryFile();
			}

			recoveryTimer.Stop();
			if( recoveryTimer.ElapsedMilliseconds > 1000 )
			{
				percLib32.PERC_LOG( string.Format("MakeRecoveryFile took {0} ms", recoveryTimer.ElapsedMilliseconds), percLib32.PercLogCategory.Vwb);
			}
		}

		public void RemoveRecoveryFile()
		{
			if( !string.IsNullOrEmpty( this.RecoveryFile ) )
			{
				try
				{
					if ( File.Exists(this.RecoveryFile) )
					{
						File.Delete(this.RecoveryFile);
					}
				}
				catch( Exception e )
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
				}
			}
		}

		/// <summary>
		/// Used for testing.  What is the recovery file pathname?
		/// </summary>
		internal virtual string RecoveryFile
		{
			get
			{
				// The path is fixed under the common application data folder, so one recovery file
				// is shared by all users of the machine. The property is virtual so tests can
				// redirect it.
				return Path.Combine( Folders.CommonApplicationData, Resources.IDS_RECOVERY_VWB_FILENAME );
			}
		}
		/// <summary>
		/// indicates if there is recover file indicating a crash (an incomplete VMExit)
		/// </summary>
		public bool RecoveryRequired
		{
			get
			{
				return File.Exists( RecoveryFile );
			}
		}

		/// <summary>
		/// Recover
		/// </summary>
		/// <remarks>
		/// NOTE: This function is called during startup in Perception.cs.
		/// </remarks>
		public bool Recover()
		{
			if( !RecoveryRequired )
				return false;

			// Recovery runs whenever the file exists; RecoveryValid is not checked here.
			DoRecovery();

			return true;
		}

		/// <summary>
		/// Return a value indicating whether the recovery file exists and its options and sheets segments hold valid XML
		/// </summary>
		public bool RecoveryValid
		{
			get
			{
				// Both the options segment and the sheets segment must parse as XML. Any missing
				// segment, parse error or exception gives false.
				if( !RecoveryRequired  )
					return false;

				Nss namedStorage = null;
				Stream stream1 = null;
				Stream stream2 = null;

				try
				{
					//Open options segment
					namedStorage = Nss.OpenNssFile( RecoveryFile );
					if( namedStorage == null )
						return false;

					if( !namedStorage.Open( NssRegion.OptionsSegment, out stream1 ) )
						return false;

					if( !IsValidXMLStream( stream1 ) )
						return false;

					//Open Sheets segment
					if( !namedStorage.Open( NssRegion.Sheets, out stream2 ) )
						return false;

					return IsValidXMLStream( stream2 );
				}
				catch( Exception ex )
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION( ex );
					return false;
				}
				finally
				{
					// The streams are closed in reverse order of opening, before the storage that
					// holds them is disposed.
					if( stream2 != null )
					{
						stream2.Close();
					}
					stream2 = null;

					if( stream1 != null )
					{
						stream1.Close();
					}
					stream1 = null;

					if( namedStorage != null )
					{
						namedStorage.Dispose();
					}
					namedStorage = null;
				}
			}
		}

		/// <summary>
		/// This only checks that the stream parses as XML; the contents are not checked. It reads
		/// the stream to its end.
		/// </summary>
		private bool IsValidXMLStream( Stream streamSettings )
		{
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.Load( streamSettings );
			}
			catch( Exception ex )
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION( ex );
				return false;
			}

			return true;
		}
		private void DoRecovery()
		{
			percLib32.PERC_ASSERT_INFO( false, Resources.IDS_LOADING_RECOVERY_VWB );
			Trace.TraceInformation( Resources.IDS_LOADING_RECOVERY_VWB );
			//Create and initialize the progress and UI thread
			ProgressInfo info = new ProgressInfo(false);

			info.Message = Resources.IDS_MSG_RECOVER_PROGRESS;

			Image imgStdLifeBelt = ImageHelper.GetResizedImageFromIcon( Resources.Revert_lifebelt, 32, 32 );

			ProgressWaitDialog frm = new ProgressWaitDialog(null, info, true, imgStdLifeBelt);

			frm.Text = Resources.IDS_MSG_RECOVER_PROGRESS_CAPTION;

			Thread workThread = PerceptionThread.CreateUIThread( new ThreadStart(() =>
			{
				try
				{
					frm.ShowDialog();
				}
				catch( Exception exc )
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION( exc );
				}
				finally
				{
					imgStdLifeBelt.Dispose();
					imgStdLifeBelt = null;
				}
			}), "Recover_Thread");

			workThread.IsBackground = true;
			workThread.Start();
			Misc.SupressDialogs = true;
			try
			{
				UpdatePerformanceManager.FireBeginDeferUpdatesEvent( UpdatePerformanceManager.Action.Loading_Vwb );
				// The recovery file is copied to a temp name and that copy is opened. This leaves
				// the recovery file itself free to be deleted below, and the workbench is not tied
				// to it.
				string strTempFile = Path.GetTempFileName();
				strTempFile = Path.ChangeExtension(strTempFile, Path.GetExtension(RecoveryFile));
				File.Copy(RecoveryFile, strTempFile, true);

				Vwb.Instance.Open( strTempFile, NssRegion.Global_All, false, true );
				// CurrentVwb is cleared so a later save cannot go to the temp copy or the recovery
				// path.
				GlobalManager.Instance.InternalWorkbench.CurrentVwb = string.Empty;

				//We have attempted a load from the recovery file. Be it successful or not, the recovery file has served its purpose.
				//The load may have failed but at this point, either:
				// - the vwb was created from scratch (new (or empty empty) vwb)
				// - the vwb was loaded from recovery file (successfully)
				//We want to kill the recovery file so that users wont be stuck in a situation where constant crashes on startup.	
				this.RemoveRecoveryFile();

			}
			catch( Exception exc )
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION( exc );
				// Also on failure: a later Save must not write the half-loaded state over a file
				// opened before, such as one given on the command line.
				GlobalManager.Instance.InternalWorkbench.CurrentVwb = string.Empty;
			}
			finally
			{
				Misc.SupressDialogs = false;
				this.RemoveRecoveryFile();
				// This runs even when the load threw. The recovery file is deleted in every case,
				// so a load that throws is not retried on the next startup.
				Workbench.FinalizeOpenWorkbook( this.RecoveryFile );
				if( frm != null)
				{
					frm.SafeDispose();
					frm = null;
				}
			}
		}
	}

	/// <summary>
	/// For some reason if a MDI child form crash the Perception Engine while a problem is loading,
	/// we will not be able to unload the module.
	/// This form will serve as the crash guard for the MDI child forms.
	/// </summary>
	class MdiForm : PerceptionForm
	{
		// Required designer variable.
		private System.ComponentModel.IContainer components;
		Sheets.ISheet m_Sheet;
		internal Sheets.ISheet Sheet
		{
			get
			{
				return m_Sheet;
			}
			set
			{
				m_Sheet = value;
			}
		}

		/// <summary>
		/// false when you know this form is being closed by Perception's logic and a confirmation is not desired
		/// </summary>
		bool m_bShowCloseConfirmation = true;

		public MdiForm() : base()
		{
			InitializeComponent();
		}

		public void InitializeForm( Sheets.ISheet Sheet )
		{
			m_Sheet = Sheet;

			this.Text = m_Sheet.UserName;
			Icon = m_Sheet.Icon;
			Size = SystemInformation.PrimaryMonitorMaximizedWindowSize;

			//Add the sheet to form
			UserControl control = m_Sheet as UserControl;
			control.Dock = DockStyle.Fill;

			Controls.Add( control );

			m_Sheet.UserNameChanged += Sheet_UserNameChanged;

			control.Disposed += OnSheetDisposed;
		}


		void OnSheetDisposed( object sender, EventArgs e )
		{
			UnhookSheet();
			m_Sheet = null;
		}

		void UnhookSheet()
		{
			if ( m_Sheet != null )
			{
				m_Sheet.UserNameChanged -= Sheet_UserNameChanged;
			}
		}

		/// <summary>
		/// closes the form, asking for confirmation only when requested
		/// </summary>
		public void Close( bool AskConfirmation )
		{
			// The flag stays as set after the call, so any later close of this form skips or shows
			// the prompt the same way.
			m_bShowCloseConfirmation = AskConfirmation;
			Close();
		}

		/// <summary>
		/// No taskbar icon, but we never want to un-maximize or drag the window around 
		/// when deactivated because that's just a pain
		/// </summary>
		protected override void OnDeactivate( EventArgs e )
		{
			base.OnDeactivate( e );

			// Changing the border style during disposal would act on a form that is being torn
			// down, so it is skipped.
			if( Disposing || IsDisposed )
				return;

			if( FormBorderStyle != FormBorderStyle.None )
			{
				FormBorderStyle = FormBorderStyle.None;
			}
		}

		protected override void OnFormClosing( FormClosingEventArgs e )
		{
			Sheets.ISheet sheet = m_Sheet;
			// Once the sheet has been disposed, base.OnFormClosing is not called, so FormClosing
			// handlers do not run.
			if( sheet == null )
				return;

			// No prompt is shown when the application exits or the MDI parent closes; those closes
			// always go through.
			if( m_bShowCloseConfirmation &&
				e.CloseReason != CloseReason.ApplicationExitCall && e.CloseReason != CloseReason.MdiFormClosing )
			{
				Type type = sheet.GetType();

				// Some sheets should be manually re-creatable. It is important to warn
				// them that they won't be able to get this back.

				bool bRemo = typeof( Sheets.IRemovableSheet ).IsAssignableFrom( type );

				if( (Misc.IsManuallyCreatableSheet( type ) == ManuallyCreateType.Multiple)
					|| bRemo )
				{
					// A single & would be shown as a mnemonic underline in the message box, so it
					// is doubled to display literally.
					string name = Regex.Replace( sheet.UserName, "&", "&&" );
					string message =
						string.Format( Resources.IDS_CONFIRM_DELETE_SHEET,
									   name,
									   Environment.NewLine );

					DialogResult res = PerceptionMessageBox.Show( this,
																  message, Application.ProductName,
																  PerceptionMessageBoxButtons.YesNoCancel,
																  PerceptionMessageBoxIcon.Question,
																  MessageBoxDefaultButton.Button1 );

					// Both Yes and No let the form close; only Cancel keeps it open.
					e.Cancel = (res == DialogResult.Cancel);
				}
				else
				{
					// Sheets that are neither removable nor create-and-delete cannot be closed by
					// the user at all.
					e.Cancel = true;
				}
			}

			base.OnFormClosing( e );
		}

		protected override void OnFormClosed( FormClosedEventArgs e )
		{
			Sheets.ISheet sheet = m_Sheet;

			// Closing the form destroys its sheet in the sheet manager, so a closed tab cannot be
			// reopened with the same sheet.
			if( sheet != null )
				SheetManager.Instance.Destroy( sheet );

			base.OnFormClosed( e );
		}

		private void Sheet_UserNameChanged( Object Sender, EventArgs E )
		{
			// Name changes can be raised on another thread, so the handler marshals itself onto
			// the form's UI thread.
			if( InvokeRequired )
			{
				Invoke( new EventHandler( Sheet_UserNameChanged ), new Object[] { Sender, E } );
				return;
			}

			ISheet sender = Sender as ISheet;

			if( sender == null )
				return;

			this.Text = sender.UserName;
			if ( Icon != sender.Icon )
			{
				Icon = sender.Icon;
				XtraMdiTabPage tabPage = ( MdiParent as Workbook )?.DXperience?.TabbedMdi?.FindTab( sender );
				if( tabPage != null )
				{
					// The old tab image is disposed before it is replaced, so each icon change
					// does not leak a bitmap.
					if ( tabPage.Image != null )
						tabPage.Image.Dispose();

					tabPage.Image = Perception.Common.ImageHelper.GetResizedImageFromIcon(tabPage.MdiChild.Icon,16,16);
				}
			}
		}

		/// <summary>
		/// overridden only to give minimal visibility to the SheetWindow because
		/// the SheetWindow is always being created at design time for the designer
		/// to get some properties... this is expected.  Only thing we want to prevent
		/// is showing it before we destroy it after the designer is done
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
				UnhookSheet();
				m_Sheet = null;
			}

			// The handle is destroyed explicitly so a designer-created window is never shown
			// before base disposal.
			if( IsHandleCreated )
				DestroyHandle();

			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			SuspendLayout();
			// 
			// MdiForm
			// 
			AutoScaleMode = AutoScaleMode.None;
			ClientSize = new Size( 460, 400 );
			Name = "MdiForm";
			Text = "MdiForm";
			WindowState = FormWindowState.Maximized;
			ResumeLayout( false );
		}
	}
}
