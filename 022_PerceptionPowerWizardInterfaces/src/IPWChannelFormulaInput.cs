namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface for a channel used in PoWi formulas. 
    /// </summary>
    public interface IPWChannelFormulaInput : IPWFormulaInput
    {
        #region Span

        /// <summary>
        /// Gets or sets the channel span
        /// </summary>
        double Span { get; set; }

        #endregion Span

        #region Invert

        /// <summary>
        /// Gets or sets if the channel should use an inverted representation
        /// </summary>
        bool Invert { get; set; }

        #endregion Invert
    }
}
