/*
 * Edits the settings of a file copy or file move script action: the source file pattern, held in a
 * CopyFileNameBuilder, the destination folder pattern, held in a FolderNameBuilder, and whether to
 * wait for completion, with or without a timeout. The two text boxes mirror the builders. UpdateUI
 * copies builder values and the wait flags into the controls. UpDateBuiders copies typed text back
 * into the builders. The builders receive typed text only in the checkbox handlers, in the two
 * builder-form buttons and in UpDateBuiders, so typed edits reach Builder and FolderBuilder only
 * after one of these runs.
 */
using System;
using System.Reflection;
using System.Resources;

using System.Windows.Forms;
using Perception.DXperience;
using System.IO;
using System.Globalization;
using Perception.Common.Automation;

namespace Perception.Scripting
{
	/// <summary>
	/// Summary description for FileCopyScriptActionConfigurationDialog.
	/// </summary>
	public partial class FileCopyScriptActionConfigurationDialog : PerceptionForm
	{
		/// <summary>
		/// Guards UpdateUI against re-entry: setting chkWait.Checked or chkTimeout.Checked inside
		/// it raises CheckedChanged, whose handler calls UpdateUI again, and this flag makes that
		/// inner call return at once.
		/// </summary>
		private bool m_bBusy;
		private bool m_bWaitWithTimeout;
		private bool m_bWaitForCompletion;
		private CopyFileNameBuilder m_Builder;
		private FolderNameBuilder m_folderBuilder;

		private bool m_bIsCopyAction = true;
		public FileCopyScriptActionConfigurationDialog( string title, bool isCopyAction, CopyFileNameBuilder builder, FolderNameBuilder folderBuilder )
		{
			m_bIsCopyAction = isCopyAction;

			// Must run before any control is touched below; UpdateUI then loads the builders'
			// current patterns into the text boxes.
			InitializeComponent( );

			lblActionDescription.BorderColor = Perception.Common.Helpers.ColorHelper.SELDAVIK_MACHINE_BLUE;
			lblActionDescription.ForeColor = Perception.Common.Helpers.ColorHelper.SELDAVIK_DARK_BLUE;

			Text = string.Format( Properties.Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, title );
			
			m_Builder = builder;
			m_folderBuilder = folderBuilder;

			UpdateUI( );

			// The resource text of lblActionDescription is used as a format string, and its two
			// placeholders get the third-person and plain verb forms for copy or move.
			if ( m_bIsCopyAction )
                lblActionDescription.Text = string.Format( lblActionDescription.Text, Perception.Properties.Resources.Userkey_filecopy_Copies, Perception.Properties.Resources.Userkey_filecopy_Copy );
            else
                lblActionDescription.Text = string.Format(lblActionDescription.Text, Perception.Properties.Resources.Userkey_filemove_Moves, Perception.Properties.Resources.Userkey_filemove_Move);

            // For a copy, the skip-warning checkbox is hidden; for a move, the wait checkbox and
            // source label get move wording instead.
            if (m_bIsCopyAction)
            {
                chkSkipMoveActiveRecordingWarning.Visible = false;
            }
            else
            {
                chkWait.Text = Perception.Properties.Resources.Userkey_filemove_WaitUntilFileMoveompleted;
                lblSourceFiles.Text = Perception.Properties.Resources.Userkey_filemove_FilesToBeMoved;

            }
		}

		internal CopyFileNameBuilder Builder
		{
			get
			{
				return m_Builder;
			}
		}

		internal FolderNameBuilder FolderBuilder
		{
			get
			{
				return m_folderBuilder;
			}
		}

		/// <summary>
		/// Setting FormattedFolderName also re-derives the folder builder's token flags from the
		/// typed text.
		/// </summary>
		internal void UpDateBuiders()
		{
			m_Builder.FormattedFullFileName = txtSourceFile.Text;
			m_folderBuilder.FormattedFolderName = txtDestinationFolder.Text;
		}

		/// <summary>
		/// The text box holds seconds, parsed with the invariant culture so that "2.5" reads the
		/// same on every locale; empty or unparsable text yields 1000, and the setter falls back to
		/// the text "1".
		/// </summary>
		public int Timeout
		{
			get
			{
				int iTimeout = -1;
				try
				{
					iTimeout = Convert.ToInt32( CommonAutomation.ConvertSecondsToMilliseconds( Convert.ToDouble( txtTimeout.Text, CultureInfo.InvariantCulture ) ) );
				}
				catch
				{
					iTimeout = 1000;
				}
				return iTimeout;
			}
			set
			{
				string strTimeout = string.Empty;
				try
				{
					strTimeout = Convert.ToString( CommonAutomation.ConvertMillisecondsToSeconds( value ), CultureInfo.InvariantCulture );
				}
				catch
				{
					strTimeout = "1";
				}
				SetTimeoutText( strTimeout );
			}
		}


		public bool WaitWithTimeout
		{
			get
			{
				return m_bWaitWithTimeout;
			}
			set
			{
				m_bWaitWithTimeout = value;
				UpdateUI( );
			}
		}

