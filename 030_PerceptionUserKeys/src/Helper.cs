using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DataSrcManager;
using Perception.Common;
using Perception.Core.Conversion;
using Perception.Core.Extensions;
using Perception.Interfaces;
using Perception.UserKeys.Properties;
using Perception.Win32;
using RecordingInterface;
using IDataSource = RecordingInterface.IDataSrc;
using IDataSourceProperty = RecordingInterface.IProperty;
using DataSourceDataType = RecordingInterface.DataSourceDataType;

namespace Perception.UserKeys
{
    /// <summary>
    /// Static helpers for reading live data-source values and colors, locating controls, resetting
    /// categorized properties, and saving or restoring user key groups as XML.
    /// </summary>
    public class Helper
    {
        #region Functions
        #region DataSources & Managers

        /// <summary>
        /// Returns the data source's "PrimaryColor" property converted from an OLE color value, or
        /// red when the property is absent, null or cannot be converted.
        /// </summary>
        public static Color GetDataSourcePrimaryColor(IDataSource itfWaveDS)
        {
            Color clrTransient = Color.Red;
            if (null != itfWaveDS.Properties)
            {
                IDataSourceProperty itfProperty = itfWaveDS.Properties["PrimaryColor"];
                if (null != itfProperty && null != itfProperty.Value)
                {
                    try
                    {
                        // A value that is not a boxed int throws on the cast; the exception is
                        // swallowed so the red default is returned.
                        clrTransient = ColorTranslator.FromOle((int)itfProperty.Value);
                    }
                    catch (Exception)
                    { 
                        // ignore
                    }
                }
            }            
            return clrTransient; 
        }

