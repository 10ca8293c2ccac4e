/*
 * Holds a destination file pattern as three parts: folder, file name and extension. The tokens
 * %recname% and %recstore% in it are later replaced by a recording's base name and its storage
 * folder. Two flags record whether each token is present. The property setters recompute a flag by
 * scanning the new text; the Set... methods insert or remove the token to match the flag. Build
 * joins the parts with GetFullName and substitutes the tokens from a recording. Preview does the
 * same for display, or uses the active archive and a bracketed placeholder when no preview
 * recording is set. Serialization and Clone carry only the joined pattern; the flags are rebuilt
 * from it.
 */
using System;
using RecordingInterface;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Perception.Win32;

namespace Perception.Scripting
{
	/// <summary>
	/// Helps you to build the formatted filename (file copy, file move etc.)
	/// </summary>
    [Serializable]
    public class CopyFileNameBuilder : ISerializable {
        /// <summary>
        /// Tokens are matched by plain, case-sensitive string Replace.
        /// </summary>
        public static string BASE_RECORDING_NAME = "%recname%";
		public static string RECORDING_PATH = "%recstore%";
        private bool                m_bAddRecNameToFile;
		private bool                m_bAddRecPathToFile;
		/// <summary>
		/// SetDefaultSettings does not reset this field. A new builder therefore has full pattern
		/// "%recstore%\*.pnrf", because GetFullName turns the empty file name into "*".
		/// </summary>
		private string				m_strFileFormatting = "";
		private string				m_strFolderFormatting = "";
		private string				m_strExtension = ".pnrf";
        private IRecording          m_itfPreviewRecording;

        #region Construction/Destruction
        public CopyFileNameBuilder() {
            SetDefaultSettings();
        }
        #endregion

		#region Public Methods - Properties
        /// <summary>
        /// Any exception from building the preview is swallowed and shown as "---".
        /// </summary>
        public string Preview {
            get {
                string Result = string.Empty;
                try {
                    Result = CreatePreview();
                } catch {
                    Result = "---";
                }
                return Result;
            }
        }

        /// <summary>
        /// If set to true, adds the original rectacs file's name to the target file (formatted file pattern needs to contain BASE_RECORDING_NAME
        /// </summary>
        public void SetBaseRecNameToFile(bool addRecBaseNameToFile, int nPos = -1) {
            // Returning when the flag already matches prevents inserting the token twice. It also
            // stops the property setter from rewriting an unchanged pattern.
            if (m_bAddRecNameToFile == addRecBaseNameToFile) return;
            m_bAddRecNameToFile = addRecBaseNameToFile;

            if (addRecBaseNameToFile) {
                // A lone "*" wildcard is replaced by the token. For example, "*" becomes
                // "%recname%" instead of "*%recname%".
                if (m_strFileFormatting == "*") m_strFileFormatting = "";
                // A missing position, or one at or past the end, appends the token. Example:
                // "copy_" with nPos 0 gives "%recname%copy_"; with nPos -1 it gives
                // "copy_%recname%".
                if(nPos<0 || nPos >= m_strFileFormatting.Length) {
                    m_strFileFormatting += CopyFileNameBuilder.BASE_RECORDING_NAME;
                } else {
                    m_strFileFormatting = m_strFileFormatting.Insert(nPos, CopyFileNameBuilder.BASE_RECORDING_NAME);
                }
            } else {
                // Removes every occurrence of the token. An empty result falls back to "*", so
                // "%recname%" alone becomes "*".
                m_strFileFormatting = m_strFileFormatting.Replace(CopyFileNameBuilder.BASE_RECORDING_NAME, string.Empty);
                if(string.IsNullOrEmpty(m_strFileFormatting)) m_strFileFormatting = "*";
            }
        }
        public bool AddBaseRecNameToFile {
            get {
                return m_bAddRecNameToFile;
            }
            set {
                SetBaseRecNameToFile(value);
            }
        }

		public void SetAddRecordingPathToFile(bool addRecordingPathToFile, int nPos = -1) {
            if (m_bAddRecPathToFile == addRecordingPathToFile) return;
			m_bAddRecPathToFile = addRecordingPathToFile;

			if(addRecordingPathToFile) {
                // Only negative positions are redirected to appending. nPos must not exceed the
                // folder pattern's length, because string.Insert throws
                // ArgumentOutOfRangeException past the end.
                if(nPos<0) {
                    m_strFolderFormatting += RECORDING_PATH;
                } else {
                    m_strFolderFormatting = m_strFolderFormatting.Insert(nPos, RECORDING_PATH);
                }
			} else {
				// Unlike the file part, the folder may end up empty. GetFullName then emits no
				// folder at all.
				m_strFolderFormatting = m_strFolderFormatting.Replace(RECORDING_PATH, string.Empty);
			}
		}
		public bool AddRecordingPathToFile {
			get {
				return m_bAddRecPathToFile;
			}
			set {
                SetAddRecordingPathToFile(value);
			}
		}


