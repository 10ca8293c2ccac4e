using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.IO;
using Perception.Interfaces;
using Perception.Properties;
using Perception.ILO.Engine;
using Perception.NavigatorTrees.Helpers;
using System.Drawing;

namespace Perception.Scripting
{
    /// <summary>
    /// Creates and applies a new folder for use by Perception for the contents of the 
    /// Archive(recorder).
    /// </summary>
    public class SetArchiveFolderAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable
    {
        //String constants for serialization.
        private const String FIELDNAME_NEXTFOLDERMETHOD   = @"NextFolderMethod";
        /// <summary>
        /// These keys are stored in saved scripts. Renaming them stops older actions from loading
        /// their settings.
        /// </summary>
        private const String FIELDNAME_FOLDERNAMES_LIST   = @"FolderNamesList";
        private const String FIELDNAME_FIXED_FOLDERNAME   = @"FixedFolderName";

        internal NextFolderMethod NxtFolderMethod
        {
            get { return _nextFolderMethod; }
        }

        internal String[] FolderSelectionList
        {
            get { return _folderSelectionList; }
        }

        String _fixedFolderName = String.Empty;

        internal String FixedFolderName
        {
            get { return _fixedFolderName; }
        }

        /// <summary>
        /// Stored as an int. Reordering or inserting members changes the meaning of actions that
        /// were already saved.
        /// </summary>
        internal enum NextFolderMethod
        {
            /// <summary>
            /// Sets the Archive(recording) folder to the next filder by incrementing a number in 
            /// the text of the current Archive(recording) folder until a folder that does not 
            /// exist is found. 
            /// </summary>
            Increment,

            /// <summary>
            /// Sets the Archive(recording) folder to the next filder by creating a new sub folder
            /// off the Remote Storage folder using the current date and time as the name.
            /// </summary>
            DateTime,

            /// <summary>
            /// Sets the Archive(recording) folder to the next filder by creating a new sub folder
            /// off the Remote Storage folder using the current date as the name. If a folder with
            /// that name already exists a number is appended to that folder name until a folder 
            /// that does not exist is found.
            /// </summary>
            Date,

            /// <summary>
            /// Sets the Archive(recording) folder to the next filder that is static and can not 
            /// change.
            /// </summary>
            Fixed,

        }

        private NextFolderMethod  _nextFolderMethod   = NextFolderMethod.Increment;
        private String[]          _folderSelectionList;


        /// <summary>
        /// Constructor
        /// </summary>
        public SetArchiveFolderAction()
            : base()
        { }

        /// <summary>
        /// Constructor 
        /// Used in de-serialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public SetArchiveFolderAction( SerializationInfo info, StreamingContext context )
        {
            // Increment is passed as the fallback value. The cast does not check the range, and an
            // unknown value makes GetNextStoragePath return the path unchanged.
            int n = Tools.GetValue<int>( info, FIELDNAME_NEXTFOLDERMETHOD, (int)_nextFolderMethod );
            _nextFolderMethod = (NextFolderMethod)n;
            // The list is stored as one ';'-joined string, so a name containing ';' comes back
            // split. An empty string restores as null, not as an empty array.
            string folderNamesString = Tools.GetValue<string>( info, FIELDNAME_FOLDERNAMES_LIST, string.Empty );
            if( String.IsNullOrEmpty( folderNamesString ) )
            {
                _folderSelectionList = null;
            }
            else
            {
                _folderSelectionList = folderNamesString.Split( ';' );
            }
            //default is String.Empty
           _fixedFolderName = Tools.GetValue<string>( info, FIELDNAME_FIXED_FOLDERNAME, String.Empty );           
        }

        /// <summary>
        /// The method that the script will call to execute this action.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public ScriptActionResult RunAction(
            IScriptContext context )
        {
            string message;
            if( !ExecuteAction( context.OwnerWindow, out message ) )
            {
                return HandleError( context, message, ScriptActionResult.Error );
            }
            return ScriptActionResult.Success;
        }

        private ScriptActionResult HandleError(
            IScriptContext context,
            string message,
            ScriptActionResult actionResult )
        {
            if( context != null )
            {
                // NotifyUser may return a different result than Failed, and that result is the one
                // passed back to the script.
                actionResult = context.NotifyUser( this, message, actionResult );
            }
            else
            {
                Perception.Win32.percLib32.PERC_ASSERT( false, message, Win32.percLib32.PercSeverity.PERC_SEVERITY_ERROR );
            }
            return actionResult;
        }

