/*
 * Supplies a window-function picker with parallel lists of labels, images and enum values, and
 * mirrors the window type selected in a spectral setup. The lists stay null until Refresh fills
 * them in matching order and raises MenuItemsAdded, ImagesAdded and SelectedItem as signals for
 * the view. Writing WindowType goes to the setup. The setup's WindowType notification then comes
 * back through OnModelChanged as a SelectedItem notification.
 */
namespace Perception.SpectralDisplay.Data.ViewModel.LinePlot.Dialogs
{
    using System.Collections.Generic;
    using System.Drawing;
    using Perception.Components;
    using Perception.Core.Property;
    using Perception.FFT;

    public class WindowSelectionDialogViewModel : PropertyChanged
    {
        #region Members

        private readonly ISpectralDisplaySpectralSetup _spectralSetup;
        /// <summary>
        /// The three lists are parallel: index i of each describes the same window.
        /// </summary>
        private List<Image>? _images = null;
        private List<string>? _windows = null;
        private List<int>? _values = null;
        #endregion

        public WindowSelectionDialogViewModel(ISpectralDisplaySpectralSetup spectralSetup)
        {
            _spectralSetup = spectralSetup;
            _spectralSetup.HookPropertyChanged(OnModelChanged);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _spectralSetup.UnhookPropertyChanged(OnModelChanged);
            }

            base.DisposeInternal(disposing);
        }

        #region Properties

        public List<string>? TextItems => _windows;

        public List<int>? ItemValues => _values;

        public List<Image>? ItemsImage => _images;

        public int Height => 67;

        public int SelectedItem
        {
            get
            {
                // This is the enum's integer value, which matches an entry of ItemValues rather
                // than being a list index.
                return (int)_spectralSetup.WindowType;
            }
        }

        /// <summary>
        /// These two properties are never assigned and so always return null; only the change
        /// notifications raised for them in SetInformation are used.
        /// </summary>
        public object? MenuItemsAdded { get; }

        public object? ImagesAdded { get; }

        #endregion

        #region Methods

        public void Refresh()
        {
            SetInformation();
        }

        #endregion

        public FFTWindow WindowType
        {
            get => _spectralSetup.WindowType;
            // This writes straight to the setup; SelectedItem is updated through the setup's own
            // notification, not from here.
            set => _spectralSetup.WindowType = value;
        }

        private void SetInformation()
        {
            // New lists are created on each call, so a repeated Refresh does not duplicate
            // entries. The capacity of 13 exceeds the five entries added.
            _images = new List<Image>(13);
            _windows = new List<string>(13);
            _values = new List<int>(13);

            _windows.Add(Properties.Resources.IDS_SpectralDisplayWINDOW_RECTANGULAR);
            _images.Add(Properties.Resources.FFTWindow_Rectangular);
            _values.Add((int)FFTWindow.Rectangular);
            _windows.Add(Properties.Resources.IDS_SpectralDisplayWINDOW_HANNING);
            _images.Add(Properties.Resources.FFTWindow_Hanning);
            _values.Add((int)FFTWindow.Hanning);
            _windows.Add(Properties.Resources.IDS_SpectralDisplayWINDOW_FLATTOP);
            _images.Add(Properties.Resources.FFTWindow_Flattop936);
            _values.Add((int)FFTWindow.Flattop);
            _windows.Add(Properties.Resources.IDS_SpectralDisplayWINDOW_BLACKMAN);
            _images.Add(Properties.Resources.FFTWindow_Blackman_Common);
            _values.Add((int)FFTWindow.Blackman);
            _windows.Add(Properties.Resources.IDS_SpectralDisplayWINDOW_KAISER_BESSEL);
            _images.Add(Properties.Resources.FFTWindow_KaiserBessel);
            _values.Add((int)FFTWindow.KaiserBessel);


            // No notification is raised for the list properties themselves, so views rely on these
            // signals to reload the lists and the selection.
            NotifyPropertyChanged("MenuItemsAdded");
            NotifyPropertyChanged("ImagesAdded");
            NotifyPropertyChanged("SelectedItem");
        }

        private void OnModelChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case (nameof(ISpectralDisplaySpectralSetup.WindowType)):
                    NotifyPropertyChanged("SelectedItem");
                    break;
            }
        }
    }
}
