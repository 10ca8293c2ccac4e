/*
 * Holds the spectral settings of the harmonic analysis: the display style and spectral value, a
 * grouping for the spectrum and for each of the THD, PWHD and EDC figures, the harmonic counts or
 * range they use, and a restrictions type. Each setter returns early on an equal value; otherwise
 * it stores the value, clamping the integer settings into their allowed ranges, and raises a
 * property change. The settings are saved and restored through ISerializable as integers under the
 * c_ keys, and the field initializers are passed as the fallback values when restoring.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core.Serialization;
using Perception.Core.Property;
using Perception.Core.Diagnostics;
using Perception.HarmonicAnalysis.Data.Model.Data;
using Perception.HarmonicAnalysis.Data.Interfaces;
using Perception.Serialization;

namespace Perception.HarmonicAnalysis.Data.Model
{
    internal class SpectralSetupDataModel : PropertyChanged, IHASpectralSetup, ISerializable
    {
        /// <summary>
        /// Each constant is both the serialization key and, for most properties, the name passed to
        /// NotifyPropertyChanged. Renaming one changes the key that stored data is read under as
        /// well as the notified name.
        /// </summary>
        private const string c_SpectralStyle = "SpectralStyle";
        private const string c_HarmonicsSpectrumGrouping = "HarmonicsSpectrumGrouping";
        private const string c_SpectralValue = "SpectralValue";
        private const string c_THDGrouping = "THDGrouping";
        private const string c_THDHarmonics = "THDHarmonics";
        private const string c_PWHDGrouping = "PWHDGrouping";
        private const string c_PWHDLowestHarmonic = "PWHDLowestHarmonic";
        private const string c_PWHDHighestHarmonic = "PWHDHighestHarmonic";
        private const string c_EDCGrouping = "EDCGrouping";
        private const string c_EDCHarmonics = "EDCHarmonics";
        private const string c_RestrictionsType = "RestrictionsType";

        /// <summary>
        /// Initial values for a new model, and the fallbacks passed to each read in the
        /// deserialization constructor.
        /// </summary>
        private HASpectralStyle _spectralStyle = HASpectralStyle.Harmonics;
        private HAGrouping _harmonicsSpectrumGrouping = HAGrouping.None;
        private HASpectralValue _spectralValue = HASpectralValue.RMS;
        private HAGrouping _THDGrouping = HAGrouping.None;
        private int _THDHarmonics = 40;
        private HAGrouping _PWHDGrouping = HAGrouping.None;
        private int _PWHDLowestHarmonic = 14;
        private int _PWHDHighestHarmonic = 40;
        private HAGrouping _EDCGrouping = HAGrouping.None;
        private int _EDCHarmonics = 40;
        /// <summary>
        /// No initializer, so a new model starts at default(RestrictionsType).
        /// </summary>
        private RestrictionsType _restrictionsType;

        public SpectralSetupDataModel()
        {
        }

        protected override void DisposeInternal(bool disposing)
        {
            base.DisposeInternal(disposing);
        }

        #region Serialization

        /// <summary>
        /// Field initializers run before this body, so each GetValue call receives the field's
        /// initial value as its fallback. Enums travel as int and are cast back without a range
        /// check, and the integer settings bypass the setter clamps, so restored values are stored
        /// as read.
        /// </summary>
        public SpectralSetupDataModel(SerializationInfo info, StreamingContext context)
        {
            _spectralStyle = (HASpectralStyle)SerializationHelper.GetValue(info, c_SpectralStyle, (int)_spectralStyle);
            _harmonicsSpectrumGrouping = (HAGrouping)SerializationHelper.GetValue(info, c_HarmonicsSpectrumGrouping, (int)_harmonicsSpectrumGrouping);
            _spectralValue = (HASpectralValue)SerializationHelper.GetValue(info, c_SpectralValue, (int)_spectralValue);
            _THDGrouping = (HAGrouping)SerializationHelper.GetValue(info, c_THDGrouping, (int)_THDGrouping);
            _THDHarmonics = SerializationHelper.GetValue(info, c_THDHarmonics, _THDHarmonics);
            _PWHDGrouping = (HAGrouping)SerializationHelper.GetValue(info, c_PWHDGrouping, (int)_PWHDGrouping);
            _PWHDLowestHarmonic = SerializationHelper.GetValue(info, c_PWHDLowestHarmonic, _PWHDLowestHarmonic);
            _PWHDHighestHarmonic = SerializationHelper.GetValue(info, c_PWHDHighestHarmonic, _PWHDHighestHarmonic);
            _EDCGrouping = (HAGrouping)SerializationHelper.GetValue(info, c_EDCGrouping, (int)_EDCGrouping);
            _EDCHarmonics = SerializationHelper.GetValue(info, c_EDCHarmonics, _EDCHarmonics);
            _restrictionsType = (RestrictionsType)SerializationHelper.GetValue(info, c_RestrictionsType, (int)_restrictionsType);
        }

        /// <summary>
        /// Writes the same keys and int encoding that the deserialization constructor reads; the
        /// two lists must stay in step when a setting is added.
        /// </summary>
        void System.Runtime.Serialization.ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_SpectralStyle, (int)_spectralStyle);
            info.AddValue(c_HarmonicsSpectrumGrouping, (int)_harmonicsSpectrumGrouping);
            info.AddValue(c_SpectralValue, (int)_spectralValue);
            info.AddValue(c_THDGrouping, (int)_THDGrouping);
            info.AddValue(c_THDHarmonics, _THDHarmonics);
            info.AddValue(c_PWHDGrouping, (int)_PWHDGrouping);
            info.AddValue(c_PWHDLowestHarmonic, _PWHDLowestHarmonic);
            info.AddValue(c_PWHDHighestHarmonic, _PWHDHighestHarmonic);
            info.AddValue(c_EDCGrouping, (int)_EDCGrouping);
            info.AddValue(c_EDCHarmonics, _EDCHarmonics);
            info.AddValue(c_RestrictionsType, (int)_restrictionsType);
        }
        #endregion

        #region IHASpectralSetup Members

        /// <summary>
        /// The enum setters store any value and notify under the matching key constant.
        /// </summary>
        HASpectralStyle IHASpectralSetup.SpectralStyle
        {
            get
            {
                return _spectralStyle;
            }

            set
            { 
                if ( value == _spectralStyle )
                {
                    return;
                }

                _spectralStyle = value;
                NotifyPropertyChanged ( c_SpectralStyle );
            }
        }

        HAGrouping IHASpectralSetup.HarmonicsSpectrumGrouping
        {
            get
            {
                return _harmonicsSpectrumGrouping;
            }

            set
            { 
                if ( value == _harmonicsSpectrumGrouping )
                {
                    return;
                }

                _harmonicsSpectrumGrouping = value;
                NotifyPropertyChanged ( c_HarmonicsSpectrumGrouping );
            }
        }

        HASpectralValue IHASpectralSetup.SpectralValue
        {
            get
            {
                return _spectralValue;
            }

            set
            { 
                if ( value == _spectralValue )
                {
                    return;
                }

                _spectralValue = value;
                NotifyPropertyChanged ( c_SpectralValue );
            }
        }

        HAGrouping IHASpectralSetup.THDGrouping
        {
            get
            {
                return _THDGrouping;
            }

            set
            { 
                if ( value == _THDGrouping )
                {
                    return;
                }

                _THDGrouping = value;
                NotifyPropertyChanged ( c_THDGrouping );
            }
        }

        /// <summary>
        /// Only a lower bound of 1 applies. The early return compares the unclamped value, so
        /// setting 0 while the count is 1 still stores 1 and raises a notification. The literal
        /// name is used because the key constant differs from the property name.
        /// </summary>
        int IHASpectralSetup.NumberOfTHDHarmonics
        {
            get
            {
                return _THDHarmonics;
            }

            set
            {
                if ( value == _THDHarmonics )
                {
                    return;
                }

                _THDHarmonics = Math.Max ( 1, value );
                NotifyPropertyChanged ( "NumberOfTHDHarmonics" );
            }
        }

        HAGrouping IHASpectralSetup.PWHDGrouping
        {
            get
            {
                return _PWHDGrouping;
            }

            set
            { 
                if ( value == _PWHDGrouping )
                {
                    return;
                }

                _PWHDGrouping = value;
                NotifyPropertyChanged ( c_PWHDGrouping );
            }
        }

        /// <summary>
        /// Clamped to the range 1 through PWHDHighestHarmonic, with the upper bound applied first.
        /// Example: with the highest at 40, setting 50 stores 40 and setting 0 stores 1.
        /// </summary>
        int IHASpectralSetup.PWHDLowestHarmonic
        {
            get
            {
                return _PWHDLowestHarmonic;
            }

            set
            {
                if ( value == _PWHDLowestHarmonic )
                {
                    return;
                }

                int newValue = Math.Min ( _PWHDHighestHarmonic, value );
                newValue = Math.Max ( 1, newValue );
                _PWHDLowestHarmonic = newValue;
                NotifyPropertyChanged ( c_PWHDLowestHarmonic );
            }
        }

        /// <summary>
        /// Raised to at least 1 and then to at least the lowest harmonic, so the setter does not
        /// place it below PWHDLowestHarmonic. Example: with the lowest at 14, setting 10 stores 14.
        /// </summary>
        int IHASpectralSetup.PWHDHighestHarmonic
        {
            get
            {
                return _PWHDHighestHarmonic;
            }

            set
            {
                if ( value == _PWHDHighestHarmonic )
                {
                    return;
                }

                int newValue = Math.Max ( 1, value );
                newValue = Math.Max ( _PWHDLowestHarmonic, newValue );
                _PWHDHighestHarmonic = newValue;
                NotifyPropertyChanged ( c_PWHDHighestHarmonic );
            }
        }

        HAGrouping IHASpectralSetup.EDCGrouping
        {
            get
            {
                return _EDCGrouping;
            }

            set
            { 
                if ( value == _EDCGrouping )
                {
                    return;
                }

                _EDCGrouping = value;
                NotifyPropertyChanged ( c_EDCGrouping );
            }
        }

        /// <summary>
        /// Clamped to 1 through 60, whereas the THD count has no upper bound. Example: 100 stores
        /// 60 and -3 stores 1.
        /// </summary>
        int IHASpectralSetup.NumberOfEDCHarmonics
        {
            get
            {
                return _EDCHarmonics;
            }

            set
            {
                if ( value == _EDCHarmonics )
                {
                    return;
                }

                _EDCHarmonics = Math.Max ( 1, value );
                _EDCHarmonics = Math.Min ( 60, _EDCHarmonics );
                NotifyPropertyChanged ( "NumberOfEDCHarmonics" );
            }
        }

        /// <summary>
        /// The notified name follows the interface property's spelling, not c_RestrictionsType.
        /// </summary>
        RestrictionsType IHASpectralSetup.Restictions
        {
            get
            {
                return _restrictionsType;
            }

            set
            { 
                if ( value == _restrictionsType )
                {
                    return;
                }

                _restrictionsType = value;
                NotifyPropertyChanged ( "Restictions" );
            }
        }
        #endregion
    }
}
