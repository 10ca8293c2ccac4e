using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Says how far a channel assignment reaches: none, a whole component, or a single connector.
    /// </summary>
    internal enum ChannelAssignmentDetail
    {
        None = 0,
        Component = 1,
        Connector = 2
    }

    /// <summary>
    /// Common interface for user controls listing channel properties
    /// </summary>
    internal interface IChannelPropertiesControl
    {
        #region Properties

        /// <summary>
        /// Returns the channel that is currently displayed in this control
        /// </summary>
        IPWChannel Channel
        {
            // Read-only; the control decides which channel it shows.
            get;
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Udpates the channel properties of the associated channel
        /// </summary>
        void UpdateChannelProperties();

        #endregion Methods
    }
}
