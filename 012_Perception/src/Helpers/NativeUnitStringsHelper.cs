/*
 * Mirrors each UnitString's engineering-format flag into the native units module. It does this
 * once for the whole collection at construction and then for each batch of items added later.
 */
using Perception.Core.Diagnostics;
using Perception.Core.TechnicalUnits;
using Perception.Win32;
using System;
using System.Collections;
using System.Collections.Specialized;

namespace Perception.Helpers
{
    //Hook into collectionchanged event and notify the unmanaged units module
    //This avoids strong style coupling and allows excluding specific actions or added types
    internal class NativeUnitStringsHelper
    {
        /// <summary>
        /// Only the change notification is used; the event subscription keeps this helper reachable
        /// for as long as the UnitStrings instance is.
        /// </summary>
        INotifyCollectionChanged _collectionChanged;

        public NativeUnitStringsHelper(UnitStrings instance)
        {
            _collectionChanged = instance;
            _collectionChanged.CollectionChanged += OnCollectionChanged;
            StoreAllowEngineeringFlag(instance.Collection);
        }

        private static void StoreAllowEngineeringFlag(IList collection)
        {
            try
            {
                // Each element is cast to UnitString; the first element that fails, by wrong type
                // or native error, stops the loop and is reported, so later items in that batch
                // are not sent.
                foreach (UnitString u in collection)
                    percLib32.torterioConvertDisallowEngineeringFormatW(u.Units, (int)u.EngineeringAllowedFlag);
            }
            #pragma warning disable 
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Only additions are forwarded; removals, replacements and resets leave the native
                // side unchanged.
                case NotifyCollectionChangedAction.Add:
                    StoreAllowEngineeringFlag(e.NewItems);
                    break;
            }
        }
    }
}
