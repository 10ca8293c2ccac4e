/*
 * Holds the setup of a spectral display, exposed through ISpectralDisplaySetup: an X axis model, a
 * Y axis model, a restrictions setting and two frame cursor colours. The two axis models are
 * created in the constructors and owned here, so disposing this object disposes both. Restictions
 * and the two colours raise a property-change notification only when the new value differs from
 * the stored one. Binary serialization writes all five values under fixed keys, and the protected
 * constructor reads them back under the same keys.
 */
using System;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Windows.Media;
using System.Xml.Serialization;

using Perception.Controls.Generic;
using Perception.Components;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.Interfaces;

using Color = System.Drawing.Color;
using Converters = Perception.SpectralDisplay.Data.Converters;
using PropertyChanged = Perception.Core.Property.PropertyChanged;
using Perception.Core.Extensions;
using System.Windows.Controls;

namespace Perception.SpectralDisplay.Data.Model
{
    [Serializable]
    public class
        DisplaySetupDataModel : PropertyChanged, ISpectralDisplaySetup, ISerializable
    {
        #region Constants

        /// <summary>
        /// Keys shared by GetObjectData and the deserialization constructor; their text is the
        /// stored format, so changing one breaks reading streams written with the old key.
        /// </summary>
        private const string c_XScale = "XScale";
        private const string c_YScale = "YScale";
        /// <summary>
        /// Also used as the notification name in the Restictions setter, where it matches the
        /// property name.
        /// </summary>
        private const string c_Restictions = "Restictions";
        private const string c_FrameCusrorColor = "FrameCusrorColor";
        private const string c_FrameCusrorFullRangeColor = "FrameCusrorFullRangeColor";

        #endregion Constants

        #region Fields

        /// <summary>
        /// Readonly and assigned only in the constructors, so XScale and YScale return the same
        /// instance for the life of this object.
        /// </summary>
        private readonly XAxisSetupDataModel _XScaleDataModel;

        private readonly YAxisSetupDataModel _YScaleDataModel;
        private RestrictionsType _restrictionsType;
        /// <summary>
        /// Field initializers also run before the deserialization constructor's body, so these
        /// values are the fallbacks passed to GetValue there.
        /// </summary>
        private Color _frameCursorColor = Color.FromArgb(255, 0, 0);
        private Color _frameCursorFullRangeColor = Color.FromArgb(96, 228, 48);

        #endregion Fields

        #region Construction

        public DisplaySetupDataModel()
        {
            _XScaleDataModel = new XAxisSetupDataModel();
            _YScaleDataModel = new YAxisSetupDataModel();
        }

        #endregion Construction

        #region Event handlers

        protected override void DisposeInternal(bool disposing)
        {
            // The axis models are owned by this object, so they are disposed here before the base
            // cleanup.
            if (disposing)
            {
                _XScaleDataModel.Dispose();
                _YScaleDataModel.Dispose();
            }
            base.DisposeInternal(disposing);
        }

        #endregion Event handlers

        #region ISerializable implementation

        /// <summary>
        /// Does not chain to the parameterless constructor, so the axis fields are still null here
        /// and null is passed as the fallback for both axis reads.
        /// </summary>
        protected DisplaySetupDataModel(SerializationInfo info, StreamingContext context)
        {
            _XScaleDataModel = info.GetValue(c_XScale, _XScaleDataModel);
            _YScaleDataModel = info.GetValue(c_YScale, _YScaleDataModel);
            _restrictionsType = info.GetValue(c_Restictions, _restrictionsType);
            _frameCursorColor = info.GetValue(c_FrameCusrorColor, _frameCursorColor);
            _frameCursorFullRangeColor = info.GetValue(c_FrameCusrorFullRangeColor, _frameCursorFullRangeColor);
        }

        /// <summary>
        /// Explicit implementation, reachable only through an ISerializable reference such as the
        /// one the formatter uses.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_XScale, _XScaleDataModel);
            info.AddValue(c_YScale, _YScaleDataModel);
            info.AddValue(c_Restictions, _restrictionsType);
            info.AddValue(c_FrameCusrorColor, _frameCursorColor);
            info.AddValue(c_FrameCusrorFullRangeColor, _frameCursorFullRangeColor);

        }

        #endregion ISerializable implementation

        #region ISpectralDisplaySetup implementation

        public ISpectralDisplayXAxisSetup XScale
        {
            get { return _XScaleDataModel; }
        }

        public ISpectralDisplayYAxisSetup YScale
        {
            get { return _YScaleDataModel; }
        }

        public RestrictionsType Restictions {

            get { return _restrictionsType; }
            set
            {
                // An equal value returns early, so assigning the current value raises no
                // notification.
                if (_restrictionsType == value)
                    return;
                _restrictionsType = value;
                NotifyPropertyChanged(c_Restictions);
            }
        }

        public Color FrameCursorColor
        {
            get { return _frameCursorColor; }
            set
            {
                if (_frameCursorColor == value)
                    return;
                _frameCursorColor = value;
                // The notification uses the property name, which differs from the serialization
                // key c_FrameCusrorColor.
                NotifyPropertyChanged("FrameCursorColor");
            }
        }

        public Color FrameCursorFullRangeColor
        {
            get { return _frameCursorFullRangeColor; }
            set
            {
                if (_frameCursorFullRangeColor == value)
                    return;
                _frameCursorFullRangeColor = value;
                NotifyPropertyChanged("FrameCursorFullRangeColor");
            }
        }

        #endregion ISpectralDisplaySetup implementation
    }
}
