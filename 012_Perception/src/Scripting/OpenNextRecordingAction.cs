/*
 * Provides the next-recording variant of OpenNextPreviousRecordingAction. It overrides Next to
 * return true and supplies the name, help texts, properties description and icon for this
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
    public class OpenNextRecordingAction : OpenNextPreviousRecordingAction
    {
        public OpenNextRecordingAction()
        {
        }

        /// <summary>
        /// Reading the stored values is left to the base class's OpenNextPrevSerializer.
        /// </summary>
        public OpenNextRecordingAction(SerializationInfo info, StreamingContext context)
        {
            base.OpenNextPrevSerializer(info, context);
        }

        internal override bool Next
        {
            get
            {
                return true;
            }
        }

        internal override string PropertiesHelpText
        {
            get
            {
                // Environment.NewLine is placed into the resource format so that the description
                // can break across lines.
                return string.Format(Properties.Resources.IDS_ACTION_NEXTRECORDING_PROPERTIES_DESCRIPTION, Environment.NewLine);
            }
        }

        #region IScriptActionInfo Members

        /// <summary>
        /// BySize and ByDateCreated each have their own text. Any other sorting value falls back to
        /// the by-name text.
        /// </summary>
        public override string HelpText
        {
            get
            {
                switch (m_FileSorting)
                {
                    case FileSorting.BySize:
                        return Properties.Resources.IDS_ACTION_NEXTRECORDING_HELP_SIZE;
                    case FileSorting.ByDateCreated:
                        return Properties.Resources.IDS_ACTION_NEXTRECORDING_HELP_DATE;
                    default:
                        return Properties.Resources.IDS_ACTION_NEXTRECORDING_HELP_NAME;
                }
            }
        }

        public override Image Image
        {
            get
            {
                return Properties.Resources.userkey_opennextrec_icon_32x32;
            }
        }

        public override string Text
        {
            get
            {
                return Properties.Resources.IDS_ACTION_NEXTRECORDING_NAME;
            }
        }

        #endregion
    }
}
