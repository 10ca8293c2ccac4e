/*
 * Adjusts the capabilities reported for control groups. The constructor registers this object as
 * the CtrlGroup capabilities updater, so each capability query on a group passes through Update.
 * Each registered group carries a lower and an upper bound. For such a group, sampling-rate and
 * output-range value lists lose every entry outside those bounds, and other capabilities go
 * through RestrictionHelper.RestictCapability. Unregistered groups keep their sampling rate and
 * both ranges, but their other capabilities are still restricted. Registering, updating and
 * unregistering fire the group's capabilities-changed event; Dispose removes the updater
 * registration.
 */
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.PowerWizard.TALBEVIO.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    internal class GroupCapabilityRestrictor : ICapabilitiesUpdater<CtrlGroupCapabilities>, IDisposable
    {
        #region Private members and construction
        private bool _disposedValue;
        private readonly object m_objCapslock = new object();
        /// <summary>
        /// Maps each registered group to its (lower, upper) bounds, guarded by m_objCapslock; a NaN
        /// in either slot leaves that side open in RestrictSampleRate.
        /// </summary>
        private Dictionary<CtrlGroup, Tuple<double, double>> _registeredGroups = new Dictionary<CtrlGroup, Tuple<double, double>>();

        public GroupCapabilityRestrictor()
        {
            //Register this as the updater
            CtrlGroup.RegisterCapabilitiesUpdater(this);
        }
        #endregion Private members and construction

        #region Internal / Public members

        /// <summary>
        /// Internal method to register a group with the restriction. Must be called when the group is used in the formula.
        /// </summary>
        /// <param name="group"></param>
        internal void RegisterGroup(CtrlGroup group, double lowerValue, double upperValue)
        {
            lock (m_objCapslock)
            {
                // A group that is already present keeps its old bounds; new bounds must go through
                // UpdateGroup.
                if (_registeredGroups.ContainsKey(group))
                    return;
                //Add to the restrction
                _registeredGroups.Add(group, new Tuple<double, double>(lowerValue, upperValue));
            }
            // Both notifications run after the lock is released, so the new entry is already in
            // place when capabilities are queried again.
            RestrictionHelper.UpdateRegisteredCapabilitiesUpdaters();
            group?.FireAllCapabilitesChanged();
        }

        internal void UpdateGroup(CtrlGroup group, double lowerValue, double upperValue)
        {
            lock (m_objCapslock)
            {
                if(!_registeredGroups.ContainsKey(group))
                    return;
                var oldValue = _registeredGroups[group];
                // Equal bounds skip the event. With a NaN bound this == test never holds, so each
                // call replaces the tuple and fires again.
                if(oldValue.Item1 == lowerValue && oldValue.Item2 == upperValue)
                    return;
                _registeredGroups[group] = new Tuple<double, double>(lowerValue, upperValue);
            }
            group?.FireAllCapabilitesChanged();
        }

        /// <summary>
        /// Internal method to unregister a group with the restriction. Must be called when the group is not used in the formula anymore.
        /// </summary>
        /// <param name="group"></param>
        internal void UnregisterGroup(CtrlGroup group)
        {
            // Removal fires only the group's own event and does not call
            // RestrictionHelper.UpdateRegisteredCapabilitiesUpdaters.
            lock (m_objCapslock)
            {
                if(!_registeredGroups.ContainsKey(group))
                    return;
                //Remove from the restrction
                _registeredGroups.Remove(group);
            }
            group?.FireAllCapabilitesChanged();
        }
        #endregion Internal / Public members

        #region ICapabilitiesUpdater
        /// <summary>
        /// args is passed by reference, so assigning it replaces what the caller receives. The
        /// method returns unchanged for senders that are not groups, or while
        /// RestrictionHelper.UnblockAllSettings is set.
        /// </summary>
        void ICapabilitiesUpdater<CtrlGroupCapabilities>.Update(CtrlGroupCapabilities SettingItem, object sender, ref Capabilities args)
        {
            //Try to cast to the group
            var group = sender as CtrlGroup;
            if (group == null)
                //if not possible return
                return;

            //Check if the restriction is bypassed
            if (RestrictionHelper.UnblockAllSettings)
                return;

            lock (m_objCapslock)
            {
                if(_registeredGroups != null && _registeredGroups.ContainsKey(group))
                {
                    switch (SettingItem)
                    {
                        case CtrlGroupCapabilities.CTRL_GROUP_CAPABILITIES_SAMPLINGRATE://501
                        case CtrlGroupCapabilities.CTRL_GROUP_CAPABILITIES_OUTPUTRANGE://504
                            RestrictSampleRate(args, _registeredGroups[group].Item1, _registeredGroups[group].Item2);
                            break;
                        // The input range of a registered group is left as reported.
                        case CtrlGroupCapabilities.CTRL_GROUP_CAPABILITIES_INPUTRANGE://502
                            break;
                        default:
                            args = RestrictionHelper.RestictCapability(args);
                            break;
                    }
                }
                else
                {
                    // Unregistered groups keep the sampling rate and both ranges as reported;
                    // every other capability is still restricted.
                    switch (SettingItem)
                    {
                        case CtrlGroupCapabilities.CTRL_GROUP_CAPABILITIES_SAMPLINGRATE://501
                        case CtrlGroupCapabilities.CTRL_GROUP_CAPABILITIES_INPUTRANGE://502
                        case CtrlGroupCapabilities.CTRL_GROUP_CAPABILITIES_OUTPUTRANGE://504
                            break;
                        default:
                            args = RestrictionHelper.RestictCapability(args);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Disables in place each value-list entry that is a double lying outside the bounds. It
        /// never re-enables entries or changes the values themselves. Example: bounds 1000 and
        /// 10000 with values {500, 1000, 20000} disable 500 and 20000 and keep 1000, since both
        /// tests are strict.
        /// </summary>
        private static void RestrictSampleRate(Capabilities args, double lowerValue, double upperValue)
        {
            if(args.ValueListItems != null && args.ValueListItemsEnabled != null)
            {
                var vle = args.ValueListItems.GetLength(0);
                var alle = args.ValueListItemsEnabled.GetLength(0);

                // If the two arrays differ in length, nothing is disabled.
                if(vle == alle)
                {
                    // Lower bounds are read per array because they need not be zero; the loop
                    // index is offset by each array's own bound.
                    int loVL = args.ValueListItems.GetLowerBound(0);
                    int loAL = args.ValueListItemsEnabled.GetLowerBound(0);


                    for (int i = 0; i < vle; i++)
                    {
                        var value = args.ValueListItems.GetValue(i + loVL);
                        // Entries that are not boxed doubles are skipped.
                        if(value is double)
                        {
                            var dbl = (double)value;
                            if (!double.IsNaN(lowerValue) && dbl < lowerValue)
                                args.ValueListItemsEnabled.SetValue(Perception.ILO.Engine.CtrlEntryEnabled.CTRL_ENTRY_DISABLED, i + loAL);

                            if (!double.IsNaN(upperValue) && dbl > upperValue)
                                args.ValueListItemsEnabled.SetValue(Perception.ILO.Engine.CtrlEntryEnabled.CTRL_ENTRY_DISABLED, i + loAL);
                        }
                    }
                }
            }
        }
        #endregion ICapabilitiesUpdater

        #region IDisposable Support

        // This code added to correctly implement the disposable pattern.
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only a disposing call unregisters the updater, and _disposedValue makes later calls do
        /// nothing. The bounds dictionary is not cleared.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    CtrlGroup.UnregisterCapabilitiesUpdater(this);
                }

                _disposedValue = true;
            }
        }
        #endregion IDisposable Support
    }
}
