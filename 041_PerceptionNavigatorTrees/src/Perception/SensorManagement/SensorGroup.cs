namespace Perception.SensorManagement
{
    using System.Collections.Generic;

    /// <summary>
    /// A group of a sensor database: sensors and sub-groups.
    /// </summary>
    public class SensorGroup
    {
        private readonly List<SensorGroup> m_Groups = new List<SensorGroup>();
        private readonly List<ISensor> m_Sensors = new List<ISensor>();

        internal SensorGroup(ISensorDatabase database, SensorGroup parent, int index, string name)
        {
            Database = database;
            Parent = parent;
            Index = index;
            Name = name ?? string.Empty;
        }

        public ISensorDatabase Database { get; }

        public SensorGroup Parent { get; }

        /// <summary>The group's number in its database.</summary>
        public int Index { get; }

        public string Name { get; }

        /// <summary>The group's path in its database: the names from the top group down, joined by SENSORNAMEPARTSPLITTER.</summary>
        public string UniqueName
        {
            get { return Parent == null ? Name : Parent.UniqueName + SensorManager.SENSORNAMEPARTSPLITTER + Name; }
        }

        public IList<SensorGroup> Groups
        {
            get { return m_Groups; }
        }

        public IList<ISensor> Sensors
        {
            get { return m_Sensors; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