        /// <summary>
        /// Resets every public property of the given type whose CategoryAttribute matches cCategory
        /// exactly (case-sensitive) to its default, as long as its descriptor reports that it can
        /// be reset.
        /// </summary>
        public static void ResetToDefaults(string cCategory, Type type, object ClassInstance)
        {
            foreach (PropertyInfo propertyInfo in type.GetProperties())
            {
                string propertyName = propertyInfo.Name;
                // Inherited attributes are included, so a category declared on a base class
                // property also counts.
                object[] attributes = propertyInfo.GetCustomAttributes(true);
                if (attributes == null || attributes.Length == 0)
                {
                    continue;
                }
                foreach (object attribute in attributes)
                {
                    CategoryAttribute categoryAttribute = attribute as CategoryAttribute;
                    if (categoryAttribute != null && categoryAttribute.Category == cCategory)
                    {
                        // The descriptor is looked up by name on the instance, so it includes any
                        // custom type descriptor the instance provides.
                        PropertyDescriptor descriptor = TypeDescriptor.GetProperties(ClassInstance)[propertyName];
                        if (descriptor.CanResetValue(ClassInstance))
                        {
                            descriptor.ResetValue(ClassInstance);
                        }
                        // One matching category is enough, so the remaining attributes of this
                        // property are not checked.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up a pool entry by name in a new DataManagerClass instance and returns its data
        /// source, or null when no such entry exists.
        /// </summary>
        public static IDataSource GetDataSourceFromPool(string aDSName)
        {
            DataManager dManager = new DataManagerClass();
            if (dManager.PoolEntries.EntryExists(aDSName))
            {
                return dManager.PoolEntries[aDSName].DataSource;
            }
            return null;
        }
        /// <summary>
        /// Returns the same value as the overload below, with the unit discarded.
        /// </summary>
        public static double GetDoubleValue(string strDSName)
        {
            string tmpUnit = "";
            return GetDoubleValue(strDSName, out tmpUnit);
        }
        /// <summary>
        /// Returns the value of a double data source with its Y unit; otherwise the name itself is
        /// parsed as a numeric constant, so "2.5" yields 2.5.
        /// </summary>
        public static double GetDoubleValue(string strDSName, out string cUnits)
        {
            cUnits = "";
            IDataSource iDS = GetDataSourceFromPool(strDSName);
            if (null != iDS)
            {
                // The unit is set whenever the source exists, even when the value then comes from
                // parsing the name.
                cUnits = iDS.YUnit;
                if (iDS.DataType == DataSourceDataType.Number)
                {
                    return Convert.ToDouble(iDS.Value);
                }
            }
            //Return the string constant as a double.
            return FloatingPoint.ConvertStringToDouble(strDSName);
        }

        /// <summary>
        /// Returns the value as a double for double sources and as a string for string sources;
        /// other data types and unknown names give null, with cUnits still set for an existing
        /// source.
        /// </summary>
        public static object GetObjValue(string strDSName, out string cUnits)
        {
            cUnits = "";
            IDataSource iDS = GetDataSourceFromPool(strDSName);
            if (null != iDS)
            {
                cUnits = iDS.YUnit;
                if (iDS.DataType == DataSourceDataType.Number)
                {
                    return Convert.ToDouble(iDS.Value);
                }
                
                if (iDS.DataType == DataSourceDataType.String)
                {
                    return (iDS.Value).ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// Reads a display-scoped data source named "Display.&lt;display user
        /// name&gt;.&lt;cDS&gt;"; with a null display the active display is used, and when there is
        /// none the result is NaN with empty units.
        /// </summary>
        public static double GetDisplayDSValue(Perception.Components.IDisplay iDisplay, String cDS,
            out string cUnits)
        {
            cUnits = String.Empty;
            IProgram program = ProgramProvider.Program;
            if (null == iDisplay)
            {
                iDisplay = program.ComponentManager.ActiveDisplay;
            }
            if (null == iDisplay)
            {
                return Double.NaN;
            }
            string strFullDSName = string.Format("Display.{0}.{1}", iDisplay.UserName, cDS);
            DataManager dManager = new DataManagerClass();
            // The composed name is passed through MakeValidName before lookup, so a display name
            // containing characters that are not allowed in names still resolves to its pool
            // entry.
            dManager.MakeValidName(ref strFullDSName, DataManagerValidateName.dmvnNone);
            return GetDoubleValue(strFullDSName, out cUnits);
        }
        /// <summary>
        /// Returns the deepest visible control under pos, where pos is in container client
        /// coordinates; the first matching child in Controls order wins, and null means no child is
        /// hit.
        /// </summary>
        public static Control FindControlAtPoint(Control container, Point pos)
        {
            foreach (Control child in container.Controls)
            {
                // skip control if it's not visible
                if (!child.Visible)
                {
                    continue;
                }
                if (child.Bounds.Contains(pos))
                {
                    // Converts pos into the child's coordinates before recursing; for example, pos
                    // (120, 40) inside a child at Left 100, Top 30 becomes (20, 10).
                    Control innerchild = FindControlAtPoint(child,
                        new Point(pos.X - child.Left, pos.Y - child.Top));
                    if (null == innerchild)
                    {
                        return child;
                    }
                    return innerchild;
                }
            }
            return null; // not found
        }

        /// <summary>
        /// Converts the current screen cursor position into client coordinates of the user control
        /// and returns the deepest visible control under it.
        /// </summary>
        public static Control FindControlAtCursor(UserControl aUserControl)
        {
            Point pos = Cursor.Position;
            Point client_point = aUserControl.PointToClient(Cursor.Position);
            return FindControlAtPoint(aUserControl, client_point);
        }

        /// <summary>
        /// Returns true and fills the raw value and pool entry type only when the name is non-empty
        /// and both the pool entry and its data source exist; otherwise it returns false with null
        /// and Invalid.
        /// </summary>
        public static bool GetDataSourceValue(string DataSourceName, out object oValue, out PoolEntryType poolEntryType)
        {
            oValue = null;
            poolEntryType = PoolEntryType.Invalid;
            if (String.IsNullOrEmpty(DataSourceName))
            {
                return false;
            }
            DataManager dManager = new DataManagerClass();
            // The asserts only report at informational severity; the explicit null checks that
            // follow are what prevent a null dereference.
            percLib32.PERC_ASSERT(null != dManager, "CommentDatasourceObject: Datamanager instance is NULL", percLib32.PercSeverity.percInformational);
            if (null == dManager)
            {
                return false;
            }

            if (dManager.PoolEntries.EntryExists(DataSourceName) == false)
            {
                return false;
            }
            PoolEntry oPoolEntry = dManager.PoolEntries[DataSourceName];
            percLib32.PERC_ASSERT(null != oPoolEntry, "CommentDatasourceObject: Poolentry is NULL", percLib32.PercSeverity.percInformational);
            if (null == oPoolEntry)
            {
                return false;
            }
            percLib32.PERC_ASSERT(null != oPoolEntry.DataSource, "CommentDatasourceObject: Datasource is NULL", percLib32.PercSeverity.percInformational);
            if (null == oPoolEntry.DataSource)
            {
                return false;
            }
            poolEntryType = oPoolEntry.EntryType;
            oValue = oPoolEntry.DataSource.Value;
            return true;
        }

        /// <summary>
        /// Returns true with NaN for the text "NAN" in any letter case, so NaN counts as numeric
        /// here; any other text that parses to NaN counts as not numeric.
        /// </summary>
        public static bool IsNumeric(object oValue, out double retNum)
        {
            retNum = Double.NaN;
            bool isNum = false;
            // A null oValue throws here, because ToString is called on it directly.
            if (String.Compare(oValue.ToString(), "NAN", true) == 0)
            {
                retNum = Double.NaN;
                return true;
            }
            double result = FloatingPoint.ConvertStringToDouble(Convert.ToString(oValue));
            if (Double.IsNaN(result))
            {
                isNum = false;
            }
            else
            {
                retNum = result;
                isNum = true;
            }
            return isNum;
        }

        #endregion

        #region Userkeys


        /// <summary>
        /// Returns the first group whose name matches exactly (case-sensitive), or null when none
        /// does.
        /// </summary>
        public static IUserKeyGroup GetUserKeyGroupByName(String UserKeyGroupName)
        {
            for (int i = 0; i < UserKeyManager.Instance.UserKeyGroups.Count; i++)
            {
                IUserKeyGroup itfUserKeyGroup = UserKeyManager.Instance.UserKeyGroups[i];
                if (itfUserKeyGroup.Name == UserKeyGroupName)
                {
                    return itfUserKeyGroup;

                }
            }
            return null;
        }

        /// <summary>
        ///  Saves User Key Group to XML string by given Group Name.
        /// </summary>
        /// <param name="cUserKeyGroupName">User Key Group name.</param>
        /// <param name="strUserkey">Out put user key group XML string.</param>
        /// <param name="errorMsg">Not empty on error. The warning and error message we have in case of problems.</param>
        /// <returns>Returns true on success.</returns>
        public static bool SaveUserKeyGroupToStr(string cUserKeyGroupName, out string strUserkey, out string errorMsg)
        {
            errorMsg = string.Empty;
            IUserKeyGroup itfUserKeyGroup = Helper.GetUserKeyGroupByName(cUserKeyGroupName);
            if (null == itfUserKeyGroup)
            {
                errorMsg = String.Format(Resources.MSG_Can_not_find_group, cUserKeyGroupName);
                strUserkey = string.Empty;
                return false;
            }
            return Helper.SaveUserKeyGroupStr(itfUserKeyGroup, out strUserkey, out errorMsg);
        }

        /// <summary>
        ///  Saves User Key Group to XML string by given Group.
        /// </summary>
        /// <param name="userKeyGroup">User Key Group name.</param>
        /// <param name="strXmlUserkeySetup">Out put user key group XML string.</param>
        /// <param name="errorMsg">Not empty on error. The warning and error message we have in case of problems.</param>
        /// <returns>Returns true on success.</returns>
        public static bool SaveUserKeyGroupStr(IUserKeyGroup userKeyGroup, out string strXmlUserkeySetup, out string errorMsg)
        {
            errorMsg = string.Empty;
            strXmlUserkeySetup = string.Empty;
            System.IO.Stream stream = null;
            try
            {
                stream = SaveToStream(userKeyGroup, out errorMsg);
                if (stream == null)
                {
                    return false;
                }
                // The reader starts at the stream's current position, so this depends on
                // SaveToStream returning a stream that is positioned at the XML to be read.
                System.IO.StreamReader reader = new System.IO.StreamReader(stream);
                strXmlUserkeySetup = reader.ReadToEnd();
            }
            catch (Exception e)
            {
                strXmlUserkeySetup = string.Empty;
                errorMsg = Resources.MSG_Can_not_save_to_String + System.Environment.NewLine + e.Message;
                return false;
            }
            finally
            {
                // Closing the stream in finally releases it on every path, including the failure
                // paths.
                if (stream != null) stream.Close();
            }
            return true;
        }
        /// <summary>
        /// Restore XML user key group in a string to user key group object.
        /// </summary>
        /// <param name="strXmlUserkeySetup">XML user key group in a string.</param>
        /// <param name="errorMsg">Not empty on error. The warning and error message we have in case of problems.</param>
        /// <returns>Returns user key group object on success.</returns>
        public static IUserKeyGroup ReadUserKeyGroupFromString(string strXmlUserkeySetup, out string errorMsg)
        {
            errorMsg = string.Empty;
            // The string is encoded as UTF-8, the encoding its XML declaration names (see SaveUserKeyGroupStr),
            // before it is handed to the loader.
            object obj = XMLLoaderSaver.LoadObjectFromStream(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(strXmlUserkeySetup)), out errorMsg);
            if (obj == null)
            {
                return null;
            }
            IUserKeyGroup userKeyGroup;
            try
            {
                // An 'as' cast never throws; when the loaded object is not an IUserKeyGroup, the
                // method returns null with errorMsg left as the loader set it.
                userKeyGroup = obj as IUserKeyGroup;
            }
            catch (Exception e)
            {
                errorMsg = Resources.MSG_Reading_From_String_Failed + System.Environment.NewLine + e.Message;
                return null;
            }
            return userKeyGroup;
        }

        /// <summary>
        /// Saving User Key Group to file.
        /// </summary>
        /// <param name="cUserKeyGroupName">User Key Group name.</param>
        /// <param name="iProgram">The program class.</param>
        /// <param name="path">The file path.</param>
        /// <param name="errorMsg">Not empty on error. The warning and error message we have in case of problems.</param>
        /// <returns>Returns true on success.</returns>
        public static bool SaveUserKeyGroup(string cUserKeyGroupName, IProgram iProgram, string path, out string errorMsg)
        {
            errorMsg = string.Empty;
            IUserKeyGroup itfUserKeyGroup = Helper.GetUserKeyGroupByName(cUserKeyGroupName);
            if (null == itfUserKeyGroup)
            {
                errorMsg = string.Format(Resources.MSG_Not_Find_UserKeyGroup, cUserKeyGroupName);
                return false;
            }
            return SaveUserKeyGroup(itfUserKeyGroup, iProgram, path, out errorMsg);
        }
        /// <summary>
        /// Saving User Key Group to file.
        /// </summary>
        /// <param name="userKeyGroup">User Key Group.</param>
        /// <param name="iProgram">The program class.</param>
        /// <param name="path">The file path.</param>
        /// <param name="errorMsg">Not empty on error. The warning and error message we have in case of problems.</param>
        /// <returns>Returns true on success.</returns>
        public static bool SaveUserKeyGroup(IUserKeyGroup userKeyGroup, IProgram iProgram, string path, out string errorMsg)
        {
            errorMsg = string.Empty;
            if (string.IsNullOrEmpty(path))
            {
                errorMsg = Resources.MSG_Path_Can_Not_Be_Empty;
                return false;
            }
            // An existing file is deleted first; when deleting fails, the method stops before
            // anything is serialized.
            if (System.IO.File.Exists(path))
            {
                try
                {
                    System.IO.File.Delete(path);
                }
                catch (Exception e)
                {
                    errorMsg = string.Format(Resources.MSG_FileAlreadyExists_CanNotBeDeleted, path) + System.Environment.NewLine + e.Message;
                    return false;
                }
            }
            System.IO.Stream stream = null;
            try
            {
                stream = SaveToStream(userKeyGroup, out errorMsg);
                if (stream == null)
                {
                    return false;
                }

                // A null program or workbench, or a false result from SaveData, reports a save
                // failure.
                if (iProgram?.Workbench?.SaveData(path, STORAGE_NAME, stream) != true)
                {
                    errorMsg = string.Format(Resources.MSG_Can_Not_SaveToFile, path);
                    return false;
                }
            }
            catch (Exception e)
            {
                errorMsg = string.Format(Resources.MSG_Can_Not_SaveTo_File_Err, path, e.Message);
                return false;
            }
            finally
            {
                if (stream != null) stream.Close();
            }
            return true;
        }

        /// <summary>
        ///  Saving User Key Group stream.
        /// </summary>
        /// <param name="userKeyGroup">User Key Group.</param>
        /// <param name="errorMsg">Not empty on error. The warning and error message we have in case of problems.</param>
        /// <returns>Returns the User Key Group stream.</returns>
        public static System.IO.Stream SaveToStream(IUserKeyGroup userKeyGroup, out string errorMsg)
        {
            System.IO.Stream stream = null;
            try
            {
                stream = XMLLoaderSaver.SaveToXMLStream(userKeyGroup, DATA_NAME, ROOT_NAME, out errorMsg);
                if (stream == null)
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                errorMsg = Resources.MSG_Can_Not_Save_UserGroup + System.Environment.NewLine + e.Message;
                return null;
            }
            return stream;
        }

        #region constants

        /// <summary>
        /// These names are written into saved files and read back from them, so changing them
        /// affects whether existing files can be loaded.
        /// </summary>
        private const string STORAGE_NAME = "Userkeys_Storag";
        private const string DATA_NAME = "UserKeys";
        private const string ROOT_NAME = "UserkeyGroup";

        #endregion

        /// <summary>
        /// Restore COMPTrol file to user key group.
        /// </summary>
        /// <param name="path">The file path to COMPTrol file.</param>
        /// <param name="iProgram">The program class.</param>
        /// <param name="errorMsg">Not empty on error. The warning and error message we have in case of problems.</param>
        /// <returns>Returns user key group object on success.</returns>
        public static IUserKeyGroup ReadUserKeyGroupFromFile(string path, IProgram iProgram, out string errorMsg)
        {
            errorMsg = string.Empty;
            // Files are read through the same storage name that SaveUserKeyGroup writes under.
            object obj = XMLLoaderSaver.LoadObjectFromFile(path, STORAGE_NAME, iProgram, out errorMsg);
            if (obj == null)
            {
                return null;
            }
            IUserKeyGroup userKeyGroup;
            try
            {
                // As with the string loader, a wrong object type yields null without setting any
                // additional error text.
                userKeyGroup = obj as IUserKeyGroup;
            }
            catch (Exception e)
            {
                errorMsg = string.Format(Resources.MSG_Reading_From_File_Failed, path) + System.Environment.NewLine + e.Message;
                return null;
            }
            return userKeyGroup;
        }

        /// <summary>
        /// Restore XML user key group in a string to available user key group.
        /// </summary>
        /// <param name="userKeyGroupName">The name of avaible user key group.</param>
        /// <param name="xmlUserKeyGroup">XML user key group in a string.</param>
        /// <param name="errorMsg">Not empty on error. The warning and error message we have in case of problems.</param>
        /// <returns>Returns true on success.</returns>
        public static bool RestoreUserKeyGroupFromString(string userKeyGroupName, string xmlUserKeyGroup, out string errorMsg)
        {
            IUserKeyGroup myUserKeyGroup = Helper.GetUserKeyGroupByName(userKeyGroupName);
            if (myUserKeyGroup == null)
            {
                errorMsg = string.Format(Resources.MSG_Not_Find_UserKeyGroup, userKeyGroupName);
                return false;
            }

            return RestoreUserKeyGroupFromString(myUserKeyGroup, xmlUserKeyGroup, out errorMsg);
        }
        /// <summary>
        /// Restore XML user key group in a string to available user key group.
        /// </summary>
        /// <param name="myUserKeyGroup">User key group to be restored.</param>
        /// <param name="xmlUserKeyGroup">XML user key group in a string.</param>
        /// <param name="errorMsg">Not empty on error. The warning and error message we have in case of problems.</param>
        /// <returns>Returns true on success.</returns>
        public static bool RestoreUserKeyGroupFromString(IUserKeyGroup myUserKeyGroup, string xmlUserKeyGroup, out string errorMsg)
        {
            if (String.IsNullOrEmpty(xmlUserKeyGroup))
            {
                errorMsg = Resources.MSG_Can_Not_Cont_String_Empty;
                return false;
            }
            if (myUserKeyGroup == null)
            {
                errorMsg = Resources.MSG_UserGroup_Does_Not_Exist;
                return false;
            }

            try
            {
                // The XML is parsed before anything is removed, so an unreadable string leaves the
                // current keys untouched.
                IUserKeyGroup deserializedUserKeyGroup = ReadUserKeyGroupFromString(xmlUserKeyGroup, out errorMsg);

                if (deserializedUserKeyGroup == null)
                {
                    return false;
                }

                // Removes current UserKeyGroup content
                for (int i = myUserKeyGroup.UserKeys.Count - 1; i > -1; i--)
                {
                    myUserKeyGroup.RemoveUserKey(myUserKeyGroup.UserKeys[i]);
                }

                // Add the UserKeys of the Deserialized UserKeyGroup 
                foreach (IUserKey itfUserKey in deserializedUserKeyGroup.UserKeys)
                {
                    myUserKeyGroup.AddUserKey(itfUserKey);
                    // Each key is detached from the temporary group before that group is disposed,
                    // which keeps the moved keys out of its disposal.
                    deserializedUserKeyGroup.RemoveUserKey(itfUserKey);
                }
                deserializedUserKeyGroup.Dispose();
            }
            catch (Exception e)
            {
                errorMsg = string.Format(Resources.MSG_Error_Setting_User_Group) +
                    System.Environment.NewLine + e.Message;
                return false;
            }

            return true;
        }
        #endregion Userkeys
        #endregion
    }
}
