/*
 * Provides the previous-recording variant of OpenNextPreviousRecordingAction. It overrides Next to
 * return false and supplies the name, help texts, properties description and icon for this
 * direction. The help text is chosen from the base class's m_FileSorting.
 */
using Perception.Common;
using Perception.Interfaces;
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Win32;
using Perception.Controls;


namespace Perception.Scripting
{
    public class OpenPreviousRecordingAction : OpenNextPreviousRecordingAction
    {
        public OpenPreviousRecordingAction()
        {
        }

        /// <summary>
        /// Reading the stored values is left to the base class's OpenNextPrevSerializer.
        /// </summary>
        public OpenPreviousRecordingAction(SerializationInfo info, StreamingContext context)
        {
            base.OpenNextPrevSerializer(info, context);
        }

        internal override bool Next
        {
            get
            {
                return false;
            }
        }

        internal override string PropertiesHelpText
        {
            get
            {
                // Environment.NewLine is placed into the resource format so that the description
                // can break across lines.
                return string.Format(Properties.Resources.IDS_ACTION_PREVIOUSRECORDING_PROPERTIES_DESCRIPTION, Environment.NewLine);
            }
        }

        #region IScriptActionInfo Members

        /// <summary>
        /// BySize and ByDateCreated each get their own text. Any other sorting value falls back to
        /// the by-name text.
        /// </summary>
        public override string HelpText
        {
            get
            {
                switch (m_FileSorting)
                {
                    case FileSorting.BySize:
                        return Properties.Resources.IDS_ACTION_PREVIOUSRECORDING_HELP_SIZE;
                    case FileSorting.ByDateCreated:
                        return Properties.Resources.IDS_ACTION_PREVIOUSRECORDING_HELP_DATE;
                    default:
                        return Properties.Resources.IDS_ACTION_PREVIOUSRECORDING_HELP_NAME;
                }
            }
        }

        public override Image Image
        {
            get
            {
                return Properties.Resources.userkey_openprevrec_icon_32x32;
            }
        }

        public override string Text
        {
            get
            {
                return Properties.Resources.IDS_ACTION_PREVIOUSRECORDING_NAME;
            }
        }

        #endregion

    }
}
