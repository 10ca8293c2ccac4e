/*
 * Serializing copies the four settings of ValueLogger.Instance into the SerializationInfo under
 * fixed keys. The deserialization constructor writes them back into that same singleton, so the
 * object itself carries no state. The key names and value types must stay the same in both
 * methods.
 */
namespace Perception.Controls.ValueLogger
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Carries the value logger's settings into a workbench and back: serializing takes them
    /// from the logger, deserializing hands them to it.
    /// </summary>
    [Serializable]
    public class ValueLoggerSerializer : ISerializable
    {
        public ValueLoggerSerializer()
        {
        }

        protected ValueLoggerSerializer(SerializationInfo info, StreamingContext context)
        {
            ValueLogger logger = ValueLogger.Instance;
            logger.Folder = info.GetString("Folder");
            logger.AllowManualEntries = info.GetBoolean("AllowManualEntries");
            logger.OverWriteEntry = info.GetBoolean("OverWriteEntry");
            logger.DataSourceNames = new List<string>((string[])info.GetValue("DataSourceNames", typeof(string[])));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            ValueLogger logger = ValueLogger.Instance;
            // A null folder is written as an empty string.
            info.AddValue("Folder", logger.Folder ?? string.Empty);
            info.AddValue("AllowManualEntries", logger.AllowManualEntries);
            info.AddValue("OverWriteEntry", logger.OverWriteEntry);
            // The names are written as a string array and read back into a new List.
            info.AddValue("DataSourceNames", logger.DataSourceNames.ToArray(), typeof(string[]));
        }
    }
}
