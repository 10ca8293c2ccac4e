/*
 * Holds one horizontal cursor of a spectral display: its colour, position value, link flag, linked
 * cursor and a marker image, each with change notification. Every setter compares against the
 * stored value and notifies only on a change. For binary serialization the colour is stored as its
 * string form and the marker as PNG bytes. The deserialization constructor parses the colour back,
 * decodes the bytes, makes one fixed colour transparent and assigns the result through Marker. The
 * _markerData buffer is rewritten on each save and reflects only the last save or load.
 */
using System;
using System.Drawing.Design;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.Serialization;

using PropertyChanged = Perception.Core.Property.PropertyChanged;
using Perception.Core.Serialization;
using Perception.Interfaces;
using Perception.Core.Property;
using Perception.Components;
using System.IO;
using System.Windows.Media.Imaging;

using Color = System.Windows.Media.Color;
using Converters = Perception.SpectralDisplay.Data.Converters;
using PngBitmapEncoder = System.Windows.Media.Imaging.PngBitmapEncoder;

namespace Perception.SpectralDisplay.Data.Model
{
    [Serializable]
    public class HorizontalCursorsDataModel : PropertyChanged, ISpectralDisplayCursor, IWPFBaseCursor, ISerializable
    {

        #region Constants

        /// <summary>
        /// Each constant serves both as a serialization key and as the name passed to
        /// NotifyPropertyChanged, matching its property name, so renaming one changes both the
        /// stored format and the notification.
        /// </summary>
        private const string c_Color = "Color";
        private const string c_Value = "Value";
        private const string c_Linked = "Linked";
        private const string c_LinkedCursor = "LinkedCursor";
        private const string c_Marker = "Marker";

        #endregion Constants

        #region Fields

        private Color _color;
        private double _value;
        private bool _linked;
        private ISpectralDisplayCursor _linkedCursor;
        private BitmapSource _marker;
        /// <summary>
        /// PNG-encoded copy of the marker, filled only during save and load; setting Marker does
        /// not update it.
        /// </summary>
        private byte[] _markerData;

        #endregion Fields

        #region Construction

        public HorizontalCursorsDataModel()
        {
        }

        #endregion Construction

        #region Event handlers

        /// <summary>
        /// Only the base cleanup runs; no field of this class is disposed.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            base.DisposeInternal(disposing);
        }

        #endregion Event handlers

        #region ISerializable implementation

        protected HorizontalCursorsDataModel(SerializationInfo info, StreamingContext context)
        {
            // The colour is read as a string and parsed by Converters.ColorFromString; the
            // fallback is the string form of the field's default value.
            _color = Converters.ColorFromString(info.GetValue(c_Color, _color.ToString()));
            _value = info.GetValue(c_Value, _value);
            _linked = info.GetValue(c_Linked, _linked);
            _linkedCursor = info.GetValue(c_LinkedCursor, _linkedCursor);
            // The marker is stored as PNG bytes, not as a BitmapSource. A missing marker entry
            // leaves _markerData null and the marker unset.
            _markerData = info.GetValue(c_Marker, _markerData);

            if (_markerData != null)
            using (MemoryStream stream = new MemoryStream(_markerData))
            {
                System.Drawing.Bitmap bitMap = new System.Drawing.Bitmap(stream);
                // Pixels of exactly this one colour become fully transparent before conversion to
                // a BitmapSource.
                bitMap.MakeTransparent(System.Drawing.Color.FromArgb(222, 185, 166));
                // Assigned through the property rather than the field, so a change notification is
                // raised from inside the constructor.
                Marker = Converters.ConvertBitmap(bitMap);
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Written as a string rather than as the Color struct; the constructor parses it back.
            info.AddValue(c_Color, _color.ToString());
            info.AddValue(c_Value, _value);
            info.AddValue(c_Linked, _linked);
            info.AddValue(c_LinkedCursor, _linkedCursor);

            // The marker is encoded to PNG at save time. A marker that is not set is stored as
            // null.
            _markerData = null;
            if (Marker != null)
            {
                // The encoder holds a single frame built from the current marker, so one PNG image
                // is stored.
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(Marker));
                using (MemoryStream saveToStream = new MemoryStream())
                {
                    encoder.Save(saveToStream);
                    _markerData = saveToStream.ToArray();
                }
            }

            // Written even when null, so the key is present in every stream this method writes.
            info.AddValue(c_Marker, _markerData);
        }

        #endregion ISerializable implementation

        #region IWPFBaseCursor implementation
        public Color Color
        {
            get { return _color; }
            set
            {
                if (_color == value)
                    return;
                _color = value;
                NotifyPropertyChanged(c_Color);
            }
        }

        public double Value
        {
            get { return _value; }
            set
            {
                // Exact double comparison, so any different value notifies; because NaN never
                // equals itself, assigning NaN notifies every time.
                if (_value == value)
                    return;
                _value = value;
                NotifyPropertyChanged(c_Value);
            }
        }

        public bool Linked
        {
            get { return _linked; }
            set
            {
                if (_linked == value)
                    return;
                _linked = value;
                NotifyPropertyChanged(c_Linked);
            }
        }

        public ISpectralDisplayCursor LinkedCursor
        {
            get { return _linkedCursor; }
            set
            {
                // Interface references are compared by identity, so a different cursor object with
                // equal settings still notifies.
                if (_linkedCursor == value)
                    return;
                _linkedCursor = value;
                NotifyPropertyChanged(c_LinkedCursor);
            }
        }

        public BitmapSource Marker
        {
            get { return _marker; }
            set
            {
                // BitmapSource is compared by reference, so a different instance with the same
                // pixels still notifies.
                if (_marker == value)
                    return;
                _marker = value;
                NotifyPropertyChanged(c_Marker);
            }
        }
        #endregion IWPFBaseCursor implementation
    }
}
