using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;
using Perception.PowerWizard.Interfaces;
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Being serializable, this type must keep the protected serialization constructor that
    /// forwards to the base, or deserialization of saved setups fails.
    /// </summary>
    [Serializable]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal class AC3Phase_Phase2NeutralMM : AC3Phase_Phase2ArtificialStarMM
    {
        #region Construction

        /// <summary>
        /// Constructs a new instance of the AC3Phase_Phase2NeutralMM class.
        /// </summary>
        public AC3Phase_Phase2NeutralMM(
            IPWMeasurementMethodInfo configInfo,
            IPWHardwareManager powerWizardChannelManager,
            IPWMeasurementPoint parent)
            : base(configInfo, powerWizardChannelManager, parent)
        { }

        #endregion

#pragma warning disable IDE0059

        #region Serialization

        /// <summary>
        /// Initializes a new instance of the AC3Phase_Phase2NeutralMM class from the specified serialization info and streaming context.
        /// </summary>
        /// <param name="info">Serialized object data about the AC3Phase_Phase2NeutralMM class.</param>
        /// <param name="context">The streaming context for the serialization.</param>
        protected AC3Phase_Phase2NeutralMM(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        #region Overrides

        /// <summary>
        /// This is the only behaviour this class adds to the artificial star method it derives
        /// from: it shows its own phase-to-neutral wiring diagram.
        /// </summary>
        protected override Control CreateConnectionDiagram()
        {
            // The control receives this method instance, so the diagram reflects this method's
            // state.
            return new AC3Phase_Phase2NeutralMM_UserControl(this);
        }

        #endregion

        #endregion

#pragma warning restore IDE0059
    }
}
