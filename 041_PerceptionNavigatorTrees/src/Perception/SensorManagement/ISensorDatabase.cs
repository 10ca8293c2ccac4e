namespace Perception.SensorManagement
{
    /// <summary>
    /// One sensor database: its groups and sensors.
    /// </summary>
    public interface ISensorDatabase
    {
        string Name { get; }

        /// <summary>True for a database the user cannot change (a supplied one).</summary>
        bool ReadOnly { get; }

        /// <summary>The top groups of the database.</summary>
        System.Collections.Generic.IList<SensorGroup> Groups { get; }

        /// <summary>The sensor of that unique name, null when the database has none.</summary>
        ISensor GetSensorByUniqueName(string uniqueName);
    }
}
