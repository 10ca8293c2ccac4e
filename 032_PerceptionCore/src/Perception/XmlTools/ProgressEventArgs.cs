namespace Perception.XmlTools
{
    using System;
    using Perception.XmlTools.Enumerations;

    /// <summary>
    /// Progress of a long action (e.g. loading a workbench): the step's percentage, its text in
    /// the log's language and in the user's, its category and kind, and the overall percentage.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int actionPercentage, string actionInfo, string localizedActionInfo, string category, EntryType entryType, int totalPercentage)
        {
            ActionPercentage = actionPercentage;
            ActionInfo = actionInfo;
            LocalizedActionInfo = localizedActionInfo;
            Category = category;
            EntryType = entryType;
            TotalPercentage = totalPercentage;
        }

        public int ActionPercentage { get; }

        public string ActionInfo { get; }

        public string LocalizedActionInfo { get; }

        public string Category { get; }

        public EntryType EntryType { get; }

        public int TotalPercentage { get; }
    }
}
