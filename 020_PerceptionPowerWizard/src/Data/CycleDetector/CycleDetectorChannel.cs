/*
 * A cycle detector whose source channel is set directly through IPWCycleDetectorChannel. It keeps
 * no state of its own: the Source property, construction and serialization all come from
 * CycleDetectorBase. Both constructors only forward to the base, and GetObjectData writes exactly
 * what the base writes.
 */
using Perception.PowerWizard.Interfaces;
using System;

namespace Perception.PowerWizard.Data.CycleDetector
{
    [Serializable()]
    class CycleDetectorChannel : CycleDetectorBase, IPWCycleDetectorChannel, System.Runtime.Serialization.ISerializable
    {
        public CycleDetectorChannel(IPWCycleProviderManager parent, IPWCycleProviderInfo info) : base(parent, info)
        {
        }

        #region IPWCycleDetectorChannel Members

        /// <summary>
        /// Explicit interface mapping onto the inherited Source, so assigning through the interface
        /// has whatever effect the base setter has.
        /// </summary>
        IPWChannel IPWCycleDetectorChannel.Source
        {
            get { return this.Source; }
            set { this.Source = value; }
        }

        #endregion

        #region Serializible

        protected CycleDetectorChannel(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(
            info,
            context)
        {
        }

        void System.Runtime.Serialization.ISerializable.GetObjectData(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        #endregion
    }
}
