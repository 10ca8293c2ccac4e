/*
 * Provides the collection fixture that xUnit shares across every test in the "Engine" collection.
 * It takes the RTFormulasManager instance and creates the acquisition system, then connects each
 * configured mainframe. After that it exposes the one table and the one mainframe the manager
 * reports. Fill writes name and expression pairs into a cleared table, and Dispose stops all
 * groups once the collection is done.
 */
using System;
using System.Linq;
using Perception.ILO.Engine;
using Xunit;

namespace Perception.RTFormulaDatabase.Tests
{
    /// <summary>
    /// The program's formula-table manager over the engine stand-in's acquisition system with its
    /// (default, simulated) mainframe connected.
    /// </summary>
    public class Engine : IDisposable
    {
        internal readonly CtrlAcquisitionSystem System;
        internal readonly RTFormulasManager Manager;

        public Engine()
        {
            // The variable is cleared before Create runs, so the system is created without it.
            Environment.SetEnvironmentVariable("PERCEPTION_SIMULATED_HARDWARE", null);
            Manager = RTFormulasManager.Instance;
            System = CtrlAcquisitionSystemFactory.Create();
            Connect();
        }

        internal void Connect()
        {
            foreach (CfgMainFrame cfg in System.Configuration)
            {
                CtrlMainFrame mf = null;
                // Each configuration is connected with empty strings and a null argument, and the
                // mainframe handed back through mf is not kept.
                cfg.Connect("", "", "", null, ref mf);
            }
        }

        /// <summary>
        /// Single throws unless the manager reports exactly one table, and the same holds for the
        /// mainframe below.
        /// </summary>
        internal RTFormulas Table => Manager.GetFormulas().Single();
        internal CtrlMainFrame MainFrame => Manager.GetMainframes().Single();

        /// <summary>An emptied table with the given lines (name, expression) from line 1 on.</summary>
        internal RTFormulas Fill(params string[] namesAndExpressions)
        {
            var table = Table;
            table.Clear();
            for (int i = 0; i < namesAndExpressions.Length; i += 2)
            {
                table[i / 2 + 1].Name = namesAndExpressions[i];
                table[i / 2 + 1].Expression = namesAndExpressions[i + 1];
            }
            return table;
        }

        public void Dispose()
        {
            // All groups are stopped when the shared fixture is disposed.
            System.Groups.GroupAll.Stop();
        }
    }

    [CollectionDefinition("Engine")]
    public class EngineCollection : ICollectionFixture<Engine> { }
}
