/*
 * Base class for models that report validation errors per property. Derived classes call
 * SetErrors, which stores a non-empty error list per property name under a lock. It raises
 * ErrorsChanged and a HasErrors change only when the list really differs from before. GetErrors
 * and HasErrors read the same dictionary under the same lock. Static helpers attach and detach
 * ErrorsChanged handlers on any source without creating duplicates.
 */
namespace Perception.Core.Property
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// PropertyChanged with INotifyDataErrorInfo: the errors of each property are set with
    /// SetErrors, and views bound to the property show them.
    /// </summary>
    [Serializable]
    public abstract class PropertyChangedErrorInfo : PropertyChanged, INotifyDataErrorInfo
    {
        /// <summary>
        /// Holds an entry only for a property with at least one error, so a Count above zero means
        /// some error exists. A null property name is stored under the empty string.
        /// </summary>
        [NonSerialized]
        private readonly Dictionary<string, List<object>> m_errors = new Dictionary<string, List<object>>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors
        {
            get
            {
                lock (m_errors)
                {
                    return m_errors.Count > 0;
                }
            }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            lock (m_errors)
            {
                List<object> errors;
                if (m_errors.TryGetValue(propertyName ?? string.Empty, out errors))
                {
                    // Returns a copy, so a caller can enumerate it while SetErrors replaces the
                    // list on another thread.
                    return errors.ToArray();
                }
            }
            // A property without errors gives an empty array, never null.
            return new object[0];
        }

        /// <summary>
        /// Replaces the errors of the property; null or no errors clears them. ErrorsChanged is
        /// raised when they differ from before.
        /// </summary>
        protected void SetErrors(string propertyName, IEnumerable errors)
        {
            string key = propertyName ?? string.Empty;
            // Null entries are dropped. For example, errors {"Too big", null} store only "Too
            // big", and a list holding only nulls clears the property.
            List<object> newErrors = errors == null ? new List<object>() : errors.Cast<object>().Where(e => e != null).ToList();
            lock (m_errors)
            {
                List<object> oldErrors;
                m_errors.TryGetValue(key, out oldErrors);
                // A missing old list counts as empty, so clearing a property that had no errors
                // raises nothing. The comparison uses order and Equals, so the same errors in a
                // new order count as a change.
                if ((oldErrors ?? new List<object>()).SequenceEqual(newErrors))
                {
                    return;
                }
                if (newErrors.Count == 0)
                {
                    m_errors.Remove(key);
                }
                else
                {
                    m_errors[key] = newErrors;
                }
            }
            // Raised outside the lock, so handlers may call GetErrors or HasErrors. The event
            // carries the name as passed, which may be null, while storage uses the empty key.
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            NotifyPropertyChanged(nameof(HasErrors));
        }

        /// <summary>
        /// Adds the handler to the source's ErrorsChanged once. Nothing happens for a null source.
        /// </summary>
        public static void HookDataErrorChanged(INotifyDataErrorInfo source, EventHandler<DataErrorsChangedEventArgs> handler)
        {
            if (source == null || handler == null)
            {
                return;
            }
            // Removing first makes a repeated hook harmless: the handler ends up attached once.
            // Removing a handler that is not attached does nothing.
            source.ErrorsChanged -= handler;
            source.ErrorsChanged += handler;
        }

        public static void UnhookDataErrorChanged(INotifyDataErrorInfo source, EventHandler<DataErrorsChangedEventArgs> handler)
        {
            if (source == null || handler == null)
            {
                return;
            }
            source.ErrorsChanged -= handler;
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Drops all subscribers when disposing, so this object no longer holds references
                // to them.
                ErrorsChanged = null;
            }
            base.DisposeInternal(disposing);
        }
    }
}
