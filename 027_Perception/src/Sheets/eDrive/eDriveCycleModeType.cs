namespace Perception.Sheets.eDrive
{
    /// <summary>
    /// How a block of the classic eDrive setup finds its calculation cycles; stored as an int
    /// (blockName + "_Cycle_Mode"). None detects cycles from the block's source signal (the
    /// mechanical block: no cycle detection), Linked takes the cycles of another block.
    /// </summary>
    internal enum eDriveCycleModeType : int
    {
        None = 0,
        OneShot = 1,
        Timed = 2,
        Event = 3,
        Linked = 4
    }
}
