/*
 * Forwarding extension methods. Each passes its source and handler unchanged to the like-named
 * static method of the PropertyChanged base class, which does the work, so both calls behave
 * exactly as that method does.
 */
namespace Perception.Core.Property
{
    using System.ComponentModel;

    /// <summary>
    /// model.HookPropertyChanged(handler) and model.UnhookPropertyChanged(handler) for any
    /// INotifyPropertyChanged, the same as PropertyChanged.HookPropertyChanged(model, handler).
    /// </summary>
    public static class PropertyChangedExtensions
    {
        public static void HookPropertyChanged(this INotifyPropertyChanged source, PropertyChangedEventHandler handler)
        {
            PropertyChanged.HookPropertyChanged(source, handler);
        }

        public static void UnhookPropertyChanged(this INotifyPropertyChanged source, PropertyChangedEventHandler handler)
        {
            PropertyChanged.UnhookPropertyChanged(source, handler);
        }
    }
}
