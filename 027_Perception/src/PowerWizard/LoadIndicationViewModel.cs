using System;
using System.Collections.Generic;
using System.Drawing;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// A view model that indicates capacitive or inductive loading status for configured injection points.
    /// </summary>
    internal class LoadIndicationViewModel : PropertyChanged
    {
        private List<ProviderLoadIndication> _indicators = new List<ProviderLoadIndication>();

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadIndicationViewModel"/> class.
        /// </summary>
        public LoadIndicationViewModel() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadIndicationViewModel"/> class.
        /// </summary>
        /// <param name="averager">
        /// An <see cref="IPWDataAverager"/> that provides a <see cref="DataConsumerNumericalValue"/>.
        /// </param>
        /// <param name="configSetupInfo">
        /// An <see cref="IPWMainMeterConfigSetupInfo"/> that provides injection data providers and their display names.
        /// </param>
        public LoadIndicationViewModel
        (
            IPWDataAverager averager,
            IPWMainMeterConfigSetupInfo configSetupInfo,
            IPWFrozen powerWizardFrozen
        )
        {
            // With no config setup info the list stays empty and Indicators returns an empty list.
            if (configSetupInfo != null)
            {
                foreach ((IPWDataProvider provider, string name) in configSetupInfo.LoadIndicatorDataProviders)
                {
                    var _indication = new ProviderLoadIndication(averager, provider, name, powerWizardFrozen);
                    _indicators.Add(_indication);
                    // Each indicator is unhooked and disposed in DisposeInternal; the outer model
                    // owns all of them.
                    HookPropertyChanged(_indication, OnIndicatorChanged);
                }
            }
        }

        protected override void DisposeInternal(bool disposing)
        {
            foreach (ProviderLoadIndication _indication in _indicators)
            {
                UnhookPropertyChanged(_indication, OnIndicatorChanged);
                _indication.Dispose();
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Gets one tuple per ordinal consisting of:
        ///    the image indicating capacitive/inductive load,
        ///    the descriptive name of the configured injection point.
        /// </summary>
        internal IReadOnlyList<(Image img, string lbl)> Indicators
        {
            get
            {
                // A fresh snapshot is built on every read, so callers never hold the live
                // indicator list and see no later changes through it.
                var _list = new List<(Image img, string lbl)>();
                foreach (ProviderLoadIndication _indication in _indicators)
                {
                    _list.Add((_indication.Indication, _indication.Name));
                }
                return _list;
            }
        }

        private void OnIndicatorChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any single indicator change is reported as a change of the whole list, because views
            // rebuild their icons from Indicators.
            NotifyPropertyChanged(nameof(Indicators));
        }

        /// <summary>
        /// A view model that provides a single ordinal's load indication.
        /// </summary>
        internal class ProviderLoadIndication : PropertyChanged
        {
            /// <summary>
            /// These images are static and shared by every indicator, so they are never disposed
            /// along with an instance.
            /// </summary>
            private static Image _imgCapacitive = Properties.Resources.load_C_18x18;
            private static Image _imgInductive = Properties.Resources.load_L_18x18;
            private static Image _imgUnknown = Properties.Resources.load_unk_18x18;
            private DataConsumerNumericalValue _value;
            /// <summary>
            /// Every indicator starts as unknown until its first value change arrives.
            /// </summary>
            private Image _indication = _imgUnknown;

            /// <summary>
            /// Initializes a new instance of the <see cref="ProviderLoadIndication"/> class.
            /// </summary>
            /// <param name="averager">
            /// An <see cref="IPWDataAverager"/> that provides a <see cref="DataConsumerNumericalValue"/>.
            /// </param>
            /// <param name="provider">
            /// An <see cref="IPWDataProvider"/> that provides numerical values.
            /// </param>
            /// <param name="name">
            /// A <see cref="string"/> containing the descriptive name of the injection point.
            /// </param>
            public ProviderLoadIndication
            (
                IPWDataAverager averager,
                IPWDataProvider provider,
                string name,
                IPWFrozen powerWizardFrozen
            )
            {
                _value = new DataConsumerNumericalValue(averager, provider, powerWizardFrozen);
                Name = name;
                HookPropertyChanged(_value, OnValueChanged);
            }

            protected override void DisposeInternal(bool disposing)
            {
                // The value is unhooked before it is disposed, so no change handler runs against a
                // disposed value.
                if (disposing)
                {
                    UnhookPropertyChanged(_value, OnValueChanged);
                    _value.Dispose();
                }
                base.DisposeInternal(disposing);
            }

            private void OnValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                // This local hides the field of the same name, so the field is reached through
                // this.
                double _value = this._value.Value;
                Image _indication = _imgUnknown;
                // A NaN average means no value exists yet, so the icon stays unknown rather than
                // falling into the capacitive branch.
                if (!Double.IsNaN(_value))
                {
                    // Angles from 0 to π inclusive count as inductive; anything else, including a
                    // negative angle or one above π, counts as capacitive. For example, 0.5 shows
                    // the inductive icon and -0.5 shows the capacitive one.
                    if (_value >= 0.0 && _value <= Math.PI)
                    {
                        _indication = _imgInductive;
                    }
                    else
                    {
                        _indication = _imgCapacitive;
                    }
                }
                Indication = _indication;
            }

            /// <summary>
            /// Gets the image that indicates capacitive/inductive load.
            /// </summary>
            internal Image Indication
            {
                get => _indication;
                private set
                {
                    // The icons are shared static instances, so a reference comparison is enough,
                    // and an unchanged icon raises no notification even though every value change
                    // runs this setter.
                    if (ReferenceEquals(_indication, value) == false)
                    {
                        _indication = value;
                        NotifyPropertyChanged(nameof(Indication));
                    }
                }
            }

            /// <summary>
            /// Gets the descriptive name of the injection point.
            /// </summary>
            internal string Name { get; private set; }
        }
    }
}