        public IRecording PreviewRecording {
            get {
                return m_itfPreviewRecording;
            }
            // Preview is recomputed from this recording on each read, so setting it changes what
            // Preview returns.
            set {
                m_itfPreviewRecording = value;
                CreatePreview();
            }
        }
        public string FormattedFileName {
            get {
                return m_strFileFormatting;
            }
            set {
                SetFileFormatting(value);
            }
        }

        /// <summary>
        /// The flag is derived from content, so typing the token by hand counts as enabling it. A
        /// null argument throws at Contains.
        /// </summary>
        private void SetFileFormatting(string File) {
            m_strFileFormatting = File;
            m_bAddRecNameToFile = File.Contains(BASE_RECORDING_NAME);
        }

        /// <summary>
        /// A separator is added only when the folder lacks a trailing ':' or '\'. Examples: ("C:",
        /// "a", ".pnrf") gives "C:a.pnrf"; ("D:\x", "", "") gives "D:\x\**"; three empty parts give
        /// "".
        /// </summary>
        public static string GetFullName(string foldername, string fileName, string strExtension) {
            if(string.IsNullOrEmpty(foldername) && string.IsNullOrEmpty(fileName) && string.IsNullOrEmpty(strExtension)) {
                return string.Empty;
            }
            string Result = foldername;
            if(!string.IsNullOrEmpty(foldername) && !foldername.EndsWith(":") && !foldername.EndsWith("\\")) {
                Result = foldername + "\\";
            }

            if(String.IsNullOrEmpty(fileName)) {
                fileName = "*";
            }
            if(String.IsNullOrEmpty(strExtension)) {
                strExtension = "*";
            }
            return Result + fileName + strExtension;
        }

        public string FormattedFullFileName {
            get{
                return GetFullName(m_strFolderFormatting, m_strFileFormatting, m_strExtension);
            }
            set {
                // Splits the value into the three fields, then rescans both of them so the flags
                // match the new text.
                SetNamesFromFullName(value, out m_strFolderFormatting, out m_strFileFormatting, out m_strExtension);
                m_bAddRecPathToFile = m_strFolderFormatting.Contains(RECORDING_PATH);
                m_bAddRecNameToFile = m_strFileFormatting.Contains(BASE_RECORDING_NAME);
            }
        }

        /// <summary>
        /// Splits at the last backslash. The extension starts at the first dot after it, so
        /// "D:\r\rec.v2.pnrf" yields folder "D:\r\", file "rec" and extension ".v2.pnrf". Empty
        /// parts become "*" and ".*".
        /// </summary>
        public static void SetNamesFromFullName(string fullFilename, out string foldername, out string fileName, out string extension) {
            foldername = string.Empty;
            fileName = string.Empty;
            extension = string.Empty;
            if(string.IsNullOrEmpty(fullFilename)) {
                return;
            }

            int nLastBackslash = fullFilename.LastIndexOf('\\');
            if(nLastBackslash > -1) {
                // The folder keeps its trailing backslash, so joining again with GetFullName adds
                // no second one. This is how a pattern round-trips unchanged.
                foldername = fullFilename.Substring(0, nLastBackslash + 1);
                string sRest = fullFilename.Substring(nLastBackslash + 1);
                int nDotPos = sRest.IndexOf('.');

                if(nDotPos >= 0) {
                    fileName = sRest.Substring(0, nDotPos);
                    extension = sRest.Substring(nDotPos);
                } else {
                    fileName = sRest;
                }
            } else {
                // With no backslash the whole text counts as folder. For example, "x.pnrf" becomes
                // folder "x.pnrf", file "*" and extension ".*".
                foldername = fullFilename;
            }

            if(String.IsNullOrEmpty(fileName)) {
                fileName = "*";
            }
            if(String.IsNullOrEmpty(extension)) {
                extension = ".*";
            }
        }
        public string Extension {
			get {
				return m_strExtension;
			}
			set {
				m_strExtension = value;
			}
		}

        public string FormattedFolderName {
            get {
                return m_strFolderFormatting;
            }
            set {
                SetFolderFormatting(value);
            }
        }

        private string GetFormattedFolderName() {
            return m_strFolderFormatting;
        }

        /// <summary>
        /// Builds the formatted destination filename from the Builder settings, the Recording and the preview data (e.g. BaseRecordingName).
        /// </summary>
        /// <param name="Builder"></param>
        /// <param name="Recording"></param>
        /// <returns>Formatted Destination Filename</returns>
        public static string Build(CopyFileNameBuilder Builder, IRecording Recording){
            // A null recording passes an empty name. The base-name token then becomes empty and
            // the path token becomes the active archive location.
            string Result = string.Empty;
            if(Recording != null) {
                Result = Recording.Filename;
            }
            return Build(Builder, Result);
        }
        #endregion

