namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Provides capabilities for a user- or development driven
    /// change log
    /// </summary>
    public interface IPWCommentHandler
    {
        #region Methods
        /// <summary>
        /// Gets or sets the comment
        /// </summary>
        string Comment { get; set; }
        #endregion Methods
    }
}