        /// <summary>
        /// Starts Archive(recording) folder change for this action.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="cError">On a result of false an error message.</param>
        /// <returns>On a result of false an error message.</returns>
        private bool ExecuteAction( IWin32Window owner, out string cError )
        {
            string newLocation = string.Empty;
            RecordingManager recordingManager = ILO.Engine.RecordingManagerFactory.Create();
            // A null owner means the script engine is running, with no UI. The next folder is
            // derived from the current remote storage location.
            if( owner == null )
            {
                //called from script engine
                newLocation = GetNextStoragePath( recordingManager.RemoteStorageLocation );
                if( string.IsNullOrEmpty( newLocation ) )
                {
                    cError = Resources.IDS_ACTION_ARCHIVE_CANNOTCREATEFOLDER_BECAUSEEMPTY;
                    return false;
                }
                return SetNewLocation( newLocation, out cError );
            }
            else
            {
                //called by the user
                if((_nextFolderMethod == NextFolderMethod.Fixed) &&
                   !String.IsNullOrEmpty( this._fixedFolderName ) &&
                   _folderSelectionList != null &&
                   _folderSelectionList.Length == 1 )
                {
                    //Re-run of action/user never got to see/change selections.
                    return SetNewLocation( this._fixedFolderName, out cError );
                }

                // repeat is set only when the user entered an empty folder name and answered Yes
                // to re-enter it.
                bool repeat = false;
                do
                {
                    //on result == true && repeat == true, reshow the same dialog
                    if( !ShowArchiveSelectionDialog( owner, recordingManager.RemoteStorageLocation, 
                                                     out cError, out newLocation, out repeat ) )
                    {
                        return false;
                    }
                    if( !repeat )
                    {
                        break;
                    }
                }
                while( repeat ); // Reshow the dialog on 'yes'.
            }                        
            cError = "";
            return true;
        }

        /// <summary>
        /// Returns false on cancel or when the folder cannot be applied. Returns true when the
        /// folder was applied or the name was empty; in the empty case bAgain says whether to show
        /// the dialog again.
        /// </summary>
        private bool ShowArchiveSelectionDialog( IWin32Window owner,
                                                 String       storagePath,
                                                 out String   cError,
                                                 out String   newLocation,
                                                 out bool     bAgain )
        {
            cError = String.Empty;
            bAgain = false;
            newLocation = String.Empty;
            using ( SetArchiveFolderSelectionDialog dlg = new SetArchiveFolderSelectionDialog( this ) )
            {
                dlg.SetStorageLocation( storagePath );
                if( dlg.ShowDialog( owner ) == DialogResult.OK )
                {
                    newLocation = dlg.GetNewStorageLocation();                    
                    if( String.IsNullOrEmpty( newLocation ) )
                    {
                        String msgContent = Resources.IDS_ACTION_ARCHIVE_CANNOTCREATEFOLDER_BECAUSEEMPTY +
                                            Environment.NewLine +
                                            Resources.IDS_ACTION_ARCHIVE_REENTERNEWFOLDERLOCATION;

                        if( Perception.Common.PerceptionMessageBox.Show( 
                              owner, msgContent, Text, 
                              MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk ) == DialogResult.Yes )
                        {
                            //reshow dlg
                            bAgain = true;
                        }
                        return true;                        
                    }
                    else
                    {
                        return this.SetNewLocation( newLocation, out cError );                        
                    }                    
                }                
            }

            return false;
        }

        private bool SetNewLocation( String newLocation, out String cError )
        {
            // An existing folder is reused. Any exception from CreateDirectory becomes a message
            // naming the path.
            if( !Directory.Exists( newLocation ) )
            {
                try
                {
                    Directory.CreateDirectory( newLocation );
                }
                catch( Exception )
                {
                    cError = String.Format( Resources.IDS_ACTION_ARCHIVE_CANNOTCREATEFOLDER, newLocation );
                    return false;
                }
            }
            // The folder is registered as an archive before it is made current.
            RecordingExplorerHelper.AddArchive( newLocation );
            RecordingExplorerHelper.SetCurrentArchive( newLocation );
            cError = string.Empty;
            return true;
        }

