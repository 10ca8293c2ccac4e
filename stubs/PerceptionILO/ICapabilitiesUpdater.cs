// Stand-in for the acquisition engine (Perception.ILO): the contract of a capability updater, which the engine
// calls whenever it hands out the capabilities of a setting item, so the updater can restrict them.
using Perception.ILO.Engine;

namespace Perception.ILO
{
    public interface ICapabilitiesUpdater<T>
    {
        void Update(T SettingItem, object sender, ref Capabilities args);
    }
}
