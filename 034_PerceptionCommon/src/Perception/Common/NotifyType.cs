namespace Perception.Common
{
    /// <summary>
    /// How a notification reaches the user: only the log (Log); a message box that waits for the user
    /// (MsgBox, Modal, OK); or the list of recent notifications with a pop-up in the main window (the
    /// balloons, LogAndDisplay, Negative, ModuleDeviceError). Every kind is logged.
    /// </summary>
    public enum NotifyType
    {
        Log,
        LogAndDisplay,
        InfoBalloon,
        WarningBalloon,
        Negative,
        ModuleDeviceError,
        MsgBox,
        Modal,
        OK
    }
}
