using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using Perception.Core.Binding;
using Perception.Core.Extensions;
using Perception.Serialization;

using Perception.Interfaces.DisplayLink;

using PropertyChanged = Perception.Core.Property.PropertyChanged;

using Perception.Components;
using Perception.SpectralDisplay.Data.ViewModel.TraceSelection;
using Perception.SpectralDisplay.Data.Interfaces;
using System.Windows.Input;


namespace Perception.SpectralDisplay.Data.ViewModel
{
    /// <summary>
    /// Backs the properties dialog: wraps the model in child view models and keeps an XML snapshot
    /// that Apply refreshes and RestoreStoredDisplayModelState brings back.
    /// </summary>
    public class PropertiesViewModel : PropertyChanged
    {
        #region Fields

        private MemoryStream _MemStreamDisplayModelStoredState;
        private BasicCommand _commandOk;
        private BasicCommand _commandCancel;
        private BasicCommand _commandApply;
        private DisplaySetupViewModel _displaySetup;
        private SpectralSetupViewModel _spectralSetup;
        private TraceSelectionViewModel _traceSelection;
        private ISpectralDisplayPropertiesModel _model;

        private readonly ReadOnlyObservableCollection<IDisplayLinkSource> _displayCollection;
        private readonly ISpectralDisplayVisualizationViewModel _visualizationViewModel;

        #endregion

        public String OverwriteName { get; set; } = string.Empty;
        public String SavedLinkedDisplay { get; set; } = string.Empty;

        public PropertiesViewModel( ISpectralDisplayPropertiesModel displayModel, ReadOnlyObservableCollection<IDisplayLinkSource> displayCollection, ISpectralDisplayVisualizationViewModel activeViewModel )
        {
            _displayCollection = displayCollection;
            _visualizationViewModel = activeViewModel;

            // Must follow the field assignments above, because the Model setter reads
            // _displayCollection and _visualizationViewModel.
            Model = displayModel;
            // The snapshot taken on opening is the state restored if changes are discarded before
            // Apply.
            StoreCurrentDisplayModelState();

            // Hooked on the layout of the model present now; if Model is replaced later, disposal
            // unhooks from the new model's layout instead.
            HookPropertyChanged( _model.DisplayLayout, OnLayoutChanged );
        }

        /// <summary>
        /// Clean up any child resources first, then set any references to null.
        /// </summary>
        /// <param name="disposing">Flag to indicate whether clean up of disposable objects should occur. 
        /// This should be the value of the disposing arguement passed in when overriding.
        /// </param>
        protected override void DisposeInternal( bool disposing )
        {
            if ( disposing )
            {
                UnhookPropertyChanged( _model.DisplayLayout, OnLayoutChanged );

                // Set any references to null when done.
                Model = null;
            }

            base.DisposeInternal( disposing );
        }


        #region Properties

        /// <summary>
        /// Get the view model for this model.
        /// </summary>
        public DisplaySetupViewModel DisplaySetup
        {
            get { return _displaySetup; }
            private set
            {
                if ( _displaySetup != value )
                {
                    // The previous child view model is disposed when replaced, so this class owns
                    // each one it creates.
                    _displaySetup?.Dispose();
                    _displaySetup = value;
                    NotifyPropertyChanged( nameof( PropertiesViewModel.DisplaySetup ) );
                }
            }
        }

        /// <summary>
        /// Get the view model for this model.
        /// </summary>
        public SpectralSetupViewModel SpectralSetup
        {
            get { return _spectralSetup; }
            private set
            {
                if ( _spectralSetup != value )
                {
                    _spectralSetup?.Dispose();
                    _spectralSetup = value;
                    NotifyPropertyChanged( nameof( PropertiesViewModel.SpectralSetup ) );
                }
            }
        }

        /// <summary>
        /// Get the view model for this model.
        /// </summary>
        public TraceSelectionViewModel TraceSelection
        {
            get { return _traceSelection; }
            private set
            {
                if ( _traceSelection != value )
                {
                    _traceSelection?.Dispose();
                    _traceSelection = value;
                    NotifyPropertyChanged( nameof( PropertiesViewModel.TraceSelection ) );
                }
            }
        }

