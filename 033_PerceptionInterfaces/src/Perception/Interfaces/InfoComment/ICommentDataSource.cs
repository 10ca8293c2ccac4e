namespace Perception.Interfaces.InfoComment
{
    using System;

    /// <summary>
    /// A data source whose comment text can be read and written.
    /// </summary>
    public interface ICommentDataSource
    {
        /// <summary>
        /// The comment as the user typed it.
        /// </summary>
        string OriginalText { get; set; }

        bool ReadOnlyDS { get; }

        event EventHandler OriginalTextChanged;

        /// <summary>
        /// Makes the data source the active one.
        /// </summary>
        void ActivateDataSource();
    }
}
