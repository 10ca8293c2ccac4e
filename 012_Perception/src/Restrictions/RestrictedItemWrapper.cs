/*
 * Holds one restriction ID and its RestrictionsType as a pair that can be serialized.
 * GetObjectData writes the pair under the names "Key" and "Value", and the protected
 * deserialization constructor reads the same names back. Renaming either side would stop stored
 * data from loading.
 */
#region Using directives

using System.Runtime.Serialization;

#endregion

namespace Perception.Restrictions
{
    [SerializableSkipMostDerived]
    internal class RestrictedItemWrapper : ISerializable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RestrictedItemWrapper"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        internal RestrictedItemWrapper(int key, RestrictionsType value)
        {
            Key   = key;
            Value = value;
        }

        #endregion // Constructors

        #region Data
        internal int Key;
        internal RestrictionsType Value;
        #endregion // Data

        #region GetObjectData
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Key", Key);
            info.AddValue("Value", Value);
        }
        #endregion // GetObjectData

        #region Deserialization constructor
        protected RestrictedItemWrapper(SerializationInfo info, StreamingContext context)
        {
            // Each read passes the field's current value, the type default, to Tools.GetValue as
            // the third argument.
            Key   = Tools.GetValue(info, "Key",   Key);
            Value = Tools.GetValue(info, "Value", Value);
        }
        #endregion Deserialization constructor
    }
}
