namespace Perception.Core.Property
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Threading;

    /// <summary>
    /// Base of the models and view models: raises INotifyPropertyChanged.PropertyChanged for the
    /// properties that change, hooks and unhooks handlers on other objects, and disposes once
    /// (DisposeInternal in the derived classes). A member of a class may not carry the class's
    /// own name, so the event is reached through INotifyPropertyChanged, e.g. with
    /// PropertyChanged.HookPropertyChanged(model, handler) or model.HookPropertyChanged(handler).
    /// </summary>
    [Serializable]
    public abstract class PropertyChanged : INotifyPropertyChanged, IDisposable, ISerializable
    {
        [NonSerialized]
        private PropertyChangedEventHandler m_propertyChanged;

        [NonSerialized]
        private SynchronizationContext m_context;

        protected PropertyChanged()
        {
            m_context = SynchronizationContext.Current;
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { m_propertyChanged += value; }
            remove { m_propertyChanged -= value; }
        }

        /// <summary>
        /// True once Dispose has run.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// True while Dispose runs.
        /// </summary>
        public bool IsDisposing { get; private set; }

        /// <summary>
        /// A class whose properties are bound in a view answers true: its notifications are then
        /// raised on the thread that created it (the view's thread) when they come from another.
        /// </summary>
        protected virtual bool IsDataBindingUsed
        {
            get { return false; }
        }

        #region Notification

        /// <summary>
        /// Raises PropertyChanged for the named property; without a name, for the calling
        /// property.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            NotifyPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyChanged with the given arguments, e.g. to pass on another object's
        /// notification.
        /// </summary>
        protected void NotifyPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = m_propertyChanged;
            if (handler == null)
            {
                return;
            }

            SynchronizationContext context = m_context;
            if (IsDataBindingUsed && context != null && SynchronizationContext.Current != context)
            {
                context.Post(state => handler(this, e), null);
            }
            else
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Sets the field and raises PropertyChanged when the value differs; true when it did.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
            {
                return false;
            }
            field = value;
            if (propertyName != null)
            {
                // An explicit interface property reports its interface's name in front.
                propertyName = propertyName.Substring(propertyName.LastIndexOf('.') + 1);
            }
            NotifyPropertyChanged(propertyName);
            return true;
        }

        #endregion

        #region Hooking

        /// <summary>
        /// Adds the handler to the source's PropertyChanged once: a handler hooked twice is still
        /// called once. Nothing happens for a null source.
        /// </summary>
        public static void HookPropertyChanged(INotifyPropertyChanged source, PropertyChangedEventHandler handler)
        {
            if (source == null || handler == null)
            {
                return;
            }
            source.PropertyChanged -= handler;
            source.PropertyChanged += handler;
        }

        /// <summary>
        /// Removes the handler from the source's PropertyChanged. Nothing happens for a null source.
        /// </summary>
        public static void UnhookPropertyChanged(INotifyPropertyChanged source, PropertyChangedEventHandler handler)
        {
            if (source == null || handler == null)
            {
                return;
            }
            source.PropertyChanged -= handler;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Disposes once: DisposeInternal(true) runs on the first call only.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed || IsDisposing)
            {
                return;
            }
            IsDisposing = true;
            try
            {
                DisposeInternal(true);
            }
            finally
            {
                IsDisposing = false;
                IsDisposed = true;
            }
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Derived classes free what they hold and then call the base, which drops the handlers
        /// hooked on this object.
        /// </summary>
        protected virtual void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                m_propertyChanged = null;
            }
        }

        #endregion

        /// <summary>
        /// The base stores nothing; derived classes add their values.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
