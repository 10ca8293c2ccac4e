namespace Perception
{
    using System;
    using System.Globalization;
    using Perception.Interfaces;
    using Perception.RPC_Callback;
    using Perception.Sheets;

    /// <summary>
    /// The running program as the parts see it (ProgramProvider.Program): its managers, workbench,
    /// settings, modes and the reset callbacks that run around a workbench reset.
    /// </summary>
    public interface IProgram
    {
        IComponentManager ComponentManager { get; }

        ISheetManager SheetManager { get; }

        IWorkbench Workbench { get; }

        IExperiment Experiment { get; }

        ISettings ApplicationSettings { get; }

        CultureInfo UICulture { get; }

        UserMode UserMode { get; set; }

        ApplicationMode ApplicationMode { get; }

        bool DefinerMode { get; }

        IRestrictionsManager RestrictionsManager { get; }

        IRPC_CallbackManager RPC_CallbackManager { get; }

        /// <summary>
        /// An object manager a sheet installs to allow or hide menus, toolbars and panes; null when
        /// none is installed.
        /// </summary>
        IPerceptionObjectManager ExternalObjectManager { get; set; }

        void RegisterResetCallback(IResetCallback resetCallback);

        /// <summary>
        /// Returns false when the callback was not registered.
        /// </summary>
        bool UnregisterResetCallback(IResetCallback resetCallback);

        T GetManager<T>(ManagerInterfaceType eManager) where T : class;
    }
}
