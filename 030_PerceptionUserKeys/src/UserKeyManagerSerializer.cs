/*
 * Connects runtime serialization to the shared UserKeyManager: writing stores the manager's state
 * in the SerializationInfo, and the deserialization constructor loads that state into the shared
 * manager instead of into this object, which has no fields of its own.
 */
using System;
using System.Runtime.Serialization;
using Perception.Common;
using Perception.WavCalc;
using Perception.XmlTools;

namespace Perception.UserKeys
{
    [Serializable]
        public sealed class UserKeyManagerSerializer : ISerializable
    {
        /// <summary>
        /// Initialisation required for serialization
        /// </summary>
        public UserKeyManagerSerializer()
        {
        }

        /// <summary>
        /// Initialisation required for deserialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private UserKeyManagerSerializer(SerializationInfo info, StreamingContext context)
        {
            UserKeyManager.Instance.DeSerialize(info, context);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            UserKeyManager.Instance.Serialize(info, context);
        }
    }

}
