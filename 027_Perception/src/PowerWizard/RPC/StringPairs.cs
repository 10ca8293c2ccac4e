/*
 * Holds string key/value pairs in a dictionary behind IStringPairs, with positional access so
 * callers can walk every pair through Count and Item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PerceptionCommon;

namespace Perception.PowerWizard.RPC {
    class StringPairs : IStringPairs {
        Dictionary<string, string> _pairs = new Dictionary<string, string>();

        string IStringPairs.GetValue(string Key) {
            string val = string.Empty;
            // A missing key makes TryGetValue set val to null, so null is returned, not the empty
            // string.
            _pairs.TryGetValue(Key, out val);
            return val;
        }

        void IStringPairs.SetValue(string Key, string Value) {
            _pairs[Key] = Value;
        }

        int IStringPairs.Count {
            get {
                return _pairs.Count;
            }
        }

        void IStringPairs.Item(int Index, out string pKey, out string pValue) {
            pKey = pValue = string.Empty;
            // Out-of-range indexes leave both outputs empty.
            if (Index >= 0 && Index < _pairs.Count) {
                // Keys and Values share one enumeration order, so one index pairs a key with its
                // own value.
                pKey = _pairs.Keys.ElementAt(Index);
                pValue = _pairs.Values.ElementAt(Index);
            }
        }

        bool IStringPairs.HasKey(string Key) {
            return _pairs.ContainsKey(Key);
        }

        internal List<string> Keys {
            get {
                // Returns a copy, so changing it leaves the stored pairs untouched.
                return new List<string>(_pairs.Keys);
            }
        }
    }
}
