namespace Perception.Interfaces
{
    using System;
    using System.Collections.ObjectModel;
    using Perception.Components;
    using Perception.Interfaces.DisplayLink;

    /// <summary>
    /// The sheet components (displays, tables, meters) of all sheets, and the active display.
    /// </summary>
    public interface IComponentManager : IManager<ISheetComponent>
    {
        IDisplay ActiveDisplay { get; set; }

        event EventHandler<GenericEventArgs<IDisplay>> ActiveDisplayChanged;

        /// <summary>
        /// The components that offer their time to linked displays.
        /// </summary>
        ReadOnlyObservableCollection<IDisplayLinkSource> DisplayLinkSources { get; }
    }
}
