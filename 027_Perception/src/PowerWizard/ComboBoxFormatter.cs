/*
 * Wraps values in small item objects for WinForms combo boxes: each keeps the underlying Value and
 * returns its display text from ToString, which the ComboBox shows for the item. Most build the
 * text once in the constructor from the value's Name or Identifier, falling back to a localized
 * resource when the value is null. The cycle provider, config setup info and selectable object
 * items instead subscribe to INotifyPropertyChanged on their value, update the text when the
 * watched property changes and make the owning ComboBox redraw its entries. They implement
 * IDisposable to detach that handler, so whoever fills the list must dispose them. The span and
 * frequency items derive from ComboBoxFormatter, which carries a numeric Value and Units.
 */
using Perception.Core.Conversion;
using Perception.Core.ExtensionMethods;
using Perception.PowerWizard.Interfaces;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Shows a span value with its units and, when enabled, an RMS equivalent; Value and Units come
    /// from ComboBoxFormatter.
    /// </summary>
    class ComboBoxSpanFormatter : Perception.PowerWizard.ComboBoxFormatter
    {
        /// <summary>
        /// Decides whether ToString appends the RMS figure; only the constructor sets it.
        /// </summary>
        private bool _addRMS = true;
        public ComboBoxSpanFormatter(double dValue, String units, bool addRMS)
            :
            base(dValue, units)
        {
            this._addRMS = addRMS;
        }

        public override string ToString()
        {
            // NaN marks the automatic choice and is shown as the auto-range text instead of a
            // number.
            if (double.IsNaN(Value))
            {
                return Properties.Resources.IDS_AUTORANGE_AUTO; ;
            }
            else
            {
                return FormatSpan(Value, Units, _addRMS);
            }
        }

        /// <summary>
        /// The RMS figure treats value as peak-to-peak: halving gives the amplitude, and dividing
        /// by the square root of two gives the RMS of a sine. Example: 20 gives 20 / 2 / 1.4142 ≈
        /// 7.071. Both numbers pass through the same conversion call with 4 as its second argument.
        /// </summary>
        internal static string FormatSpan(double value, string units, bool addRMS)
        {
            double scaledValue = value;

            string strText = FloatingPoint.ConvertDoubleToStringTrimmed(scaledValue, 4, units);
            if (addRMS)
            {
                string strRMS = FloatingPoint.ConvertDoubleToStringTrimmed((scaledValue / 2) / Math.Sqrt(2), 4, units);
                // The units follow both numbers, and the RMS part follows a tab inside
                // parentheses; e.g. units V with converted strings 20 and 7.071 give 20V, a tab,
                // then (7.071V RMS).
                return string.Format("{0}{1}\t({2}{1} RMS)", strText, units, strRMS);
            }
            else
            {
                return string.Format("{0}{1}", strText, units);
            }
        }
    }

    /// <summary>
    /// Item class for loading available cycle provider infos into a combo box.
    /// </summary>
    class ComboBoxCycleProviderInfoFormatter
    {
        public ComboBoxCycleProviderInfoFormatter(IPWCycleProviderInfo cycleProviderInfo)
        {
            Value = cycleProviderInfo;
            // A null info still gives a selectable entry: its Value stays null and it shows the
            // None text.
            UserFriendlyText = cycleProviderInfo?.Name ?? Properties.Resources.IDS_NONE;
        }


        internal IPWCycleProviderInfo Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            set;
        }

        public override string ToString()
        {
            return UserFriendlyText;
        }
    }

    /// <summary>
    /// Item class for loading available power wizard channels into a combo box.
    /// </summary>
    class ComboBoxPowerWizardChannelInfoFormatter
    {
        /// <summary>
        /// Same pattern for a channel: the text is read from Name once, so a later rename is not
        /// reflected.
        /// </summary>
        public ComboBoxPowerWizardChannelInfoFormatter(IPWChannel powerWizardChannel)
        {
            Value = powerWizardChannel;
            UserFriendlyText = powerWizardChannel?.Name ?? Properties.Resources.IDS_NONE;
        }



        internal IPWChannel Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            set;
        }

        public override string ToString()
        {
            return UserFriendlyText;
        }
    }

    class ComboBoxHysteresisModeFormatter
    {
        /// <summary>
        /// A dynamic mode shows fixed text. A static mode formats the channel's Units into its
        /// resource text; a null channel passes a null argument, which string.Format renders as
        /// empty.
        /// </summary>
        public ComboBoxHysteresisModeFormatter(IPWChannel powerWizardChannel, bool dynamic_hysteresis)
        {
            this.DynamicHysteresis = dynamic_hysteresis;
            if (dynamic_hysteresis)
            {
                UserFriendlyText = Properties.Resources.IDS_HYSTERESIS_DYNAMIC;
            }
            else
            {
                UserFriendlyText = string.Format(Properties.Resources.IDS_HYSTERESIS_STATIC, powerWizardChannel?.Units);
            }
        }



        internal bool DynamicHysteresis
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            set;
        }

        public override string ToString()
        {
            return UserFriendlyText;
        }
    }

    /// <summary>
    /// Keeps its display text current by listening for Identifier changes when the provider
    /// implements INotifyPropertyChanged. Dispose must be called to remove the handler, otherwise
    /// the provider's event keeps this item alive.
    /// </summary>
    class ComboBoxCycleProviderFormatter: IDisposable
    {

        /// <summary>
        /// Control whose item list is redrawn after a rename; when null, the text still updates but
        /// nothing is redrawn.
        /// </summary>
        private Control _owner;
        public ComboBoxCycleProviderFormatter(IPWCycleProvider cycleProvider, Control owner)
        {
            _owner = owner;
            Value = cycleProvider;
            UserFriendlyText = cycleProvider?.Identifier ?? Properties.Resources.IDS_NONE;
            Hook();
        }
        private void Hook()
        {
            // A provider without change notification keeps its first text; Unhook makes the same
            // test, so subscribe and unsubscribe stay paired.
            if(Value is INotifyPropertyChanged obj)
            {
                obj.PropertyChanged += propertyChanged;
            }
        }
        private void Unhook()
        {
            if (Value is INotifyPropertyChanged obj)
            {
                obj.PropertyChanged -= propertyChanged;
            }
        }

        private void propertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name is compared as a literal string, so only an event naming exactly
            // Identifier changes the text.
            if (e.PropertyName == "Identifier")
            {
                UserFriendlyText = Value?.Identifier ?? Properties.Resources.IDS_NONE;
                // RefreshItems is non-public, so it is reached by reflection, and the owner must
                // actually be a ComboBox for InvokeMember to find it. Setting UserFriendlyText
                // alone does not change what the list shows until the ComboBox refreshes its
                // items.
                _owner?.InvokeOnUI(() =>
                {
                    typeof(ComboBox).InvokeMember("RefreshItems",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, _owner, new object[] { });
                });
            }

        }
        internal IPWCycleProvider Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            // Private setter: only the constructor and the change handler write the text.
            private set;
        }

        public override string ToString()
        {
            return UserFriendlyText;
        }

        #region IDisposable Support
        /// <summary>
        /// Keeps the cleanup from running twice.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Unhook runs before Value is cleared because it reaches the event source
                    // through Value.
                    Unhook();
                    Value = null;
                }
                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion
    }


    class ComboBoxMeasurementPointFormatter
    {
        public ComboBoxMeasurementPointFormatter(IPWMeasurementPoint measurementPoint)
        {
            Value = measurementPoint;
            // Text is read from Identifier once at construction, with the None fallback for a null
            // point.
            UserFriendlyText = measurementPoint?.Identifier ?? Properties.Resources.IDS_NONE;
        }


        internal IPWMeasurementPoint Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return UserFriendlyText;
        }
    }

    class ComboBoxMeasurementMethodInfoFormatter
    {
        public ComboBoxMeasurementMethodInfoFormatter(IPWMeasurementMethodInfo measurementMethodInfo)
        {
            Value = measurementMethodInfo;
            // Display text comes from the method info's Name, or None for null.
            UserFriendlyText = measurementMethodInfo?.Name ?? Properties.Resources.IDS_NONE;
        }


        internal IPWMeasurementMethodInfo Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return UserFriendlyText;
        }
    }
    /// <summary>
    /// Same refresh pattern as ComboBoxCycleProviderFormatter, but it watches the Name property of
    /// a config setup info.
    /// </summary>
    class ComboBoxConfigSetupInfoFormatter : IDisposable
    {
        private Control _owner;
        public ComboBoxConfigSetupInfoFormatter(IPWConfigSetupInfo configSetupInfo, Control owner)
        {
            // Must be a ComboBox for the reflective RefreshItems call in propertyChanged to
            // succeed.
            _owner = owner;
            Value = configSetupInfo;
            UserFriendlyText = configSetupInfo?.Name ?? Properties.Resources.IDS_NONE;
            Hook();

        }

        private void Hook()
        {
            if (Value is INotifyPropertyChanged obj)
            {
                obj.PropertyChanged += propertyChanged;
            }
        }
        private void Unhook()
        {
            if (Value is INotifyPropertyChanged obj)
            {
                obj.PropertyChanged -= propertyChanged;
            }
        }

        private void propertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                UserFriendlyText = Value?.Name ?? Properties.Resources.IDS_NONE;
                _owner?.InvokeOnUI(() =>
                {
                    typeof(ComboBox).InvokeMember("RefreshItems",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, _owner, new object[] { });
                });
            }

        }



        internal IPWConfigSetupInfo Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return UserFriendlyText;
        }


        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The handler is detached while Value still refers to the source, then the
                    // reference is dropped.
                    Unhook();
                    Value = null;
                }
                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion
    }

    /// <summary>
    /// Compared by Id rather than by reference, so a newly built item for the same config setup
    /// equals an item already in a list.
    /// </summary>
    class ComboBoxMainMeterConfigSetupInfoFormatter
    {
        public ComboBoxMainMeterConfigSetupInfoFormatter(IPWMainMeterConfigSetupInfo configSetupInfo)
        {
            Value = configSetupInfo;
            if (configSetupInfo != null)
            {
                UserFriendlyText = configSetupInfo.Name;
                Id = configSetupInfo.Id;
            }
            else
            {
                UserFriendlyText = Properties.Resources.IDS_NONE;
                // A null value takes PWConfigSetupInfoId.Empty as its Id, so all None items are
                // equal to one another.
                Id = PWConfigSetupInfoId.Empty;
            }
        }

        internal IPWMainMeterConfigSetupInfo Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            private set;
        }

        public PWConfigSetupInfoId Id
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return UserFriendlyText;
        }

        public override int GetHashCode()
        {
            return UserFriendlyText.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Equal Ids decide equality; any other case falls back to the reference equality of
            // object.Equals.
            if (obj is ComboBoxMainMeterConfigSetupInfoFormatter cb && cb.Id == Id)
                return true;
            return base.Equals(obj);
        }
    }

    class ComboBoxBlockConnectorFormatter
    {
        public ComboBoxBlockConnectorFormatter(IPWBlockConnector blockConnector)
        {
            Value = blockConnector;
            UserFriendlyText = blockConnector?.Identifier ?? Properties.Resources.IDS_NONE;
        }

        internal IPWBlockConnector Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return UserFriendlyText;
        }
    }

    class ComboBoxBooleanFormatter
    {
        /// <summary>
        /// Pairs a flag with caller-supplied text; nothing is looked up.
        /// </summary>
        public ComboBoxBooleanFormatter(bool value, string userFriendlyText)
        {
            Value = value;
            UserFriendlyText = userFriendlyText;
        }

        internal bool Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return UserFriendlyText;
        }
    }
    class ComboBoxEfficiencyItemFormatter
    {
        public ComboBoxEfficiencyItemFormatter(IPWEfficiencyItem efficiencyItem)
        {
            Value = efficiencyItem;
            // Explicit null check with the same None fallback as the ?. form used elsewhere.
            UserFriendlyText = efficiencyItem == null ? Properties.Resources.IDS_NONE : efficiencyItem.Name;
        }

        internal IPWEfficiencyItem Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return UserFriendlyText;
        }
    }
    class ComboBoxEfficiencyBlockFormatter
    {
        public ComboBoxEfficiencyBlockFormatter(IPWEfficiencyBlock efficiencyBlock)
        {
            Value = efficiencyBlock;
            // A null block shows the new-efficiency resource text instead of None.
            UserFriendlyText = efficiencyBlock?.Name ?? Properties.Resources.IDS_NEW_EFFICIENCY;
        }

        internal IPWEfficiencyBlock Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return UserFriendlyText;
        }
    }

    class ComboBoxEfficiencyDirectionFormatter
    {
        public ComboBoxEfficiencyDirectionFormatter(PWEfficiencyDirections eValue, string userFriendlyText)
        {
            Value = eValue;
            UserFriendlyText = userFriendlyText;
        }

        internal PWEfficiencyDirections Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            set;
        }


        public override string ToString()
        {
            return UserFriendlyText;
        }
    }

     /// <summary>
     /// Numeric item whose units are fixed to Hz; all formatting comes from ComboBoxFormatter.
     /// </summary>
     class ComboBoxFrequencyFormatter : ComboBoxFormatter
    {
        public ComboBoxFrequencyFormatter(double val)
            :
            base(val, "Hz")
        {
            
        }
    }

    class ComboBoxMinimumPulseFormatter
    {
        public ComboBoxMinimumPulseFormatter(PWMinimumPulseWidth eValue, string userFriendlyText)
        {
            Value = eValue;
            UserFriendlyText = userFriendlyText;
        }

        internal PWMinimumPulseWidth Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            set;
        }


        public override string ToString()
        {
            return UserFriendlyText;
        }
    }

    /// <summary>
    /// Item class for loading available power wizard data providers into a combo box.
    /// </summary>
    class ComboBoxDataProviderFormatter
    {
        /// <summary>
        /// The display name comes from the caller and is not read from the provider.
        /// </summary>
        public ComboBoxDataProviderFormatter(IPWDataProvider dataProvider, string dataProviderName)
        {
            Value = dataProvider;
            UserFriendlyText = dataProviderName;
        }

        internal IPWDataProvider Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            set;
        }

        public override string ToString()
        {
            return UserFriendlyText;
        }
    }

    /// <summary>
    /// Item for an object of one of several types; the text is built from the object's kind and
    /// Name and rebuilt when Name changes.
    /// </summary>
    class ComboBoxSelectableObjectFormatter : IDisposable
    {
        public ComboBoxSelectableObjectFormatter(object selectableObject, Control owner)
        {
            Value = selectableObject;
            _owner = owner;
            UserFriendlyText = GetUserFriendlyText(selectableObject);
            Hook(selectableObject);
        }
        /// <summary>
        /// Must be a ComboBox for the reflective RefreshItems call in OnObjectPropertyChanged to
        /// succeed.
        /// </summary>
        private Control _owner;
         private void Hook(object selectableObject)
        {
            if (selectableObject is INotifyPropertyChanged obj)
            {
                obj.PropertyChanged += OnObjectPropertyChanged;
            }
        }
        private void Unhook(object selectableObject)
        {
            if (selectableObject is INotifyPropertyChanged obj)
            {
                obj.PropertyChanged -= OnObjectPropertyChanged;
            }
        }

        private void OnObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a Name change rebuilds the text; the prefix depends on the object's type.
            if (e.PropertyName == "Name")
            {
                UserFriendlyText = GetUserFriendlyText(Value);
                typeof(ComboBox).InvokeMember("RefreshItems",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, _owner, new object[] { });
            }
        }

        /// <summary>
        /// The first matching type wins, so an object implementing several of these interfaces gets
        /// the label of the earliest check. Blocks, measurement points and efficiency blocks show a
        /// resource label, a colon and the Name, and a measurement point's text starts with a tab.
        /// A diagram shows only its label, and anything else, null included, shows None.
        /// </summary>
        private string GetUserFriendlyText(object selectableObject)
        {
            if (selectableObject is IPWBlock block)
            {
                return string.Format("{0}:{1}", Properties.Resources.IDS_OBJECT_BLOCK, block?.Name);
            }
            else if (selectableObject is IPWMeasurementPoint mp)
            {
                return string.Format("\t{0}:{1}", Properties.Resources.IDS_OBJECT_MEASUREMENTPOINT, mp?.Name);
            }
            else if (selectableObject is IPWEfficiencyBlock efBlock)
            {
                return string.Format("{0}:{1}", Properties.Resources.IDS_OBJECT_EFFICIENCYBLOCK, efBlock?.Name);
            }
            else if (selectableObject is IPWDiagram)
            {
                return Properties.Resources.IDS_OBJECT_DIAGRAM;
            }
            else
            {
                return Properties.Resources.IDS_NONE;
            }
        }

        internal object Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            set;
        }

        public override string ToString()
        {
            return UserFriendlyText;
        }

        #region IDisposable Support
        /// <summary>
        /// Overridable cleanup step; it detaches the handler from the object currently held in
        /// Value.
        /// </summary>
        protected virtual void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                Unhook(Value);
            }
        }

        /// <summary>
        /// Makes repeated Dispose calls do nothing.
        /// </summary>
        private bool _disposedValue = false;

        private void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                DisposeInternal(disposing);
                _disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
    class ComboBoxMeterStyleFormatter
    {
        /// <summary>
        /// Enum item with caller-supplied text, like ComboBoxMinimumPulseFormatter.
        /// </summary>
        public ComboBoxMeterStyleFormatter(PWMeterStyles eValue, string userFriendlyText)
        {
            Value = eValue;
            UserFriendlyText = userFriendlyText;
        }

        internal PWMeterStyles Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            set;
        }


        public override string ToString()
        {
            return UserFriendlyText;
        }
    }
    /// <summary>
    /// Generic form of the enum items above, usable with any value type T.
    /// </summary>
    class ComboBoxEnumerationFormatter<T>
    {
        public ComboBoxEnumerationFormatter(T eValue, string userFriendlyText)
        {
            Value = eValue;
            UserFriendlyText = userFriendlyText;
        }

        internal T Value
        {
            get;
            set;
        }

        internal string UserFriendlyText
        {
            get;
            set;
        }


        public override string ToString()
        {
            return UserFriendlyText;
        }
    }
}
