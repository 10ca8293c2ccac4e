/*
 * Models one vertical cursor on the spectral display: its color, position value, link flag,
 * optional linked cursor and marker image, each raising a change notification when its setter
 * changes it. The cursor keeps its linked cursor in step. Whenever Value changes, or the shared
 * layout model reports a new ActiveTrace, it reads the active spectral trace's current frame at
 * this cursor's Value and writes the result into the linked cursor's Value. Both constructors
 * subscribe to the layout, and dispose releases the subscription. For serialization the color is
 * written as a string and the marker as PNG bytes.
 */
namespace Perception.SpectralDisplay.Data.Model
{
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using Perception.Components;
    using Perception.Core.Property;
    using Perception.Core.Serialization;
    using Perception.FFT;
    using Perception.Interfaces;

    public class VerticalCursorsDataModel : PropertyChanged, ISpectralDisplayCursor, ISerializable
    {
        #region Fields

        private const string c_Color = "Color";
        private const string c_Value = "Value";
        private const string c_Linked = "Linked";
        private const string c_LinkedCursor = "LinkedCursor";
        private const string c_Marker = "Marker";
        private const string c_LayoutModel = "LayoutModel";

        private Color _color;
        private double _value;
        private bool _linked;
        private ISpectralDisplayCursor? _linkedCursor;
        private BitmapSource? _marker;
        /// <summary>
        /// Holds the PNG bytes of Marker between the serializer and the image; GetObjectData
        /// rebuilds it on each save.
        /// </summary>
        private byte[]? _markerData;
        private readonly LayoutDataModel _layoutDataModel;

        #endregion

        public VerticalCursorsDataModel(LayoutDataModel SpectralDisplayLayoutDataModel)
        {
            _layoutDataModel = SpectralDisplayLayoutDataModel;
            // Subscribes so that a change of the layout's active trace refreshes the linked
            // cursor's value; DisposeInternal removes this same handler.
            _layoutDataModel.HookPropertyChanged(OnLayoutChanged);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _layoutDataModel.UnhookPropertyChanged(OnLayoutChanged);
            }
            base.DisposeInternal(disposing);
        }

        #region (De)Serialization
        // Called during deserialization
        protected VerticalCursorsDataModel(SerializationInfo info, StreamingContext context)
        {
            // Color round-trips as its string form, which GetObjectData writes and
            // Converters.ColorFromString parses back.
            _color = Converters.ColorFromString(info.GetValue(c_Color, _color.ToString()));
            _value = info.GetValue(c_Value, _value);
            _linked = info.GetValue(c_Linked, _linked);
            _linkedCursor = info.GetValue(c_LinkedCursor, _linkedCursor);
            _markerData = info.GetValue(c_Marker, _markerData);
            // The marker is stored as PNG bytes and rebuilt here. A stored null marker leaves
            // Marker unset.
            if (_markerData is not null)
            using (var stream = new MemoryStream(_markerData))
            {
                var source = new System.Drawing.Bitmap(stream);
                source.MakeTransparent(System.Drawing.Color.FromArgb(222, 185, 166));
                Marker = Converters.ConvertBitmap(source);
            }
            _layoutDataModel = info.GetValue(c_LayoutModel, _layoutDataModel);
            // A deserialized cursor hooks the same layout handler as one built by the public
            // constructor, so it follows ActiveTrace changes too.
            _layoutDataModel.HookPropertyChanged(OnLayoutChanged);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_Color, _color.ToString());
            info.AddValue(c_Value, _value);
            info.AddValue(c_Linked, _linked);
            info.AddValue(c_LinkedCursor, _linkedCursor);
            // Cleared first so that a cursor without a Marker writes null rather than bytes left
            // over from an earlier load or save.
            _markerData = null;
            if (Marker is not null)
            {
                var encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(Marker));
                using (var stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    _markerData = stream.ToArray();
                }
            }
            info.AddValue(c_Marker, _markerData);
            info.AddValue(c_LayoutModel, _layoutDataModel);
        }

        #endregion

        public Color Color
        {
            get => _color;
            set
            {
                // These equality guards mean that assigning the current value raises no
                // notification; for Value, it also does not re-push to the linked cursor.
                if (_color == value) return;
                _color = value;
                NotifyPropertyChanged(c_Color);
            }
        }

        public double Value
        {
            get => _value;
            set
            {
                if (_value == value) return;
                _value = value;
                // The linked cursor is updated before the Value notification is raised.
                UpdateLinkedCursor();
                NotifyPropertyChanged(c_Value);
            }
        }

        public bool Linked
        {
            get => _linked;
            set
            {
                if (_linked == value) return;
                _linked = value;
                NotifyPropertyChanged(c_Linked);
            }
        }

        public ISpectralDisplayCursor? LinkedCursor
        {
            get => _linkedCursor;
            set
            {
                if (_linkedCursor == value) return;
                _linkedCursor = value;
                NotifyPropertyChanged(c_LinkedCursor);
            }
        }

        public BitmapSource? Marker
        {
            get => _marker;
            set
            {
                if (_marker == value) return;
                _marker = value;
                NotifyPropertyChanged(c_Marker);
            }
        }

        private void OnLayoutChanged(object? sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only ActiveTrace changes matter here; every other layout property change is
                // ignored.
                case "ActiveTrace":
                    UpdateLinkedCursor();
                    break;
            }
        }

        private void UpdateLinkedCursor()
        {
            // Does nothing unless a linked cursor is set and the active page's active trace is a
            // SpectralTraceModel; a null layout, page or trace also skips the update.
            if (LinkedCursor is not null && _layoutDataModel?.ActivePage?.ActiveTrace is SpectralTraceModel trace)
            {
                // NaN is the not-found sentinel: if the trace has no current frame, or the lookup
                // leaves the value NaN, the linked cursor keeps its old value. For example, with
                // Value 1000 and a lookup that writes -42.5, the linked cursor's Value becomes
                // -42.5.
                var linkedValue = double.NaN;
                IFFTFrame? frame = trace.CurrentFrame;
                // This cursor's Value is passed as the frequency to look up, together with the
                // layout's IsLogXScale flag.
                frame?.GetValueAtFrequency(_value, ref linkedValue, _layoutDataModel.IsLogXScale);
                if (double.IsNaN(linkedValue)) return;
                ((IWPFBaseCursor)LinkedCursor).Value = linkedValue;
            }
        }
    }
}
