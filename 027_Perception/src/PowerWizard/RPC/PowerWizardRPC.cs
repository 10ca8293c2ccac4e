using Perception.Sheets;
using Perception.Sheets.eDrive;
using Perception.Win32;
using PerceptionCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Perception.PowerWizard.RPC
{
    /// <summary>
    /// Class that housekeeps the exchange of data between a PowerWizard and the RPC items.
    /// </summary>
    partial class PowerWizardRPC : Perception.RPC_Callback.IRPC_CallbackHandler, IDisposable
    {
        /// <summary>
        /// Kept so that Dispose can unregister from the same manager this instance registered with.
        /// </summary>
        Perception.RPC_Callback.IRPC_CallbackManager m_RPC_CallbackManager;
        /// <summary>
        /// Sheet object 
        /// </summary>
        private IeDriveSetup m_eDriveSetup;
        /// <summary>
        /// Shared by both popup overloads. After the first warning, every later unsupported-key
        /// list for this instance is dropped without notice.
        /// </summary>
        bool _popupShown = false;

        /// <summary>
        /// Constructor. Registers itself at rpcCallbackManager.
        /// </summary>
        /// <param name="rpcCallbackManager"></param>
        internal PowerWizardRPC(Perception.RPC_Callback.IRPC_CallbackManager rpcCallbackManager, IeDriveSetup eDriveSetup)
        {
            m_RPC_CallbackManager = rpcCallbackManager;
            m_eDriveSetup = eDriveSetup;

            // Registration happens here, and only Dispose() undoes it.
            m_RPC_CallbackManager.RegisterHandler(this);
        }
        ~PowerWizardRPC()
        {
            // Dispose(false) does nothing, so the finalizer never unregisters from the manager.
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_RPC_CallbackManager.UnregisterHandler(this);
            }
        }

        /// <summary>
        /// Only this command passes the check in PerformCommand. Every other command is asserted
        /// and rejected before it reaches the dispatch.
        /// </summary>
        public IEnumerable<RPC_CallBackCommand> SupportedCommands => new RPC_CallBackCommand[]
        {
            RPC_CallBackCommand.RPC_CMD_PERFORM_ACTION,
        };
        /// <summary>
        /// Called by exchange manager GetItem for every supported GetItem call.
        /// </summary>
        /// <param name="item">Value to be obtained</param>
        /// <param name="value">Returned value</param>
        /// <returns></returns>
        public RPC_CallbackResult GetItem(RPC_CallBackItem item, ref object value)
        {
            // Items not in SupportedItems are asserted and rejected here. The default branch
            // catches items that are listed as supported but have no getter below.
            if (!SupportedItems.Contains(item))
            {
                percLib32.PERC_ASSERT_FAILURE_MSG($"ePower Suite RPC: GetItem called for unsupported item {item.ToString()}");
                return RPC_CallbackResult.RPC_UNSUPPORTED_CALL;
            }
            switch (item)
            {
                case RPC_CallBackItem.RPC_CID_COMMENT:
                    return GetComment(ref value);
                case RPC_CallBackItem.RPC_CID_CREATOR_CONFIG_VALUES:
                    return GetCreatorValues(ref value);
                case RPC_CallBackItem.RPC_CID_CREATOR_CONFIG_STRINGS:
                    return GetCreatorConfigurationStrings(ref value);
                case RPC_CallBackItem.RPC_CID_CONFIG_VALUES:
                    return GetValues(ref value);
                case RPC_CallBackItem.RPC_CID_CONFIG:
                    return GetConfiguration(ref value);
                case RPC_CallBackItem.RPC_CID_CONFIG_STRINGS:
                    return GetConfigurationStrings(ref value);
                case RPC_CallBackItem.RPC_CID_ENGINE_NAMES:
                    return GetNames(ref value);
                default:
                    return RPC_CallbackResult.RPC_UNSUPPORTED_CALL;
            }
        }

        /// <summary>
        /// Called by exchange manager SetItem for every supported SetItem call.
        /// </summary>
        /// <param name="item">Item to be set</param>
        /// <param name="value">Value that will be set for the item</param>
        /// <returns></returns>
        public RPC_CallbackResult SetItem(RPC_CallBackItem item, object value)
        {
            // The set side covers fewer items than GetItem. Creator values and engine names fall
            // to the default branch and are reported as unsupported.
            if (!SupportedItems.Contains(item))
            {
                percLib32.PERC_ASSERT_FAILURE_MSG($"ePower Suite RPC: SetItem called for unsupported item {item.ToString()}");
                return RPC_CallbackResult.RPC_UNSUPPORTED_CALL;
            }

            switch (item)
            {
                case RPC_CallBackItem.RPC_CID_CONFIG:
                    return SetConfiguration(value);
                case RPC_CallBackItem.RPC_CID_COMMENT:
                    return SetComment(value);
                case RPC_CallBackItem.RPC_CID_CONFIG_STRINGS:
                    return SetConfigurationStrings(value);
                case RPC_CallBackItem.RPC_CID_CREATOR_CONFIG_STRINGS:
                    return SetCreatorConfigurationStrings(value);
                case RPC_CallBackItem.RPC_CID_CONFIG_VALUES:
                    return SetValues(value);
                default:
                    return RPC_CallbackResult.RPC_UNSUPPORTED_CALL;
            }
        }

        /// <summary>
        /// Called by exchange manager PerformCommand for every supported PerformCommand call.
        /// </summary>
        /// <param name="item">Command to be performed</param>
        /// <param name="value">In, out or unused</param>
        /// <returns></returns>
        public RPC_CallbackResult PerformCommand(RPC_CallBackCommand item, ref object value)
        {
            if (!SupportedCommands.Contains(item))
            {
                percLib32.PERC_ASSERT_FAILURE_MSG($"ePower Suite RPC: PerformCommand called for unsupported item {item.ToString()}");
                return RPC_CallbackResult.RPC_UNSUPPORTED_CALL;
            }

            RPC_CallbackResult result;

            if (item == RPC_CallBackCommand.RPC_CMD_PERFORM_ACTION)
                result = PerformeDriveAction(value);
            else
                result = RPC_CallbackResult.RPC_UNSUPPORTED_CALL;
            // Cleared whatever the result, so the caller never receives data back from a command.
            value = null;
            return result;

        }

        #region RPC Help Functions

        /// <summary>
        /// same as the string array - but with Real values
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private RPC_CallbackResult GetValues(ref object value)
        {
            StringPairs stringPairs = new StringPairs();
            object tmpPairs = stringPairs;
            RPC_CallbackResult result = GetCreatorConfigurationStrings(ref tmpPairs);

            if (result != RPC_CallbackResult.Ok)
                return result;

            IKeyValuePairs tmpValues = value as IKeyValuePairs;

            // value itself is never reassigned, so results reach the caller only through the
            // object it passed in.
            RPCClassicToCreatorConverter.ConvertCreatorToClassicValues(stringPairs, ref tmpValues);

            return RPC_CallbackResult.Ok;
        }

        /// <summary>
        /// same as the string array - but with Real values
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private RPC_CallbackResult SetValues(object value)
        {
            IKeyValuePairs keyValues = value as IKeyValuePairs;
            StringPairs stringPairs = new StringPairs();
            // Keys that cannot be mapped are only reported. The remaining pairs are still applied
            // below.
            IReadOnlyList<eDriveConfigKey> notSupportedItems = RPCClassicToCreatorConverter.ConvertClassicValuesToCreator(keyValues, ref stringPairs);
            if (notSupportedItems.Count > 0)
            {
                ShopUnsupportedRPCPopup(notSupportedItems);
            }

            object tmpPairs = stringPairs;
            RPC_CallbackResult result = SetCreatorConfigurationStrings(tmpPairs);

            // A setup that is not ready is reported to the client as success. Every other result
            // passes through unchanged.
            if (result == RPC_CallbackResult.RPC_NOT_READY)
                return RPC_CallbackResult.Ok;

            return result;
        }

        /// <summary>
        /// Each key is preceded by a newline, so keys A and B give "\nA\nB". The message is built
        /// even when the popup has already been shown.
        /// </summary>
        private void ShopUnsupportedRPCPopup(IReadOnlyList<eDriveConfigKey> notSupportedItems)
        {

            string text = string.Empty;
            foreach (eDriveConfigKey curItem in notSupportedItems)
            {
                text += Environment.NewLine;
                text += curItem.ToString();
            }
            string errorMessage = string.Format(Perception.PowerWizard.Properties.Resources.IDS_UNSUPPORTED_RPC_CALL_MESSAGE, text);
            if (!_popupShown)
            {
                Perception.Common.NotificationManager.NotifyUser(Perception.Common.NotificationType.Fatal, Perception.Common.NotifyType.MsgBox, Application.ProductName, errorMessage, Properties.Resources.IDS_UNSUPPORTED_RPC_CALL);
                _popupShown = true;
            }
        }

        /// <summary>
        /// Keys are joined with commas, so A and B give "A, B".
        /// </summary>
        private void ShopUnsupportedRPCPopup(IReadOnlyList<eDriveConfigStringKey> notSupportedItems)
        {
            string text = string.Empty;
            foreach (eDriveConfigStringKey curItem in notSupportedItems)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    text += ", ";
                }

                text += curItem.ToString();
            }
            string errorMessage = string.Format(Perception.PowerWizard.Properties.Resources.IDS_UNSUPPORTED_RPC_CALL_MESSAGE, text);
            if (!_popupShown)
            {
                Perception.Common.NotificationManager.NotifyUser(Perception.Common.NotificationType.Fatal, Perception.Common.NotifyType.MsgBox, Application.ProductName, errorMessage, Properties.Resources.IDS_UNSUPPORTED_RPC_CALL);
                _popupShown = true;
            }
        }

        /// <summary>
        /// ID to name mapping. Enables the RPC client to identify the sheet.
        /// </summary>
        /// <param name="value">IEngineNames containing all comm partners with mapping each engine
        /// type to a unique ID</param>
        /// <returns></returns>
        private RPC_CallbackResult GetNames(ref object value)
        {
            IEngineNames names = value as IEngineNames;
            if (names == null)
                return RPC_CallbackResult.RPC_BAD_PARAM;
            // Appends to the caller's collection under the fixed ID 1. Existing entries are kept.
            names.Add(1, "ePower_Suite");
            return RPC_CallbackResult.Ok;
        }

        /// <summary>
        /// Get the entire setup of the sheet. Accepts both IKeyStringPairs and IKeyValuePairs.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private RPC_CallbackResult GetConfiguration(ref object value)
        {
            // IKeyValuePairs is checked first. An object that implements both interfaces receives
            // numeric values here but goes down the string path in SetConfiguration.
            if (value is IKeyValuePairs)
                return this.GetValues(ref value);
            if (value is IKeyStringPairs)
                return this.GetConfigurationStrings(ref value);
            return RPC_CallbackResult.RPC_WRONG_TYPE;
        }

        /// <summary>
        /// Set the entire setup of the sheet.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private RPC_CallbackResult SetConfiguration(object value)
        {
            // The order is the reverse of GetConfiguration: string pairs win when both interfaces
            // are present.
            if (value is IKeyStringPairs)
                return this.SetConfigurationStrings(value);
            if (value is IKeyValuePairs)
                return this.SetValues(value);
            return RPC_CallbackResult.RPC_WRONG_TYPE;
        }

        /// <summary>
        /// Fills a keyStringPair reference with the object's creator name and the
        /// corresponding configuration value that'll be stored into the result string.
        /// </summary>
        /// <param name="value">Reference to the result string.</param>
        /// <returns>Ok if function succeeds.</returns>
        private RPC_CallbackResult GetConfigurationStrings(ref object value)
        {
            StringPairs stringPairs = new StringPairs();
            object tmpPairs = stringPairs;
            RPC_CallbackResult result = GetCreatorConfigurationStrings(ref tmpPairs);

            if (result != RPC_CallbackResult.Ok)
                return result;

            IKeyStringPairs tmpValues = value as IKeyStringPairs;

            RPCClassicToCreatorConverter.ConvertCreatorToClassicString(stringPairs, ref tmpValues);

            return RPC_CallbackResult.Ok;
        }

        /// <summary>
        /// Sets the IeDriveSetup-object's configuration of the corresponding creator configuration string keys.
        /// </summary>
        /// <param name="value">Get string value to be set at IeDriveSetup-object's configuration.</param>
        /// <returns>Ok if function succeeds or the setup is not ready, otherwise the result of setting the creator strings.</returns>
        private RPC_CallbackResult SetConfigurationStrings(object value)
        {
            // Reached only after SetConfiguration has confirmed the type.
            IKeyStringPairs keyStringValues = value as IKeyStringPairs;

            //Fill string pairs from IKeyStringPairs
            StringPairs stringPairs = new StringPairs();

            IReadOnlyList<eDriveConfigStringKey> notSupportedItems = RPCClassicToCreatorConverter.ConvertClassicToCreatorString(keyStringValues, ref stringPairs);

            if (notSupportedItems.Count > 0)
            {
                ShopUnsupportedRPCPopup(notSupportedItems);
            }

            object tmpPairs = stringPairs;
            RPC_CallbackResult result = SetCreatorConfigurationStrings(tmpPairs);

            if (result == RPC_CallbackResult.RPC_NOT_READY)
                return RPC_CallbackResult.Ok;

            return result;

        }

        /// <summary>
        /// Get the value for specified configuration items.
        /// </summary>
        /// <param name="value">TValue items contains configuration id and will contain the value on success.</param>
        /// <returns>Ok if function succeeds. RPC_BAD_PARAM if value is no IStringValuePairs.
        /// Failed if the numbers of keys and values differ.</returns>
        private RPC_CallbackResult GetCreatorValues(ref object value)
        {
            IStringValuePairs stringValues = value as IStringValuePairs;

            if (stringValues == null)
                return RPC_CallbackResult.RPC_BAD_PARAM;

            List<string> keyNames = new List<string>();
            List<double> valuesReal = new List<double>();

            //eDrive GetCreatorValues-function fills outside parameter's lists with corresponding datas
            eDriveCallBackResult callBackRes = m_eDriveSetup.GetCreatorValues(out keyNames, out valuesReal);

            //if function fails returns RPC_Callbackresult depending on what went wrong
            if (callBackRes != eDriveCallBackResult.OK)
                return (RPC_CallbackResult)callBackRes;

            //validate if the datas are correctly gotten
            if (keyNames.Count != valuesReal.Count)
                return RPC_CallbackResult.Failed;

            //Sets the out parameter's key-value -pairs
            for (int i = 0; i < keyNames.Count; i++)
            {
                // Keys and values are paired by index, so the two lists must stay in the same
                // order.
                stringValues.SetValue(keyNames[i], valuesReal[i]);
            }

            return RPC_CallbackResult.Ok;

        }

        /// <summary>
        /// Get configuration strings from IeDriveSetup-object.
        /// </summary>
        /// <param name="value">Out parameter. Configuration strings</param>
        /// <returns>Ok if function succeeds. RPC_BAD_PARAM if object can not be converted.
        /// Failed if the numbers of keys and values differ.</returns>
        private RPC_CallbackResult GetCreatorConfigurationStrings(ref object value)
        {
            IStringPairs pairs = value as IStringPairs;

            if (pairs == null)
                return RPC_CallbackResult.RPC_BAD_PARAM;

            List<string> keyNames = new List<string>();
            List<string> keyValues = new List<string>();

            //eDrive GetCreatorConfigurationStrings-fuction fills outside parameter's datas
            eDriveCallBackResult callBackRes = m_eDriveSetup.GetCreatorConfigurationStrings(out keyNames, out keyValues);

            //if function fails returns RPC_Callbackresult depending on what went wrong
            if (callBackRes != eDriveCallBackResult.OK)
                return (RPC_CallbackResult)callBackRes;

            // On a mismatch nothing is copied, so the caller's pairs stay unchanged.
            if (keyNames.Count != keyValues.Count)
                return RPC_CallbackResult.Failed;

            //Sets the out parameter's key-value -pairs
            for (int i = 0; i < keyNames.Count; i++)
                pairs.SetValue(keyNames[i], keyValues[i]);

            return RPC_CallbackResult.Ok;
        }

        /// <summary>
        /// Sets the creator configuration stirngs.
        /// </summary>
        /// <param name="value">Key-string-values to be set.</param>
        /// <returns>Result of setting the strings at the IeDriveSetup-object.</returns>
        private RPC_CallbackResult SetCreatorConfigurationStrings(object value)
        {
            IStringPairs pairs = value as IStringPairs;

            if (pairs == null)
                return RPC_CallbackResult.RPC_BAD_PARAM;

            List<string> keyNames = new List<string>();
            List<string> keyValues = new List<string>();

            string key, val;
            // Copied in index order into parallel lists. An empty pairs object sends two empty
            // lists to the setup.
            for (int i = 0; i < pairs.Count; i++)
            {
                pairs.Item(i, out key, out val);
                keyNames.Add(key);
                keyValues.Add(val);
            }

            return (RPC_CallbackResult)m_eDriveSetup.SetCreatorConfigurationStrings(keyNames, keyValues);
        }

        /// <summary>
        /// Get comment
        /// </summary>
        /// <param name="value">Comment string</param>
        /// <returns>Ok if comment is successfuly acquired.</returns>
        private RPC_CallbackResult GetComment(ref object value)
        {
            string comment;
            eDriveCallBackResult res = m_eDriveSetup.GetComment(out comment);

            // On failure value keeps what the caller passed in, and the setup's result is returned
            // as is.
            if (res == eDriveCallBackResult.OK)
                value = comment;

            return (RPC_CallbackResult)res;
        }

        /// <summary>
        /// Set comment
        /// </summary>
        /// <param name="value">Comment as string</param>
        /// <returns>Ok if comment is successfuly set.</returns>
        private RPC_CallbackResult SetComment(object value)
        {
            string comment = value as string;

            // Anything that is not a string, including null, is rejected. An empty string is
            // passed on.
            if (comment == null)
                return RPC_CallbackResult.RPC_BAD_PARAM;

            return (RPC_CallbackResult)m_eDriveSetup.SetComment(comment);

        }

        /// <summary>
        /// Performs the action if action fails returns RPC_BAD_PARAM else returns Ok
        /// </summary>
        /// <param name="value">Action and its parameters</param>
        /// <returns></returns>
        private RPC_CallbackResult PerformeDriveAction(object value)
        {
            IActionParametersPair actionPair = value as IActionParametersPair;
            if (actionPair == null)
                return RPC_CallbackResult.RPC_BAD_PARAM;

            // A missing setup is reported the same way as a wrong argument type.
            if (m_eDriveSetup == null)
                return RPC_CallbackResult.RPC_BAD_PARAM;

            // Cast directly, so PerformAction receives whatever number the client sent.
            eDriveActions actionId = (eDriveActions)actionPair.ActionId;

            IDoubleStringPairs actionParams = actionPair.Parameters;
            object action = actionParams;

            // Anything PerformAction writes into action stays here, and PerformCommand then clears
            // value.
            eDriveCallBackResult callBackResult = m_eDriveSetup.PerformAction(actionId, ref action);

            // Every failure from the setup collapses to BAD_PARAM, so the client cannot tell its
            // causes apart.
            if (callBackResult == eDriveCallBackResult.OK) return RPC_CallbackResult.Ok;
            else return RPC_CallbackResult.RPC_BAD_PARAM;
        }
        #endregion RPC Help Functions
    }
}