        /// <summary>
        /// Get/Set the Spectral Display Model
        /// </summary>
        public ISpectralDisplayPropertiesModel Model
        {
            get { return _model; }
            private set
            {
                // Assigning null does not clear _model; it only disposes and clears the three
                // child view models.
                if ( value != null )
                {
                    _model = value;
                    DisplaySetup = new DisplaySetupViewModel( _model.DisplaySetup, _model.DisplayLayout, _displayCollection );
                    SpectralSetup = new SpectralSetupViewModel( _model.SpectralSetup, _model.DisplayLayout );
                    // Without an active page, TraceSelection keeps its previous value, which may
                    // be null.
                    if ( _visualizationViewModel.DisplayLayout.ActivePage != null )
                    {
                        TraceSelection = new TraceSelectionViewModel( _visualizationViewModel.DisplayLayout.ActivePage );   // Hook up the view model
                    }
                }
                else
                {
                    DisplaySetup = null;
                    SpectralSetup = null;
                    TraceSelection = null;
                }
            }
        }

        #endregion

        #region Command Properties

        /// <summary>
        /// Get the command to update and close.
        /// </summary>
        public ICommand CommandOk => _commandOk ?? ( _commandOk = new BasicCommand( CmdOk ) );

        /// <summary>
        /// Get the command to refresh our model and close.
        /// </summary>
        public ICommand CommandCancel => _commandCancel ?? ( _commandCancel = new BasicCommand( CmdCancel ) );

        /// <summary>
        /// Get the command to refresh our model
        /// </summary>
        public ICommand CommandApply => _commandApply ?? ( _commandApply = new BasicCommand( CmdApply, enabled: true ) );

        #endregion

        #region Command Handlers

        /// <summary>
        /// Close command
        /// </summary>
        /// <param name="result">The dialog result.</param>
        private void Close( DialogResult result )
        {
            // Get the parent window.
            var parent = Form.ActiveForm;
            // Does nothing when no Windows Forms window has focus, such as when the dialog is
            // hosted elsewhere.
            if ( parent == null ) return;
            // Set the result and close.
            parent.DialogResult = result;
            parent.Close();
        }

        /// <summary>
        /// The OK command clicked.
        /// </summary>
        private void CmdOk() => Close( DialogResult.OK );

        /// <summary>
        /// The cancel command clicked.
        /// </summary>
        private void CmdCancel() => Close( DialogResult.Cancel );

        /// <summary>
        /// Apply any changes.
        /// </summary>
        private void CmdApply() => StoreCurrentDisplayModelState();

        #endregion

        /// <summary>
        /// Requires a snapshot to have been stored, which the constructor does whenever a model is
        /// given.
        /// </summary>
        public void RestoreStoredDisplayModelState()
        {
            var formatter = new XmlFormatter();
            var memStreamModel = _MemStreamDisplayModelStoredState;
            // Rewinds the stream so it can be read again; the same snapshot may be restored
            // several times.
            memStreamModel.Position = 0;
            // The current model is disposed before the copy is read back; if the result is not an
            // ISpectralDisplayPropertiesModel, Model gets null and the child view models are
            // cleared.
            _model.Dispose();
            Model = formatter.Deserialize( memStreamModel ) as ISpectralDisplayPropertiesModel;
        }

        private void StoreCurrentDisplayModelState()
        {
            var model = _model;
            if ( model != null )
            {
                // The name and linked display are also kept as plain strings next to the
                // serialized snapshot.
                this.OverwriteName = model.DisplayLayout.OverwrittenDisplayName;
                this.SavedLinkedDisplay = model.DisplayLayout.LinkedDisplay;

                var formatter = new XmlFormatter();
                var memStreamModel = new MemoryStream();
                // The new stream is fully written before the old one is disposed, so a failure
                // here leaves the previous snapshot in place.
                formatter.Serialize( memStreamModel, Model );
                _MemStreamDisplayModelStoredState?.Dispose();
                _MemStreamDisplayModelStoredState = memStreamModel;
            }
        }

        private void OnLayoutChanged( object sender, PropertyChangedEventArgs e )
        {
            switch ( e.PropertyName )
            {
                case nameof( ISpectralDisplayLayout.LinkedDisplay ):
                    // Changing the linked display rebuilds the trace selection for the active page
                    // and disposes the previous one.
                    TraceSelection = new TraceSelectionViewModel( _visualizationViewModel.DisplayLayout.ActivePage );   // Hook up the view model
                    break;
            }
        }
    }
}