        #region Private Helpers
        private void SetFolderFormatting(string folder) {
            m_strFolderFormatting = folder;
            m_bAddRecPathToFile = folder.Contains(RECORDING_PATH);
        }
        private void SetDefaultSettings() {
            m_bAddRecNameToFile = false;
            m_bAddRecPathToFile = false;
            // The default folder is the recording-path token. The file part is left as it is.
            m_strFolderFormatting = RECORDING_PATH;
            m_strExtension = ".pnrf";
        }

        private string CreatePreview() {
            string Result = string.Empty;            

            if(m_itfPreviewRecording != null) {
                Result = Build(this, m_itfPreviewRecording);                
            } else {
                // Without a recording, the path token becomes the active archive and the parts are
                // joined with one backslash. This join does not go through GetFullName, so an
                // empty file part stays empty instead of becoming "*".
                string Arch = FileCopyHelpers.GetActiveArchiveLocation();
                Result = m_strFolderFormatting;
                Result = Result.Replace(RECORDING_PATH, Arch);
                if(string.IsNullOrEmpty(Result)) {
                    Result = m_strFileFormatting;
                } else {
                    if(Result.EndsWith("\\")) {
                        Result += m_strFileFormatting;
                    } else {
                        Result += "\\" + m_strFileFormatting;
                    }
                }
                // The base-name token is shown as a bracketed resource text, because there is no
                // real recording name to insert.
                Result = Result.Replace(BASE_RECORDING_NAME, "[" + Properties.Resources.Userkey_fileMoveCopy_RecordingBaseName + "]");
                Result += Extension;
            }

            // Wildcards are swapped for '_' only in the test copy, so FileInfo does not reject
            // them. The returned preview still contains '*'.
            string testFilename = Result.Replace('*', '_');
            if(ValidFileName(ref testFilename)) {
                return Result;
            } else {
                return Properties.Resources.Userkey_fileMoveCopy_InvalidFilename;
            }
        }

        /// <summary>
        /// Validity means only that the FileInfo constructor accepts the string. Its format and
        /// length are checked, but the file system is not checked for existence.
        /// </summary>
        private static bool ValidFileName(ref string strFormat){
            try {
                FileInfo fInf = new FileInfo(strFormat);
                return true;
            } catch {
                strFormat = Properties.Resources.Userkey_fileMoveCopy_InvalidFilename;
                return false;
            }
        }

        /// <summary>
        /// A null builder, or an empty full pattern, gives "". Any exception during substitution
        /// returns the pattern with its tokens not yet replaced.
        /// </summary>
        private static string Build(CopyFileNameBuilder Builder, string RecordingName)  {
            string Result = string.Empty;
            if(Builder != null && !string.IsNullOrEmpty(Builder.FormattedFullFileName)) {
                Result = Builder.FormattedFullFileName;
            }
            try {
                string ResultBeforeReplacements = Result;

                // Path.GetFileNameWithoutExtension can throw on invalid path characters, which
                // lands in the catch below. An empty name gives an empty base name.
                string BaseRecordingName = Path.GetFileNameWithoutExtension(RecordingName);
                string strRecordingArchive = "";
                if(string.IsNullOrEmpty(RecordingName)) {
                    strRecordingArchive = FileCopyHelpers.GetActiveArchiveLocation();
                } else {
                    strRecordingArchive = RecordingName;
                    // Uses whatever GetRecordingPath leaves in the string when it succeeds.
                    // Otherwise it uses the active archive location.
                    if(!FileCopyHelpers.GetRecordingPath(ref strRecordingArchive)) {
                        strRecordingArchive = FileCopyHelpers.GetActiveArchiveLocation();
                    }
                }
                // The base name is replaced first, so a base name that itself contains
                // "%recstore%" is expanded by the second Replace.
                return ResultBeforeReplacements
                    .Replace(BASE_RECORDING_NAME, BaseRecordingName)
                    .Replace(RECORDING_PATH, strRecordingArchive);                
            } catch {
                return Result;
            }
        }
        #endregion

        #region ISerializable Members
        // for cloning / serialization
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            // Only the joined pattern is stored. The folder, file, extension and both flags are
            // rebuilt from it on load, and the preview recording is not saved.
            info.AddValue("FormattedFileName", FormattedFullFileName);
        }
        protected CopyFileNameBuilder(SerializationInfo info, StreamingContext context) {
            // Defaults are applied first so the current pattern can serve as the fallback value if
            // the key is absent.
            SetDefaultSettings();
            if(info != null) {
                FormattedFullFileName = Tools.GetValue<string>(info, "FormattedFileName", FormattedFullFileName);
            }
        }
        #endregion

        #region Public Methods
        public CopyFileNameBuilder Clone() {
            var copy = new CopyFileNameBuilder();
            // Copying through the full-name setter re-splits the pattern and recomputes the flags.
            // The preview recording is not copied, and empty parts come back as "*" or ".*".
            copy.FormattedFullFileName = FormattedFullFileName;
            return copy;
        }
        #endregion
    }
}
