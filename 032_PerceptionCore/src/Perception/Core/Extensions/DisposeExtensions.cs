namespace Perception.Core.Extensions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// obj.Dispose() for objects that may or may not be disposable: a disposable object is
    /// disposed; a collection has each of its items disposed (a dictionary its values), the
    /// collection itself stays as it is. Anything else, and null, is left alone.
    /// </summary>
    public static class DisposeExtensions
    {
        public static void Dispose(this object obj)
        {
            IDisposable disposable = obj as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
                return;
            }
            IEnumerable items = obj as IEnumerable;
            if (items == null || obj is string)
            {
                return;
            }
            // A copy first: disposing an item may take it out of the collection (controls).
            foreach (object item in items.Cast<object>().ToList())
            {
                object value = item;
                if (item is DictionaryEntry)
                {
                    value = ((DictionaryEntry)item).Value;
                }
                else if (item != null && item.GetType().IsGenericType && item.GetType().GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
                {
                    value = item.GetType().GetProperty("Value").GetValue(item, null);
                }
                (value as IDisposable)?.Dispose();
            }
        }
    }
}
