namespace Perception.Common
{
    /// <summary>
    /// The buttons of a PerceptionMessageBox; the numbers are those of the WinForms MessageBoxButtons.
    /// </summary>
    public enum PerceptionMessageBoxButtons
    {
        OK = 0,
        OKCancel = 1,
        AbortRetryIgnore = 2,
        YesNoCancel = 3,
        YesNo = 4,
        RetryCancel = 5
    }
}