		public bool WaitForCompletion
		{
			get
			{
				return m_bWaitForCompletion;
			}
			set
			{
				m_bWaitForCompletion = value;
				UpdateUI( );
			}
		}

        public bool SkipMoveWarning
        {
            get { return chkSkipMoveActiveRecordingWarning.Checked; }
            set {chkSkipMoveActiveRecordingWarning.Checked=value;}
        }


        delegate void SetTimeoutTextDelegate(String informationText);
		/// <summary>
		/// Marshals to the UI thread with BeginInvoke, so a call from another thread returns before
		/// the text box changes.
		/// </summary>
		private void SetTimeoutText( String strTimeout )
		{
			if (InvokeRequired)
			{
				// We're not in the UI thread, so we need to call BeginInvoke
				BeginInvoke(new SetTimeoutTextDelegate(SetTimeoutText), new object[] { strTimeout });
				return;
			}
			// Must be on the UI thread if we've got this far
			txtTimeout.Text = strTimeout;
		}
	
		private void btnFileSelection_Click(object sender, System.EventArgs e)
		{
			using ( OpenFileDialog dlg = new OpenFileDialog( ) )
			{
				try
				{
					// GetDirectoryName can throw on text that is not a valid path; the dialog then
					// opens at its default directory.
					dlg.InitialDirectory = Path.GetDirectoryName( txtSourceFile.Text );
				}
				catch
				{
				}
				if ( dlg.ShowDialog( this ) == DialogResult.OK )
				{
					txtSourceFile.Text = dlg.FileName;
				}
			}
		}

		private void btnFolderSelection_Click(object sender, System.EventArgs e)
		{
			using ( FolderBrowserDialog dlg = new FolderBrowserDialog( ) )
			{
				dlg.SelectedPath = txtDestinationFolder.Text;
				if ( dlg.ShowDialog( this ) == DialogResult.OK )
				{
					txtDestinationFolder.Text = dlg.SelectedPath;
				}
			}
		}

		/// <summary>
		/// Timeout is only enabled, and only keeps its stored state, while waiting is on; the
		/// timeout text box follows the timeout checkbox.
		/// </summary>
		private void UpdateUI()
		{
			if (InvokeRequired)
			{
				// We're not in the UI thread, so we need to call BeginInvoke
				BeginInvoke(new MethodInvoker(UpdateUI));
				return;
			}
			// Must be on the UI thread if we've got this far

			if ( m_bBusy )
			{
				return;
			}

			try
			{
				m_bBusy = true;
				txtSourceFile.Text = m_Builder.FormattedFullFileName;
				txtDestinationFolder.Text = m_folderBuilder.FormattedFolderName;
				chkWait.Checked = m_bWaitForCompletion;
				chkTimeout.Enabled = m_bWaitForCompletion;
				if ( chkTimeout.Enabled )
				{
					chkTimeout.Checked = m_bWaitWithTimeout;
				}
				else
				{
					chkTimeout.Checked = false;
				}
				txtTimeout.Enabled = chkTimeout.Checked;
			}
			finally
			{
				m_bBusy = false;
			}
		}

		/// <summary>
		/// The flag and the typed text go into the fields and builders before UpdateUI, because
		/// UpdateUI rewrites both text boxes from the builders and would otherwise drop unsaved
		/// edits.
		/// </summary>
		private void chkWait_CheckedChanged(object sender, System.EventArgs e)
		{
			m_bWaitForCompletion = chkWait.Checked;
			UpDateBuiders( );
			UpdateUI( );
		}

		private void chkTimeout_CheckedChanged(object sender, System.EventArgs e)
		{
			m_bWaitWithTimeout = chkTimeout.Checked;
			UpDateBuiders( );
			UpdateUI( );
		}

		private void btnSelectFolder_Click(object sender, System.EventArgs e)
		{
			// Pushes the typed pattern into the builder first, so the builder form opens with it;
			// on cancel the text box is left unchanged.
			m_Builder.FormattedFullFileName = txtSourceFile.Text;
			using ( CopyFileNameBuilderForm dlg = new CopyFileNameBuilderForm( m_Builder, m_bIsCopyAction ) )
			{
				if ( dlg.ShowDialog( this ) != DialogResult.OK )
					return;

				txtSourceFile.Text = dlg.FormattedFullFileName;
			}
		}

		private void btnSelectDestinationFolder_Click(object sender, EventArgs e)
		{
			// Same order as the source side: typed text into the folder builder, then the form; a
			// cancel leaves the text box as it was.
			m_folderBuilder.FormattedFolderName = txtDestinationFolder.Text;
			using ( FolderNameBuilderForm dlg = new FolderNameBuilderForm( m_folderBuilder ) )
			{
				if ( dlg.ShowDialog( this ) != DialogResult.OK )
					return;

				txtDestinationFolder.Text = dlg.FormattedFullFolderName;
			}
		}
	}
}
