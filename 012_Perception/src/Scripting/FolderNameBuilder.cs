/*
 * Holds a destination folder pattern for file copy and move actions, in which the tokens
 * %recstore%, %date%, %time% and %recname% stand for the archive location and recording details.
 * Four flags record which tokens the pattern contains. The Set and Use methods change a flag and
 * insert or remove its token, while assigning FormattedFolderName re-derives the flags from the
 * text. Build expands the tokens from a recording's file name and UTC start time. Preview expands
 * them from PreviewRecording, or shows bracketed labels when none is set. Only the pattern string
 * is serialized or cloned; the flags are rebuilt from it.
 */
using System;
using System.Runtime.Serialization;
using Perception.Common;

namespace Perception.Scripting
{
	// this is used by the MoveFile UserKey & CopyFile UserKey

    public class FolderNameBuilder : ISerializable
	{
		/// <summary>
		/// The token strings that Build and CreatePreview replace; the length of
		/// RECORDING_ARCHIVE_FOLDER, 10 characters, is the lowest position at which other tokens
		/// are inserted when it is present.
		/// </summary>
		public static string RECORDING_DATE = "%date%";	
		public static string BASE_RECORDING_NAME = "%recname%";
		public static string RECORDING_TIME = "%time%";
		public static string RECORDING_ARCHIVE_FOLDER = "%recstore%";
	
		/// <summary>
		/// Each flag mirrors whether its token is in m_strFolderFormatting; the Set methods and
		/// SetFolderFormatting keep them in step.
		/// </summary>
		private bool m_bAddRecArchiveToFolder;
		private bool m_bAddRecDateToFolder;
		private bool m_bAddRecBaseNameToFolder;
		private bool m_bAddRecTimeToFolder;
		private RecordingInterface.IRecording	m_itfPreviewRecording;
		private string	m_strFolderFormatting;


		/// <summary>
		/// Create a new build new directory name.
		/// </summary>
		public FolderNameBuilder()
		{
			SetDefaultSettings();
		}

		/// <summary>
		/// Any exception while building the preview is turned into "---"; otherwise the result is
		/// the expanded name or the invalid-folder-name message.
		/// </summary>
		public string Preview
		{
			get
			{
				string strPreview  = string.Empty;

				try
				{
					strPreview = CreatePreview();
				}
				catch
				{
					strPreview = "---";
				}			
				return strPreview;

			}
		}

		public void SetAddRecDateToFolder(bool addRecNameToFolder, int nPos=-1)
		{

            // Returns early when the flag already has the requested value, so a repeated call
            // never inserts a second token.
            if (m_bAddRecDateToFolder == addRecNameToFolder)
                return;
			m_bAddRecDateToFolder = addRecNameToFolder;
			if (addRecNameToFolder)
			{
                // Keeps the date after the archive token: with "%recstore%\sub" and nPos -1 or 0,
                // nPos becomes 10 and the result is "%recstore%%date%\sub"; with exactly
                // "%recstore%", 10 equals the length, so the token is appended.
                if (m_strFolderFormatting.Contains(RECORDING_ARCHIVE_FOLDER) && nPos < RECORDING_ARCHIVE_FOLDER.Length)
                    nPos = RECORDING_ARCHIVE_FOLDER.Length;

                if (nPos < 0 || nPos >= m_strFolderFormatting.Length)
                {
                    m_strFolderFormatting += RECORDING_DATE;
                }
                else
                {
                    m_strFolderFormatting = m_strFolderFormatting.Insert(nPos, RECORDING_DATE);
                }

            }
			else
			{
				// Replace removes every occurrence, including duplicates typed by hand.
				m_strFolderFormatting = m_strFolderFormatting.Replace(RECORDING_DATE, string.Empty);
			}
		}
		/// <summary>
		/// Set to true if the recording date should be added to the folder name.
		/// </summary>
		public bool AddRecDateToFolder
		{
			get
			{
				return m_bAddRecDateToFolder;
			}
			set
			{
                SetAddRecDateToFolder(value);
			}
		}

