// Part of the DataSrcManager stand-in: the data manager coclass. Every instance reaches the one
// process-wide pool, as the native server's instances do.
using System.Text;

namespace DataSrcManager
{
    public class DataManagerClass : DataManager
    {
        public PoolEntries PoolEntries
        {
            get { return Pool.Instance; }
        }

        public void MakeValidName(ref string Name, DataManagerValidateName Flags)
        {
            if (Name == null)
                return;
            StringBuilder sb = new StringBuilder(Name.Length);
            foreach (char c in Name)
            {
                bool ok = char.IsLetterOrDigit(c) || c == '_' || (c == '.' && Flags != DataManagerValidateName.DataManagerFormula);
                sb.Append(ok ? c : '_');
            }
            Name = sb.ToString();
        }
    }

    /// <summary>Keeps the objects registered as running, by type.</summary>
    public class RunningObjectManagerClass : RunningObjectManager
    {
        private static readonly System.Collections.Generic.Dictionary<RunningObjectType, object> s_Objects =
            new System.Collections.Generic.Dictionary<RunningObjectType, object>();

        public void SetRunningObject(RunningObjectType Type, object Object)
        {
            lock (s_Objects)
                s_Objects[Type] = Object;
        }
    }
}
