using System;

namespace Perception.Acquisition
{
    /// <summary>
    /// What a workbook stores of one docking pane: the panel's Guid, its pane type and the
    /// identifier of what it shows (a user key group's id), so that the layout finds it again.
    /// </summary>
    [Serializable]
    public class PaneSerializeData
    {
        public PaneSerializeData(Guid guid, PaneType paneType, string identifier)
        {
            Guid = guid;
            PaneType = paneType;
            Identifier = identifier;
        }

        public Guid Guid { get; private set; }

        public PaneType PaneType { get; private set; }

        public string Identifier { get; private set; }
    }
}
