/*
 * Extension methods that let any INotifyDataErrorInfo call the static hook and unhook helpers of
 * PropertyChangedErrorInfo directly. A handler is therefore attached at most once, and a null
 * source or handler is ignored.
 */
namespace Perception.Core.Property
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// source.HookDataErrorChanged(handler) and source.UnhookDataErrorChanged(handler), the same as
    /// the static methods of PropertyChangedErrorInfo.
    /// </summary>
    public static class DataErrorInfoExtensions
    {
        public static void HookDataErrorChanged(this INotifyDataErrorInfo source, EventHandler<DataErrorsChangedEventArgs> handler)
        {
            PropertyChangedErrorInfo.HookDataErrorChanged(source, handler);
        }

        public static void UnhookDataErrorChanged(this INotifyDataErrorInfo source, EventHandler<DataErrorsChangedEventArgs> handler)
        {
            PropertyChangedErrorInfo.UnhookDataErrorChanged(source, handler);
        }
    }
}
