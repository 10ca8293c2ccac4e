/*
 * Provides the program object that user-key code finds through ProgramProvider, reduced to one
 * display that is both the active display and the only sheet component. It also provides a script
 * context that records messages. The constructor puts a sample source in the data pool, shows it
 * as the active trace in the display's first pane and sets the time axis to it, so cursor actions
 * have data to search. Most IProgram members return null or a default, or do nothing, so code that
 * needs sheets, settings or managers gets nothing here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using DataSrcManager;
using Perception.Common;
using Perception.Components;
using Perception.Interfaces;
using Perception.Interfaces.DisplayLink;
using Perception.Sheets;
using Perception.WavCalc.Tests;
using TimeView;

namespace Perception.UserKeys.Tests
{
    /// <summary>
    /// The program as the user keys reach it: one active display whose active trace shows a pool source of known
    /// samples; message boxes answer by default (silent mode).
    /// </summary>
    internal class TestProgram : IProgram, IComponentManager
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the display exists when the trace
        /// is added to it.
        /// </summary>
        internal readonly Display Display = new Display("Display 1", true);

        internal TestProgram(SampleSource source)
        {
            // The pool entry has to exist before the trace asks for the source by its name.
            new DataManagerClass().PoolEntries[source.Name].DataSource = source;
            DTrace trace;
            ((TimeDisplayLib.TimeDisplay)Display.ComInterface).Layout.Pages[1].Panes[1].Traces.AddDataSource(out trace, source.Name);
            // Activating the trace makes it the one the cursor actions read.
            trace.Activate();
            // The time axis is set to the source's start and end time.
            Layout.TimeController.SetTime(source.StartTime, source.EndTime);
            ProgramProvider.SilentMode = true;
            // This is set last and replaces any earlier test's program. The global is why the test
            // classes share one xUnit collection, which keeps them from running in parallel.
            ProgramProvider.Program = this;
        }

        /// <summary>
        /// Recomputed from the COM interface on every access.
        /// </summary>
        internal DLayout Layout => ((TimeDisplayLib.TimeDisplay)Display.ComInterface).Layout;
        /// <summary>
        /// The cursor number is passed to the layout as given; the tests use 1 and 2.
        /// </summary>
        internal CDCursor Cursor(int n) => Layout.Cursors[n];

        public IComponentManager ComponentManager => this;
        /// <summary>
        /// Setting the active display is ignored; the getter always returns Display.
        /// </summary>
        public IDisplay ActiveDisplay { get => Display; set { } }
        /// <summary>
        /// Yields the one display when it is of type E, otherwise an empty list.
        /// </summary>
        public ReadOnlyCollection<E> GetAllOfType<E>() where E : ISheetComponent => new[] { Display }.OfType<E>().ToList().AsReadOnly();
        public void RegisterResetCallback(IResetCallback resetCallback) { }
        public bool UnregisterResetCallback(IResetCallback resetCallback) => true;

        public ISheetManager SheetManager => null;
        public IWorkbench Workbench => null;
        public IExperiment Experiment => null;
        public ISettings ApplicationSettings => null;
        public CultureInfo UICulture => CultureInfo.InvariantCulture;
        public UserMode UserMode { get; set; }
        public ApplicationMode ApplicationMode => default(ApplicationMode);
        public bool DefinerMode => false;
        public IRestrictionsManager RestrictionsManager => null;
        public Perception.RPC_Callback.IRPC_CallbackManager RPC_CallbackManager => null;
        public IPerceptionObjectManager ExternalObjectManager { get; set; }
        public T GetManager<T>(ManagerInterfaceType eManager) where T : class => null;
        public event EventHandler<GenericEventArgs<IDisplay>> ActiveDisplayChanged { add { } remove { } }
        public ReadOnlyObservableCollection<IDisplayLinkSource> DisplayLinkSources => null;
        public ISheetComponent this[string Name] => null;
        /// <summary>
        /// Every name counts as unique, and a unique name is just the prefix, with postFix appended
        /// when one is given.
        /// </summary>
        public bool IsUniqueName(string Name) => true;
        public string CreateUniqueName(string prefix) => prefix;
        public string CreateUniqueName(string prefix, string postFix) => prefix + postFix;
        public event EventHandler Cleared { add { } remove { } }
        public event EventHandler<GenericEventArgs<ISheetComponent>> ItemAdded { add { } remove { } }
        public event EventHandler<GenericEventArgs<ISheetComponent>> ItemRemoved { add { } remove { } }
        public int Count => 1;
        public void Add(ISheetComponent item) { }
        public bool Remove(ISheetComponent item) => false;
        /// <summary>
        /// Enumerates the single display, matching Count 1.
        /// </summary>
        public IEnumerator<ISheetComponent> GetEnumerator() => new ISheetComponent[] { Display }.AsEnumerable().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A script context that records what the actions tell the user and answers with their own result.</summary>
    internal class RecordingContext : IScriptContext
    {
        internal readonly List<string> Messages = new List<string>();
        public System.Windows.Forms.IWin32Window OwnerWindow => null;
        /// <summary>
        /// Returns the action's own result, so recording never changes an outcome.
        /// </summary>
        public ScriptActionResult NotifyUser(IScriptAction action, string message, ScriptActionResult actionResult)
        {
            Messages.Add(message);
            return actionResult;
        }
    }
}