		/// <summary>
		/// Always places the archive token at the front: any existing copy is removed first, then
		/// "" becomes "%recstore%", "\sub" becomes "%recstore%\sub" and "sub" becomes
		/// "%recstore%\sub", with a separator added.
		/// </summary>
		public void UseCurrentArchiveFolder(bool useArchiveFolder)
		{
            if (m_bAddRecArchiveToFolder == useArchiveFolder)
                return;
            m_bAddRecArchiveToFolder = useArchiveFolder;
            if (useArchiveFolder)
			{
				if (m_strFolderFormatting.Contains(RECORDING_ARCHIVE_FOLDER))
				{
					m_strFolderFormatting = m_strFolderFormatting.Replace(RECORDING_ARCHIVE_FOLDER, string.Empty);

				}
				if (m_strFolderFormatting.StartsWith(@"\") || string.IsNullOrEmpty(m_strFolderFormatting) )
				{
					m_strFolderFormatting = RECORDING_ARCHIVE_FOLDER + m_strFolderFormatting;
				}
				else
				{
					m_strFolderFormatting = RECORDING_ARCHIVE_FOLDER + @"\" + m_strFolderFormatting;
				}
			}
			else
			{
				m_strFolderFormatting = m_strFolderFormatting.Replace(RECORDING_ARCHIVE_FOLDER, string.Empty);
			}
		}

        /// <summary>
        /// Same placement rules as SetAddRecDateToFolder, applied to the %recname% token.
        /// </summary>
        public void SetBaseRecNameToFolder(bool addRecBaseNameToFolder, int nPos = -1)
        {
            if (m_bAddRecBaseNameToFolder == addRecBaseNameToFolder)
                return;

            m_bAddRecBaseNameToFolder = addRecBaseNameToFolder;
            if (addRecBaseNameToFolder)
            {
                if (m_strFolderFormatting.Contains(RECORDING_ARCHIVE_FOLDER) && nPos < RECORDING_ARCHIVE_FOLDER.Length)
                    nPos = RECORDING_ARCHIVE_FOLDER.Length;

                if (nPos < 0 || nPos >= m_strFolderFormatting.Length)
                {
                    m_strFolderFormatting += BASE_RECORDING_NAME;
                }
                else
                {
                    m_strFolderFormatting = m_strFolderFormatting.Insert(nPos, BASE_RECORDING_NAME);
                }
            }
            else
                m_strFolderFormatting = m_strFolderFormatting.Replace(BASE_RECORDING_NAME, string.Empty);
        }

		public bool AddBaseRecNameToFolder
		{
			get
			{
				return m_bAddRecBaseNameToFolder;
			}
			set
			{
                SetBaseRecNameToFolder(value);
			}		
		}

		public bool AddRecArchive
		{
			get
			{
				return m_bAddRecArchiveToFolder;
			}
			set
			{
                UseCurrentArchiveFolder(value);
			}
		}

		/// <summary>
		/// Same placement rules as SetAddRecDateToFolder, applied to the %time% token; the
		/// parameter sets the time flag.
		/// </summary>
		public void SetAddRecordingTimeToFolder(bool addRecordingPathToFolder, int nPos = -1)
		{
            if (m_bAddRecTimeToFolder == addRecordingPathToFolder)
                return;

            m_bAddRecTimeToFolder = addRecordingPathToFolder;
            if (addRecordingPathToFolder)
            {
                if (m_strFolderFormatting.Contains(RECORDING_ARCHIVE_FOLDER) && nPos < RECORDING_ARCHIVE_FOLDER.Length)
                    nPos = RECORDING_ARCHIVE_FOLDER.Length;

                if (nPos < 0 || nPos >= m_strFolderFormatting.Length)
                {
                    m_strFolderFormatting += RECORDING_TIME;
                }
                else
                {
                    m_strFolderFormatting = m_strFolderFormatting.Insert(nPos, RECORDING_TIME);
                }
            }
            else
            {
                m_strFolderFormatting = m_strFolderFormatting.Replace(RECORDING_TIME, string.Empty);
            }
        }

		/// <summary>
		/// Set to true if the time of the recording 
		/// should be added to the folder name.
		/// </summary>
		public bool AddRecordingTimeToFolder
		{
			get
			{
				return m_bAddRecTimeToFolder;
			}
			set
			{
                SetAddRecordingTimeToFolder(value);
			}
		}

		/// <summary>
		/// When set, Preview expands the pattern with this recording's real name and time instead
		/// of placeholder labels.
		/// </summary>
		public RecordingInterface.IRecording PreviewRecording
		{
			get
			{
				return m_itfPreviewRecording;
			}
			set
			{
				m_itfPreviewRecording = value;
                CreatePreview();
			}
		}

		public string FormattedFolderName
		{
			get
			{
				return m_strFolderFormatting;
			}
			// Assigning text goes through SetFolderFormatting, so the four flags follow whatever
			// tokens the new text contains.
			set
			{
				SetFolderFormatting(value);
			}
		}

        /// <summary>
        /// With no recording, the base name is empty and the current local time is used for date
        /// and time.
        /// </summary>
        public static string Build(FolderNameBuilder Builder, RecordingInterface.IRecording Recording)
		{
			string strSourceFileName = string.Empty;
            DateTime Timestamp = DateTime.Now;

			if (Recording != null)
			{
				strSourceFileName = Recording.Filename;
                // grab the timestamp from the recording
                int iYear;
                int iDay;
                double dSeconds;
                Recording.GetUTCTime(out iYear, out iDay, out dSeconds);
                // The recording reports a year, a 1-based day of the year and seconds into that
                // day: day 1 adds zero days, day 2 adds one, and 90 seconds adds a minute and a
                // half. ToLocalTime treats the resulting unspecified-kind value as UTC.
                DateTime recordingBaseTime = new DateTime(iYear, 1, 1);
                recordingBaseTime = recordingBaseTime.AddDays(iDay - 1);
                recordingBaseTime = recordingBaseTime.AddSeconds(dSeconds);
                Timestamp = recordingBaseTime.ToLocalTime();
            }

			return Build( Builder, strSourceFileName, Timestamp );
		}

        /// <summary>
        /// Short date and long time strings can contain characters such as '/' or ':' that are not
        /// allowed in file names; each one becomes '_', so "12:30:05" gives "12_30_05".
        /// </summary>
        public static string RemoveInvalidFolderChars(string folderName)
        {
            foreach (char invalidChar in System.IO.Path.GetInvalidFileNameChars())
            {
                folderName = folderName.Replace(invalidChar, '_');
            }
            return folderName;
        }

        /// <summary>
        /// The stored pattern keeps every token; only the local copy loses the date and then the
        /// time token before the later Contains checks run.
        /// </summary>
        private void SetFolderFormatting(string Folder)
        {
            m_strFolderFormatting = Folder;
            m_bAddRecDateToFolder = Folder.Contains(RECORDING_DATE);
            if (m_bAddRecDateToFolder)
            {
                Folder = Folder.Replace(RECORDING_DATE, string.Empty);
            }
            m_bAddRecTimeToFolder = Folder.Contains(RECORDING_TIME);
            if (m_bAddRecTimeToFolder)
            {
                Folder = Folder.Replace(RECORDING_TIME, string.Empty);
            }
            m_bAddRecBaseNameToFolder = Folder.Contains(BASE_RECORDING_NAME);
            m_bAddRecArchiveToFolder = Folder.Contains(RECORDING_ARCHIVE_FOLDER);
        }

        private void SetDefaultSettings()
        {
            m_strFolderFormatting = string.Empty;
            m_bAddRecDateToFolder = false;
            m_bAddRecBaseNameToFolder = false;
            m_bAddRecTimeToFolder = false;
        }
		/// <summary>
		/// With no preview recording, the archive token is still expanded to the real archive
		/// location, while the other tokens are shown as bracketed resource labels.
		/// </summary>
		private string CreatePreview()
		{
            string strPreview = string.Empty;

            if (m_itfPreviewRecording != null)
            {
                //Create preview using last set IRecording interface
                strPreview = Build(this, m_itfPreviewRecording);
            }
            else
            {
                // Create a general preview by display before and after format strings
                strPreview = FormattedFolderName;
                string recordingArchiveLocation = FileCopyHelpers.GetActiveArchiveLocation();
                strPreview = strPreview.Replace(RECORDING_ARCHIVE_FOLDER, recordingArchiveLocation);
                strPreview = strPreview.Replace(RECORDING_DATE, "[" + Properties.Resources.FolderNameBuilder_RecordingDate + "]");
                strPreview = strPreview.Replace(RECORDING_TIME, "[" + Perception.Properties.Resources.FolderNameBuilder_RecordingTime + "]");
                strPreview = strPreview.Replace(BASE_RECORDING_NAME, "[" + Perception.Properties.Resources.FolderNameBuilder_RecordingBaseName + "]");
            }

            // make sure we have a valid folder name
            if (ValidFolderName(strPreview) == true)
            {
                return strPreview;
            }
            else
            {
                return Perception.Properties.Resources.Userkey_fileMoveCopy_InvalidFoldername;
            }
        }

		/// <summary>
		/// A null or empty name is invalid; otherwise the DirectoryInfo constructor is used as a
		/// syntax check, and any exception it throws makes the name invalid.
		/// </summary>
		internal static bool ValidFolderName( string strFormat )
		{
			if( string.IsNullOrEmpty( strFormat ) )
				return false;
			try
			{
                var di = new System.IO.DirectoryInfo(strFormat);
                return true;
            }
			catch
			{
				return false;
			}
		}

		//Will fill in the place holders in Samples
        private static string Build(FolderNameBuilder Builder, string RecordingName, DateTime RecordingDateTime)
		{
			string strFolderName = string.Empty;

			if (Builder != null)
			{
				strFolderName = Builder.FormattedFolderName;
			}

			try
			{
				String strNew = strFolderName;
				// Only the file name without its extension is used, so "folder\run1.dat" gives
				// "run1"; an empty recording name gives an empty base name.
				string strBaseName = System.IO.Path.GetFileNameWithoutExtension( RecordingName );
				string strRecordingDate = RecordingDateTime.ToShortDateString();
				string strStartTime = RecordingDateTime.ToLongTimeString();
				// The archive location is looked up only when the pattern actually contains its
				// token.
				if( strNew.Contains( RECORDING_ARCHIVE_FOLDER ) )
				{
					string strArchiveFolder = FileCopyHelpers.GetActiveArchiveLocation();
					strNew = strNew.Replace( RECORDING_ARCHIVE_FOLDER, strArchiveFolder );
				}

				strNew = strNew.Replace( BASE_RECORDING_NAME, strBaseName );
				strNew = strNew.Replace( RECORDING_DATE, RemoveInvalidFolderChars( strRecordingDate ) );
				strNew = strNew.Replace( RECORDING_TIME, RemoveInvalidFolderChars( strStartTime ) );

				return strNew;
			}
			catch
			{
				// If any expansion step throws, the unexpanded pattern is returned instead.
				return strFolderName;
			}
		}

        /// <summary>
        /// Only the pattern string is stored; the four flags are not, because they can be recovered
        /// from it.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Insert collected data into the provided SerializationInfo
            info.AddValue("FormattedFolderName", FormattedFolderName);	
		}

        /// <summary>
        /// Starts from the defaults, then restores the pattern; the flags are re-derived from the
        /// restored text.
        /// </summary>
        protected FolderNameBuilder(SerializationInfo info, StreamingContext context)
		{
			SetDefaultSettings();
		    if(info != null)
			{
				FormattedFolderName = Tools.GetValue<string>(info, "FormattedFolderName", FormattedFolderName);
                SetFolderFormatting(FormattedFolderName);						
			}
		}

        /// <summary>
        /// Copies only the pattern; the FormattedFolderName setter rebuilds the flags, and
        /// PreviewRecording is not carried over.
        /// </summary>
        public FolderNameBuilder Clone()
        {
            return new FolderNameBuilder
            {
                FormattedFolderName = this.FormattedFolderName
            };
        }
	}
}
