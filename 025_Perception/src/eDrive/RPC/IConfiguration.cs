/*
 * Stores and reads configuration values by enum key, keeping numeric values and string values
 * under separate key types with separate lookups.
 */
using System.Collections.Generic;
using Perception.Sheets.eDrive;

namespace Perception.eDrive.RPC
{
    internal interface IConfiguration
    {
        void Add(eDriveConfigKey key, double value);
        double Get(eDriveConfigKey key);
        bool HasValue(eDriveConfigKey key);

        void Add(eDriveConfigStringKey key, string value);
        string GetString(eDriveConfigStringKey key);
        bool HasStringValue(eDriveConfigStringKey key);

        IReadOnlyList<eDriveConfigKey> GetAllConfigKeys();
        IReadOnlyList<eDriveConfigStringKey> GetAllConfigStringKeys();
    }
}
