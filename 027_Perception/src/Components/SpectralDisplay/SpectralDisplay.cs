using System;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Common;
using Perception.Interfaces;
using Perception.Interfaces.DisplayLink;
using Perception.SpectralDisplay.Data.Model;
using TimeDisplayLib;
using TimeView;

namespace Perception.Components.SpectralDisplay
{
    /// <summary>
    /// The spectral display component over 029's display model (spectral setup, display setup and
    /// layout; built when the live plot is first asked for, see SpectralDisplayViewModel). It is the
    /// time reference of its layout: the frame the spectra are computed from starts at Time and lasts Duration; RedrawCursor moves that frame (and, while the frame cursor
    /// shows, the active cursor of the linked time display). The acquisition state says whether a
    /// recording is ongoing; the live plot exists only then (see SpectralDisplayViewModel).
    /// The spectra need the FFT licence option.
    /// </summary>
    public class SpectralDisplay : SheetComponentControl, ISpectralDisplayTimeReference, IBaseDisplay, IBaseDisplayLayout, ILicenseProvider
    {
        private double _time = double.NaN;
        private double _duration;
        private bool _frameCursorVisible = true;
        private PropertyChangedEventHandler _propertyChanged;

        public SpectralDisplay()
            : this(string.Empty)
        {
        }

        public SpectralDisplay(string userName)
        {
            UserName = userName;
            ActiveViewModel = new SpectralDisplayViewModel(this, this);
            Disposed += (sender, e) => ActiveViewModel.Dispose();
        }

        public SpectralDisplayViewModel ActiveViewModel { get; }

        public SpectralDisplayLiveBehaviour LiveBehaviour
        {
            set { ActiveViewModel.DisplayLayout.LiveBehaviour = value; }
        }

        /// <summary>
        /// Whether moving the frame also moves the linked time display's active cursor.
        /// </summary>
        public void SetFrameCursorVisibility(bool visible)
        {
            _frameCursorVisible = visible;
        }

        /// <summary>
        /// The display component's acquisition state: a recording is ongoing while running.
        /// </summary>
        public void SetAcquisitionState(int running, int oneShot, int stopping, int paused, int idle)
        {
            ActiveViewModel.DisplayLayout.OngoingRecording = running != 0;
        }

        #region ISpectralDisplayTimeReference

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        public double Time => _time;

        public double Duration
        {
            get { return _duration; }
            set
            {
                if (_duration == value)
                {
                    return;
                }
                _duration = value;
                _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Duration)));
            }
        }

        public void RedrawCursor(double cursorTime, double averageStart, double averageEnd, CursorType cursorType)
        {
            UpdateTimeWithoutRedraw(cursorTime);
            CDCursor cursor = _frameCursorVisible ? LinkedDisplay?.Cursors?.ActiveItem : null;
            if (cursor != null)
            {
                cursor.time = cursorTime;
            }
        }

        public void UpdateTimeWithoutRedraw(double cursorTime)
        {
            if (_time.Equals(cursorTime))
            {
                return;
            }
            _time = cursorTime;
            _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Time)));
        }

        #endregion

        #region IBaseDisplay

        public IBaseDisplayLayout Layout => this;

        public ITimeDisplay LinkedDisplay
        {
            get { return ActiveViewModel.DisplayLayout.LinkedDisplay; }
            set { ActiveViewModel.DisplayLayout.SetLinkedDisplay(value, true, true); }
        }

        #endregion

        bool ILicenseProvider.IsLicensed => SecurityKeyHelper.Instance.OptionAllowed(PerceptionOptions.BasicFFT);
    }
}
