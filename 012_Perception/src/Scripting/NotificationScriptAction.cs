/*
 * Posts a configured text through NotificationManager when a script runs, either to the log only
 * or to the log and the display, with a notification type and a category. Configure edits the four
 * settings in NotificationScriptActionConfigurationForm and keeps them only on OK. GetObjectData
 * and the serialization constructor store and read them under fixed keys. RunAction calls
 * ExecuteAction, and when NotificationManager reports failure it routes the result through
 * HandleError. HandleError lets the context decide the final result, or raises a PERC_ASSERT when
 * there is no context.
 */
using Perception.Common;
using Perception.Interfaces;
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Win32;


namespace Perception.Scripting
{
    public class NotificationScriptAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable
    {
        /// <summary>
        /// These strings are the keys in serialized data; stored actions are found only under these
        /// exact names.
        /// </summary>
        private const string FIELDNAME_NOTIFICATION_MESSAGE_TEXT = "NotificationMessagetext";
        private const string FIELDNAME_NOTIFICATION_TYPE = "NotificationType";
        private const string FIELDNAME_CATEGORY = "Category";
        private const string FIELDNAME_LOGONLY = "LogOnly";

        private string m_strNotificationMessagetext = string.Empty;
        private NotificationType m_NotificationType = NotificationType.Information;
        /// <summary>
        /// New actions start with the category User. Deserialized actions without a stored category
        /// get an empty string instead.
        /// </summary>
        private string m_strNotificationCategory = "User";
        private bool m_bLogOnly;

        public NotificationScriptAction()
        {
            m_strNotificationMessagetext = string.Empty;
            m_NotificationType = NotificationType.Information;
            m_strNotificationCategory = "User";
            m_bLogOnly = false;
        }

        /// <summary>
        /// The type is stored as an int and cast back without a range check. Missing values fall
        /// back to the defaults given here: empty text, Information, empty category and false.
        /// </summary>
        public NotificationScriptAction(SerializationInfo info, StreamingContext context)
        {
            m_strNotificationMessagetext = Tools.GetValue(info, FIELDNAME_NOTIFICATION_MESSAGE_TEXT, string.Empty);
            int iNotificationType = Tools.GetValue(info, FIELDNAME_NOTIFICATION_TYPE, (int)NotificationType.Information);
            m_NotificationType = (NotificationType)iNotificationType;
            m_strNotificationCategory = Tools.GetValue(info, FIELDNAME_CATEGORY, string.Empty);
            m_bLogOnly = Tools.GetValue(info, FIELDNAME_LOGONLY, false);
        }

        /// <summary>
        /// A null context passes a null owner. When ExecuteAction returns false, Error is proposed
        /// to HandleError, which may replace it.
        /// </summary>
        public ScriptActionResult RunAction(IScriptContext context)
        {
            string strError = "";
            if (!ExecuteAction(context != null ? context.OwnerWindow : null, out strError))
            {
                return HandleError(context, strError, ScriptActionResult.Error);
            };

            return ScriptActionResult.Success;

        }

        /// <summary>
        /// The text is expanded on each run. With m_bLogOnly set, the NotifyUser overload that
        /// takes true is used; otherwise NotifyType.LogAndDisplay is used. The expanded text is
        /// passed as both message arguments, and NotifyUser's bool becomes the success flag.
        /// </summary>
        private bool ExecuteAction(IWin32Window owner, out string cError)
        {
            cError = "";

            string messageParsed = Parser.ParseAndExpandText(m_strNotificationMessagetext);

            if (m_bLogOnly)
            {
                return NotificationManager.NotifyUser(m_NotificationType, true, m_strNotificationCategory, messageParsed, messageParsed);
            }
            return NotificationManager.NotifyUser(m_NotificationType, NotifyType.LogAndDisplay, m_strNotificationCategory, messageParsed, messageParsed);
        }

        /// <summary>
        /// With a context, context.NotifyUser receives this action, the message and the proposed
        /// result, and its return value becomes the action's result. Without a context, PERC_ASSERT
        /// is raised with error severity and the proposed result is returned unchanged.
        /// </summary>
        private ScriptActionResult HandleError(IScriptContext context, String message, ScriptActionResult actionResult)
        {
            if (context != null)
            {
                actionResult = context.NotifyUser( this, message, actionResult);
            }
            else
            {
                percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.PERC_SEVERITY_ERROR);
            }
            return actionResult;
        }

        #region ISerializable Members

        /// <summary>
        /// Writes the keys that the serialization constructor reads, with the type stored as its
        /// int value.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(FIELDNAME_NOTIFICATION_MESSAGE_TEXT, m_strNotificationMessagetext);

            info.AddValue(FIELDNAME_NOTIFICATION_TYPE, (int)m_NotificationType);

            info.AddValue(FIELDNAME_CATEGORY,m_strNotificationCategory);

            info.AddValue(FIELDNAME_LOGONLY, m_bLogOnly);
        }

        #endregion

        #region IScriptActionInfo Members

        public string Text
        {
            get
            {
                return Properties.Resources.IDS_ACTION_NOTIFICATION_TEXT;
            }
        }

        public string Category
        {
            get
            {
                return Properties.Resources.IDS_ACTION_PUSH_CATEGORY;
            }
        }

        /// <summary>
        /// An empty or null text shows just the action name. Otherwise the unexpanded text,
        /// placeholders included, is put into the help format.
        /// </summary>
        public string HelpText
        {
            get
            {
                if (string.IsNullOrEmpty(m_strNotificationMessagetext))
                {
                    return Properties.Resources.IDS_ACTION_NOTIFICATION_TEXT;
                }

                return string.Format(Properties.Resources.IDS_ACTION_NOTIFICATION_HELPTEXT, m_strNotificationMessagetext);
                }
        }

        public Image Image
        {
            get
            {
                return Properties.Resources.NotificationIcon_32x32;
            }
        }

        #endregion

        #region IConfigurable Members

        /// <summary>
        /// The four settings are copied back only when the form returns OK. The method returns OK
        /// in either case.
        /// </summary>
        public DialogResult Configure(IWin32Window owner)
        {
            string strActionName = this.Text;
            using (NotificationScriptActionConfigurationForm dialog = new NotificationScriptActionConfigurationForm(strActionName))
            {
                dialog.NotificationMessagetext      = m_strNotificationMessagetext;
                dialog.NotificationType             = m_NotificationType;
                dialog.NotificationCategory         = m_strNotificationCategory;
                dialog.LogOnly                      = m_bLogOnly;

                if (dialog.ShowDialog(owner) == DialogResult.OK)
                {
                    this.m_strNotificationMessagetext   = dialog.NotificationMessagetext;
                    this.m_NotificationType             = dialog.NotificationType;
                    this.m_strNotificationCategory      = dialog.NotificationCategory;
                    this.m_bLogOnly                     = dialog.LogOnly;
                }
            }

            return DialogResult.OK;

        }

        #endregion
    }
}
