using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;
using Perception.Common;

namespace Perception.Scripting
{
	/// <summary>
	/// This Userkey is used to move files from the current location to the selected location.
	/// It subclasses FileCopyMoveBaseScriptAction to inherit several of the required functions.
	/// </summary>
	public class FileMoveScriptAction : FileCopyMoveBaseScriptAction
	{
		public FileMoveScriptAction( )
		{
			m_isCopyAction = false;
		}

		public FileMoveScriptAction( SerializationInfo info, StreamingContext context )
		{
			DoSerialization( info, context );
		}

		/// <summary>
		/// returns Text required for UserKeyMainScriptAction
		/// </summary>
		public override string Text
		{
			get
			{
				return Perception.Properties.Resources.Userkey_filemove_Text;
			}
		}

		/// <summary>
		/// returns Help Text for user key
		/// </summary>
		public override string HelpText
		{
			get
			{
				return string.Format( Perception.Properties.Resources.Userkey_filemove_HelpText, m_copyFileNameBuilder?.Preview, m_folderNameBuilder?.Preview );
			}
		}

		/// <summary>
		/// returns Image required for UserKeyMainScriptAction
		/// </summary>
		public override Image Image
		{
			get
			{
				return Perception.Properties.Resources.userkey_move_32x32;
			}
		}

		/// <summary>
		/// returns new FileAsyncMove
		/// </summary>
		/// <param name="transferInfo">transfer information object required for FileAsyncMove</param>
		/// <returns></returns>
		internal override FileAsyncCopyMoveBase GetCopyMoveJob( FileTransferInformation[] transferInfo, IWin32Window ownerWindow )
		{
			return new FileAsyncMove( transferInfo, ownerWindow );
		}

		/// <summary>
		/// returns the Dialog Description for a move file
		/// </summary>
		/// <param name="SourceFileNames"></param>
		/// <returns></returns>
		protected override string GetDialogDescription( string SourceFileNames )
		{
			return string.Format( Perception.Properties.Resources.Userkey_filemove_SelectDestination, SourceFileNames );
		}

		/// <summary>
		/// returns the recording path to default to move or copy.
		/// </summary>
		/// <returns></returns>
		protected override string InitialFormattedFileName()
		{
			return CopyFileNameBuilder.RECORDING_PATH;
		}

		/// <summary>
		/// Drops the active recording from the source list. Returns false with an empty error when
		/// the user declines the warning, and false with a message when the active recording was
		/// the only source and warnings are not skipped.
		/// </summary>
		protected override bool CheckIfActionActiveRecordingIsOK( IWin32Window owner, RecordingInterface.IRecording itfActiveRecording, ref string[] aSourceFiles, out string cError)
		{
			cError = string.Empty;
			int nLength = aSourceFiles.Length;
			System.Collections.Generic.List<string> hFilteredSourceFiles = new System.Collections.Generic.List<string>();
			bool bRemovedActiveRecording = false;
			string cActiveRecordingFileName = itfActiveRecording.Filename;
			// Only the active name is normalised here, so the source entries must already be full
			// Windows paths for the comparison to match.
			FileCopyHelpers.GetWindowsFullName( ref cActiveRecordingFileName);
			for ( int n = 0; n < nLength; ++n )
			{
				string cSrcFileName = aSourceFiles[n];
				// Windows paths are case-insensitive, so "C:\Data\A.rec" and "c:\data\a.rec" count
				// as the same file.
				if (string.Equals(cSrcFileName, cActiveRecordingFileName, StringComparison.OrdinalIgnoreCase) == false)
				{
					hFilteredSourceFiles.Add(cSrcFileName);
				}
				else
				{
					bRemovedActiveRecording = true;
				}
			}
			
			if (bRemovedActiveRecording == true)
			{
				if (hFilteredSourceFiles.Count == 0)
				{
					if (m_bSkipMoveWarning)
					{
						cError = string.Empty;
						return true;
					}
					cError = Perception.Properties.Resources.Userkey_fileMoveCopy_ActiveRecordingCanNotBeMoved;
					return false;
				}

				// With no owner window there is no prompt, and the move goes ahead without the
				// active recording.
				if (m_bSkipMoveWarning == false && owner != null)
				{
					string cWarningMessage = Perception.Properties.Resources.Userkey_filemove_WarningLine1;
					cWarningMessage += Environment.NewLine + Perception.Properties.Resources.Userkey_filemove_WarningLine2 + Environment.NewLine;
					cWarningMessage += Environment.NewLine + Perception.Properties.Resources.Userkey_filemove_WarningLine3;
					if (PerceptionMessageBox.Show(owner, cWarningMessage,
													Perception.Properties.Resources.Userkey_filemove_Text,
													MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
						  == DialogResult.No)
					{
						cError = string.Empty;
						return false;
					}
				}
			}

			// In both the silent path and the confirmed path, the caller gets the list without the
			// active recording.
			aSourceFiles = hFilteredSourceFiles.ToArray();
			return true;
		}

        /// <summary>
        /// gets the configuration dialog
        /// </summary>
        /// <param name="title"></param>
        /// <param name="builder"></param>
        /// <returns></returns>
        protected override FileCopyScriptActionConfigurationDialog GetConfigurationDialog(string title, CopyFileNameBuilder builder, FolderNameBuilder folderBuilder)
		{
			return new FileCopyScriptActionConfigurationDialog( title, false, builder, folderBuilder);
		}
	}
}
