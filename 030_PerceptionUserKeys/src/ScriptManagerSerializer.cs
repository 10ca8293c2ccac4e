using System;
using System.Runtime.Serialization;
using System.IO;
using Perception.Interfaces;
using Perception.Common;

namespace Perception.UserKeys
{
    /// <summary>
    /// Helper class to persist a ScriptManager instance whilst
    /// using the <see cref="XmlFormatter"/> for serialization.
    /// This class converts the serialsable values of the
    /// <see cref="IScriptManager" /> object into a stream (<see cref="Stream"/> MemoryStream).
    /// </summary>
    internal class ScriptManagerSerializer: ISerializable, IDisposable
    {
        /// <summary>
        /// Creates an instance that encapsulates the given ScriptManager object.
        /// </summary>
        /// <param name="scriptManager">IScriptManager source object to be serialized</param>
        public ScriptManagerSerializer(IScriptManager scriptManager)
        {
            this.m_ScriptManager = scriptManager;
        }

        /// <summary>
        /// The script manager object that will be serialized
        /// </summary>
        internal IScriptManager ScriptManager
        {
            get
            {
                return this.m_ScriptManager;
            }
        }

        #region ISerializable implementation

        private IScriptManager m_ScriptManager;
        private const string Field_ScriptManager = "ScriptManager";

        internal ScriptManagerSerializer(SerializationInfo info,
                                         StreamingContext context)
        {
            // The field is still null here, so a missing entry leaves the script manager null.
            m_ScriptManager = info.GetValue<IScriptManager>(Field_ScriptManager,
                                                             this.m_ScriptManager);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Populate the SerializationInfo with our instance data
            info.AddValue(Field_ScriptManager, m_ScriptManager);
        }
        #endregion



        public virtual void Dispose()
        {
            // Disposing this wrapper also disposes the wrapped script manager if it is disposable,
            // so the caller must not keep using it afterwards.
            this.DisposeObject(m_ScriptManager);
        }

        /// <summary>
        /// Disposes the given object if it implements <see cref="IDisposable"/>.
        /// </summary>
        internal void DisposeObject(Object item)
        {
            IDisposable disposable = item as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }


}
