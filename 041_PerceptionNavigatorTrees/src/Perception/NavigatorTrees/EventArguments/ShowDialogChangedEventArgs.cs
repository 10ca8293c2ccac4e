namespace Perception.NavigatorTrees.EventArguments
{
    using System;

    /// <summary>
    /// A question of the recording explorer was switched on or off.
    /// </summary>
    public class ShowDialogChangedEventArgs : EventArgs
    {
        public ShowDialogChangedEventArgs(RXDialog dialog, bool value)
        {
            Dialog = dialog;
            Value = value;
        }

        public RXDialog Dialog { get; }

        /// <summary>True when the question is asked.</summary>
        public bool Value { get; }
    }
}
