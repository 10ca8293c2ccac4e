/*
 * Exposes raw settings bytes, their kind, and the mainframe names they cover.
 */
using System.Collections.Generic;

namespace Perception.PNRF.Settings
{
    public interface ISettingsInfo
    {
        SettingsInfoType SettingsType { get; }
        IReadOnlyList<string> MainframeNames { get; }
        byte[] Settings { get; }
    }
}
