/*
 * Keeps a lock-guarded registry of measurement-method descriptors, de-duplicated by name, and
 * exposes the hardware manager of the setup it was built with. Add and
 * GetAvailableMeasurementMethodInfo share one list under _listLock. Disposal detaches that list
 * under the lock, disposes any entries that implement IDisposable outside the lock, and drops the
 * setup reference.
 */
using System;
using System.Collections.Generic;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    internal class MeasurementMethodFactory : IPWMeasurementMethodFactory, IDisposable
    {
        IPWSetup _powerWizardSetup;
        /// <summary>
        /// Registry shared by Add, the getter and disposal; it is set to null once the factory is
        /// disposed.
        /// </summary>
        List<IPWMeasurementMethodInfo> _registeredMeasurementMethodInfos = new List<IPWMeasurementMethodInfo>();
        private object _listLock = new object();

        public MeasurementMethodFactory(IPWSetup powerWizardSetup)
        {
            _powerWizardSetup = powerWizardSetup;
        }

        #region IPWMeasurementMethodFactory Members

        IPWHardwareManager IPWMeasurementMethodFactory.PowerWizardChannelManager
        {
            get { return _powerWizardSetup.PowerWizardHardwareManager; }
        }

        /// <summary>
        /// A descriptor whose Name is already registered is silently ignored, so the first
        /// registration for a name wins. The check and the append run under one lock, so two
        /// threads cannot both add the same name.
        /// </summary>
        void IPWMeasurementMethodFactory.Add(IPWMeasurementMethodInfo measurementMethodInfo)
        {
            lock(_listLock)
            {
                if (!ContainsMethod(measurementMethodInfo))
                {
                    _registeredMeasurementMethodInfos.Add(measurementMethodInfo);
                }
            }
        }

        IReadOnlyList<IPWMeasurementMethodInfo> IPWMeasurementMethodFactory.GetAvailableMeasurementMethodInfo()
        {
            lock(_listLock)
            {
                // The lock covers only reading the field. Callers receive the factory's own list
                // rather than a snapshot, so later Add calls appear in it.
                return _registeredMeasurementMethodInfos;
            }
        }

        #endregion

        /// <summary>
        /// Linear scan comparing Name with string.Equals, which is ordinal and case-sensitive;
        /// callers must already hold _listLock.
        /// </summary>
        private bool ContainsMethod(IPWMeasurementMethodInfo measurementMethod)
        {
            foreach (IPWMeasurementMethodInfo item in _registeredMeasurementMethodInfos)
            {
                if (item.Name.Equals(measurementMethod.Name)) {return true;}
            }

            return false;
        }

        /// <summary>
        /// _powerWizardSetup is cleared even when disposing is false; only the list handling
        /// depends on disposing.
        /// </summary>
        protected virtual void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                List<IPWMeasurementMethodInfo> items = null;

                // Only detach the list under lock;
                lock (_listLock)
                {
                    items = _registeredMeasurementMethodInfos;
                    _registeredMeasurementMethodInfos = null;
                }

                // Dispose outside lock;
                for (int x = 0; x < items.Count; x++)
                {
                    (items[x] as IDisposable)?.Dispose();
                }

                items.Clear();
            }
            _powerWizardSetup = null;
        }

        #region IDisposable Support

        private bool _disposedValue = false;
        /// <summary>
        /// _disposedValue turns repeat calls into no-ops, so the detached list is handled only
        /// once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                DisposeInternal(disposing);
                _disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
