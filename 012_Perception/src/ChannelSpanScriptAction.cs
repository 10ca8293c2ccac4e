namespace Perception
{
    using System;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Windows.Forms;

    using Common;

    using ILO.Engine;

    using Interfaces;

    using Properties;

    using Win32;

    /// <summary>
    /// An action which will be performed in a script, which will set the channel-span of channels.
    /// </summary>
    public class ChannelSpanScriptAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable
    {
        #region Consts

        /// <summary>
        /// These keys name the fields in saved scripts; renaming them stops existing scripts from
        /// loading these values.
        /// </summary>
        private const string FIELDNAME_CHANNEL_NAMES = "ChannelNames";
        private const string FIELDNAME_CHANNEL_SPAN = "ChannelSpan";
        private const string FIELDNAME_CHANNEL_UNITS = "ChannelUnits";
        private const string FIELDNAME_CHANNEL_SHOWRECORDER_NAME = "ShowRecorderName";
        private const string FIELDNAME_CHANNEL_SHOWMAINFRAME_NAME = "ShowMainframeName";

        #endregion Consts

        #region Variables

        /// <summary>Gets or sets the channel names for this action.</summary>
        private string _channelNames = "Ch A01;Ch A02;Ch A03";

        /// <summary>Gets or sets the span value for this action.</summary>
        private double _spanValue = 10.0;

        /// <summary>Gets or sets the units of the channels.</summary>
        private string _channelUnits = String.Empty;

        /// <summary>Gets or sets information if the recorder name of the channel should be visible.</summary>
        private bool _showRecorderName;

        /// <summary>Gets or sets information if the main frame name of the channel should be visible.</summary>
        private bool _showMainframeName;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelSpanScriptAction"/> class.
        /// </summary>
        public ChannelSpanScriptAction()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelSpanScriptAction"/> class.
        /// </summary>
        /// <param name="info">
        /// The serialization info.
        /// </param>
        /// <param name="context">
        /// The streaming context.
        /// </param>
        internal ChannelSpanScriptAction(SerializationInfo info, StreamingContext context)
        {
            // Field initializers run before this body, so each default is what is passed here as
            // the fallback.
            _channelNames = Tools.GetValue(info, FIELDNAME_CHANNEL_NAMES, _channelNames);
            _spanValue = Tools.GetValue(info, FIELDNAME_CHANNEL_SPAN, _spanValue);
            _channelUnits = Tools.GetValue(info, FIELDNAME_CHANNEL_UNITS, _channelUnits);

            _showRecorderName = Tools.GetValue(info, FIELDNAME_CHANNEL_SHOWRECORDER_NAME, _showRecorderName);
            _showMainframeName = Tools.GetValue(info, FIELDNAME_CHANNEL_SHOWMAINFRAME_NAME, _showMainframeName);
        }
        #endregion Constructor
        
        #region Interface Implementations

        /// <summary>
        /// IScriptAction Interface; runs the action.
        /// </summary>
        /// <param name="context">
        /// The <see cref="IScriptContext"/> which provides some information about the action.
        /// </param>
        /// <returns>
        /// The <see cref="ScriptActionResult"/> of the performed action.
        /// </returns>
        public ScriptActionResult RunAction(IScriptContext context)
        {
            string cError;
            if (!ExecuteAction(context.OwnerWindow, out cError))
            {
                return HandleError(context, cError, ScriptActionResult.Cancel);
            }
            return ScriptActionResult.Success;
        }

        private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
        {
            if (context != null)
            {
                // The user's answer from NotifyUser can replace the abort result.
                actionResult = context.NotifyUser(this, message, actionResult);
            }
            else
            {
                // Without a context there is only the assert, and the given result is returned
                // unchanged.
                percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.PERC_SEVERITY_ERROR);
            }

            return actionResult;
        }

        /// <summary>
        /// Executes the action which will be done in the script.
        /// </summary>
        /// <param name="owner">
        /// The owner (window) of the action, to get the correct parent window for message boxes and such.
        /// </param>
        /// <param name="error">
        /// THe error description.
        /// </param>
        /// <returns></returns>
        private bool ExecuteAction(IWin32Window owner, out string error)
        {
            CtrlGroup group = CtrlAcquisitionSystemFactory.Create().Groups.GroupAll;
            try
            {
                if (group.Recorders.Count < 1)
                {
                    error = Resources.IDS_SETSPAN_NO_CHANNEKS_CONNECTED;
                    return false;
                }

                // Channels get the span one by one. If a later name does not resolve, the channels
                // before it already hold the new span.
                string[] names = _channelNames.Split(';');
                foreach (string channelName in names)
                {
                    CtrlChannel controllerChannel = ChannelSpanHelper.GetChannel(channelName, group);
                    if (controllerChannel == null)
                    {
                        // The message shows the whole configured list, not just the name that
                        // failed.
                        error = string.Format(Resources.IDS_SETSPAN_NO_CHANNEKS_FOUND, _channelNames);
                        return false;
                    }

                    controllerChannel.Span = _spanValue;
                    // After the loop this holds the units of the last channel set, which HelpText
                    // shows.
                    _channelUnits = controllerChannel.ScalingUnits;
                }
            }
            finally
            {
                // This only drops the local reference.
                group = null;
            }
            error = string.Empty;
            return true;
        }

        /// <summary>
        /// ISerializable Interface; get the serialized output.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The keys must match those read in the deserialization constructor.
            info.AddValue(FIELDNAME_CHANNEL_NAMES, _channelNames);
            info.AddValue(FIELDNAME_CHANNEL_SPAN, _spanValue);
            info.AddValue(FIELDNAME_CHANNEL_UNITS, _channelUnits);

            info.AddValue(FIELDNAME_CHANNEL_SHOWRECORDER_NAME, _showRecorderName);
            info.AddValue(FIELDNAME_CHANNEL_SHOWMAINFRAME_NAME, _showMainframeName);
        }

        /// <summary>
        /// IScriptActionInfo Interface; get the category of the action.
        /// </summary>
        public string Category { get { return Resources.userkey_acqCategory; } }

        /// <summary>
        /// IScriptActionInfo Interface; get the image of the action.
        /// </summary>
        public Image Image { get { return Resources.Span32x32; } }

        /// <summary>
        /// IScriptActionInfo Interface; get the name of the action.
        /// </summary>
        public string Text { get { return Resources.IDS_SETSPAN_SCRIPTTEXT; } }

        /// <summary>
        /// IScriptActionInfo Interface; get the help of the action.
        /// </summary>
        public string HelpText
        {
            get
            {
                // The units go both into the formatted span and as a separate format argument.
                string spanText =  Core.Conversion.FloatingPoint.ConvertDoubleToString(_spanValue, 2, _channelUnits);
                return string.Format(Resources.IDS_SETSPAN_SCRIPTHELPTEXT, _channelNames, spanText, _channelUnits);
            }
        }

        /// <summary>
        /// IConfigurable interface; called when the action should be configured.
        /// </summary>
        /// <param name="owner">
        /// The owner of this action.
        /// </param>
        /// <returns>
        /// A dialog Result.
        /// </returns>
        public System.Windows.Forms.DialogResult Configure(IWin32Window owner)
        {
            ChannelSpanConfigurationDialog dialog =
                new ChannelSpanConfigurationDialog(this.Text)
                {
                    Channels = _channelNames,
                    Span = _spanValue,
                    ShowRecorderName = _showRecorderName,
                    ShowMainframeName = _showMainframeName
                };
            if (dialog.ShowDialog(owner) == DialogResult.OK)
            {
                // Units are looked up again only when the names change or none are known. The
                // lookup needs connected recorders; without them GetUnits returns "", and the next
                // OK tries again.
                if (_channelNames != dialog.Channels || String.IsNullOrEmpty(_channelUnits))
                {
                    _channelNames = dialog.Channels;
                    _channelUnits = ChannelSpanHelper.GetUnits(_channelNames);
                }
                _spanValue = dialog.Span;
                _showRecorderName = dialog.ShowRecorderName;
                _showMainframeName = dialog.ShowMainframeName;
                return DialogResult.OK;
            }
            return DialogResult.Cancel;
        }
        #endregion
    }
}
