/*
 * Backs a display settings dialog. It wraps a display model and builds child view models for its
 * layout, display setup and spectral setup, replacing and disposing them whenever the model
 * changes. Edits made through the children go straight to the model. An XML-serialized snapshot is
 * taken at construction and on Apply, and RestoreStoredDisplayModelState rebuilds the model from
 * the latest snapshot. OK and Cancel only set the result on the active form and close it.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Forms;
using Perception.Core.Binding;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.DataSrc.Core.Interfaces;
using Perception.HarmonicAnalysis.Data.Interfaces;
using Perception.HarmonicAnalysis.Data.Model;
using Perception.Serialization;
using System.Windows.Input;
using Perception.Interfaces.DisplayLink;

namespace Perception.HarmonicAnalysis.Data.ViewModel
{
    public class DisplayViewModel: PropertyChanged
    {
        IHADisplayModel _model;
        /// <summary>
        /// Holds the latest snapshot. Each new snapshot replaces this stream and disposes the
        /// previous one.
        /// </summary>
        MemoryStream _MemStreamDisplayModelStoredState;

        BasicCommand _commandOk;
        BasicCommand _commandCancel;
        BasicCommand _commandApply;
        DisplayLayoutViewModel _layout;
        DisplaySetupViewModel _displaySetup;
        SpectralSetupViewModel _spectralSetup;
        IPoolEntryProvider _poolEntries;
        ReadOnlyObservableCollection<IDisplayLinkSource> _displayCollection;

        /// <summary>
        /// Pool entries and the link collection must be assigned before Model, because the Model
        /// setter passes them to the child view models. The snapshot is taken last so that it
        /// captures the initial model.
        /// </summary>
        public DisplayViewModel(IHADisplayModel model, IPoolEntryProvider poolEntries, ReadOnlyObservableCollection<IDisplayLinkSource> displayCollection)
        {
            _poolEntries = poolEntries;
            _displayCollection = displayCollection;
            Model = model;
            StoreCurrentDisplayModelState();
        }


        protected override void DisposeInternal(bool disposing)
        {
            // Setting Model to null runs the child setters with null, and those dispose the
            // current children.
            if (disposing)
                Model = null;
            base.DisposeInternal(disposing);
        }

        public IHADisplayModel Model
        {
            get { return _model; }
            private set
            {
                // A null value leaves _model untouched and only drops the children. A non-null
                // value rebuilds all three children from the model's parts.
                if (value != null)
                {
                    _model = value;
                    Layout = new DisplayLayoutViewModel(_model.DisplayLayout, _poolEntries);
                    DisplaySetup = new DisplaySetupViewModel(_model.DisplaySetup, _displayCollection);
                    SpectralSetup = new SpectralSetupViewModel(_model.SpectralSetup);
                }
                else
                {
                    Layout = null;
                    DisplaySetup = null;
                    SpectralSetup = null;
                }
            }
        }
        public DisplayLayoutViewModel Layout
        {
            get { return _layout; }
            private set
            {
                // Acts only when the reference changes. The outgoing child is disposed so that its
                // handlers are detached from the model before the new one is published.
                if (ReferenceEquals(value, _layout) == false)
                {
                    _layout?.Dispose();
                    _layout = value;
                    NotifyPropertyChanged(nameof(Layout));
                }
            }
        }

        public DisplaySetupViewModel DisplaySetup
        {
            get { return _displaySetup; }
            private set
            {
                if (ReferenceEquals(_displaySetup, value) == false)
                {
                    _displaySetup?.Dispose();
                    _displaySetup = value;
                    NotifyPropertyChanged(nameof(DisplaySetup));
                }
            }
        }

        public SpectralSetupViewModel SpectralSetup
        {
            get { return _spectralSetup; }
            private set
            {
                if (ReferenceEquals(_spectralSetup, value) == false)
                {
                    _spectralSetup?.Dispose();
                    _spectralSetup = value;
                    NotifyPropertyChanged(nameof(SpectralSetup));
                }
            }
        }

        public ICommand CommandOk
        {
            get { return _commandOk ?? (_commandOk = new BasicCommand(CmdOk)); }
        }

        public ICommand CommandCancel
        {
            get { return _commandCancel ?? (_commandCancel = new BasicCommand(CmdCancel)); }
        }

        public ICommand CommandApply
        {
            get { return _commandApply ?? (_commandApply = new BasicCommand(CmdApply, true)); }
        }

        void Close(DialogResult result)
        {
            // Acts on whichever form is currently active. If no form is active, nothing happens.
            Form form = Form.ActiveForm;
            if(form != null)
            {
                form.DialogResult = result;
                form.Close();
            }
        }
        

        void CmdOk()
        {
            Close(DialogResult.OK);
        }

        void CmdCancel()
        {
            Close(DialogResult.Cancel);
        }

        /// <summary>
        /// Changes already reach the model live, so Apply only moves the restore point to the
        /// current state.
        /// </summary>
        void CmdApply()
        {
            StoreCurrentDisplayModelState();
        }


        /// <summary>
        /// makes a backup copy of the data model in the serialized state
        /// </summary>
        void StoreCurrentDisplayModelState()
        {
            // Does nothing without a model. The new stream is filled before the old one is
            // disposed, so if serialization throws, the previous snapshot stays intact.
            if (Model != null)
            {
                var formatter = new XmlFormatter();
                var ms = new MemoryStream();
                formatter.Serialize(ms, Model as DisplayDataModel);

                // Release data in a previously stored DisplayDataModel instance.
                _MemStreamDisplayModelStoredState?.Dispose();

                // Store new serialized copy of the current DisplayDataModel instance.
                _MemStreamDisplayModelStoredState = ms;
            }
        }

        /// <summary>
        /// Recreates an instance of the DisplayDataModel class from the serialized
        /// representation stored in _MemStreamDisplayModelStoredState, discards the
        /// original DisplayDataModel instance and assigns the newtly created model
        /// to the Model property.
        /// </summary>
        public void RestoreStoredDisplayModelState()
        {
            // Requires a snapshot, which exists whenever the constructor had a non-null model.
            var formatter = new XmlFormatter();
            var s = _MemStreamDisplayModelStoredState;
            // Rewinding makes the same snapshot readable again, so restoring can be repeated
            // without an Apply in between.
            s.Position = 0;
            // The current model is disposed before its replacement is deserialized. Assigning the
            // new model rebuilds and rebinds all three child view models.
            _model.Dispose();
            Model = formatter.Deserialize(s) as DisplayDataModel;
        }
    }
}
