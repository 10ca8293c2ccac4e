using System;
using System.Collections.Generic;

namespace Perception
{
    /// <summary>
    /// Program-wide events that no single object owns.
    /// </summary>
    internal static class GlobalEvents
    {
        /// <summary>
        /// A workbench was loaded with stored mainframes replaced by mainframes of this system
        /// (stored name, replacement name).
        /// </summary>
        public static event EventHandler<GenericEventArgs<IReadOnlyList<Tuple<string, string>>>> MainframesReplaced;

        public static void FireMainframesReplaced(IReadOnlyList<Tuple<string, string>> replacedMainframes)
        {
            MainframesReplaced?.Invoke(null, new GenericEventArgs<IReadOnlyList<Tuple<string, string>>>(replacedMainframes));
        }
    }
}
