namespace Perception.PNRF_Merger
{
    /// <summary>Window messages the merge window handles.</summary>
    internal enum WinMessages
    {
        WM_CONTEXTMENU = 0x007B
    }
}
