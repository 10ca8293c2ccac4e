namespace Perception.Common.EventArgs
{
    using Perception.XmlTools.Enumerations;

    /// <summary>
    /// One progress step of a named job (e.g. "LoadVwb"): its percentage, its text in the invariant
    /// and in the user's language, its category and the kind of log entry it makes.
    /// </summary>
    public class ProgressNotifierEventArgs : System.EventArgs
    {
        public ProgressNotifierEventArgs(int actionPercentage, string actionInfo, string localizedActionInfo, string category, EntryType entryType)
        {
            ActionPercentage = actionPercentage;
            ActionInfo = actionInfo;
            LocalizedActionInfo = localizedActionInfo;
            Category = category;
            EntryType = entryType;
        }

        public int ActionPercentage { get; private set; }

        public string ActionInfo { get; private set; }

        public string LocalizedActionInfo { get; private set; }

        public string Category { get; private set; }

        public EntryType EntryType { get; private set; }
    }
}
