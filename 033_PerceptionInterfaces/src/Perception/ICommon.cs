namespace Perception
{
    /// <summary>
    /// The common commands of a sheet: edit, print, defaults.
    /// </summary>
    public interface ICommon
    {
        bool CanExecute(CommonOption option);

        void Cut();

        void Copy();

        void Paste();

        void Print(PrintOption option);

        /// <summary>
        /// Puts the sheet back to its default setup.
        /// </summary>
        void Default();
    }
}
