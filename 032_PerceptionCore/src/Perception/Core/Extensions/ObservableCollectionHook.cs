namespace Perception.Core.Extensions
{
    using System.Collections.Specialized;

    /// <summary>
    /// Hooks and unhooks CollectionChanged handlers, null-safe and at most once per handler;
    /// callable as ObservableCollectionHook.HookCollectionChanged(collection, handler) or
    /// collection.HookCollectionChanged(handler).
    /// </summary>
    public static class ObservableCollectionHook
    {
        public static void HookCollectionChanged(this INotifyCollectionChanged source, NotifyCollectionChangedEventHandler handler)
        {
            if (source == null || handler == null)
            {
                return;
            }
            source.CollectionChanged -= handler;
            source.CollectionChanged += handler;
        }

        public static void UnhookCollectionChanged(this INotifyCollectionChanged source, NotifyCollectionChangedEventHandler handler)
        {
            if (source == null || handler == null)
            {
                return;
            }
            source.CollectionChanged -= handler;
        }
    }
}
