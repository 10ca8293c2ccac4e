// Stand-in for the acquisition engine (Perception.ILO): the updaters registered for one kind of setting item;
// every capability an engine object hands out passes through them.
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    internal static class CapabilityUpdaters<T>
    {
        static readonly List<ICapabilitiesUpdater<T>> s_Updaters = new List<ICapabilitiesUpdater<T>>();

        internal static void Register(ICapabilitiesUpdater<T> updater)
        {
            lock (s_Updaters)
                if (updater != null && !s_Updaters.Contains(updater))
                    s_Updaters.Add(updater);
            CtrlAcquisitionSystem.FireCapabilityUpdaterCollectionChanged();
        }

        internal static void Unregister(ICapabilitiesUpdater<T> updater)
        {
            lock (s_Updaters)
                s_Updaters.Remove(updater);
            CtrlAcquisitionSystem.FireCapabilityUpdaterCollectionChanged();
        }

        internal static Capabilities Apply(T item, object sender, Capabilities args)
        {
            ICapabilitiesUpdater<T>[] updaters;
            lock (s_Updaters)
                updaters = s_Updaters.ToArray();
            foreach (var updater in updaters)
                updater.Update(item, sender, ref args);
            return args;
        }
    }
}
