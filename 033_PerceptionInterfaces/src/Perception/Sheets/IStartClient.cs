namespace Perception.Sheets
{
    using System.Windows.Forms;

    /// <summary>
    /// Asked by the start manager before an acquisition starts.
    /// </summary>
    public interface IStartClient
    {
        StartCondition PreStart(IWin32Window WindowHandle, out string StartConditionDetails);
    }
}