        /// <summary>
        /// Prepares this action for serialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            info.AddValue( FIELDNAME_NEXTFOLDERMETHOD, _nextFolderMethod );
            String nameList = GetFolderSelectionListAsString();
            info.AddValue( FIELDNAME_FOLDERNAMES_LIST, nameList );
            info.AddValue( FIELDNAME_FIXED_FOLDERNAME, _fixedFolderName );
        }

        /// <summary>
        /// Example: {"A","B","C"} gives "A;B;C". Null or empty gives "", which restores as null.
        /// </summary>
        private String GetFolderSelectionListAsString()
        {
            if( _folderSelectionList == null )
            {
                return String.Empty;
            }

            if( _folderSelectionList.Length < 1 )
            {
                return String.Empty;
            }
            
            String names = _folderSelectionList[0];
            for( int i = 1; i < _folderSelectionList.Length; i++ )
            {                
                names = names + ";" + _folderSelectionList[i];
            }
            return names;
        }

        /// <param name="storagePath"></param>
        /// <returns></returns>
        internal String GetNextStoragePath( String storagePath )
        {
            switch( _nextFolderMethod )
            {
                case NextFolderMethod.Increment:
                    {
                        return GetNextIncrementedStoragePath( storagePath );
                    }
                case NextFolderMethod.DateTime:
                    {
                        return GetNextDateTime( storagePath, true );
                    }
                case NextFolderMethod.Date:
                    {
                        return GetNextDateTime( storagePath, false );
                    }
                // Fixed without a name falls back to the increment rule.
                case NextFolderMethod.Fixed:
                    {
                        if( String.IsNullOrEmpty( _fixedFolderName ) )
                        {
                            return GetNextIncrementedStoragePath( storagePath );
                        }
                        return _fixedFolderName;
                    }
                default:
                    {
                        return storagePath;
                    }
            }
        }

        /// <summary>
        /// Gets the next folder based on the date and possibly time using the current date.
        /// </summary>
        /// <param name="storagePath"></param>
        /// <param name="dateAndTime">If true set the folder to the date and time, if 
        /// false just the date.</param>
        /// <returns>A string containing the next folder.</returns>
        internal static String GetNextDateTime( String storagePath, bool dateAndTime )
        {
            // The name follows the current culture's date and time format. Spaces become '_' and
            // each invalid file-name character becomes '.', so a time such as 09:05:00 becomes
            // 09.05.00.
            String[] currentFolders = storagePath.Split( '\\' );
            //Get the date/date and time.
            String newName = String.Empty;
            if( dateAndTime )
            {
                newName = DateTime.Now.ToString();
            }
            else
            {
                newName = DateTime.Now.ToShortDateString();
            }

            //clean up the name..eliminate any possible illegal characters
            newName = newName.Replace( ' ', '_' );
            foreach( char c in Path.GetInvalidFileNameChars() )
            {
                newName = newName.Replace( c, '.' );
            }

            if( currentFolders.Length > 1 )
            {                                
                DateTime foundDate;
                // The character substitution is reversed to test whether the last folder was
                // produced by this method. If it was, that folder is replaced; otherwise the new
                // folder is appended beneath it.
                String lastFolder = currentFolders[currentFolders.Length - 1];
                int timeStart = lastFolder.IndexOf( '_' );
                String datePart = timeStart < 0 ? lastFolder : lastFolder.Substring( 0, timeStart );
                String timePart = timeStart < 0 ? String.Empty : lastFolder.Substring( timeStart );
                System.Globalization.DateTimeFormatInfo dtfi = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
                String restored = datePart.Replace( ".", dtfi.DateSeparator ) +
                                  timePart.Replace( ".", dtfi.TimeSeparator ).Replace( '_', ' ' );
                if( DateTime.TryParse( restored, out foundDate ) )
                {
                    // last subfolder is a DateTime
                    storagePath = currentFolders[0];    //append root name (RemoteStorage)                    
                    currentFolders[currentFolders.Length - 1] = newName;    //name the date subfolder                    
                    //append any folders that preceede the date subfolder
                    for( int i = 1; i < currentFolders.Length; i++ )                    
                    {
                        // The folders are rejoined with '\' from the root, keeping every level
                        // except the replaced last one.
                        storagePath = storagePath + @"\" + currentFolders[i];
                    }
                }
                else
                {
                    //append the date folder
                    storagePath = storagePath + @"\" + newName;
                }
            }
            else
            {
                //remove any folders below the first.
                int rootEnd = storagePath.LastIndexOf( '\\' );
                // A path without '\' gives -1 here, so it is returned unchanged.
                if( rootEnd > 0 )
                {
                    //File folder - append to the first
                    storagePath = storagePath.Substring( 0, rootEnd + 1 ) + newName;
                }
            }
            return storagePath;
        }

        /// <summary>
        /// Gets the next incremental folder based on the current folder incrementing a number.
        /// If a number is not found, it appends 001.
        /// </summary>
        /// <param name="storagePath"></param>
        /// <returns></returns>
        internal static String GetNextIncrementedStoragePath( String storagePath )
        {            
            String root = storagePath;

            //Get the folder name only, not any parents.
            String name = "";
            int cDigits = 0;
            for( int i = root.Length - 1; i >= 0; i-- )
            {
                if( Char.IsDigit( root[i] ) )
                {
                    name = root[i] + name;
                    cDigits++;
                }
                else
                {
                    // root keeps everything up to and including the last non-digit.
                    root = root.Substring( 0, i + 1 );
                    break;
                }
            }
            
            if( cDigits == 0 )
            {
                //no numbers found! append '001'
                return storagePath + "001";
            }

            int n;
            if( int.TryParse( name, out n ) )
            {
                n++;
                String newName = n.ToString();
                
                if( newName.Length > cDigits )
                {   
                    //Handle cases where incrementing adds a digit/format
                    //Given "Test_9",newName now equals "Test_10"
                    //cDigits became 1 so change it to 2 for padding("Test_01")
                    cDigits = newName.Length;
                }

                //Given "Test_10" on 5th iteration we get "Test_15".
                //6th iteration we get "Test_16".                
                newName = newName.PadLeft( cDigits, '0' );
                return root + newName;
            }

            //probably never get here, but just in case
            return storagePath + "001";
        }

        #region IScriptAction Members
        /// <summary>
        /// Readonly property to retrieve the text that is displayed to the user to identify
        /// this action.
        /// </summary>
        public String Text
        {
            get
            {
                return Resources.IDS_ACTION_ARCHIVE_SCRIPTTEXT;
            }
        }

        /// <summary>
        /// Readonly property to retrieve the String value of the catagory that this script belongs to
        /// </summary>
        public String Category
        {
            get
            {
                return Resources.IDS_ACTION_RECORDING_CATEGORY;
            }
        }

        /// <summary>
        /// Readonly property to retrieve the text that is displayed to the user to instruct them
        /// how to configure this action.
        /// </summary>
        public String HelpText
        {
            get
            {
                return Resources.IDS_ACTION_ARCHIVE_SHRIPT_HELPTEXT;
            }
        }

        /// <summary>
        /// Readonly property to retrieve the icon that represents this action.
        /// </summary>
        public Image Image
        {
            get
            {
                return Resources.userkey_SelectArchive_32x32;
            }
        }
        #endregion

        #region IConfigurable Members
        /// <summary>
        /// Called to allow the user to configure any properties for this action.
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        public DialogResult Configure( IWin32Window owner )
        {
            // The action's settings change only when the dialog returns OK.
            using ( SetArchiveFolderConfigurationDialog dlg = new SetArchiveFolderConfigurationDialog( this ) )
            {
                //Set up the initial values.                
                dlg.NextFolderMethod = this._nextFolderMethod;
                dlg.SetFolderSelectionList( _folderSelectionList );
                dlg.SelectedFolder = this._fixedFolderName;
                // Called after all initial values are set, so the UI reflects them.
                dlg.UpdateUI();

                DialogResult result = dlg.ShowDialog( owner );
                if( result == DialogResult.OK )
                {
                    _nextFolderMethod = dlg.NextFolderMethod;                    
                    this._folderSelectionList = dlg.GetFolderSelectionList();
                    this._fixedFolderName = dlg.SelectedFolder;
                }                                
            }
            return DialogResult.OK;
        }
        #endregion        
    }
}
