using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using System.Linq;

namespace Perception.PowerWizard.TALBEVIO
{
    /// <summary>
    /// Generic helper interface for channel specific work
    /// </summary>
    internal interface IGHSChannelRelatedFormulaInput
    {
        /// <summary>
        /// Gives the info about the channel that is assigned in this formula input.
        /// </summary>
        IPWChannel Channel { get; }
    }

    /// <summary>
    /// Interface for a function that is dependand on the cycles run.
    /// </summary>
    internal interface IGHSCycleDependantFunction
    {
        /// <summary>
        /// Gives the info if the function was already resolved.
        /// </summary>
        bool Resolved { get; }
    }

    /// <summary>
    /// Interface for an item that provides the cycle count.
    /// </summary>
    internal interface IGHSCycleProvider
    {
        /// <summary>
        /// Gives the cycle count.
        /// </summary>
        string CycleCount { get; }
    }

    /// <summary>
    /// Interface for any TALBEVIO item that uses either mainframe or recorder and is not derived from both.
    /// </summary>
    internal interface IGHSItem
    {
        /// <summary>
        /// The recorder that is used, must return null if not used.
        /// </summary>
        CtrlRecorder Recorder { get; }

        /// <summary>
        /// The mainframe that is used, must return null if not used.
        /// </summary>
        CtrlMainFrame Mainframe { get; }

        /// <summary>
        /// Tells whether this item uses the data source found at the given pool entry path.
        /// </summary>
        bool ContainsDatasource(string poolEntryPath);
    }
}
