/*
 * Script action that switches the application to a stored user mode when run, with Advanced as the
 * default. The mode is serialized as an int under one key, and the deserializing constructor
 * passes Advanced as the fallback value to Tools.GetValue. Configure fills
 * SetUserModePropertiesForm from GetUserModes and preselects the current mode if it is a key
 * there. It adopts the picked mode only when the dialog returns OK. The help text names the mode
 * through GetFriendlyUserName.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Perception.Interfaces;
using Perception.Interfaces.Attributes;
using Perception.Properties;
using Perception.UserKeys;
using Perception.Win32;

namespace Perception.Scripting
{
    [LicenseOption(LicenseOptionAttribute.LicenseOption.LR)]
    public class SetUserModeScriptAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable
    {
        public SetUserModeScriptAction()
        {
            UserMode = UserMode.Advanced;
        }

        public SetUserModeScriptAction(SerializationInfo info, StreamingContext context)
        {
            // The stored int is cast straight back to UserMode, mirroring GetObjectData.
            UserMode = (UserMode)Tools.GetValue(info, FieldUserMode, (int)UserMode.Advanced);
        }
        
        private const string FieldUserMode = "UserMode";
        private UserMode UserMode { get; set; }

         
        /// <summary>
        /// With a context, the user is notified and the context may replace the result. Without
        /// one, an error-severity assertion is raised and the result comes back unchanged.
        /// </summary>
        private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
        {
            if (context != null)
                actionResult = context.NotifyUser(this, message, actionResult);
            else
                percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.PERC_SEVERITY_ERROR);
            return actionResult;
        }


        /// <summary>
        /// Keyed by mode so Configure can look up the entry for the current mode.
        /// </summary>
        private Dictionary<UserMode, NamedObject<UserMode>> GetUserModes()
        {
            return new Dictionary<UserMode, NamedObject<UserMode>>(5);
        }
   
        /// <summary>
        /// Every '&amp;' is removed from the resource strings. Modes other than Review and Advanced
        /// fall back to their enum name.
        /// </summary>
        private string GetFriendlyUserName(UserMode userMode)
        {
            switch (userMode)
            {
                case UserMode.Review:   return Resources.IDS_USERMODE_REVIEW.Replace("&", "");
                case UserMode.Advanced: return Resources.IDS_USERMODE_ADVANCED.Replace("&", "");
                default:                return userMode.ToString();
            }
        }

        #region IScriptAction Members
        
        /// <summary>
        /// The context is not used and the result is always Success; switching the mode and showing
        /// the wait dialog are left to GlobalManager.
        /// </summary>
        ScriptActionResult IScriptAction.RunAction(IScriptContext context)
        {
            GlobalManager.Instance.SetUserModeAndShowWaitDialog(UserMode);
            return ScriptActionResult.Success;
        }

        #endregion

        #region ISerializable Members

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
           // Written as an int under the same key the deserializing constructor reads.
           info.AddValue(FieldUserMode, (int)UserMode);
        }

        #endregion

        #region IScriptActionInfo Members

        Image IScriptActionInfo.Image
        {
            get { return Resources.userkey_swapusermode_icon_32x32; }
        }

        string IScriptActionInfo.Text
        {
            get { return Resources.IDS_ACTION_SETUSERMODE_NAME; }
        }

        string IScriptActionInfo.HelpText
        {
            get { return string.Format(Resources.IDS_ACTION_SETUSERMODE_HELP, GetFriendlyUserName(UserMode)); }
        }

        string IScriptActionInfo.Category
        {
            get { return Resources.IDS_ACTION_SETUSERMODE_CATEGORY; }
        }
        /// <summary>
        /// The named modes are passed as plain objects for the form's drop-down. A selection that
        /// is null or not a NamedObject of UserMode leaves UserMode unchanged even on OK, and the
        /// dialog result is returned in every case.
        /// </summary>
        System.Windows.Forms.DialogResult IConfigurable.Configure(IWin32Window owner)
        {
            using (var dlg = new SetUserModePropertiesForm(Resources.IDS_ACTION_SETUSERMODE_NAME))
            {
                Dictionary<UserMode, NamedObject<UserMode>> namedUserModes = GetUserModes();
                List<object> userModes = new List<object>();
                foreach (NamedObject<UserMode> userMode in namedUserModes.Values)
                    userModes.Add(userMode);

                dlg.SetUserModes(userModes);
                NamedObject<UserMode> selectedUserMode;
                if (namedUserModes.TryGetValue(UserMode, out selectedUserMode))
                    dlg.SelectedUserMode = selectedUserMode;
                var result = dlg.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    var userMode = dlg.SelectedUserMode as NamedObject<UserMode>;
                    if (userMode != null)
                        UserMode = userMode.Data;
                }
                return result;
            }
        }

        #endregion

        
    }
}
