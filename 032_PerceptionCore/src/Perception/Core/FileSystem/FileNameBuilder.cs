namespace Perception.Core.FileSystem
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Runtime.Serialization;

    /// <summary>
    /// Builds the full name of a file to write from a formatted folder and file name. The
    /// placeholders of the build info (e.g. the recording's name) are replaced, the recording
    /// name and the trigger number may be appended, and %autonumber% becomes the first number
    /// from AutoNumberStart on for which no file exists yet.
    /// </summary>
    [Serializable]
    public class FileNameBuilder : ISerializable
    {
        public const string AutoNumberPlaceHolder = "%autonumber%";

        private const string c_Folder = "Folder";
        private const string c_File = "File";
        private const string c_Extension = "Extension";
        private const string c_AddRecName = "AddRecName";
        private const string c_AddTriggerNumber = "AddTriggerNumber";
        private const string c_AutoNumberStart = "AutoNumberStart";
        private const string c_OverWrite = "OverWrite";

        public FileNameBuilder()
        {
            FormattedFolder = string.Empty;
            FormattedFile = string.Empty;
            Extension = string.Empty;
            AutoNumberStart = 1;
        }

        protected FileNameBuilder(SerializationInfo info, StreamingContext context)
            : this()
        {
            FormattedFolder = info.GetValue(c_Folder, FormattedFolder);
            FormattedFile = info.GetValue(c_File, FormattedFile);
            Extension = info.GetValue(c_Extension, Extension);
            AddRecNameToFile = info.GetValue(c_AddRecName, AddRecNameToFile);
            AddTriggerNumberToFile = info.GetValue(c_AddTriggerNumber, AddTriggerNumberToFile);
            AutoNumberStart = info.GetValue(c_AutoNumberStart, AutoNumberStart);
            OverWriteFiles = info.GetValue(c_OverWrite, OverWriteFiles);
        }

        public string FormattedFolder { get; set; }

        public string FormattedFile { get; set; }

        /// <summary>
        /// Added to the file name unless it ends with it already (e.g. ".png").
        /// </summary>
        public string Extension { get; set; }

        public bool AddRecNameToFile { get; set; }

        public bool AddTriggerNumberToFile { get; set; }

        public int AutoNumberStart { get; set; }

        /// <summary>
        /// Whether an existing file may be replaced.
        /// </summary>
        public bool OverWriteFiles { get; set; }

        /// <summary>
        /// The source the name is built from, when the builder is kept with it.
        /// </summary>
        public IFileNameBuildInfo BuilderInfo { get; set; }

        /// <summary>
        /// Folder and file together; setting it splits the name into the two.
        /// </summary>
        public string FormattedFullFileName
        {
            get { return string.IsNullOrEmpty(FormattedFolder) ? FormattedFile : Path.Combine(FormattedFolder, FormattedFile); }
            set
            {
                FormattedFolder = Path.GetDirectoryName(value ?? string.Empty) ?? string.Empty;
                FormattedFile = Path.GetFileName(value ?? string.Empty);
            }
        }

        public FileNameBuilder Clone()
        {
            return (FileNameBuilder)MemberwiseClone();
        }

        /// <summary>
        /// The full file name the builder gives for the source (null: no placeholders replaced).
        /// </summary>
        public static string Build(FileNameBuilder builder, IFileNameBuildInfo info)
        {
            string folder = info == null ? builder.FormattedFolder : info.ReplacePlaceHolders(builder.FormattedFolder ?? string.Empty);
            string file = info == null ? builder.FormattedFile : info.ReplacePlaceHolders(builder.FormattedFile ?? string.Empty);
            file = file ?? string.Empty;

            string extension = builder.Extension ?? string.Empty;
            if (extension.Length == 0)
            {
                extension = Path.GetExtension(file);
            }
            string name = file.EndsWith(extension, StringComparison.OrdinalIgnoreCase) ? file.Substring(0, file.Length - extension.Length) : file;
            if (builder.AddRecNameToFile && info != null && !string.IsNullOrEmpty(info.RecordingName))
            {
                name = Join(name, Path.GetFileNameWithoutExtension(info.RecordingName));
            }
            if (builder.AddTriggerNumberToFile && info != null)
            {
                name = Join(name, info.TriggerNumber.ToString("000", CultureInfo.InvariantCulture));
            }

            string pattern = Path.Combine(folder ?? string.Empty, name + extension);
            if (pattern.IndexOf(AutoNumberPlaceHolder, StringComparison.OrdinalIgnoreCase) < 0)
            {
                return pattern;
            }
            for (int number = System.Math.Max(0, builder.AutoNumberStart); ; number++)
            {
                string candidate = ReplaceIgnoreCase(pattern, AutoNumberPlaceHolder, number.ToString("000", CultureInfo.InvariantCulture));
                if (!File.Exists(candidate))
                {
                    return candidate;
                }
            }
        }

        /// <summary>
        /// Whether the folder of the file name exists or can be created.
        /// </summary>
        public static bool CheckValidFolder(string fileName)
        {
            try
            {
                string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
                if (string.IsNullOrEmpty(folder))
                {
                    return false;
                }
                Directory.CreateDirectory(folder);
                return Directory.Exists(folder);
            }
            catch (Exception ex) when (ex is IOException || ex is ArgumentException || ex is NotSupportedException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_Folder, FormattedFolder);
            info.AddValue(c_File, FormattedFile);
            info.AddValue(c_Extension, Extension);
            info.AddValue(c_AddRecName, AddRecNameToFile);
            info.AddValue(c_AddTriggerNumber, AddTriggerNumberToFile);
            info.AddValue(c_AutoNumberStart, AutoNumberStart);
            info.AddValue(c_OverWrite, OverWriteFiles);
        }

        private static string Join(string name, string part)
        {
            return string.IsNullOrEmpty(name) || name == "*" ? part : name + "_" + part;
        }

        private static string ReplaceIgnoreCase(string text, string placeHolder, string value)
        {
            int index;
            while ((index = text.IndexOf(placeHolder, StringComparison.OrdinalIgnoreCase)) >= 0)
            {
                text = text.Substring(0, index) + value + text.Substring(index + placeHolder.Length);
            }
            return text;
        }
    }
}
