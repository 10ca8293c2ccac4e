/*
 * Holds the integer, double and boolean capability requirements in three dictionaries keyed by
 * capability enums. The internal Add methods fill them, and the explicit interface getters read
 * them back, with a default for each type when a key is unset. Serialization writes each
 * dictionary as a key list and a value list under fixed names. The deserialization constructor
 * rebuilds each dictionary from those lists. Disposal clears and nulls the dictionaries once, and
 * only the three GetCapability overloads check for the null fields afterwards.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.ConfigSetups {
    // It wasn't useful to make initialization and acceptance of settings cooperative in one class.
    // This class provides defaults and is not useful as a configuration setup requirement, but is
    // useful as a base for the classes which provide accepted settings.
    internal abstract class ConfigurationSetupRequirements : IPWConfigurationSetupRequirements, ISerializable, IDisposable {
        /// <summary>
        /// Each capability type is stored under one name for its keys and one for its values;
        /// GetObjectData and the deserialization constructor must use the same names for a round
        /// trip to work.
        /// </summary>
        const string serConfigCapaIntKeys = "ConfigurationSetupRequirements.CapaIntKeys";
        const string serConfigCapaIntValues = "ConfigurationSetupRequirements.CapaIntValues";

        const string serConfigCapaDoubleKeys = "ConfigurationSetupRequirements.CapaDoubleKeys";
        const string serConfigCapaDoubleValues = "ConfigurationSetupRequirements.CapaDoubleValues";

        const string serConfigCapaBoolKeys = "ConfigurationSetupRequirements.CapaBoolKeys";
        const string serConfigCapaBoolValues = "ConfigurationSetupRequirements.CapaBoolValues";

        /// <summary>
        /// Set after the first Dispose so that DisposeInternal runs at most once.
        /// </summary>
        bool _disposedValue;

        public ConfigurationSetupRequirements() {
        }

        // deserialization constructor
        internal ConfigurationSetupRequirements(SerializationInfo info, StreamingContext context) {
            // An empty list is passed as the fallback argument, so the Count comparison below
            // still works if the helper returns that fallback.
            var intCapaKeys = Core.Serialization.SerializationHelper.GetValue<List<PWCapsInt>>(info, serConfigCapaIntKeys, new List<PWCapsInt>());
            var intCapaVals = Core.Serialization.SerializationHelper.GetValue<List<Int32>>(info, serConfigCapaIntValues, new List<Int32>());
            // This dictionary replaces the one from the field initializer, which runs before this
            // body. The capacity comes from the list's Capacity, which can exceed its Count.
            _integerCapabilities = new Dictionary<PWCapsInt, Int32>(intCapaKeys.Capacity);
            // The keys and values are paired by index, so they are only used if both lists have
            // the same length. For example, 3 keys and 2 values leave this dictionary empty
            // instead of pairing them partly.
            if (intCapaKeys.Count == intCapaVals.Count) {
                for (int i = 0; i < intCapaKeys.Count; i++) {
                    _integerCapabilities.Add(intCapaKeys[i], intCapaVals[i]);
                }
            }

            var dblCapaKeys = Core.Serialization.SerializationHelper.GetValue<List<PWCapsDouble>>(info, serConfigCapaDoubleKeys, new List<PWCapsDouble>());
            var dblCapaVals = Core.Serialization.SerializationHelper.GetValue<List<Double>>(info, serConfigCapaDoubleValues, new List<Double>());
            // Same pairing rule as for the integer lists: unequal counts leave the dictionary
            // empty.
            _doubleCapabilities = new Dictionary<PWCapsDouble, Double>(dblCapaKeys.Capacity);
            if (dblCapaKeys.Count == dblCapaVals.Count) {
                for (int i = 0; i < dblCapaKeys.Count; i++) {
                    _doubleCapabilities.Add(dblCapaKeys[i], dblCapaVals[i]);
                }
            }

            var blCapaKeys = Core.Serialization.SerializationHelper.GetValue<List<PWCapsBool>>(info, serConfigCapaBoolKeys, new List<PWCapsBool>());
            var blCapaVals = Core.Serialization.SerializationHelper.GetValue<List<Boolean>>(info, serConfigCapaBoolValues, new List<Boolean>());
            // Same pairing rule again: unequal counts leave the dictionary empty.
            _booleanCapabilities = new Dictionary<PWCapsBool, Boolean>(blCapaKeys.Capacity);
            if (blCapaKeys.Count == blCapaVals.Count) {
                for (int i = 0; i < blCapaKeys.Count; i++) {
                    _booleanCapabilities.Add(blCapaKeys[i], blCapaVals[i]);
                }
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
            // Keys and Values of an unchanged Dictionary enumerate in matching order, so index i
            // in both lists is one entry, which the constructor depends on.
            var intCapaKeys = new List<PWCapsInt>(_integerCapabilities.Keys);
            var intCapaVals = new List<Int32>(_integerCapabilities.Values);
            info.AddValue(serConfigCapaIntKeys, intCapaKeys);
            info.AddValue(serConfigCapaIntValues, intCapaVals);

            var dblCapaKeys = new List<PWCapsDouble>(_doubleCapabilities.Keys);
            var dblCapaVals = new List<Double>(_doubleCapabilities.Values);
            info.AddValue(serConfigCapaDoubleKeys, dblCapaKeys);
            info.AddValue(serConfigCapaDoubleValues, dblCapaVals);

            var blCapaKeys = new List<PWCapsBool>(_booleanCapabilities.Keys);
            var blCapaVals = new List<Boolean>(_booleanCapabilities.Values);
            info.AddValue(serConfigCapaBoolKeys, blCapaKeys);
            info.AddValue(serConfigCapaBoolValues, blCapaVals);
        }

        /// <summary>
        /// Inserts or overwrites, so the last value given for a capability wins and no
        /// duplicate-key exception can occur.
        /// </summary>
        internal void AddIntegerCapability(PWCapsInt capability, Int32 value) {
            if (_integerCapabilities.ContainsKey(capability)) {
                _integerCapabilities[capability] = value;
            } else {
                _integerCapabilities.Add(capability, value);
            }
        }

        internal void AddDoubleCapability(PWCapsDouble capability, Double value) {
            if (_doubleCapabilities.ContainsKey(capability)) {
                _doubleCapabilities[capability] = value;
            } else {
                _doubleCapabilities.Add(capability, value);
            }
        }

        internal void AddBooleanCapability(PWCapsBool capability, Boolean value) {
            if (_booleanCapabilities.ContainsKey(capability)) {
                _booleanCapabilities[capability] = value;
            } else {
                _booleanCapabilities.Add(capability, value);
            }
        }

        #region IPWConfigurationSetupRequirements Members
        /// <summary>
        /// Each dictionary starts with room for 10 entries. This initial instance is used only by
        /// the parameterless constructor.
        /// </summary>
        private Dictionary<PWCapsInt, Int32> _integerCapabilities = new Dictionary<PWCapsInt, Int32>(10);

        private Dictionary<PWCapsDouble, Double> _doubleCapabilities = new Dictionary<PWCapsDouble, Double>(10);

        private Dictionary<PWCapsBool, Boolean> _booleanCapabilities = new Dictionary<PWCapsBool, Boolean>(10);

        /// <summary>
        /// Returns the requested capability, or <c>0</c> if the capability hasn't been set.
        /// </summary>
        Int32 IPWConfigurationSetupRequirements.GetCapability(PWCapsInt requestedCapability) {
            // The field is null only after disposal; then the method reports every capability as
            // unset.
            if (_integerCapabilities == null) {
                return 0;
            }
            if (!_integerCapabilities.TryGetValue(requestedCapability, out var ret)) {
                return 0;
            }
            return ret;
        }

        /// <summary>
        /// Returns the requested capability, or <c>NaN</c> if the capability hasn't been set.
        /// </summary>
        Double IPWConfigurationSetupRequirements.GetCapability(PWCapsDouble requestedCapability) {
            // NaN marks an unset value. Callers must test it with Double.IsNaN, because NaN never
            // compares equal to itself.
            if (_doubleCapabilities == null) {
                return Double.NaN;
            }
            if (!_doubleCapabilities.TryGetValue(requestedCapability, out var ret)) {
                return Double.NaN;
            }
            return ret;
        }

        /// <summary>
        /// Returns the requested capability, or <c>false</c> if the capability hasn't been set.
        /// </summary>
        Boolean IPWConfigurationSetupRequirements.GetCapability(PWCapsBool requestedCapability) {
            // Unset and explicitly false capabilities return the same result, so callers cannot
            // tell them apart here.
            if (_booleanCapabilities == null) {
                return false;
            }
            if (!_booleanCapabilities.TryGetValue(requestedCapability, out var ret)) {
                return false;
            }
            return ret;
        }

        /// <summary>
        /// Returns a copy of the collection of required integer capabilities.
        /// </summary>
        IReadOnlyList<PWCapsInt> IPWConfigurationSetupRequirements.GetRequiredIntegerCapabilities() {
            // The key order follows the dictionary's enumeration. Because this is a new list,
            // changes to it do not affect the stored requirements.
            return new List<PWCapsInt>(_integerCapabilities.Keys);
        }

        /// <summary>
        /// Returns a copy of the collection of required double capabilities.
        /// </summary>
        IReadOnlyList<PWCapsDouble> IPWConfigurationSetupRequirements.GetRequiredDoubleCapabilities() {
            return new List<PWCapsDouble>(_doubleCapabilities.Keys);
        }

        /// <summary>
        /// Returns a copy of the collection of required boolean capabilities.
        /// </summary>
        IReadOnlyList<PWCapsBool> IPWConfigurationSetupRequirements.GetRequiredBooleanCapabilities() {
            return new List<PWCapsBool>(_booleanCapabilities.Keys);
        }
        #endregion

        /// <summary>
        /// Derived classes override this to release their own state; an override skips this body
        /// unless it calls the base method. When disposing is false, nothing is released here.
        /// </summary>
        protected virtual void DisposeInternal(bool disposing) {
            if (disposing) {
                _integerCapabilities.Clear();
                _integerCapabilities = null;
                _doubleCapabilities.Clear();
                _doubleCapabilities = null;
                _booleanCapabilities.Clear();
                _booleanCapabilities = null;
            }
        }

        /// <summary>
        /// The flag is set only after DisposeInternal returns, so an exception thrown there lets a
        /// later Dispose call run the cleanup again.
        /// </summary>
        private void Dispose(bool disposing) {
            if (!_disposedValue) {
                DisposeInternal(disposing);

                _disposedValue = true;
            }
        }

        /// <summary>
        /// Passes true because this call comes from a caller explicitly disposing the object.
        /// </summary>
        void IDisposable.Dispose() {
            Dispose(true);
        }
    }
}
