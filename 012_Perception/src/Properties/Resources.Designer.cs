namespace Perception.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Perception.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static global::System.Drawing.Bitmap acq_ctrl_key_preview_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("acq_ctrl_key_preview_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap acq_ctrl_key_start_icon_green_32x32 {
            get {
                object obj = ResourceManager.GetObject("acq_ctrl_key_start_icon_green_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap acq_ctrl_key_stop_icon_red_32x32 {
            get {
                object obj = ResourceManager.GetObject("acq_ctrl_key_stop_icon_red_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap acq_ctrl_key_trigger_arm_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("acq_ctrl_key_trigger_arm_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap acq_ctrl_key_trigger_icon_hbkgreen_32x32 {
            get {
                object obj = ResourceManager.GetObject("acq_ctrl_key_trigger_icon_hbkgreen_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap CopyDisplayToClipboard_32x32 {
            get {
                object obj = ResourceManager.GetObject("CopyDisplayToClipboard_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap CopyDisplayToFile_32x32 {
            get {
                object obj = ResourceManager.GetObject("CopyDisplayToFile_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap CopySheetToClipBoard_32x32 {
            get {
                object obj = ResourceManager.GetObject("CopySheetToClipBoard_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap CopySheetToFile_32x32 {
            get {
                object obj = ResourceManager.GetObject("CopySheetToFile_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon CSISheet_Icon {
            get {
                object obj = ResourceManager.GetObject("CSISheet_Icon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon CSISheetBlocked_Icon {
            get {
                object obj = ResourceManager.GetObject("CSISheetBlocked_Icon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap DataSource_Icon_16x16 {
            get {
                object obj = ResourceManager.GetObject("DataSource_Icon_16x16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string DefaultPerceptionKeys {
            get {
                return ResourceManager.GetString("DefaultPerceptionKeys", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap DeleteSweep32x32 {
            get {
                object obj = ResourceManager.GetObject("DeleteSweep32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap DispSetup_StackDn_24x24 {
            get {
                object obj = ResourceManager.GetObject("DispSetup_StackDn_24x24", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap DispSetup_StackUp_24x24 {
            get {
                object obj = ResourceManager.GetObject("DispSetup_StackUp_24x24", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap DockStrip_16x16_std {
            get {
                object obj = ResourceManager.GetObject("DockStrip_16x16_std", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string FolderNameBuilder_RecordingBaseName {
            get {
                return ResourceManager.GetString("FolderNameBuilder_RecordingBaseName", resourceCulture);
            }
        }
        
        internal static string FolderNameBuilder_RecordingDate {
            get {
                return ResourceManager.GetString("FolderNameBuilder_RecordingDate", resourceCulture);
            }
        }
        
        internal static string FolderNameBuilder_RecordingTime {
            get {
                return ResourceManager.GetString("FolderNameBuilder_RecordingTime", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap SELDAVIK_Push_32x32 {
            get {
                object obj = ResourceManager.GetObject("SELDAVIK_Push_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string IDS_ACTION_ARCHIVE_CANNOTCREATEFOLDER {
            get {
                return ResourceManager.GetString("IDS_ACTION_ARCHIVE_CANNOTCREATEFOLDER", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_ARCHIVE_CANNOTCREATEFOLDER_BECAUSEEMPTY {
            get {
                return ResourceManager.GetString("IDS_ACTION_ARCHIVE_CANNOTCREATEFOLDER_BECAUSEEMPTY", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_ARCHIVE_REENTERNEWFOLDERLOCATION {
            get {
                return ResourceManager.GetString("IDS_ACTION_ARCHIVE_REENTERNEWFOLDERLOCATION", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_ARCHIVE_SCRIPTTEXT {
            get {
                return ResourceManager.GetString("IDS_ACTION_ARCHIVE_SCRIPTTEXT", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_ARCHIVE_SELECT_ARCHIVE_FOLDER {
            get {
                return ResourceManager.GetString("IDS_ACTION_ARCHIVE_SELECT_ARCHIVE_FOLDER", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_ARCHIVE_SHRIPT_HELPTEXT {
            get {
                return ResourceManager.GetString("IDS_ACTION_ARCHIVE_SHRIPT_HELPTEXT", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_BITMAP_TO_FILE_EXTENSION {
            get {
                return ResourceManager.GetString("IDS_ACTION_BITMAP_TO_FILE_EXTENSION", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_BITMAP_TO_FILE_FILTER {
            get {
                return ResourceManager.GetString("IDS_ACTION_BITMAP_TO_FILE_FILTER", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_BITMAP_TO_FILE_SELECT {
            get {
                return ResourceManager.GetString("IDS_ACTION_BITMAP_TO_FILE_SELECT", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_BITMAP_TO_FILE_TITLE {
            get {
                return ResourceManager.GetString("IDS_ACTION_BITMAP_TO_FILE_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_CATEGORY_MISC {
            get {
                return ResourceManager.GetString("IDS_ACTION_CATEGORY_MISC", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_CATEGORY_SWEEPS {
            get {
                return ResourceManager.GetString("IDS_ACTION_CATEGORY_SWEEPS", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_CLEARLOG_FILE_HELP {
            get {
                return ResourceManager.GetString("IDS_ACTION_CLEARLOG_FILE_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_CLEARLOG_FILE_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_CLEARLOG_FILE_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_DISCONNECTING_MAINFRAMES {
            get {
                return ResourceManager.GetString("IDS_ACTION_DISCONNECTING_MAINFRAMES", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_DISPLAYBITMAP_BITMAP_FAILED {
            get {
                return ResourceManager.GetString("IDS_ACTION_DISPLAYBITMAP_BITMAP_FAILED", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_DISPLAYBITMAP_FILE_EXISTS_NO_OVERRIDE {
            get {
                return ResourceManager.GetString("IDS_ACTION_DISPLAYBITMAP_FILE_EXISTS_NO_OVERRIDE", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_DISPLAYBITMAP_FILE_EXISTS_NO_OVERRIDE_NORIGHTS {
            get {
                return ResourceManager.GetString("IDS_ACTION_DISPLAYBITMAP_FILE_EXISTS_NO_OVERRIDE_NORIGHTS", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_DISPLAYBITMAP_FILE_EXISTS_NO_OVERRIDE_USED {
            get {
                return ResourceManager.GetString("IDS_ACTION_DISPLAYBITMAP_FILE_EXISTS_NO_OVERRIDE_USED", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_DISPLAYBITMAP_NO_DISPLAY {
            get {
                return ResourceManager.GetString("IDS_ACTION_DISPLAYBITMAP_NO_DISPLAY", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_DISPLAYBITMAP_NO_FOCUS {
            get {
                return ResourceManager.GetString("IDS_ACTION_DISPLAYBITMAP_NO_FOCUS", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_DISPLAYBITMAP_TO_CLP_CATEGORY {
            get {
                return ResourceManager.GetString("IDS_ACTION_DISPLAYBITMAP_TO_CLP_CATEGORY", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_DISPLAYBITMAP_TO_CLP_HELP {
            get {
                return ResourceManager.GetString("IDS_ACTION_DISPLAYBITMAP_TO_CLP_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_DISPLAYBITMAP_TO_CLP_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_DISPLAYBITMAP_TO_CLP_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_DISPLAYBITMAP_TO_FILE_CATEGORY {
            get {
                return ResourceManager.GetString("IDS_ACTION_DISPLAYBITMAP_TO_FILE_CATEGORY", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_DISPLAYBITMAP_TO_FILE_HELP {
            get {
                return ResourceManager.GetString("IDS_ACTION_DISPLAYBITMAP_TO_FILE_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_DISPLAYBITMAP_TO_FILE_HELP_NOTCONFIGURED {
            get {
                return ResourceManager.GetString("IDS_ACTION_DISPLAYBITMAP_TO_FILE_HELP_NOTCONFIGURED", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_DISPLAYBITMAP_TO_FILE_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_DISPLAYBITMAP_TO_FILE_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_LOADSHEETCONFIG_BROWSE_CAPTION {
            get {
                return ResourceManager.GetString("IDS_ACTION_LOADSHEETCONFIG_BROWSE_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_LOADSHEETCONFIG_CATEGORY {
            get {
                return ResourceManager.GetString("IDS_ACTION_LOADSHEETCONFIG_CATEGORY", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_LOADSHEETCONFIG_ERROR {
            get {
                return ResourceManager.GetString("IDS_ACTION_LOADSHEETCONFIG_ERROR", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_LOADSHEETCONFIG_ERROR_CONFIGNOTEXIST {
            get {
                return ResourceManager.GetString("IDS_ACTION_LOADSHEETCONFIG_ERROR_CONFIGNOTEXIST", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_LOADSHEETCONFIG_ERROR_LOADINGCONFIG {
            get {
                return ResourceManager.GetString("IDS_ACTION_LOADSHEETCONFIG_ERROR_LOADINGCONFIG", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_LOADSHEETCONFIG_ERROR_NOCONFIG {
            get {
                return ResourceManager.GetString("IDS_ACTION_LOADSHEETCONFIG_ERROR_NOCONFIG", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_LOADSHEETCONFIG_HELP {
            get {
                return ResourceManager.GetString("IDS_ACTION_LOADSHEETCONFIG_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_LOADSHEETCONFIG_HELP_NOTCONFIGURED {
            get {
                return ResourceManager.GetString("IDS_ACTION_LOADSHEETCONFIG_HELP_NOTCONFIGURED", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_LOADSHEETCONFIG_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_LOADSHEETCONFIG_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_MANUALLOG_CATEGORY {
            get {
                return ResourceManager.GetString("IDS_ACTION_MANUALLOG_CATEGORY", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_MANUALLOG_ERROR {
            get {
                return ResourceManager.GetString("IDS_ACTION_MANUALLOG_ERROR", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_MANUALLOG_ERROR_LOGGING {
            get {
                return ResourceManager.GetString("IDS_ACTION_MANUALLOG_ERROR_LOGGING", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_MANUALLOG_ERROR_NOTALLOWED {
            get {
                return ResourceManager.GetString("IDS_ACTION_MANUALLOG_ERROR_NOTALLOWED", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_MANUALLOG_HELP {
            get {
                return ResourceManager.GetString("IDS_ACTION_MANUALLOG_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_MANUALLOG_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_MANUALLOG_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_MESSAGE_DIALOG {
            get {
                return ResourceManager.GetString("IDS_ACTION_MESSAGE_DIALOG", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_MESSAGE_HELPTEXT {
            get {
                return ResourceManager.GetString("IDS_ACTION_MESSAGE_HELPTEXT", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_MESSAGE_ICON_ERROR {
            get {
                return ResourceManager.GetString("IDS_ACTION_MESSAGE_ICON_ERROR", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_MESSAGE_ICON_INFORMATION {
            get {
                return ResourceManager.GetString("IDS_ACTION_MESSAGE_ICON_INFORMATION", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_MESSAGE_ICON_LIFEBELT {
            get {
                return ResourceManager.GetString("IDS_ACTION_MESSAGE_ICON_LIFEBELT", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_MESSAGE_ICON_NONE {
            get {
                return ResourceManager.GetString("IDS_ACTION_MESSAGE_ICON_NONE", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_MESSAGE_ICON_QUESTION {
            get {
                return ResourceManager.GetString("IDS_ACTION_MESSAGE_ICON_QUESTION", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_MESSAGE_ICON_WARNING {
            get {
                return ResourceManager.GetString("IDS_ACTION_MESSAGE_ICON_WARNING", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_NEXTRECORDING_ERROR_NO_SUPPORT {
            get {
                return ResourceManager.GetString("IDS_ACTION_NEXTRECORDING_ERROR_NO_SUPPORT", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_NEXTRECORDING_ERROR_NOFILE {
            get {
                return ResourceManager.GetString("IDS_ACTION_NEXTRECORDING_ERROR_NOFILE", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_NEXTRECORDING_HELP_DATE {
            get {
                return ResourceManager.GetString("IDS_ACTION_NEXTRECORDING_HELP_DATE", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_NEXTRECORDING_HELP_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_NEXTRECORDING_HELP_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_NEXTRECORDING_HELP_SIZE {
            get {
                return ResourceManager.GetString("IDS_ACTION_NEXTRECORDING_HELP_SIZE", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_NEXTRECORDING_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_NEXTRECORDING_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_NEXTRECORDING_PROPERTIES_DESCRIPTION {
            get {
                return ResourceManager.GetString("IDS_ACTION_NEXTRECORDING_PROPERTIES_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_NOTIFICATION_HELPTEXT {
            get {
                return ResourceManager.GetString("IDS_ACTION_NOTIFICATION_HELPTEXT", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_NOTIFICATION_TEXT {
            get {
                return ResourceManager.GetString("IDS_ACTION_NOTIFICATION_TEXT", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_OPENRECORDING_ERROR_NOFILE {
            get {
                return ResourceManager.GetString("IDS_ACTION_OPENRECORDING_ERROR_NOFILE", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_OPENRECORDING_HELP_ACTIVE {
            get {
                return ResourceManager.GetString("IDS_ACTION_OPENRECORDING_HELP_ACTIVE", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_OPENRECORDING_HELP_FILENAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_OPENRECORDING_HELP_FILENAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_OPENRECORDING_HELP_REFERENCE {
            get {
                return ResourceManager.GetString("IDS_ACTION_OPENRECORDING_HELP_REFERENCE", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_OPENRECORDING_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_OPENRECORDING_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PREVIOUSRECORDING_ERROR_NOFILE {
            get {
                return ResourceManager.GetString("IDS_ACTION_PREVIOUSRECORDING_ERROR_NOFILE", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PREVIOUSRECORDING_HELP_DATE {
            get {
                return ResourceManager.GetString("IDS_ACTION_PREVIOUSRECORDING_HELP_DATE", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PREVIOUSRECORDING_HELP_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_PREVIOUSRECORDING_HELP_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PREVIOUSRECORDING_HELP_SIZE {
            get {
                return ResourceManager.GetString("IDS_ACTION_PREVIOUSRECORDING_HELP_SIZE", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PREVIOUSRECORDING_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_PREVIOUSRECORDING_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PREVIOUSRECORDING_PROPERTIES_DESCRIPTION {
            get {
                return ResourceManager.GetString("IDS_ACTION_PREVIOUSRECORDING_PROPERTIES_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PRINTSHEET_CATEGORY {
            get {
                return ResourceManager.GetString("IDS_ACTION_PRINTSHEET_CATEGORY", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PRINTSHEET_ERROR {
            get {
                return ResourceManager.GetString("IDS_ACTION_PRINTSHEET_ERROR", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PRINTSHEET_ERROR_NOTSUPPORTED {
            get {
                return ResourceManager.GetString("IDS_ACTION_PRINTSHEET_ERROR_NOTSUPPORTED", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PRINTSHEET_HELP {
            get {
                return ResourceManager.GetString("IDS_ACTION_PRINTSHEET_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PRINTSHEET_HELP_NOTCONFIGURED {
            get {
                return ResourceManager.GetString("IDS_ACTION_PRINTSHEET_HELP_NOTCONFIGURED", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PRINTSHEET_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_PRINTSHEET_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PUSH_CATEGORY {
            get {
                return ResourceManager.GetString("IDS_ACTION_PUSH_CATEGORY", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PUSH_DATA_SOURCE_INSERT {
            get {
                return ResourceManager.GetString("IDS_ACTION_PUSH_DATA_SOURCE_INSERT", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PUSH_DATA_SOURCE_PROPERTIES {
            get {
                return ResourceManager.GetString("IDS_ACTION_PUSH_DATA_SOURCE_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PUSH_ERROR_NOPUSHID {
            get {
                return ResourceManager.GetString("IDS_ACTION_PUSH_ERROR_NOPUSHID", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PUSH_ERROR_NOSUBJECT {
            get {
                return ResourceManager.GetString("IDS_ACTION_PUSH_ERROR_NOSUBJECT", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PUSH_HELP_CONFIGURED {
            get {
                return ResourceManager.GetString("IDS_ACTION_PUSH_HELP_CONFIGURED", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PUSH_HELP_NOTCONFIGURED {
            get {
                return ResourceManager.GetString("IDS_ACTION_PUSH_HELP_NOTCONFIGURED", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_PUSH_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_PUSH_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_RECORDING_CATEGORY {
            get {
                return ResourceManager.GetString("IDS_ACTION_RECORDING_CATEGORY", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_RECORDING_ERROR_FILENOTFOUND {
            get {
                return ResourceManager.GetString("IDS_ACTION_RECORDING_ERROR_FILENOTFOUND", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_RECORDING_ERROR_NOFILE {
            get {
                return ResourceManager.GetString("IDS_ACTION_RECORDING_ERROR_NOFILE", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_RECORDING_OPENFILE_HEADER {
            get {
                return ResourceManager.GetString("IDS_ACTION_RECORDING_OPENFILE_HEADER", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_RUNEXTERNAL_HELP {
            get {
                return ResourceManager.GetString("IDS_ACTION_RUNEXTERNAL_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_RUNEXTERNAL_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_RUNEXTERNAL_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SAVEINTOEXPERIMENT_CATEGORY {
            get {
                return ResourceManager.GetString("IDS_ACTION_SAVEINTOEXPERIMENT_CATEGORY", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SAVEINTOEXPERIMENT_ERROR {
            get {
                return ResourceManager.GetString("IDS_ACTION_SAVEINTOEXPERIMENT_ERROR", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SAVEINTOEXPERIMENT_ERROR_NOACTIVE {
            get {
                return ResourceManager.GetString("IDS_ACTION_SAVEINTOEXPERIMENT_ERROR_NOACTIVE", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SAVEINTOEXPERIMENT_ERROR_SAVING {
            get {
                return ResourceManager.GetString("IDS_ACTION_SAVEINTOEXPERIMENT_ERROR_SAVING", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SAVEINTOEXPERIMENT_HELP {
            get {
                return ResourceManager.GetString("IDS_ACTION_SAVEINTOEXPERIMENT_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SAVEINTOEXPERIMENT_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_SAVEINTOEXPERIMENT_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SAVESHEETCONFIG_BROWSE_CAPTION {
            get {
                return ResourceManager.GetString("IDS_ACTION_SAVESHEETCONFIG_BROWSE_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SAVESHEETCONFIG_CATEGORY {
            get {
                return ResourceManager.GetString("IDS_ACTION_SAVESHEETCONFIG_CATEGORY", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SAVESHEETCONFIG_ERROR {
            get {
                return ResourceManager.GetString("IDS_ACTION_SAVESHEETCONFIG_ERROR", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SAVESHEETCONFIG_ERROR_CREATINGDIR {
            get {
                return ResourceManager.GetString("IDS_ACTION_SAVESHEETCONFIG_ERROR_CREATINGDIR", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SAVESHEETCONFIG_ERROR_LOADINGCONFIG {
            get {
                return ResourceManager.GetString("IDS_ACTION_SAVESHEETCONFIG_ERROR_LOADINGCONFIG", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SAVESHEETCONFIG_ERROR_NOCONFIG {
            get {
                return ResourceManager.GetString("IDS_ACTION_SAVESHEETCONFIG_ERROR_NOCONFIG", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SAVESHEETCONFIG_HELP {
            get {
                return ResourceManager.GetString("IDS_ACTION_SAVESHEETCONFIG_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SAVESHEETCONFIG_HELP_NOTCONFIGURED {
            get {
                return ResourceManager.GetString("IDS_ACTION_SAVESHEETCONFIG_HELP_NOTCONFIGURED", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SAVESHEETCONFIG_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_SAVESHEETCONFIG_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETACTIVEDISPLAY_CATEGORY {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETACTIVEDISPLAY_CATEGORY", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETACTIVEDISPLAY_ERROR_DISPLAYNOTFOUND {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETACTIVEDISPLAY_ERROR_DISPLAYNOTFOUND", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETACTIVEDISPLAY_HELP {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETACTIVEDISPLAY_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETACTIVEDISPLAY_HELP_NOTCONFIGURED {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETACTIVEDISPLAY_HELP_NOTCONFIGURED", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETACTIVEDISPLAY_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETACTIVEDISPLAY_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETACTIVESHEET_CATEGORY {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETACTIVESHEET_CATEGORY", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETACTIVESHEET_ERROR {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETACTIVESHEET_ERROR", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETACTIVESHEET_HELP {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETACTIVESHEET_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETACTIVESHEET_HELP_NOTCONFIGURED {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETACTIVESHEET_HELP_NOTCONFIGURED", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETACTIVESHEET_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETACTIVESHEET_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETTRACE_CATEGORY {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETTRACE_CATEGORY", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETTRACE_ERROR_TRACENOTFOUND {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETTRACE_ERROR_TRACENOTFOUND", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETTRACE_HELP {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETTRACE_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETTRACE_HELP_NOTCONFIGURED {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETTRACE_HELP_NOTCONFIGURED", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETTRACE_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETTRACE_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETTRACE_NOT_SELECTED {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETTRACE_NOT_SELECTED", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETUSERMODE_CATEGORY {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETUSERMODE_CATEGORY", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETUSERMODE_HELP {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETUSERMODE_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SETUSERMODE_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_SETUSERMODE_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SHEETBITMAP_BITMAP_FAILED {
            get {
                return ResourceManager.GetString("IDS_ACTION_SHEETBITMAP_BITMAP_FAILED", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SHEETBITMAP_NO_FOCUS {
            get {
                return ResourceManager.GetString("IDS_ACTION_SHEETBITMAP_NO_FOCUS", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SHEETBITMAP_NO_SHEET {
            get {
                return ResourceManager.GetString("IDS_ACTION_SHEETBITMAP_NO_SHEET", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SHEETBITMAP_TO_CLP_CATEGORY {
            get {
                return ResourceManager.GetString("IDS_ACTION_SHEETBITMAP_TO_CLP_CATEGORY", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SHEETBITMAP_TO_CLP_HELP {
            get {
                return ResourceManager.GetString("IDS_ACTION_SHEETBITMAP_TO_CLP_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SHEETBITMAP_TO_CLP_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_SHEETBITMAP_TO_CLP_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SHEETBITMAP_TO_FILE_CATEGORY {
            get {
                return ResourceManager.GetString("IDS_ACTION_SHEETBITMAP_TO_FILE_CATEGORY", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SHEETBITMAP_TO_FILE_HELP {
            get {
                return ResourceManager.GetString("IDS_ACTION_SHEETBITMAP_TO_FILE_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SHEETBITMAP_TO_FILE_HELP_NOTCONFIGURED {
            get {
                return ResourceManager.GetString("IDS_ACTION_SHEETBITMAP_TO_FILE_HELP_NOTCONFIGURED", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SHEETBITMAP_TO_FILE_NAME {
            get {
                return ResourceManager.GetString("IDS_ACTION_SHEETBITMAP_TO_FILE_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SHUTTING_DOWN {
            get {
                return ResourceManager.GetString("IDS_ACTION_SHUTTING_DOWN", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_STORING_SETTINGS {
            get {
                return ResourceManager.GetString("IDS_ACTION_STORING_SETTINGS", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SweepDeletion_Err1 {
            get {
                return ResourceManager.GetString("IDS_ACTION_SweepDeletion_Err1", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SweepDeletion_Err10 {
            get {
                return ResourceManager.GetString("IDS_ACTION_SweepDeletion_Err10", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SweepDeletion_Err2 {
            get {
                return ResourceManager.GetString("IDS_ACTION_SweepDeletion_Err2", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SweepDeletion_Err3 {
            get {
                return ResourceManager.GetString("IDS_ACTION_SweepDeletion_Err3", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SweepDeletion_Err4 {
            get {
                return ResourceManager.GetString("IDS_ACTION_SweepDeletion_Err4", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SweepDeletion_Err5 {
            get {
                return ResourceManager.GetString("IDS_ACTION_SweepDeletion_Err5", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SweepDeletion_Err6 {
            get {
                return ResourceManager.GetString("IDS_ACTION_SweepDeletion_Err6", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SweepDeletion_Err7 {
            get {
                return ResourceManager.GetString("IDS_ACTION_SweepDeletion_Err7", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SweepDeletion_Err8 {
            get {
                return ResourceManager.GetString("IDS_ACTION_SweepDeletion_Err8", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SweepDeletion_Err9 {
            get {
                return ResourceManager.GetString("IDS_ACTION_SweepDeletion_Err9", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SweepDeletion_Help1 {
            get {
                return ResourceManager.GetString("IDS_ACTION_SweepDeletion_Help1", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SweepDeletion_Help2 {
            get {
                return ResourceManager.GetString("IDS_ACTION_SweepDeletion_Help2", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SweepDeletion_Help3 {
            get {
                return ResourceManager.GetString("IDS_ACTION_SweepDeletion_Help3", resourceCulture);
            }
        }
        
        internal static string IDS_ACTION_SweepDeletion_SCRIPTTEXT {
            get {
                return ResourceManager.GetString("IDS_ACTION_SweepDeletion_SCRIPTTEXT", resourceCulture);
            }
        }
        
        internal static string IDS_APP_TITLE {
            get {
                return ResourceManager.GetString("IDS_APP_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_AUTOMERGE_CAPTION {
            get {
                return ResourceManager.GetString("IDS_AUTOMERGE_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_AUTOMERGE_DELETE_CONSENT {
            get {
                return ResourceManager.GetString("IDS_AUTOMERGE_DELETE_CONSENT", resourceCulture);
            }
        }
        
        internal static string IDS_AUTOMERGE_InvalidPath {
            get {
                return ResourceManager.GetString("IDS_AUTOMERGE_InvalidPath", resourceCulture);
            }
        }
        
        internal static string IDS_AUTOMERGE_MERGE_FAILED {
            get {
                return ResourceManager.GetString("IDS_AUTOMERGE_MERGE_FAILED", resourceCulture);
            }
        }
        
        internal static string IDS_AUTOMERGE_RECORDING_ACTIVE {
            get {
                return ResourceManager.GetString("IDS_AUTOMERGE_RECORDING_ACTIVE", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_AUTOMATION {
            get {
                return ResourceManager.GetString("IDS_BAR_AUTOMATION", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_CONTROLS {
            get {
                return ResourceManager.GetString("IDS_BAR_CONTROLS", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_CONTROLS_PAUSE {
            get {
                return ResourceManager.GetString("IDS_BAR_CONTROLS_PAUSE", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_CONTROLS_PREVIEW {
            get {
                return ResourceManager.GetString("IDS_BAR_CONTROLS_PREVIEW", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_CONTROLS_RESUME {
            get {
                return ResourceManager.GetString("IDS_BAR_CONTROLS_RESUME", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_CONTROLS_RUN {
            get {
                return ResourceManager.GetString("IDS_BAR_CONTROLS_RUN", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_CONTROLS_STOP {
            get {
                return ResourceManager.GetString("IDS_BAR_CONTROLS_STOP", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_CONTROLS_TRIGGER {
            get {
                return ResourceManager.GetString("IDS_BAR_CONTROLS_TRIGGER", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_CONTROLS_VOICEMARK {
            get {
                return ResourceManager.GetString("IDS_BAR_CONTROLS_VOICEMARK", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_DYNAMIC {
            get {
                return ResourceManager.GetString("IDS_BAR_DYNAMIC", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_FILE {
            get {
                return ResourceManager.GetString("IDS_BAR_FILE", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_FILE_CALCULATOR {
            get {
                return ResourceManager.GetString("IDS_BAR_FILE_CALCULATOR", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_FILE_CURSOR {
            get {
                return ResourceManager.GetString("IDS_BAR_FILE_CURSOR", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_FILE_LOADEXPERIMENT {
            get {
                return ResourceManager.GetString("IDS_BAR_FILE_LOADEXPERIMENT", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_FILE_LOADRECORDING {
            get {
                return ResourceManager.GetString("IDS_BAR_FILE_LOADRECORDING", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_FILE_NEW {
            get {
                return ResourceManager.GetString("IDS_BAR_FILE_NEW", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_FILE_OPEN {
            get {
                return ResourceManager.GetString("IDS_BAR_FILE_OPEN", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_FILE_SAVE {
            get {
                return ResourceManager.GetString("IDS_BAR_FILE_SAVE", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_FILE_SAVEAS {
            get {
                return ResourceManager.GetString("IDS_BAR_FILE_SAVEAS", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_FILE_WORKBOOK_DELETE {
            get {
                return ResourceManager.GetString("IDS_BAR_FILE_WORKBOOK_DELETE", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_FILE_WORKBOOK_NEW {
            get {
                return ResourceManager.GetString("IDS_BAR_FILE_WORKBOOK_NEW", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_LOGFILE {
            get {
                return ResourceManager.GetString("IDS_BAR_LOGFILE", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_LOGFILE_APPEND_TO_LOG {
            get {
                return ResourceManager.GetString("IDS_BAR_LOGFILE_APPEND_TO_LOG", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_LOGFILE_CLEAR_LOG {
            get {
                return ResourceManager.GetString("IDS_BAR_LOGFILE_CLEAR_LOG", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_LOGFILE_CONFIGURATION {
            get {
                return ResourceManager.GetString("IDS_BAR_LOGFILE_CONFIGURATION", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_LOGFILE_DISABLE {
            get {
                return ResourceManager.GetString("IDS_BAR_LOGFILE_DISABLE", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_LOGFILE_ENABLE {
            get {
                return ResourceManager.GetString("IDS_BAR_LOGFILE_ENABLE", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_LOGFILE_OPEN_IN_EXCEL {
            get {
                return ResourceManager.GetString("IDS_BAR_LOGFILE_OPEN_IN_EXCEL", resourceCulture);
            }
        }
        
        internal static string IDS_BAR_ZEROBALANCE {
            get {
                return ResourceManager.GetString("IDS_BAR_ZEROBALANCE", resourceCulture);
            }
        }
        
        internal static string IDS_BUTTON_DISABLED_NOCHANNEL {
            get {
                return ResourceManager.GetString("IDS_BUTTON_DISABLED_NOCHANNEL", resourceCulture);
            }
        }
        
        internal static string IDS_BUTTON_DISABLED_NOMAINFRAME {
            get {
                return ResourceManager.GetString("IDS_BUTTON_DISABLED_NOMAINFRAME", resourceCulture);
            }
        }
        
        internal static string IDS_BUTTON_DISABLED_NORECORDER {
            get {
                return ResourceManager.GetString("IDS_BUTTON_DISABLED_NORECORDER", resourceCulture);
            }
        }
        
        internal static string IDS_CAPTION_APPMODE {
            get {
                return ResourceManager.GetString("IDS_CAPTION_APPMODE", resourceCulture);
            }
        }
        
        internal static string IDS_CONFIGURE_SCRIPTACTION_CAPTION {
            get {
                return ResourceManager.GetString("IDS_CONFIGURE_SCRIPTACTION_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_CONFIRM_DELETE {
            get {
                return ResourceManager.GetString("IDS_CONFIRM_DELETE", resourceCulture);
            }
        }
        
        internal static string IDS_CONFIRM_DELETE_SHEET {
            get {
                return ResourceManager.GetString("IDS_CONFIRM_DELETE_SHEET", resourceCulture);
            }
        }
        
        internal static string IDS_CONFIRM_DELETE_WORKBOOK {
            get {
                return ResourceManager.GetString("IDS_CONFIRM_DELETE_WORKBOOK", resourceCulture);
            }
        }
        
        internal static string IDS_CONFIRM_EXIT_PERCEPTION {
            get {
                return ResourceManager.GetString("IDS_CONFIRM_EXIT_PERCEPTION", resourceCulture);
            }
        }
        
        internal static string IDS_CONFIRM_EXIT_PERCEPTION_BUSY {
            get {
                return ResourceManager.GetString("IDS_CONFIRM_EXIT_PERCEPTION_BUSY", resourceCulture);
            }
        }
        
        internal static string IDS_CONFIRM_EXIT_PERCEPTION_NO_SAVE {
            get {
                return ResourceManager.GetString("IDS_CONFIRM_EXIT_PERCEPTION_NO_SAVE", resourceCulture);
            }
        }
        
        internal static string IDS_CONTACT_COPY_EMAIL {
            get {
                return ResourceManager.GetString("IDS_CONTACT_COPY_EMAIL", resourceCulture);
            }
        }
        
        internal static string IDS_CONTACT_FEEDBACK_EMAIL_TEMPLATE {
            get {
                return ResourceManager.GetString("IDS_CONTACT_FEEDBACK_EMAIL_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string IDS_CONTACT_NO_EMAIL_PROGRAM_EXCEPTION {
            get {
                return ResourceManager.GetString("IDS_CONTACT_NO_EMAIL_PROGRAM_EXCEPTION", resourceCulture);
            }
        }
        
        internal static string IDS_CONTACT_SUPPORT_EMAIL_TEMPLATE {
            get {
                return ResourceManager.GetString("IDS_CONTACT_SUPPORT_EMAIL_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string IDS_CONTROL_RESTRICTION_ACQ_CONTROL {
            get {
                return ResourceManager.GetString("IDS_CONTROL_RESTRICTION_ACQ_CONTROL", resourceCulture);
            }
        }
        
        internal static string IDS_CONTROL_RESTRICTION_ACQ_CONTROL_PREVIEW {
            get {
                return ResourceManager.GetString("IDS_CONTROL_RESTRICTION_ACQ_CONTROL_PREVIEW", resourceCulture);
            }
        }
        
        internal static string IDS_CONTROL_RESTRICTION_ACQ_CONTROL_RUN {
            get {
                return ResourceManager.GetString("IDS_CONTROL_RESTRICTION_ACQ_CONTROL_RUN", resourceCulture);
            }
        }
        
        internal static string IDS_CONTROL_RESTRICTION_ACQ_CONTROL_SECTION_ACQ {
            get {
                return ResourceManager.GetString("IDS_CONTROL_RESTRICTION_ACQ_CONTROL_SECTION_ACQ", resourceCulture);
            }
        }
        
        internal static string IDS_CONTROL_RESTRICTION_ACQ_CONTROL_SECTION_NAME {
            get {
                return ResourceManager.GetString("IDS_CONTROL_RESTRICTION_ACQ_CONTROL_SECTION_NAME", resourceCulture);
            }
        }
        
        internal static string IDS_CONTROL_RESTRICTION_ACQ_CONTROL_SECTION_STATUS {
            get {
                return ResourceManager.GetString("IDS_CONTROL_RESTRICTION_ACQ_CONTROL_SECTION_STATUS", resourceCulture);
            }
        }
        
        internal static string IDS_CONTROL_RESTRICTION_ACQ_CONTROL_SECTION_TIMEBASEGROUPS {
            get {
                return ResourceManager.GetString("IDS_CONTROL_RESTRICTION_ACQ_CONTROL_SECTION_TIMEBASEGROUPS", resourceCulture);
            }
        }
        
        internal static string IDS_CONTROL_RESTRICTION_ACQ_CONTROL_STOP {
            get {
                return ResourceManager.GetString("IDS_CONTROL_RESTRICTION_ACQ_CONTROL_STOP", resourceCulture);
            }
        }
        
        internal static string IDS_CONTROL_RESTRICTION_ACQ_CONTROL_TRIGGER {
            get {
                return ResourceManager.GetString("IDS_CONTROL_RESTRICTION_ACQ_CONTROL_TRIGGER", resourceCulture);
            }
        }
        
        internal static string IDS_COPYREC_BETWEENCURSORS {
            get {
                return ResourceManager.GetString("IDS_COPYREC_BETWEENCURSORS", resourceCulture);
            }
        }
        
        internal static string IDS_COPYREC_CURRENTSWEEP {
            get {
                return ResourceManager.GetString("IDS_COPYREC_CURRENTSWEEP", resourceCulture);
            }
        }
        
        internal static string IDS_COPYREC_CURRENTVIEW {
            get {
                return ResourceManager.GetString("IDS_COPYREC_CURRENTVIEW", resourceCulture);
            }
        }
        
        internal static string IDS_COPYREC_DESCRIPTION {
            get {
                return ResourceManager.GetString("IDS_COPYREC_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string IDS_COPYREC_FULL {
            get {
                return ResourceManager.GetString("IDS_COPYREC_FULL", resourceCulture);
            }
        }
        
        internal static string IDS_COPYREC_STATUS {
            get {
                return ResourceManager.GetString("IDS_COPYREC_STATUS", resourceCulture);
            }
        }
        
        internal static string IDS_DEFAULT_LOCATION {
            get {
                return ResourceManager.GetString("IDS_DEFAULT_LOCATION", resourceCulture);
            }
        }
        
        internal static string IDS_DEFAULT_VWB_FILENAME {
            get {
                return ResourceManager.GetString("IDS_DEFAULT_VWB_FILENAME", resourceCulture);
            }
        }
        
        internal static string IDS_DELETEGROUP_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_DELETEGROUP_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_DOCK_ACQ_CONTROL {
            get {
                return ResourceManager.GetString("IDS_DOCK_ACQ_CONTROL", resourceCulture);
            }
        }
        
        internal static string IDS_DOCK_ACQ_GROUPALL {
            get {
                return ResourceManager.GetString("IDS_DOCK_ACQ_GROUPALL", resourceCulture);
            }
        }
        
        internal static string IDS_DOCK_BAT_CONTROL {
            get {
                return ResourceManager.GetString("IDS_DOCK_BAT_CONTROL", resourceCulture);
            }
        }
        
        internal static string IDS_DOCK_CURNAVKEYS {
            get {
                return ResourceManager.GetString("IDS_DOCK_CURNAVKEYS", resourceCulture);
            }
        }
        
        internal static string IDS_DOCK_DISPCALCKEYS {
            get {
                return ResourceManager.GetString("IDS_DOCK_DISPCALCKEYS", resourceCulture);
            }
        }
        
        internal static string IDS_DOCK_DISPCURSORKEYS {
            get {
                return ResourceManager.GetString("IDS_DOCK_DISPCURSORKEYS", resourceCulture);
            }
        }
        
        internal static string IDS_DOCK_FORMULAKEYS {
            get {
                return ResourceManager.GetString("IDS_DOCK_FORMULAKEYS", resourceCulture);
            }
        }
        
        internal static string IDS_DOCK_PERCEPTIONKEYS {
            get {
                return ResourceManager.GetString("IDS_DOCK_PERCEPTIONKEYS", resourceCulture);
            }
        }
        
        internal static string IDS_DOCK_PROPERTIES {
            get {
                return ResourceManager.GetString("IDS_DOCK_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string IDS_DOCK_STATUS {
            get {
                return ResourceManager.GetString("IDS_DOCK_STATUS", resourceCulture);
            }
        }
        
        internal static string IDS_DOCK_STORAGEPERFORMANCE {
            get {
                return ResourceManager.GetString("IDS_DOCK_STORAGEPERFORMANCE", resourceCulture);
            }
        }
        
        internal static string IDS_DOCK_TREEHARDWARE {
            get {
                return ResourceManager.GetString("IDS_DOCK_TREEHARDWARE", resourceCulture);
            }
        }
        
        internal static string IDS_DOCK_TREEPROBLEMS {
            get {
                return ResourceManager.GetString("IDS_DOCK_TREEPROBLEMS", resourceCulture);
            }
        }
        
        internal static string IDS_DOCK_TREERECORDING {
            get {
                return ResourceManager.GetString("IDS_DOCK_TREERECORDING", resourceCulture);
            }
        }
        
        internal static string IDS_DOCK_TREESENSORS {
            get {
                return ResourceManager.GetString("IDS_DOCK_TREESENSORS", resourceCulture);
            }
        }
        
        internal static string IDS_DOCK_TREEVARIABLES {
            get {
                return ResourceManager.GetString("IDS_DOCK_TREEVARIABLES", resourceCulture);
            }
        }
        
        internal static string IDS_DRIVE {
            get {
                return ResourceManager.GetString("IDS_DRIVE", resourceCulture);
            }
        }
        
        internal static string IDS_EDRIVEWARNING {
            get {
                return ResourceManager.GetString("IDS_EDRIVEWARNING", resourceCulture);
            }
        }
        
        internal static string IDS_ERROR_SAVING_RESTRICTIONS_FILE {
            get {
                return ResourceManager.GetString("IDS_ERROR_SAVING_RESTRICTIONS_FILE", resourceCulture);
            }
        }
        
        internal static string IDS_EXPERIMENT_EXTENSION {
            get {
                return ResourceManager.GetString("IDS_EXPERIMENT_EXTENSION", resourceCulture);
            }
        }
        
        internal static string IDS_EXPERIMENT_FILTER {
            get {
                return ResourceManager.GetString("IDS_EXPERIMENT_FILTER", resourceCulture);
            }
        }
        
        internal static string IDS_EXPERIMENT_LOAD_NOT_IDLE {
            get {
                return ResourceManager.GetString("IDS_EXPERIMENT_LOAD_NOT_IDLE", resourceCulture);
            }
        }
        
        internal static string IDS_EXPERIMENT_LOAD_OFFLINE {
            get {
                return ResourceManager.GetString("IDS_EXPERIMENT_LOAD_OFFLINE", resourceCulture);
            }
        }
        
        internal static string IDS_EXPERIMENT_LOAD_SAVING_DATA {
            get {
                return ResourceManager.GetString("IDS_EXPERIMENT_LOAD_SAVING_DATA", resourceCulture);
            }
        }
        
        internal static string IDS_EXPERIMENT_LOAD_TITLE {
            get {
                return ResourceManager.GetString("IDS_EXPERIMENT_LOAD_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_EXPERIMENT_OPEN_TITLE_FOR_REVIEW {
            get {
                return ResourceManager.GetString("IDS_EXPERIMENT_OPEN_TITLE_FOR_REVIEW", resourceCulture);
            }
        }
        
        internal static string IDS_EXPERIMENT_OPEN_TITLE_WITH_DATA {
            get {
                return ResourceManager.GetString("IDS_EXPERIMENT_OPEN_TITLE_WITH_DATA", resourceCulture);
            }
        }
        
        internal static string IDS_EXPERIMENT_SAVE_FILTER {
            get {
                return ResourceManager.GetString("IDS_EXPERIMENT_SAVE_FILTER", resourceCulture);
            }
        }
        
        internal static string IDS_EXPORT_ACTIVE {
            get {
                return ResourceManager.GetString("IDS_EXPORT_ACTIVE", resourceCulture);
            }
        }
        
        internal static string IDS_EXPORTING_STATUS {
            get {
                return ResourceManager.GetString("IDS_EXPORTING_STATUS", resourceCulture);
            }
        }
        
        internal static string IDS_FATAL_ERROR {
            get {
                return ResourceManager.GetString("IDS_FATAL_ERROR", resourceCulture);
            }
        }
        
        internal static string IDS_FILE_SAVE_LICENSE_REQUEST_DEFAULT_EXTENSION {
            get {
                return ResourceManager.GetString("IDS_FILE_SAVE_LICENSE_REQUEST_DEFAULT_EXTENSION", resourceCulture);
            }
        }
        
        internal static string IDS_FILE_SAVE_LICENSE_REQUEST_FILTER {
            get {
                return ResourceManager.GetString("IDS_FILE_SAVE_LICENSE_REQUEST_FILTER", resourceCulture);
            }
        }
        
        internal static string IDS_FILE_SAVE_LICENSE_REQUEST_TITLE {
            get {
                return ResourceManager.GetString("IDS_FILE_SAVE_LICENSE_REQUEST_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_FOLDER_MYWORKBENCH {
            get {
                return ResourceManager.GetString("IDS_FOLDER_MYWORKBENCH", resourceCulture);
            }
        }
        
        internal static string IDS_FREE {
            get {
                return ResourceManager.GetString("IDS_FREE", resourceCulture);
            }
        }
        
        internal static string IDS_GENESIS5I_CRITICAL_CONDITION_CAPTION {
            get {
                return ResourceManager.GetString("IDS_GENESIS5I_CRITICAL_CONDITION_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_GENESIS5I_MSG_POWERDOWN {
            get {
                return ResourceManager.GetString("IDS_GENESIS5I_MSG_POWERDOWN", resourceCulture);
            }
        }
        
        internal static string IDS_ID {
            get {
                return ResourceManager.GetString("IDS_ID", resourceCulture);
            }
        }
        
        internal static string IDS_ILO_MESSAGE_SAMPLEWIDTH {
            get {
                return ResourceManager.GetString("IDS_ILO_MESSAGE_SAMPLEWIDTH", resourceCulture);
            }
        }
        
        internal static string IDS_ILO_QX_UNSUPPORTED_CAPTION {
            get {
                return ResourceManager.GetString("IDS_ILO_QX_UNSUPPORTED_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_ILO_QX_UNSUPPORTED_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_ILO_QX_UNSUPPORTED_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_IMPORT_SUCCESSFULLY {
            get {
                return ResourceManager.GetString("IDS_IMPORT_SUCCESSFULLY", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_APP_VERSION {
            get {
                return ResourceManager.GetString("IDS_INIT_APP_VERSION", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_CHK_SERVER_PARAMS {
            get {
                return ResourceManager.GetString("IDS_INIT_CHK_SERVER_PARAMS", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_COM_SECURITY_FAILED {
            get {
                return ResourceManager.GetString("IDS_INIT_COM_SECURITY_FAILED", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_CREATE_AUTOMATION {
            get {
                return ResourceManager.GetString("IDS_INIT_CREATE_AUTOMATION", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_CREATE_GLOBAL_MANAGER {
            get {
                return ResourceManager.GetString("IDS_INIT_CREATE_GLOBAL_MANAGER", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_CREATE_PRIMARY_WORKBOOK {
            get {
                return ResourceManager.GetString("IDS_INIT_CREATE_PRIMARY_WORKBOOK", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_GENESIS_2I_PRESENT {
            get {
                return ResourceManager.GetString("IDS_INIT_GENESIS_2I_PRESENT", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_GENESIS_3I_PRESENT {
            get {
                return ResourceManager.GetString("IDS_INIT_GENESIS_3I_PRESENT", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_GENESIS_5I_PRESENT {
            get {
                return ResourceManager.GetString("IDS_INIT_GENESIS_5I_PRESENT", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_GENESIS_7I_PRESENT {
            get {
                return ResourceManager.GetString("IDS_INIT_GENESIS_7I_PRESENT", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_LOAD_SHEETS {
            get {
                return ResourceManager.GetString("IDS_INIT_LOAD_SHEETS", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_OS_VERSION {
            get {
                return ResourceManager.GetString("IDS_INIT_OS_VERSION", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_PARSE_CMD_FILENAMES {
            get {
                return ResourceManager.GetString("IDS_INIT_PARSE_CMD_FILENAMES", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_PARSE_CMDLINE_PARAMS {
            get {
                return ResourceManager.GetString("IDS_INIT_PARSE_CMDLINE_PARAMS", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_REGISTER_DDE_HANDLER {
            get {
                return ResourceManager.GetString("IDS_INIT_REGISTER_DDE_HANDLER", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_SCAN_STARTUP_PARAMS {
            get {
                return ResourceManager.GetString("IDS_INIT_SCAN_STARTUP_PARAMS", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_SETTING_USER_MODE {
            get {
                return ResourceManager.GetString("IDS_INIT_SETTING_USER_MODE", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_SPLASH_SCREEN {
            get {
                return ResourceManager.GetString("IDS_INIT_SPLASH_SCREEN", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_START_MAIN_APP_THREAD {
            get {
                return ResourceManager.GetString("IDS_INIT_START_MAIN_APP_THREAD", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_START_RPC_REMOTING {
            get {
                return ResourceManager.GetString("IDS_INIT_START_RPC_REMOTING", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_START_SOAP_REMOTING {
            get {
                return ResourceManager.GetString("IDS_INIT_START_SOAP_REMOTING", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_STARTING_UP {
            get {
                return ResourceManager.GetString("IDS_INIT_STARTING_UP", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_UPGRADE_SETTINGS {
            get {
                return ResourceManager.GetString("IDS_INIT_UPGRADE_SETTINGS", resourceCulture);
            }
        }
        
        internal static string IDS_INIT_USER_MODE_SET_TO {
            get {
                return ResourceManager.GetString("IDS_INIT_USER_MODE_SET_TO", resourceCulture);
            }
        }
        
        internal static string IDS_INSTRUMENTPANEL_NO_MAINFRAMES {
            get {
                return ResourceManager.GetString("IDS_INSTRUMENTPANEL_NO_MAINFRAMES", resourceCulture);
            }
        }
        
        internal static string IDS_INSTRUMENTPANEL_SCREENSIZE {
            get {
                return ResourceManager.GetString("IDS_INSTRUMENTPANEL_SCREENSIZE", resourceCulture);
            }
        }
        
        internal static string IDS_INSTRUMENTPANEL_TITLE {
            get {
                return ResourceManager.GetString("IDS_INSTRUMENTPANEL_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_IP_MAINFRAMES_REMOVED_CAPTION {
            get {
                return ResourceManager.GetString("IDS_IP_MAINFRAMES_REMOVED_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_IP_MAINFRAMES_REMOVED_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_IP_MAINFRAMES_REMOVED_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_KEY_SUCCESSFULLY {
            get {
                return ResourceManager.GetString("IDS_KEY_SUCCESSFULLY", resourceCulture);
            }
        }
        
        internal static string IDS_LICENSE_NOT_REGISTERED {
            get {
                return ResourceManager.GetString("IDS_LICENSE_NOT_REGISTERED", resourceCulture);
            }
        }
        
        internal static string IDS_LOAD_EXPERIMENT_ERROR {
            get {
                return ResourceManager.GetString("IDS_LOAD_EXPERIMENT_ERROR", resourceCulture);
            }
        }
        
        internal static string IDS_LOAD_EXPERIMENT_RESULT_DISPLAYLOADED {
            get {
                return ResourceManager.GetString("IDS_LOAD_EXPERIMENT_RESULT_DISPLAYLOADED", resourceCulture);
            }
        }
        
        internal static string IDS_LOAD_EXPERIMENT_RESULT_NODISPLAY {
            get {
                return ResourceManager.GetString("IDS_LOAD_EXPERIMENT_RESULT_NODISPLAY", resourceCulture);
            }
        }
        
        internal static string IDS_LOADING_RECOVERY_VWB {
            get {
                return ResourceManager.GetString("IDS_LOADING_RECOVERY_VWB", resourceCulture);
            }
        }
        
        internal static string IDS_LOADING_SETTINGS {
            get {
                return ResourceManager.GetString("IDS_LOADING_SETTINGS", resourceCulture);
            }
        }
        
        internal static string IDS_LOADUSERMODECHANGED {
            get {
                return ResourceManager.GetString("IDS_LOADUSERMODECHANGED", resourceCulture);
            }
        }
        
        internal static string IDS_LOGGING_ACTIVE {
            get {
                return ResourceManager.GetString("IDS_LOGGING_ACTIVE", resourceCulture);
            }
        }
        
        internal static string IDS_LSU_VWB_FILENAME {
            get {
                return ResourceManager.GetString("IDS_LSU_VWB_FILENAME", resourceCulture);
            }
        }
        
        internal static string IDS_MAINFRAME_CRITICAL_CONDITION_CAPTION {
            get {
                return ResourceManager.GetString("IDS_MAINFRAME_CRITICAL_CONDITION_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_MAINFRAME_CRITICAL_CONDITION_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_MAINFRAME_CRITICAL_CONDITION_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_MAINFRAME_CRITICAL_CONDITION_NO_REBOOT_CAPTION {
            get {
                return ResourceManager.GetString("IDS_MAINFRAME_CRITICAL_CONDITION_NO_REBOOT_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_MAINFRAME_CRITICAL_CONDITION_NO_REBOOT_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_MAINFRAME_CRITICAL_CONDITION_NO_REBOOT_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_MAINFRAME_SELECTION_INFO_AVAILABLE {
            get {
                return ResourceManager.GetString("IDS_MAINFRAME_SELECTION_INFO_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string IDS_MAINFRAME_SELECTION_INFO_NOTAVAILABLE {
            get {
                return ResourceManager.GetString("IDS_MAINFRAME_SELECTION_INFO_NOTAVAILABLE", resourceCulture);
            }
        }
        
        internal static string IDS_MAINFRAME_SELECTION_TITLE {
            get {
                return ResourceManager.GetString("IDS_MAINFRAME_SELECTION_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_MB_S {
            get {
                return ResourceManager.GetString("IDS_MB_S", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_AUTOMATION {
            get {
                return ResourceManager.GetString("IDS_MENU_AUTOMATION", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_AUTOMATION_ACQ {
            get {
                return ResourceManager.GetString("IDS_MENU_AUTOMATION_ACQ", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_AUTOMATION_DISPLAY {
            get {
                return ResourceManager.GetString("IDS_MENU_AUTOMATION_DISPLAY", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_AUTOMATION_FILES {
            get {
                return ResourceManager.GetString("IDS_MENU_AUTOMATION_FILES", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_AUTOMATION_PROCESS_DISPLAY {
            get {
                return ResourceManager.GetString("IDS_MENU_AUTOMATION_PROCESS_DISPLAY", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_CONTROL {
            get {
                return ResourceManager.GetString("IDS_MENU_CONTROL", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_CONTROL_BALANCE_BALANCE {
            get {
                return ResourceManager.GetString("IDS_MENU_CONTROL_BALANCE_BALANCE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_CONTROL_BALANCE_BALANCE_UNDO {
            get {
                return ResourceManager.GetString("IDS_MENU_CONTROL_BALANCE_BALANCE_UNDO", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_CONTROL_BALANCE_BALANCE_VERIFY_BRIDGE {
            get {
                return ResourceManager.GetString("IDS_MENU_CONTROL_BALANCE_BALANCE_VERIFY_BRIDGE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_CONTROL_CONFIGUREHARDWARE {
            get {
                return ResourceManager.GetString("IDS_MENU_CONTROL_CONFIGUREHARDWARE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_CONTROL_CSS {
            get {
                return ResourceManager.GetString("IDS_MENU_CONTROL_CSS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_CONTROL_PAUSE {
            get {
                return ResourceManager.GetString("IDS_MENU_CONTROL_PAUSE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_CONTROL_PREVIEW {
            get {
                return ResourceManager.GetString("IDS_MENU_CONTROL_PREVIEW", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_CONTROL_REBOOT {
            get {
                return ResourceManager.GetString("IDS_MENU_CONTROL_REBOOT", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_CONTROL_RESUME {
            get {
                return ResourceManager.GetString("IDS_MENU_CONTROL_RESUME", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_CONTROL_RUN {
            get {
                return ResourceManager.GetString("IDS_MENU_CONTROL_RUN", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_CONTROL_STOP {
            get {
                return ResourceManager.GetString("IDS_MENU_CONTROL_STOP", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_CONTROL_SYSTEMDIAGNOSTICS {
            get {
                return ResourceManager.GetString("IDS_MENU_CONTROL_SYSTEMDIAGNOSTICS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_CONTROL_TRIGGER {
            get {
                return ResourceManager.GetString("IDS_MENU_CONTROL_TRIGGER", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_CONTROL_VOICEMARK {
            get {
                return ResourceManager.GetString("IDS_MENU_CONTROL_VOICEMARK", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_DEFINER {
            get {
                return ResourceManager.GetString("IDS_MENU_DEFINER", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_DEFINER_CHANGE_PASSWORD {
            get {
                return ResourceManager.GetString("IDS_MENU_DEFINER_CHANGE_PASSWORD", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_DEFINER_CLEAR_PASSWORD {
            get {
                return ResourceManager.GetString("IDS_MENU_DEFINER_CLEAR_PASSWORD", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_DEFINER_SET_PASSWORD {
            get {
                return ResourceManager.GetString("IDS_MENU_DEFINER_SET_PASSWORD", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_DEFINER_SETUP_CONTROL_RESTRICTIONS {
            get {
                return ResourceManager.GetString("IDS_MENU_DEFINER_SETUP_CONTROL_RESTRICTIONS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_DEFINER_SETUP_MENU_RESTRICTIONS {
            get {
                return ResourceManager.GetString("IDS_MENU_DEFINER_SETUP_MENU_RESTRICTIONS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_DYNAMIC {
            get {
                return ResourceManager.GetString("IDS_MENU_DYNAMIC", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_EDIT {
            get {
                return ResourceManager.GetString("IDS_MENU_EDIT", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_EDIT_COPY {
            get {
                return ResourceManager.GetString("IDS_MENU_EDIT_COPY", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_EDIT_COPY_TO_FILE {
            get {
                return ResourceManager.GetString("IDS_MENU_EDIT_COPY_TO_FILE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_EDIT_CUT {
            get {
                return ResourceManager.GetString("IDS_MENU_EDIT_CUT", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_EDIT_DELETE {
            get {
                return ResourceManager.GetString("IDS_MENU_EDIT_DELETE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_EDIT_PASTE {
            get {
                return ResourceManager.GetString("IDS_MENU_EDIT_PASTE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_EDIT_PASTE_FROM_FILE {
            get {
                return ResourceManager.GetString("IDS_MENU_EDIT_PASTE_FROM_FILE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_EDIT_PASTESPECIAL {
            get {
                return ResourceManager.GetString("IDS_MENU_EDIT_PASTESPECIAL", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_ARCHIVES {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_ARCHIVES", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_ARCHIVES_ADD {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_ARCHIVES_ADD", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_ARCHIVES_SETCURRENT {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_ARCHIVES_SETCURRENT", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_CLOSEEXPERIMENT {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_CLOSEEXPERIMENT", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_DEFINER_MODE {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_DEFINER_MODE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_EXIT {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_EXIT", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_EXPORTRECORDING {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_EXPORTRECORDING", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_LASTUSED_EXPERIMENT {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_LASTUSED_EXPERIMENT", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_LASTUSED_EXPERIMENT_CLEAR {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_LASTUSED_EXPERIMENT_CLEAR", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_LASTUSED_NOTEXIST {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_LASTUSED_NOTEXIST", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_LASTUSED_WORKBENCHES {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_LASTUSED_WORKBENCHES", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_LASTUSED_WORKBENCHES_CLEAR {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_LASTUSED_WORKBENCHES_CLEAR", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_LOADEXPERIMENT {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_LOADEXPERIMENT", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_LOADRECORDING {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_LOADRECORDING", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_NEW {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_NEW", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_OPEN {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_OPEN", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_PAGESETUP {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_PAGESETUP", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_PREFERENCES {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_PREFERENCES", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_PRINT {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_PRINT", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_PRINT_COMPONENT_DISPLAY {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_PRINT_COMPONENT_DISPLAY", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_PRINT_SETTINGS_FROM_ACTIVERECORDING {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_PRINT_SETTINGS_FROM_ACTIVERECORDING", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_PRINT_SETTINGS_FROM_ACTIVESETTINGS {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_PRINT_SETTINGS_FROM_ACTIVESETTINGS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_PRINT_SETTINGS_FROM_FILE {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_PRINT_SETTINGS_FROM_FILE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_PRINTPREVIEW {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_PRINTPREVIEW", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_REVERT {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_REVERT", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_SAVE {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_SAVE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_SAVEAS {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_SAVEAS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_SAVEEXPERIMENT {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_SAVEEXPERIMENT", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_SAVEEXPERIMENTAS {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_SAVEEXPERIMENTAS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_SELECT_USERMODE {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_SELECT_USERMODE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_SWITCHTOINSTRUMENTPANEL {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_SWITCHTOINSTRUMENTPANEL", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_WORKBOOK {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_WORKBOOK", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_WORKBOOK_DELETE {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_WORKBOOK_DELETE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_WORKBOOK_DUPLICATE {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_WORKBOOK_DUPLICATE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_FILE_WORKBOOK_NEW {
            get {
                return ResourceManager.GetString("IDS_MENU_FILE_WORKBOOK_NEW", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_HELP {
            get {
                return ResourceManager.GetString("IDS_MENU_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_HELP_ABOUT {
            get {
                return ResourceManager.GetString("IDS_MENU_HELP_ABOUT", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_HELP_CONTACT_FEEDBACK {
            get {
                return ResourceManager.GetString("IDS_MENU_HELP_CONTACT_FEEDBACK", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_HELP_CONTACT_SUPPORT {
            get {
                return ResourceManager.GetString("IDS_MENU_HELP_CONTACT_SUPPORT", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_HELP_NETWORK_CONNECTIONS {
            get {
                return ResourceManager.GetString("IDS_MENU_HELP_NETWORK_CONNECTIONS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_HELP_OPENCLOUDTOOL {
            get {
                return ResourceManager.GetString("IDS_MENU_HELP_OPENCLOUDTOOL", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_HELP_OPENDIAGNOSTICSFOLDER {
            get {
                return ResourceManager.GetString("IDS_MENU_HELP_OPENDIAGNOSTICSFOLDER", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_HELP_PERFORMANCETESTS {
            get {
                return ResourceManager.GetString("IDS_MENU_HELP_PERFORMANCETESTS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_HELP_RELEASE_NOTES {
            get {
                return ResourceManager.GetString("IDS_MENU_HELP_RELEASE_NOTES", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_HELP_TEST {
            get {
                return ResourceManager.GetString("IDS_MENU_HELP_TEST", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_HELP_UPDATEKEY {
            get {
                return ResourceManager.GetString("IDS_MENU_HELP_UPDATEKEY", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_HELP_UPDATESOFTWARE {
            get {
                return ResourceManager.GetString("IDS_MENU_HELP_UPDATESOFTWARE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_HELP_VIEWHELP {
            get {
                return ResourceManager.GetString("IDS_MENU_HELP_VIEWHELP", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_LOGFILE_APPEND_TO_LOG {
            get {
                return ResourceManager.GetString("IDS_MENU_LOGFILE_APPEND_TO_LOG", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_LOGFILE_CLEAR_LOG {
            get {
                return ResourceManager.GetString("IDS_MENU_LOGFILE_CLEAR_LOG", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_LOGFILE_CONFIGURATION {
            get {
                return ResourceManager.GetString("IDS_MENU_LOGFILE_CONFIGURATION", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_LOGFILE_DISABLE {
            get {
                return ResourceManager.GetString("IDS_MENU_LOGFILE_DISABLE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_LOGFILE_ENABLE {
            get {
                return ResourceManager.GetString("IDS_MENU_LOGFILE_ENABLE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_LOGFILE_OPEN_IN_EXCEL {
            get {
                return ResourceManager.GetString("IDS_MENU_LOGFILE_OPEN_IN_EXCEL", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_MERGE_FILES {
            get {
                return ResourceManager.GetString("IDS_MENU_MERGE_FILES", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_SCRIPT_MANAGER {
            get {
                return ResourceManager.GetString("IDS_MENU_SCRIPT_MANAGER", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_SHEETS {
            get {
                return ResourceManager.GetString("IDS_MENU_SHEETS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_SHEETS_DELETE {
            get {
                return ResourceManager.GetString("IDS_MENU_SHEETS_DELETE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_SHEETS_HIDE {
            get {
                return ResourceManager.GetString("IDS_MENU_SHEETS_HIDE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_SHEETS_MANAGE {
            get {
                return ResourceManager.GetString("IDS_MENU_SHEETS_MANAGE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_SHEETS_READONLY {
            get {
                return ResourceManager.GetString("IDS_MENU_SHEETS_READONLY", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_SHEETS_RENAME {
            get {
                return ResourceManager.GetString("IDS_MENU_SHEETS_RENAME", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_SHEETS_TABMOVE {
            get {
                return ResourceManager.GetString("IDS_MENU_SHEETS_TABMOVE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_SHEETS_TABMOVE_NEWWORKBOOK {
            get {
                return ResourceManager.GetString("IDS_MENU_SHEETS_TABMOVE_NEWWORKBOOK", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_USERMODE_CONTINUOUS {
            get {
                return ResourceManager.GetString("IDS_MENU_USERMODE_CONTINUOUS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_USERMODE_DUAL {
            get {
                return ResourceManager.GetString("IDS_MENU_USERMODE_DUAL", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_USERMODE_MULTISHOT {
            get {
                return ResourceManager.GetString("IDS_MENU_USERMODE_MULTISHOT", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_USERMODE_SINGLESHOT {
            get {
                return ResourceManager.GetString("IDS_MENU_USERMODE_SINGLESHOT", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_USERMODE_SLOWFASTSWEEP {
            get {
                return ResourceManager.GetString("IDS_MENU_USERMODE_SLOWFASTSWEEP", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_ACQCONTROLS {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_ACQCONTROLS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_AUTOMATION_PROGRESS {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_AUTOMATION_PROGRESS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_CALCULATOR {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_CALCULATOR", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_CONT_WRITING_RATE_DETAILS {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_CONT_WRITING_RATE_DETAILS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_CURNAVKEYS {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_CURNAVKEYS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_CURNAVKEYS_PROPERTIES {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_CURNAVKEYS_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_CURSOR {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_CURSOR", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_CURSORNAVIGATION {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_CURSORNAVIGATION", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_PERCEPTIONKEYS {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_PERCEPTIONKEYS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_STATUS {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_STATUS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_STORAGEPERFORMANCE {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_STORAGEPERFORMANCE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_TOOLBARS {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_TOOLBARS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_TREEHARDWARE {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_TREEHARDWARE", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_TREEPROBLEM {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_TREEPROBLEM", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_TREEPROPERTIES {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_TREEPROPERTIES", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_TREERECORDING {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_TREERECORDING", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_TREESENSORS {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_TREESENSORS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_TREEVARIABLES {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_TREEVARIABLES", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_USERKEYS {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_USERKEYS", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WINDOW_USERKEYS_ADDNEW {
            get {
                return ResourceManager.GetString("IDS_MENU_WINDOW_USERKEYS_ADDNEW", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WORD_QUICK_REPORT {
            get {
                return ResourceManager.GetString("IDS_MENU_WORD_QUICK_REPORT", resourceCulture);
            }
        }
        
        internal static string IDS_MENU_WORD_REPORTING {
            get {
                return ResourceManager.GetString("IDS_MENU_WORD_REPORTING", resourceCulture);
            }
        }
        
        internal static string IDS_MESSAGE_APPMODE {
            get {
                return ResourceManager.GetString("IDS_MESSAGE_APPMODE", resourceCulture);
            }
        }
        
        internal static string IDS_MF_NOT_FOUND_CAPTION {
            get {
                return ResourceManager.GetString("IDS_MF_NOT_FOUND_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_MF_NOT_FOUND_TEXT {
            get {
                return ResourceManager.GetString("IDS_MF_NOT_FOUND_TEXT", resourceCulture);
            }
        }
        
        internal static string IDS_MF_REQUIRED_FOR_IP {
            get {
                return ResourceManager.GetString("IDS_MF_REQUIRED_FOR_IP", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_APPLICATIONERROR {
            get {
                return ResourceManager.GetString("IDS_MSG_APPLICATIONERROR", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_AUTOCONFIG_SAVEWORKBENCH {
            get {
                return ResourceManager.GetString("IDS_MSG_AUTOCONFIG_SAVEWORKBENCH", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_BARMANAGER_FAILED {
            get {
                return ResourceManager.GetString("IDS_MSG_BARMANAGER_FAILED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_COMMANDBARS_FAILED {
            get {
                return ResourceManager.GetString("IDS_MSG_COMMANDBARS_FAILED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_CREATEHANDLEFAILED {
            get {
                return ResourceManager.GetString("IDS_MSG_CREATEHANDLEFAILED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_CREATESHEETFAILED {
            get {
                return ResourceManager.GetString("IDS_MSG_CREATESHEETFAILED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_DISCONNECT_HARDWARE {
            get {
                return ResourceManager.GetString("IDS_MSG_DISCONNECT_HARDWARE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_DOCKMANAGER_FAILED {
            get {
                return ResourceManager.GetString("IDS_MSG_DOCKMANAGER_FAILED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_EMPTY_IMAGES_NEEDED {
            get {
                return ResourceManager.GetString("IDS_MSG_EMPTY_IMAGES_NEEDED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_FILENOTFOUND {
            get {
                return ResourceManager.GetString("IDS_MSG_FILENOTFOUND", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_INVALID_CONFIRM_RESTRICTIONS_PASSWORD {
            get {
                return ResourceManager.GetString("IDS_MSG_INVALID_CONFIRM_RESTRICTIONS_PASSWORD", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_INVALID_NEW_RESTRICTIONS_PASSWORD {
            get {
                return ResourceManager.GetString("IDS_MSG_INVALID_NEW_RESTRICTIONS_PASSWORD", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_INVALID_RESTRICTIONS_PASSWORD {
            get {
                return ResourceManager.GetString("IDS_MSG_INVALID_RESTRICTIONS_PASSWORD", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_INVALIDNSSDATA {
            get {
                return ResourceManager.GetString("IDS_MSG_INVALIDNSSDATA", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_INVALIDNSSDATAFILENAME {
            get {
                return ResourceManager.GetString("IDS_MSG_INVALIDNSSDATAFILENAME", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_INVALIDNSSFILE {
            get {
                return ResourceManager.GetString("IDS_MSG_INVALIDNSSFILE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_LOADWORKBENCH_NOVWB {
            get {
                return ResourceManager.GetString("IDS_MSG_LOADWORKBENCH_NOVWB", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_LSU_PROGRESS {
            get {
                return ResourceManager.GetString("IDS_MSG_LSU_PROGRESS", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_LSU_PROGRESS_CAPTION {
            get {
                return ResourceManager.GetString("IDS_MSG_LSU_PROGRESS_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_MENUITEMHANDLERERROR {
            get {
                return ResourceManager.GetString("IDS_MSG_MENUITEMHANDLERERROR", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_MENUITEMIDERROR {
            get {
                return ResourceManager.GetString("IDS_MSG_MENUITEMIDERROR", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_NOEXPORTS {
            get {
                return ResourceManager.GetString("IDS_MSG_NOEXPORTS", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_NSSFILECREATIONERROR {
            get {
                return ResourceManager.GetString("IDS_MSG_NSSFILECREATIONERROR", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_OPENWORKBENCH_NSSFAILED {
            get {
                return ResourceManager.GetString("IDS_MSG_OPENWORKBENCH_NSSFAILED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_PRIMARYWORKBOOKNOTFOUND {
            get {
                return ResourceManager.GetString("IDS_MSG_PRIMARYWORKBOOKNOTFOUND", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_PROFILE_CAPTION {
            get {
                return ResourceManager.GetString("IDS_MSG_PROFILE_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_PROFLIE_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_MSG_PROFLIE_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_PROFLIE_MESSAGE_CHANGED {
            get {
                return ResourceManager.GetString("IDS_MSG_PROFLIE_MESSAGE_CHANGED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_QUICKSTART_PROGRESS {
            get {
                return ResourceManager.GetString("IDS_MSG_QUICKSTART_PROGRESS", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_QUICKSTART_PROGRESS_CAPTION {
            get {
                return ResourceManager.GetString("IDS_MSG_QUICKSTART_PROGRESS_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_RECOVER_PROGRESS {
            get {
                return ResourceManager.GetString("IDS_MSG_RECOVER_PROGRESS", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_RECOVER_PROGRESS_CAPTION {
            get {
                return ResourceManager.GetString("IDS_MSG_RECOVER_PROGRESS_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_REVERT {
            get {
                return ResourceManager.GetString("IDS_MSG_REVERT", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_REVERT_CAPTION {
            get {
                return ResourceManager.GetString("IDS_MSG_REVERT_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_REVERT_PROGRESS {
            get {
                return ResourceManager.GetString("IDS_MSG_REVERT_PROGRESS", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_REVERT_PROGRESS_CAPTION {
            get {
                return ResourceManager.GetString("IDS_MSG_REVERT_PROGRESS_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SAVE_RESTRICTIONS_PASSWORD {
            get {
                return ResourceManager.GetString("IDS_MSG_SAVE_RESTRICTIONS_PASSWORD", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SAVEWORKBENCH_INVALIDDATA {
            get {
                return ResourceManager.GetString("IDS_MSG_SAVEWORKBENCH_INVALIDDATA", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SAVEWORKBENCH_NSSFAILED {
            get {
                return ResourceManager.GetString("IDS_MSG_SAVEWORKBENCH_NSSFAILED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SAVEWORKBENCHOPTIONS_INVALIDDATA {
            get {
                return ResourceManager.GetString("IDS_MSG_SAVEWORKBENCHOPTIONS_INVALIDDATA", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SETACTIVEUISTATE {
            get {
                return ResourceManager.GetString("IDS_MSG_SETACTIVEUISTATE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SHEETLOADERROR {
            get {
                return ResourceManager.GetString("IDS_MSG_SHEETLOADERROR", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SHEETSDIRNOTFOUND {
            get {
                return ResourceManager.GetString("IDS_MSG_SHEETSDIRNOTFOUND", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SHUTDOWN {
            get {
                return ResourceManager.GetString("IDS_MSG_SHUTDOWN", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SHUTDOWN_DISCONNECT_HARDWARE {
            get {
                return ResourceManager.GetString("IDS_MSG_SHUTDOWN_DISCONNECT_HARDWARE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SOAP_INVALIDCHANNELTYPE {
            get {
                return ResourceManager.GetString("IDS_MSG_SOAP_INVALIDCHANNELTYPE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SOAP_INVALIDFORMATTERTYPE {
            get {
                return ResourceManager.GetString("IDS_MSG_SOAP_INVALIDFORMATTERTYPE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_STATUSBAR_FAILED {
            get {
                return ResourceManager.GetString("IDS_MSG_STATUSBAR_FAILED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_TABBEDMDIMANAGER_FAILED {
            get {
                return ResourceManager.GetString("IDS_MSG_TABBEDMDIMANAGER_FAILED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_TABWORKSPACE_FAILED {
            get {
                return ResourceManager.GetString("IDS_MSG_TABWORKSPACE_FAILED", resourceCulture);
            }
        }
        
        internal static string IDS_NEW {
            get {
                return ResourceManager.GetString("IDS_NEW", resourceCulture);
            }
        }
        
        internal static string IDS_NOT_ALL_RECORDERS_ACTIVE {
            get {
                return ResourceManager.GetString("IDS_NOT_ALL_RECORDERS_ACTIVE", resourceCulture);
            }
        }
        
        internal static string IDS_NOT_PROFILED {
            get {
                return ResourceManager.GetString("IDS_NOT_PROFILED", resourceCulture);
            }
        }
        
        internal static string IDS_OFF {
            get {
                return ResourceManager.GetString("IDS_OFF", resourceCulture);
            }
        }
        
        internal static string IDS_OFFLINE {
            get {
                return ResourceManager.GetString("IDS_OFFLINE", resourceCulture);
            }
        }
        
        internal static string IDS_OFFLINE_FILE_NO_CREATE {
            get {
                return ResourceManager.GetString("IDS_OFFLINE_FILE_NO_CREATE", resourceCulture);
            }
        }
        
        internal static string IDS_OFFLINE_FILTER {
            get {
                return ResourceManager.GetString("IDS_OFFLINE_FILTER", resourceCulture);
            }
        }
        
        internal static string IDS_OFFLINE_TITLE {
            get {
                return ResourceManager.GetString("IDS_OFFLINE_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_ON {
            get {
                return ResourceManager.GetString("IDS_ON", resourceCulture);
            }
        }
        
        internal static string IDS_OPEN_EXPERIMENT_ERROR {
            get {
                return ResourceManager.GetString("IDS_OPEN_EXPERIMENT_ERROR", resourceCulture);
            }
        }
        
        internal static string IDS_OPENVWB_CATEGORY {
            get {
                return ResourceManager.GetString("IDS_OPENVWB_CATEGORY", resourceCulture);
            }
        }
        
        internal static string IDS_OPENVWB_EMPTYNAME {
            get {
                return ResourceManager.GetString("IDS_OPENVWB_EMPTYNAME", resourceCulture);
            }
        }
        
        internal static string IDS_OPENVWB_OPENING_FILE {
            get {
                return ResourceManager.GetString("IDS_OPENVWB_OPENING_FILE", resourceCulture);
            }
        }
        
        internal static string IDS_OPENVWB_SCRIPTTEXT {
            get {
                return ResourceManager.GetString("IDS_OPENVWB_SCRIPTTEXT", resourceCulture);
            }
        }
        
        internal static string IDS_OPENWORKBENCH_TITLE {
            get {
                return ResourceManager.GetString("IDS_OPENWORKBENCH_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_PARAMCHARS {
            get {
                return ResourceManager.GetString("IDS_PARAMCHARS", resourceCulture);
            }
        }
        
        internal static string IDS_PATH {
            get {
                return ResourceManager.GetString("IDS_PATH", resourceCulture);
            }
        }
        
        internal static string IDS_PATH_NOT_EXIST_CREATE_CAPTION {
            get {
                return ResourceManager.GetString("IDS_PATH_NOT_EXIST_CREATE_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_PATH_NOT_EXIST_CREATE_CONTENT {
            get {
                return ResourceManager.GetString("IDS_PATH_NOT_EXIST_CREATE_CONTENT", resourceCulture);
            }
        }
        
        internal static string IDS_PATH_NOT_EXIST_CREATE_MAIN {
            get {
                return ResourceManager.GetString("IDS_PATH_NOT_EXIST_CREATE_MAIN", resourceCulture);
            }
        }
        
        internal static string IDS_PATH_OR_FILE_INVALID {
            get {
                return ResourceManager.GetString("IDS_PATH_OR_FILE_INVALID", resourceCulture);
            }
        }
        
        internal static string IDS_PC_STORAGE_LOCATION {
            get {
                return ResourceManager.GetString("IDS_PC_STORAGE_LOCATION", resourceCulture);
            }
        }
        
        internal static string IDS_PERCEPTION_DESK_COMP_NOT_ENABLED {
            get {
                return ResourceManager.GetString("IDS_PERCEPTION_DESK_COMP_NOT_ENABLED", resourceCulture);
            }
        }
        
        internal static string IDS_PERCEPTION_DESK_COMP_NOT_ENABLED_NOTIFY {
            get {
                return ResourceManager.GetString("IDS_PERCEPTION_DESK_COMP_NOT_ENABLED_NOTIFY", resourceCulture);
            }
        }
        
        internal static string IDS_PERCEPTION_DIRECT3DWARN_MULTIPLEREFRESHRATES {
            get {
                return ResourceManager.GetString("IDS_PERCEPTION_DIRECT3DWARN_MULTIPLEREFRESHRATES", resourceCulture);
            }
        }
        
        internal static string IDS_PERCEPTION_DIRECT3DWARN_MULTIPLEREFRESHRATES_NOTIFY {
            get {
                return ResourceManager.GetString("IDS_PERCEPTION_DIRECT3DWARN_MULTIPLEREFRESHRATES_NOTIFY", resourceCulture);
            }
        }
        
        internal static string IDS_PERCEPTION_DIRECT3DWARN_TITLE_MULTIPLEREFRESHRATES {
            get {
                return ResourceManager.GetString("IDS_PERCEPTION_DIRECT3DWARN_TITLE_MULTIPLEREFRESHRATES", resourceCulture);
            }
        }
        
        internal static string IDS_PERCEPTION_NO_ENTERPRISE_DIAG_CAP {
            get {
                return ResourceManager.GetString("IDS_PERCEPTION_NO_ENTERPRISE_DIAG_CAP", resourceCulture);
            }
        }
        
        internal static string IDS_PERCEPTION_NO_ENTERPRISE_DIAG_MES {
            get {
                return ResourceManager.GetString("IDS_PERCEPTION_NO_ENTERPRISE_DIAG_MES", resourceCulture);
            }
        }
        
        internal static string IDS_PERCEPTION_VIDEO_DIAG_MES {
            get {
                return ResourceManager.GetString("IDS_PERCEPTION_VIDEO_DIAG_MES", resourceCulture);
            }
        }
        
        internal static string IDS_PERCEPTION_VIDEO_DIAG_TITLE {
            get {
                return ResourceManager.GetString("IDS_PERCEPTION_VIDEO_DIAG_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_PERCEPTION_VIDEO_DRV_MSG {
            get {
                return ResourceManager.GetString("IDS_PERCEPTION_VIDEO_DRV_MSG", resourceCulture);
            }
        }
        
        internal static string IDS_PERCEPTION_VIDEO_DRV_TITLE {
            get {
                return ResourceManager.GetString("IDS_PERCEPTION_VIDEO_DRV_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_PERFORMANCE {
            get {
                return ResourceManager.GetString("IDS_PERFORMANCE", resourceCulture);
            }
        }
        
        internal static string IDS_PLATFORMTYPE_FILENAME {
            get {
                return ResourceManager.GetString("IDS_PLATFORMTYPE_FILENAME", resourceCulture);
            }
        }
        
        internal static string IDS_POWERDOWNTYPE_BATTERY_LOW {
            get {
                return ResourceManager.GetString("IDS_POWERDOWNTYPE_BATTERY_LOW", resourceCulture);
            }
        }
        
        internal static string IDS_POWERDOWNTYPE_FORMATREBOOT {
            get {
                return ResourceManager.GetString("IDS_POWERDOWNTYPE_FORMATREBOOT", resourceCulture);
            }
        }
        
        internal static string IDS_POWERDOWNTYPE_MANUAL {
            get {
                return ResourceManager.GetString("IDS_POWERDOWNTYPE_MANUAL", resourceCulture);
            }
        }
        
        internal static string IDS_POWERDOWNTYPE_MANUAL_1MINUTE {
            get {
                return ResourceManager.GetString("IDS_POWERDOWNTYPE_MANUAL_1MINUTE", resourceCulture);
            }
        }
        
        internal static string IDS_POWERDOWNTYPE_OVERTEMPERATURE {
            get {
                return ResourceManager.GetString("IDS_POWERDOWNTYPE_OVERTEMPERATURE", resourceCulture);
            }
        }
        
        internal static string IDS_POWERDOWNTYPE_OVERVOLTAGE {
            get {
                return ResourceManager.GetString("IDS_POWERDOWNTYPE_OVERVOLTAGE", resourceCulture);
            }
        }
        
        internal static string IDS_POWERDOWNTYPE_REBOOT {
            get {
                return ResourceManager.GetString("IDS_POWERDOWNTYPE_REBOOT", resourceCulture);
            }
        }
        
        internal static string IDS_POWERDOWNTYPE_UNDERVOLTAGE {
            get {
                return ResourceManager.GetString("IDS_POWERDOWNTYPE_UNDERVOLTAGE", resourceCulture);
            }
        }
        
        internal static string IDS_PRINTING_TO {
            get {
                return ResourceManager.GetString("IDS_PRINTING_TO", resourceCulture);
            }
        }
        
        internal static string IDS_QUICKSTART_INFORMATION {
            get {
                return ResourceManager.GetString("IDS_QUICKSTART_INFORMATION", resourceCulture);
            }
        }
        
        internal static string IDS_QUICKSTART_NODEFAULT {
            get {
                return ResourceManager.GetString("IDS_QUICKSTART_NODEFAULT", resourceCulture);
            }
        }
        
        internal static string IDS_RECORDING_VOICEMARK {
            get {
                return ResourceManager.GetString("IDS_RECORDING_VOICEMARK", resourceCulture);
            }
        }
        
        internal static string IDS_RECOVERY_CAPTION {
            get {
                return ResourceManager.GetString("IDS_RECOVERY_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_RECOVERY_MESSAGE_INVALID {
            get {
                return ResourceManager.GetString("IDS_RECOVERY_MESSAGE_INVALID", resourceCulture);
            }
        }
        
        internal static string IDS_RECOVERY_MESSAGE_VALID {
            get {
                return ResourceManager.GetString("IDS_RECOVERY_MESSAGE_VALID", resourceCulture);
            }
        }
        
        internal static string IDS_RECOVERY_VWB_FILENAME {
            get {
                return ResourceManager.GetString("IDS_RECOVERY_VWB_FILENAME", resourceCulture);
            }
        }
        
        internal static string IDS_RECPREF_MULTIFILE {
            get {
                return ResourceManager.GetString("IDS_RECPREF_MULTIFILE", resourceCulture);
            }
        }
        
        internal static string IDS_RECPREF_SINGLEFILE {
            get {
                return ResourceManager.GetString("IDS_RECPREF_SINGLEFILE", resourceCulture);
            }
        }
        
        internal static string IDS_RECPREF_SPLITRECORDING {
            get {
                return ResourceManager.GetString("IDS_RECPREF_SPLITRECORDING", resourceCulture);
            }
        }
        
        internal static string IDS_RECPREF_STARTSUSPENDED {
            get {
                return ResourceManager.GetString("IDS_RECPREF_STARTSUSPENDED", resourceCulture);
            }
        }
        
        internal static string IDS_RECPREF_STORESETTINGS {
            get {
                return ResourceManager.GetString("IDS_RECPREF_STORESETTINGS", resourceCulture);
            }
        }
        
        internal static string IDS_RELEASE_NOTES_NOTFOUND {
            get {
                return ResourceManager.GetString("IDS_RELEASE_NOTES_NOTFOUND", resourceCulture);
            }
        }
        
        internal static string IDS_REPORT_CURSOR_TABLE {
            get {
                return ResourceManager.GetString("IDS_REPORT_CURSOR_TABLE", resourceCulture);
            }
        }
        
        internal static string IDS_REPORT_FOOTER_LEFT {
            get {
                return ResourceManager.GetString("IDS_REPORT_FOOTER_LEFT", resourceCulture);
            }
        }
        
        internal static string IDS_REPORT_FOOTER_RIGHT {
            get {
                return ResourceManager.GetString("IDS_REPORT_FOOTER_RIGHT", resourceCulture);
            }
        }
        
        internal static string IDS_REPORT_HEADER_LEFT {
            get {
                return ResourceManager.GetString("IDS_REPORT_HEADER_LEFT", resourceCulture);
            }
        }
        
        internal static string IDS_REPORT_HEADER_RIGHT {
            get {
                return ResourceManager.GetString("IDS_REPORT_HEADER_RIGHT", resourceCulture);
            }
        }
        
        internal static string IDS_REPORT_METER_BETWEEN_CURSORS {
            get {
                return ResourceManager.GetString("IDS_REPORT_METER_BETWEEN_CURSORS", resourceCulture);
            }
        }
        
        internal static string IDS_REPORT_METER_FULL_REVIEW {
            get {
                return ResourceManager.GetString("IDS_REPORT_METER_FULL_REVIEW", resourceCulture);
            }
        }
        
        internal static string IDS_REPORT_METER_PARTIAL_RECORDING {
            get {
                return ResourceManager.GetString("IDS_REPORT_METER_PARTIAL_RECORDING", resourceCulture);
            }
        }
        
        internal static string IDS_REPORT_METER_VALUES {
            get {
                return ResourceManager.GetString("IDS_REPORT_METER_VALUES", resourceCulture);
            }
        }
        
        internal static string IDS_RESTRICTIONS_CAPTION {
            get {
                return ResourceManager.GetString("IDS_RESTRICTIONS_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_RESTRICTIONS_CONTROL {
            get {
                return ResourceManager.GetString("IDS_RESTRICTIONS_CONTROL", resourceCulture);
            }
        }
        
        internal static string IDS_RESTRICTIONS_HELP {
            get {
                return ResourceManager.GetString("IDS_RESTRICTIONS_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_RESTRICTIONS_MENU {
            get {
                return ResourceManager.GetString("IDS_RESTRICTIONS_MENU", resourceCulture);
            }
        }
        
        internal static string IDS_RESTRICTIONS_RESET {
            get {
                return ResourceManager.GetString("IDS_RESTRICTIONS_RESET", resourceCulture);
            }
        }
        
        internal static string IDS_RTLoad_ALL_Filter {
            get {
                return ResourceManager.GetString("IDS_RTLoad_ALL_Filter", resourceCulture);
            }
        }
        
        internal static string IDS_RTLoad_ASCIIFilter {
            get {
                return ResourceManager.GetString("IDS_RTLoad_ASCIIFilter", resourceCulture);
            }
        }
        
        internal static string IDS_RTLoad_EXCELFilter {
            get {
                return ResourceManager.GetString("IDS_RTLoad_EXCELFilter", resourceCulture);
            }
        }
        
        internal static string IDS_RTLoad_File_Can_Not_Be_Found {
            get {
                return ResourceManager.GetString("IDS_RTLoad_File_Can_Not_Be_Found", resourceCulture);
            }
        }
        
        internal static string IDS_RTLoad_Help1 {
            get {
                return ResourceManager.GetString("IDS_RTLoad_Help1", resourceCulture);
            }
        }
        
        internal static string IDS_RTLoad_Help2 {
            get {
                return ResourceManager.GetString("IDS_RTLoad_Help2", resourceCulture);
            }
        }
        
        internal static string IDS_RTLoad_MSG1 {
            get {
                return ResourceManager.GetString("IDS_RTLoad_MSG1", resourceCulture);
            }
        }
        
        internal static string IDS_RTLoad_MSG2 {
            get {
                return ResourceManager.GetString("IDS_RTLoad_MSG2", resourceCulture);
            }
        }
        
        internal static string IDS_RTLoad_NewFile_Title {
            get {
                return ResourceManager.GetString("IDS_RTLoad_NewFile_Title", resourceCulture);
            }
        }
        
        internal static string IDS_RTLoad_No_Mainframes_Available {
            get {
                return ResourceManager.GetString("IDS_RTLoad_No_Mainframes_Available", resourceCulture);
            }
        }
        
        internal static string IDS_RTLoad_NotIdle {
            get {
                return ResourceManager.GetString("IDS_RTLoad_NotIdle", resourceCulture);
            }
        }
        
        internal static string IDS_RTLoad_Text {
            get {
                return ResourceManager.GetString("IDS_RTLoad_Text", resourceCulture);
            }
        }
        
        internal static string IDS_RTLoadSave_Category {
            get {
                return ResourceManager.GetString("IDS_RTLoadSave_Category", resourceCulture);
            }
        }
        
        internal static string IDS_RTS_DRIVER_CAPTION {
            get {
                return ResourceManager.GetString("IDS_RTS_DRIVER_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_RTS_DRIVER_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_RTS_DRIVER_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_RTSave_DirectoryDoesNotExist {
            get {
                return ResourceManager.GetString("IDS_RTSave_DirectoryDoesNotExist", resourceCulture);
            }
        }
        
        internal static string IDS_RTSave_FileAlreadyExists {
            get {
                return ResourceManager.GetString("IDS_RTSave_FileAlreadyExists", resourceCulture);
            }
        }
        
        internal static string IDS_RTSave_FileAlreadyExists2 {
            get {
                return ResourceManager.GetString("IDS_RTSave_FileAlreadyExists2", resourceCulture);
            }
        }
        
        internal static string IDS_RTSave_Help1 {
            get {
                return ResourceManager.GetString("IDS_RTSave_Help1", resourceCulture);
            }
        }
        
        internal static string IDS_RTSave_Help1b {
            get {
                return ResourceManager.GetString("IDS_RTSave_Help1b", resourceCulture);
            }
        }
        
        internal static string IDS_RTSave_Help2 {
            get {
                return ResourceManager.GetString("IDS_RTSave_Help2", resourceCulture);
            }
        }
        
        internal static string IDS_RTSave_Help2b {
            get {
                return ResourceManager.GetString("IDS_RTSave_Help2b", resourceCulture);
            }
        }
        
        internal static string IDS_RTSave_NewFile_Title {
            get {
                return ResourceManager.GetString("IDS_RTSave_NewFile_Title", resourceCulture);
            }
        }
        
        internal static string IDS_RTSave_No_Folder_name_entered {
            get {
                return ResourceManager.GetString("IDS_RTSave_No_Folder_name_entered", resourceCulture);
            }
        }
        
        internal static string IDS_RTSave_NoRealTimeFormulasToBeExported {
            get {
                return ResourceManager.GetString("IDS_RTSave_NoRealTimeFormulasToBeExported", resourceCulture);
            }
        }
        
        internal static string IDS_RTSave_Overwrite_File {
            get {
                return ResourceManager.GetString("IDS_RTSave_Overwrite_File", resourceCulture);
            }
        }
        
        internal static string IDS_RTSave_Text {
            get {
                return ResourceManager.GetString("IDS_RTSave_Text", resourceCulture);
            }
        }
        
        internal static string IDS_SAVE_EXPERIMENT_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SAVE_EXPERIMENT_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SAVE_EXPERIMENT_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SAVE_EXPERIMENT_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SAVE_EXPERIMENT_SUCCES_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SAVE_EXPERIMENT_SUCCES_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SAVE_OVERWRITE_MSG {
            get {
                return ResourceManager.GetString("IDS_SAVE_OVERWRITE_MSG", resourceCulture);
            }
        }
        
        internal static string IDS_SAVE_SETUP_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SAVE_SETUP_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_SAVEWORKBENCH_TITLE {
            get {
                return ResourceManager.GetString("IDS_SAVEWORKBENCH_TITLE", resourceCulture);
            }
        }
        
        internal static string IDS_SAVING_SETTINGS {
            get {
                return ResourceManager.GetString("IDS_SAVING_SETTINGS", resourceCulture);
            }
        }
        
        internal static string IDS_SAVING_WORKBENCH {
            get {
                return ResourceManager.GetString("IDS_SAVING_WORKBENCH", resourceCulture);
            }
        }
        
        internal static string IDS_SAVINGCOPYAS_ACTIVE {
            get {
                return ResourceManager.GetString("IDS_SAVINGCOPYAS_ACTIVE", resourceCulture);
            }
        }
        
        internal static string IDS_SCALINGWARNING {
            get {
                return ResourceManager.GetString("IDS_SCALINGWARNING", resourceCulture);
            }
        }
        
        internal static string IDS_SENSOR_CAL_DATE_EXPIRED_TEXT {
            get {
                return ResourceManager.GetString("IDS_SENSOR_CAL_DATE_EXPIRED_TEXT", resourceCulture);
            }
        }
        
        internal static string IDS_SENSORMANAGEMENT_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SENSORMANAGEMENT_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SETSPAN_NO_CHANNEKS_CONNECTED {
            get {
                return ResourceManager.GetString("IDS_SETSPAN_NO_CHANNEKS_CONNECTED", resourceCulture);
            }
        }
        
        internal static string IDS_SETSPAN_NO_CHANNEKS_FOUND {
            get {
                return ResourceManager.GetString("IDS_SETSPAN_NO_CHANNEKS_FOUND", resourceCulture);
            }
        }
        
        internal static string IDS_SETSPAN_SCRIPTHELPTEXT {
            get {
                return ResourceManager.GetString("IDS_SETSPAN_SCRIPTHELPTEXT", resourceCulture);
            }
        }
        
        internal static string IDS_SETSPAN_SCRIPTTEXT {
            get {
                return ResourceManager.GetString("IDS_SETSPAN_SCRIPTTEXT", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_APP_GENERAL {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_APP_GENERAL", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_APP_PERCEPTION_KEYS {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_APP_PERCEPTION_KEYS", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_APP_RECORDINGS {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_APP_RECORDINGS", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_APP_REMOTING {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_APP_REMOTING", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_APP_SECURITY {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_APP_SECURITY", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_APP_SENSORS {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_APP_SENSORS", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_APP_STARTUP {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_APP_STARTUP", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_APP_SWEEPUNITS {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_APP_SWEEPUNITS", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_APP_VIDEO_GENERAL {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_APP_VIDEO_GENERAL", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_APP_VIDEO_RESULTS {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_APP_VIDEO_RESULTS", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_APP_WAKEONLAN {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_APP_WAKEONLAN", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_APP_WARNINGS {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_APP_WARNINGS", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_APP_WORKBENCH {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_APP_WORKBENCH", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_DISPLAY_ANNOTATION {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_DISPLAY_ANNOTATION", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_DISPLAY_AUTOLAYOUT {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_DISPLAY_AUTOLAYOUT", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_DISPLAY_GRAPHICS {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_DISPLAY_GRAPHICS", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_DISPLAY_LAYOUT {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_DISPLAY_LAYOUT", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_DISPLAY_YANNOTATION {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_DISPLAY_YANNOTATION", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_DISPLAY_ZOOMSTYLE {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_DISPLAY_ZOOMSTYLE", resourceCulture);
            }
        }
        
        internal static string IDS_SETTINGS_USERTABLE_SETUP {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_USERTABLE_SETUP", resourceCulture);
            }
        }
        
        internal static string IDS_SHEET_DEFAULT_NOTVISIBLE {
            get {
                return ResourceManager.GetString("IDS_SHEET_DEFAULT_NOTVISIBLE", resourceCulture);
            }
        }
        
        internal static string IDS_SHEET_DEFAULT_UNLOADED {
            get {
                return ResourceManager.GetString("IDS_SHEET_DEFAULT_UNLOADED", resourceCulture);
            }
        }
        
        internal static string IDS_SHEET_DEFAULT_VISIBLE {
            get {
                return ResourceManager.GetString("IDS_SHEET_DEFAULT_VISIBLE", resourceCulture);
            }
        }
        
        internal static string IDS_SHEET_GROUP_CSI {
            get {
                return ResourceManager.GetString("IDS_SHEET_GROUP_CSI", resourceCulture);
            }
        }
        
        internal static string IDS_SHEET_GROUP_STANDARD {
            get {
                return ResourceManager.GetString("IDS_SHEET_GROUP_STANDARD", resourceCulture);
            }
        }
        
        internal static string IDS_SHEET_STATUS_NOTVISIBLE {
            get {
                return ResourceManager.GetString("IDS_SHEET_STATUS_NOTVISIBLE", resourceCulture);
            }
        }
        
        internal static string IDS_SHEET_STATUS_UNLOADED {
            get {
                return ResourceManager.GetString("IDS_SHEET_STATUS_UNLOADED", resourceCulture);
            }
        }
        
        internal static string IDS_SHEET_STATUS_VISIBLE {
            get {
                return ResourceManager.GetString("IDS_SHEET_STATUS_VISIBLE", resourceCulture);
            }
        }
        
        internal static string IDS_SHEETS_CREATABLE {
            get {
                return ResourceManager.GetString("IDS_SHEETS_CREATABLE", resourceCulture);
            }
        }
        
        internal static string IDS_SHEETS_NO_DESCRIPTION {
            get {
                return ResourceManager.GetString("IDS_SHEETS_NO_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SPLASH_CREATINGSHEET {
            get {
                return ResourceManager.GetString("IDS_SPLASH_CREATINGSHEET", resourceCulture);
            }
        }
        
        internal static string IDS_SPLASH_LOADINGSHEETS {
            get {
                return ResourceManager.GetString("IDS_SPLASH_LOADINGSHEETS", resourceCulture);
            }
        }
        
        internal static string IDS_STATUS_COPYINGRECORDING {
            get {
                return ResourceManager.GetString("IDS_STATUS_COPYINGRECORDING", resourceCulture);
            }
        }
        
        internal static string IDS_STATUS_HELP {
            get {
                return ResourceManager.GetString("IDS_STATUS_HELP", resourceCulture);
            }
        }
        
        internal static string IDS_STATUS_HELP_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_STATUS_HELP_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string IDS_STATUS_NO_ACCURATE_MASTER {
            get {
                return ResourceManager.GetString("IDS_STATUS_NO_ACCURATE_MASTER", resourceCulture);
            }
        }
        
        internal static string IDS_STATUS_UNKNOWN_ACCURATE_MASTER {
            get {
                return ResourceManager.GetString("IDS_STATUS_UNKNOWN_ACCURATE_MASTER", resourceCulture);
            }
        }
        
        internal static string IDS_STATUSBAR_RECENTNOTIFICATIONS {
            get {
                return ResourceManager.GetString("IDS_STATUSBAR_RECENTNOTIFICATIONS", resourceCulture);
            }
        }
        
        internal static string IDS_STORAGE_DEVICE {
            get {
                return ResourceManager.GetString("IDS_STORAGE_DEVICE", resourceCulture);
            }
        }
        
        internal static string IDS_SWITCH_TO_IP_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SWITCH_TO_IP_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_SWITCH_TO_IP_QUESTION {
            get {
                return ResourceManager.GetString("IDS_SWITCH_TO_IP_QUESTION", resourceCulture);
            }
        }
        
        internal static string IDS_SWITCH_USER_MODE_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SWITCH_USER_MODE_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_TC_TEMPERATURE_RANGE_TO {
            get {
                return ResourceManager.GetString("IDS_TC_TEMPERATURE_RANGE_TO", resourceCulture);
            }
        }
        
        internal static string IDS_TEMPERATURE_CELSIUS_SYMBOL {
            get {
                return ResourceManager.GetString("IDS_TEMPERATURE_CELSIUS_SYMBOL", resourceCulture);
            }
        }
        
        internal static string IDS_TEMPERATURE_FAHRENHEIT_SYMBOL {
            get {
                return ResourceManager.GetString("IDS_TEMPERATURE_FAHRENHEIT_SYMBOL", resourceCulture);
            }
        }
        
        internal static string IDS_TESTRESULT_ADVICE {
            get {
                return ResourceManager.GetString("IDS_TESTRESULT_ADVICE", resourceCulture);
            }
        }
        
        internal static string IDS_TESTRESULT_FAILED {
            get {
                return ResourceManager.GetString("IDS_TESTRESULT_FAILED", resourceCulture);
            }
        }
        
        internal static string IDS_TESTRESULT_SUCCEEDED {
            get {
                return ResourceManager.GetString("IDS_TESTRESULT_SUCCEEDED", resourceCulture);
            }
        }
        
        internal static string IDS_TYPE {
            get {
                return ResourceManager.GetString("IDS_TYPE", resourceCulture);
            }
        }
        
        internal static string IDS_UIMODE_AUTO {
            get {
                return ResourceManager.GetString("IDS_UIMODE_AUTO", resourceCulture);
            }
        }
        
        internal static string IDS_UIMODE_INSTRUMENTPANEL {
            get {
                return ResourceManager.GetString("IDS_UIMODE_INSTRUMENTPANEL", resourceCulture);
            }
        }
        
        internal static string IDS_UIMODE_STANDARD {
            get {
                return ResourceManager.GetString("IDS_UIMODE_STANDARD", resourceCulture);
            }
        }
        
        internal static string IDS_UNTITLED {
            get {
                return ResourceManager.GetString("IDS_UNTITLED", resourceCulture);
            }
        }
        
        internal static string IDS_UPGRADE_NOT_FOUND_CAPTION {
            get {
                return ResourceManager.GetString("IDS_UPGRADE_NOT_FOUND_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_UPGRADE_NOT_FOUND_TEXT {
            get {
                return ResourceManager.GetString("IDS_UPGRADE_NOT_FOUND_TEXT", resourceCulture);
            }
        }
        
        internal static string IDS_UPGRADE_SEARCH_CAPTION {
            get {
                return ResourceManager.GetString("IDS_UPGRADE_SEARCH_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_UPGRADE_SEARCH_TEXT {
            get {
                return ResourceManager.GetString("IDS_UPGRADE_SEARCH_TEXT", resourceCulture);
            }
        }
        
        internal static string IDS_UPGRADE_UPDATE_CAPTION {
            get {
                return ResourceManager.GetString("IDS_UPGRADE_UPDATE_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_UPGRADE_UPDATE_EXPIRED {
            get {
                return ResourceManager.GetString("IDS_UPGRADE_UPDATE_EXPIRED", resourceCulture);
            }
        }
        
        internal static string IDS_UPGRADE_UPDATE_EXPIRED_CAPTION {
            get {
                return ResourceManager.GetString("IDS_UPGRADE_UPDATE_EXPIRED_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDS_UPGRADE_UPDATE_TEXT {
            get {
                return ResourceManager.GetString("IDS_UPGRADE_UPDATE_TEXT", resourceCulture);
            }
        }
        
        internal static string IDS_USERKEYS {
            get {
                return ResourceManager.GetString("IDS_USERKEYS", resourceCulture);
            }
        }
        
        internal static string IDS_USERKEYWINDOW_DELETE_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_USERKEYWINDOW_DELETE_MESSAGE", resourceCulture);
            }
        }
        
        internal static string IDS_USERMODE_ADVANCED {
            get {
                return ResourceManager.GetString("IDS_USERMODE_ADVANCED", resourceCulture);
            }
        }
        
        internal static string IDS_USERMODE_CONTINUOUS {
            get {
                return ResourceManager.GetString("IDS_USERMODE_CONTINUOUS", resourceCulture);
            }
        }
        
        internal static string IDS_USERMODE_DUAL {
            get {
                return ResourceManager.GetString("IDS_USERMODE_DUAL", resourceCulture);
            }
        }
        
        internal static string IDS_USERMODE_MULTISHOT {
            get {
                return ResourceManager.GetString("IDS_USERMODE_MULTISHOT", resourceCulture);
            }
        }
        
        internal static string IDS_USERMODE_REVIEW {
            get {
                return ResourceManager.GetString("IDS_USERMODE_REVIEW", resourceCulture);
            }
        }
        
        internal static string IDS_USERMODE_SINGLESHOT {
            get {
                return ResourceManager.GetString("IDS_USERMODE_SINGLESHOT", resourceCulture);
            }
        }
        
        internal static string IDS_USERMODE_SLOWFASTSWEEP {
            get {
                return ResourceManager.GetString("IDS_USERMODE_SLOWFASTSWEEP", resourceCulture);
            }
        }
        
        internal static string IDS_VWB_LOAD_INVALID_USERMODE {
            get {
                return ResourceManager.GetString("IDS_VWB_LOAD_INVALID_USERMODE", resourceCulture);
            }
        }
        
        internal static string IDS_VWB_LOAD_INVALIDKEYDATA {
            get {
                return ResourceManager.GetString("IDS_VWB_LOAD_INVALIDKEYDATA", resourceCulture);
            }
        }
        
        internal static string IDS_VWB_LOAD_MULTIWORKBOOK {
            get {
                return ResourceManager.GetString("IDS_VWB_LOAD_MULTIWORKBOOK", resourceCulture);
            }
        }
        
        internal static string IDS_VWB_LOAD_SLOWFASTSWEEP_DEPRECATED {
            get {
                return ResourceManager.GetString("IDS_VWB_LOAD_SLOWFASTSWEEP_DEPRECATED", resourceCulture);
            }
        }
        
        internal static string IDS_VWB_LOAD_SLOWFASTSWEEP_UNSUPPORTED {
            get {
                return ResourceManager.GetString("IDS_VWB_LOAD_SLOWFASTSWEEP_UNSUPPORTED", resourceCulture);
            }
        }
        
        internal static string IDS_VWB_LOAD_UNKNOWNERROR {
            get {
                return ResourceManager.GetString("IDS_VWB_LOAD_UNKNOWNERROR", resourceCulture);
            }
        }
        
        internal static string IDS_VWB_LOAD_USERMODE_ERROR {
            get {
                return ResourceManager.GetString("IDS_VWB_LOAD_USERMODE_ERROR", resourceCulture);
            }
        }
        
        internal static string IDS_VWB_LOAD_USERMODE_TRYLOAD {
            get {
                return ResourceManager.GetString("IDS_VWB_LOAD_USERMODE_TRYLOAD", resourceCulture);
            }
        }
        
        internal static string IDS_VWB_LOADERROR {
            get {
                return ResourceManager.GetString("IDS_VWB_LOADERROR", resourceCulture);
            }
        }
        
        internal static string IDS_WARNING_BUSY_RECORDING_LOAD {
            get {
                return ResourceManager.GetString("IDS_WARNING_BUSY_RECORDING_LOAD", resourceCulture);
            }
        }
        
        internal static string IDS_WARNING_BUSY_RECORDING_NEW {
            get {
                return ResourceManager.GetString("IDS_WARNING_BUSY_RECORDING_NEW", resourceCulture);
            }
        }
        
        internal static string IDS_WARNING_BUSY_STORING_LOAD {
            get {
                return ResourceManager.GetString("IDS_WARNING_BUSY_STORING_LOAD", resourceCulture);
            }
        }
        
        internal static string IDS_WARNING_BUSY_STORING_NEW {
            get {
                return ResourceManager.GetString("IDS_WARNING_BUSY_STORING_NEW", resourceCulture);
            }
        }
        
        internal static string IDS_WARNING_BUSY_UNKNOWN {
            get {
                return ResourceManager.GetString("IDS_WARNING_BUSY_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string IDS_WARNING_OFFLINEMODE {
            get {
                return ResourceManager.GetString("IDS_WARNING_OFFLINEMODE", resourceCulture);
            }
        }
        
        internal static string IDS_WARNING_PROCESS_AUDIODG_TOO_BIG {
            get {
                return ResourceManager.GetString("IDS_WARNING_PROCESS_AUDIODG_TOO_BIG", resourceCulture);
            }
        }
        
        internal static string IDS_WINDOWS_2000_WARNING {
            get {
                return ResourceManager.GetString("IDS_WINDOWS_2000_WARNING", resourceCulture);
            }
        }
        
        internal static string IDS_WOL_DAYS {
            get {
                return ResourceManager.GetString("IDS_WOL_DAYS", resourceCulture);
            }
        }
        
        internal static string IDS_WOL_DISABLED {
            get {
                return ResourceManager.GetString("IDS_WOL_DISABLED", resourceCulture);
            }
        }
        
        internal static string IDS_WORKBENCH_FILTER_LOAD {
            get {
                return ResourceManager.GetString("IDS_WORKBENCH_FILTER_LOAD", resourceCulture);
            }
        }
        
        internal static string IDS_WORKBENCH_FILTER_SAVE {
            get {
                return ResourceManager.GetString("IDS_WORKBENCH_FILTER_SAVE", resourceCulture);
            }
        }
        
        internal static string IncorrectSheetName {
            get {
                return ResourceManager.GetString("IncorrectSheetName", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap load_settings_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("load_settings_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string LR_LoadRecording {
            get {
                return ResourceManager.GetString("LR_LoadRecording", resourceCulture);
            }
        }
        
        internal static string LR_OpenFilter {
            get {
                return ResourceManager.GetString("LR_OpenFilter", resourceCulture);
            }
        }
        
        internal static string LR_Reference {
            get {
                return ResourceManager.GetString("LR_Reference", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Icon mainicon {
            get {
                object obj = ResourceManager.GetObject("mainicon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap MessageDialog32x32 {
            get {
                object obj = ResourceManager.GetObject("MessageDialog32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap meters_dummy {
            get {
                object obj = ResourceManager.GetObject("meters_dummy", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string MSG_Can_Not_Continue_File_Not_Exist {
            get {
                return ResourceManager.GetString("MSG_Can_Not_Continue_File_Not_Exist", resourceCulture);
            }
        }
        
        internal static string MSG_File_Already_Exists {
            get {
                return ResourceManager.GetString("MSG_File_Already_Exists", resourceCulture);
            }
        }
        
        internal static string MSG_File_Can_Not_Be_Deleted {
            get {
                return ResourceManager.GetString("MSG_File_Can_Not_Be_Deleted", resourceCulture);
            }
        }
        
        internal static string MSG_File_NotAccessible {
            get {
                return ResourceManager.GetString("MSG_File_NotAccessible", resourceCulture);
            }
        }
        
        internal static string MSG_Restore_Keys_From_XML_File {
            get {
                return ResourceManager.GetString("MSG_Restore_Keys_From_XML_File", resourceCulture);
            }
        }
        
        internal static string MSG_SavePerception_Keys {
            get {
                return ResourceManager.GetString("MSG_SavePerception_Keys", resourceCulture);
            }
        }
        
        internal static string MSG_Title_Restore_Keys {
            get {
                return ResourceManager.GetString("MSG_Title_Restore_Keys", resourceCulture);
            }
        }
        
        internal static string MSG_Title_SaveKeys {
            get {
                return ResourceManager.GetString("MSG_Title_SaveKeys", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap NotificationIcon_13x13 {
            get {
                object obj = ResourceManager.GetObject("NotificationIcon_13x13", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap NotificationIcon_32x32 {
            get {
                object obj = ResourceManager.GetObject("NotificationIcon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap OpenVWB32x32 {
            get {
                object obj = ResourceManager.GetObject("OpenVWB32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Padlock_close_13x13 {
            get {
                object obj = ResourceManager.GetObject("Padlock_close_13x13", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap PerceptionLogo_40x40 {
            get {
                object obj = ResourceManager.GetObject("PerceptionLogo_40x40", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap ProcessDisplay_32x32 {
            get {
                object obj = ResourceManager.GetObject("ProcessDisplay_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Properties {
            get {
                object obj = ResourceManager.GetObject("Properties", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon Revert_lifebelt {
            get {
                object obj = ResourceManager.GetObject("Revert_lifebelt", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static string SavingLoadingRealTimeFormulas {
            get {
                return ResourceManager.GetString("SavingLoadingRealTimeFormulas", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap Span32x32 {
            get {
                object obj = ResourceManager.GetObject("Span32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap StartUpHeader {
            get {
                object obj = ResourceManager.GetObject("StartUpHeader", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon system_icon_instrument_panel {
            get {
                object obj = ResourceManager.GetObject("system_icon_instrument_panel", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Toolbar_icon1_Print {
            get {
                object obj = ResourceManager.GetObject("Toolbar_icon1_Print", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Toolbar_icon15_CopyRecording {
            get {
                object obj = ResourceManager.GetObject("Toolbar_icon15_CopyRecording", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Toolbar_icon1a_PrintSettings {
            get {
                object obj = ResourceManager.GetObject("Toolbar_icon1a_PrintSettings", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Toolbar_icon2_SaveSettings {
            get {
                object obj = ResourceManager.GetObject("Toolbar_icon2_SaveSettings", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Toolbar_icon3_LoadSettings {
            get {
                object obj = ResourceManager.GetObject("Toolbar_icon3_LoadSettings", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Toolbar_icon7_ExportRecording {
            get {
                object obj = ResourceManager.GetObject("Toolbar_icon7_ExportRecording", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Toolbar_icon8_GoToWindows {
            get {
                object obj = ResourceManager.GetObject("Toolbar_icon8_GoToWindows", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap toolbar_options_update_headericon_40x40 {
            get {
                object obj = ResourceManager.GetObject("toolbar_options_update_headericon_40x40", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string userkey_acqCategory {
            get {
                return ResourceManager.GetString("userkey_acqCategory", resourceCulture);
            }
        }
        
        internal static string userkey_acqErr_NoMainframes {
            get {
                return ResourceManager.GetString("userkey_acqErr_NoMainframes", resourceCulture);
            }
        }
        
        internal static string userkey_acqErr_NoRecorders {
            get {
                return ResourceManager.GetString("userkey_acqErr_NoRecorders", resourceCulture);
            }
        }
        
        internal static string userkey_acqPreview_HelpText {
            get {
                return ResourceManager.GetString("userkey_acqPreview_HelpText", resourceCulture);
            }
        }
        
        internal static string userkey_acqPreview_Text {
            get {
                return ResourceManager.GetString("userkey_acqPreview_Text", resourceCulture);
            }
        }
        
        internal static string userkey_acqStart_HelpText {
            get {
                return ResourceManager.GetString("userkey_acqStart_HelpText", resourceCulture);
            }
        }
        
        internal static string userkey_acqStart_Text {
            get {
                return ResourceManager.GetString("userkey_acqStart_Text", resourceCulture);
            }
        }
        
        internal static string userkey_acqStop_HelpText {
            get {
                return ResourceManager.GetString("userkey_acqStop_HelpText", resourceCulture);
            }
        }
        
        internal static string userkey_acqStop_Text {
            get {
                return ResourceManager.GetString("userkey_acqStop_Text", resourceCulture);
            }
        }
        
        internal static string userkey_acqTrigger_HelpText {
            get {
                return ResourceManager.GetString("userkey_acqTrigger_HelpText", resourceCulture);
            }
        }
        
        internal static string userkey_acqTrigger_Text {
            get {
                return ResourceManager.GetString("userkey_acqTrigger_Text", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_Clear_log_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_Clear_log_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_copy_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_copy_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Userkey_CopyValToRT_Formula_Category {
            get {
                return ResourceManager.GetString("Userkey_CopyValToRT_Formula_Category", resourceCulture);
            }
        }
        
        internal static string Userkey_CopyValToRT_Formula_DatasourceTypeConflict {
            get {
                return ResourceManager.GetString("Userkey_CopyValToRT_Formula_DatasourceTypeConflict", resourceCulture);
            }
        }
        
        internal static string Userkey_CopyValToRT_Formula_DataSourceUnknown {
            get {
                return ResourceManager.GetString("Userkey_CopyValToRT_Formula_DataSourceUnknown", resourceCulture);
            }
        }
        
        internal static string Userkey_CopyValToRT_Formula_Err_1 {
            get {
                return ResourceManager.GetString("Userkey_CopyValToRT_Formula_Err_1", resourceCulture);
            }
        }
        
        internal static string Userkey_CopyValToRT_Formula_Err_2 {
            get {
                return ResourceManager.GetString("Userkey_CopyValToRT_Formula_Err_2", resourceCulture);
            }
        }
        
        internal static string Userkey_CopyValToRT_Formula_Err_3 {
            get {
                return ResourceManager.GetString("Userkey_CopyValToRT_Formula_Err_3", resourceCulture);
            }
        }
        
        internal static string Userkey_CopyValToRT_Formula_Err_4 {
            get {
                return ResourceManager.GetString("Userkey_CopyValToRT_Formula_Err_4", resourceCulture);
            }
        }
        
        internal static string Userkey_CopyValToRT_Formula_Help1 {
            get {
                return ResourceManager.GetString("Userkey_CopyValToRT_Formula_Help1", resourceCulture);
            }
        }
        
        internal static string Userkey_CopyValToRT_Formula_Help2 {
            get {
                return ResourceManager.GetString("Userkey_CopyValToRT_Formula_Help2", resourceCulture);
            }
        }
        
        internal static string Userkey_CopyValToRT_Formula_NotNumerical {
            get {
                return ResourceManager.GetString("Userkey_CopyValToRT_Formula_NotNumerical", resourceCulture);
            }
        }
        
        internal static string Userkey_CopyValToRT_Formula_NotPartOffConfiguration {
            get {
                return ResourceManager.GetString("Userkey_CopyValToRT_Formula_NotPartOffConfiguration", resourceCulture);
            }
        }
        
        internal static string Userkey_CopyValToRT_Formula_Text {
            get {
                return ResourceManager.GetString("Userkey_CopyValToRT_Formula_Text", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_CopyValueToRT_Formula_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_CopyValueToRT_Formula_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string USERKEY_EXPORT_ActiveTriggeredSegment {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_ActiveTriggeredSegment", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_AllChannelsOnTheActiveRecording {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_AllChannelsOnTheActiveRecording", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_AllChannelsOnTheSelectedDisplay {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_AllChannelsOnTheSelectedDisplay", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_AllChannelsOnTheSelectedPage {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_AllChannelsOnTheSelectedPage", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_AllChannelsOnTheSelectedPane {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_AllChannelsOnTheSelectedPane", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_AllSelectedChannels {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_AllSelectedChannels", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_AlternateZoomedSegment {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_AlternateZoomedSegment", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_BetweenCursors {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_BetweenCursors", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_CANCELED {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_CANCELED", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_CATEGORY {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_CATEGORY", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_CompleteRecording {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_CompleteRecording", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_DirectoryDoesNotExist {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_DirectoryDoesNotExist", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_Export_Failed {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_Export_Failed", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_Export_To {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_Export_To", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_EXPORTING {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_EXPORTING", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_FAILED {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_FAILED", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_HELPTEXT {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_HELPTEXT", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_Export_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_Export_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string USERKEY_EXPORT_No_ZoomedDisplayFound {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_No_ZoomedDisplayFound", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_NoActiveDisplayFound {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_NoActiveDisplayFound", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_NoActiveTriggeredSegmentAvailable {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_NoActiveTriggeredSegmentAvailable", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_NoALT_ZoomedDisplayFound {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_NoALT_ZoomedDisplayFound", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_NoCursorsFound {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_NoCursorsFound", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_NoDataFound {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_NoDataFound", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_NoDataFoundStarEndTimeTheSame {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_NoDataFoundStarEndTimeTheSame", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_NoParameters {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_NoParameters", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_NoTracesFoundToBeExported {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_NoTracesFoundToBeExported", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_SelectedChannel {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_SelectedChannel", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_SUCCESSFULLY {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_SUCCESSFULLY", resourceCulture);
            }
        }
        
        internal static string USERKEY_EXPORT_ZoomedSegment {
            get {
                return ResourceManager.GetString("USERKEY_EXPORT_ZoomedSegment", resourceCulture);
            }
        }
        
        internal static string userkey_filecopy_AllFileTypes {
            get {
                return ResourceManager.GetString("userkey_filecopy_AllFileTypes", resourceCulture);
            }
        }
        
        internal static string userkey_filecopy_BuildFilenamesFilesToBeMoved {
            get {
                return ResourceManager.GetString("userkey_filecopy_BuildFilenamesFilesToBeMoved", resourceCulture);
            }
        }
        
        internal static string userkey_filecopy_BuildFilenamesToBeMoved {
            get {
                return ResourceManager.GetString("userkey_filecopy_BuildFilenamesToBeMoved", resourceCulture);
            }
        }
        
        internal static string userkey_filecopy_CanNotOpenFolder {
            get {
                return ResourceManager.GetString("userkey_filecopy_CanNotOpenFolder", resourceCulture);
            }
        }
        
        internal static string Userkey_filecopy_Copied {
            get {
                return ResourceManager.GetString("Userkey_filecopy_Copied", resourceCulture);
            }
        }
        
        internal static string Userkey_filecopy_Copied_lowercase {
            get {
                return ResourceManager.GetString("Userkey_filecopy_Copied_lowercase", resourceCulture);
            }
        }
        
        internal static string Userkey_filecopy_Copies {
            get {
                return ResourceManager.GetString("Userkey_filecopy_Copies", resourceCulture);
            }
        }
        
        internal static string Userkey_filecopy_Copy {
            get {
                return ResourceManager.GetString("Userkey_filecopy_Copy", resourceCulture);
            }
        }
        
        internal static string Userkey_filecopy_HelpText {
            get {
                return ResourceManager.GetString("Userkey_filecopy_HelpText", resourceCulture);
            }
        }
        
        internal static string Userkey_filecopy_Moved {
            get {
                return ResourceManager.GetString("Userkey_filecopy_Moved", resourceCulture);
            }
        }
        
        internal static string Userkey_filecopy_Moved_lowercase {
            get {
                return ResourceManager.GetString("Userkey_filecopy_Moved_lowercase", resourceCulture);
            }
        }
        
        internal static string Userkey_filecopy_SelectDestination {
            get {
                return ResourceManager.GetString("Userkey_filecopy_SelectDestination", resourceCulture);
            }
        }
        
        internal static string Userkey_filecopy_Text {
            get {
                return ResourceManager.GetString("Userkey_filecopy_Text", resourceCulture);
            }
        }
        
        internal static string Userkey_filemove_FilesToBeMoved {
            get {
                return ResourceManager.GetString("Userkey_filemove_FilesToBeMoved", resourceCulture);
            }
        }
        
        internal static string Userkey_filemove_HelpText {
            get {
                return ResourceManager.GetString("Userkey_filemove_HelpText", resourceCulture);
            }
        }
        
        internal static string Userkey_filemove_Move {
            get {
                return ResourceManager.GetString("Userkey_filemove_Move", resourceCulture);
            }
        }
        
        internal static string Userkey_filemove_Moves {
            get {
                return ResourceManager.GetString("Userkey_filemove_Moves", resourceCulture);
            }
        }
        
        internal static string Userkey_filemove_SelectDestination {
            get {
                return ResourceManager.GetString("Userkey_filemove_SelectDestination", resourceCulture);
            }
        }
        
        internal static string Userkey_filemove_Text {
            get {
                return ResourceManager.GetString("Userkey_filemove_Text", resourceCulture);
            }
        }
        
        internal static string Userkey_filemove_WaitUntilFileMoveompleted {
            get {
                return ResourceManager.GetString("Userkey_filemove_WaitUntilFileMoveompleted", resourceCulture);
            }
        }
        
        internal static string Userkey_filemove_WarningLine1 {
            get {
                return ResourceManager.GetString("Userkey_filemove_WarningLine1", resourceCulture);
            }
        }
        
        internal static string Userkey_filemove_WarningLine2 {
            get {
                return ResourceManager.GetString("Userkey_filemove_WarningLine2", resourceCulture);
            }
        }
        
        internal static string Userkey_filemove_WarningLine3 {
            get {
                return ResourceManager.GetString("Userkey_filemove_WarningLine3", resourceCulture);
            }
        }
        
        internal static string Userkey_fileMoveCopy_ActiveRecordingCanNotBeMoved {
            get {
                return ResourceManager.GetString("Userkey_fileMoveCopy_ActiveRecordingCanNotBeMoved", resourceCulture);
            }
        }
        
        internal static string Userkey_fileMoveCopy_CanNotOpenFolder {
            get {
                return ResourceManager.GetString("Userkey_fileMoveCopy_CanNotOpenFolder", resourceCulture);
            }
        }
        
        internal static string Userkey_fileMoveCopy_Category {
            get {
                return ResourceManager.GetString("Userkey_fileMoveCopy_Category", resourceCulture);
            }
        }
        
        internal static string Userkey_fileMoveCopy_DestinatonFolderNotDefined {
            get {
                return ResourceManager.GetString("Userkey_fileMoveCopy_DestinatonFolderNotDefined", resourceCulture);
            }
        }
        
        internal static string Userkey_fileMoveCopy_filenotcopied {
            get {
                return ResourceManager.GetString("Userkey_fileMoveCopy_filenotcopied", resourceCulture);
            }
        }
        
        internal static string Userkey_fileMoveCopy_filenotmoved {
            get {
                return ResourceManager.GetString("Userkey_fileMoveCopy_filenotmoved", resourceCulture);
            }
        }
        
        internal static string Userkey_fileMoveCopy_filesnotcopied {
            get {
                return ResourceManager.GetString("Userkey_fileMoveCopy_filesnotcopied", resourceCulture);
            }
        }
        
        internal static string Userkey_fileMoveCopy_filesnotmoved {
            get {
                return ResourceManager.GetString("Userkey_fileMoveCopy_filesnotmoved", resourceCulture);
            }
        }
        
        internal static string Userkey_fileMoveCopy_InvalidFilename {
            get {
                return ResourceManager.GetString("Userkey_fileMoveCopy_InvalidFilename", resourceCulture);
            }
        }
        
        internal static string Userkey_fileMoveCopy_InvalidFoldername {
            get {
                return ResourceManager.GetString("Userkey_fileMoveCopy_InvalidFoldername", resourceCulture);
            }
        }
        
        internal static string Userkey_fileMoveCopy_N0_Files_Found_According {
            get {
                return ResourceManager.GetString("Userkey_fileMoveCopy_N0_Files_Found_According", resourceCulture);
            }
        }
        
        internal static string Userkey_fileMoveCopy_No_Folder_Found {
            get {
                return ResourceManager.GetString("Userkey_fileMoveCopy_No_Folder_Found", resourceCulture);
            }
        }
        
        internal static string Userkey_fileMoveCopy_RecordingBaseName {
            get {
                return ResourceManager.GetString("Userkey_fileMoveCopy_RecordingBaseName", resourceCulture);
            }
        }
        
        internal static string Userkey_fileMoveCopy_RecordingName {
            get {
                return ResourceManager.GetString("Userkey_fileMoveCopy_RecordingName", resourceCulture);
            }
        }
        
        internal static string Userkey_fileMoveCopy_successful {
            get {
                return ResourceManager.GetString("Userkey_fileMoveCopy_successful", resourceCulture);
            }
        }
        
        internal static string Userkey_fileMoveCopy_TimeoutExeeded {
            get {
                return ResourceManager.GetString("Userkey_fileMoveCopy_TimeoutExeeded", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_load_RT_Formulas_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_load_RT_Formulas_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_log_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_log_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_move_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_move_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_openfile_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_openfile_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_opennextrec_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_opennextrec_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_openprevrec_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_openprevrec_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_print_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_print_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string userkey_ProcessDisplayHelpText {
            get {
                return ResourceManager.GetString("userkey_ProcessDisplayHelpText", resourceCulture);
            }
        }
        
        internal static string userkey_ProcessDisplayText {
            get {
                return ResourceManager.GetString("userkey_ProcessDisplayText", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_runexternal_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_runexternal_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_save_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_save_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_save_RT_Formulas_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_save_RT_Formulas_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_SelectArchive_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_SelectArchive_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_setactive_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_setactive_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_setactivesheet_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_setactivesheet_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_setactivetrace_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_setactivetrace_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap userkey_swapusermode_icon_32x32 {
            get {
                object obj = ResourceManager.GetObject("userkey_swapusermode_icon_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string userkey_TriggerArm_HelpText {
            get {
                return ResourceManager.GetString("userkey_TriggerArm_HelpText", resourceCulture);
            }
        }
        
        internal static string userkey_TriggerArm_Text {
            get {
                return ResourceManager.GetString("userkey_TriggerArm_Text", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Icon VistaStdError {
            get {
                object obj = ResourceManager.GetObject("VistaStdError", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon VistaStdInformation {
            get {
                object obj = ResourceManager.GetObject("VistaStdInformation", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon VistaStdQuestion {
            get {
                object obj = ResourceManager.GetObject("VistaStdQuestion", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon VistaStdWarning {
            get {
                object obj = ResourceManager.GetObject("VistaStdWarning", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon ZeroBalanceIcon {
            get {
                object obj = ResourceManager.GetObject("ZeroBalanceIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon ZeroBalanceLockIconRed {
            get {
                object obj = ResourceManager.GetObject("ZeroBalanceLockIconRed", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon ZeroBalanceUndoIcon {
            get {
                object obj = ResourceManager.GetObject("ZeroBalanceUndoIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon ZeroBalanceUnlockIcon {
            get {
                object obj = ResourceManager.GetObject("ZeroBalanceUnlockIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
    }
}
