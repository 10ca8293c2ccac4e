/*
 * Builds a Moq IProgram and installs it as ProgramProvider.Program, so every sheet control created
 * afterwards talks to the most recently constructed Host. The workbench's SaveData and LoadData
 * are routed to Save and Load, which write and read real structured-storage files. Components
 * added or removed through the component manager are mirrored in Components, and the sheet manager
 * returns FormulaSheets as it stands at each call. The static helpers connect the engine's
 * mainframes, read private fields by reflection, and drive code that opens modal dialogs by
 * answering them from a timer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Moq;
using Perception.Components;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.NSS;
using Perception.Sheets;

namespace Perception.Sheets.HPHV.Formulas.Tests
{
    /// <summary>
    /// What the program hands a sheet: an IProgram whose workbench keeps named data in workbench files
    /// (structured storage: System\name\name.data, as the program writes them), whose component manager
    /// records the registered components, whose sheet manager holds a formula sheet or none, and whose
    /// restrictions allow everything; the engine stand-in's mainframes connected.
    /// </summary>
    internal sealed class Host
    {
        internal readonly Mock<IProgram> Program = new Mock<IProgram>();
        internal readonly List<ISheetComponent> Components = new List<ISheetComponent>();
        internal readonly List<IFormulaSheet> FormulaSheets = new List<IFormulaSheet>();
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each Host gets a folder of its
        /// own; the folder is never deleted here.
        /// </summary>
        internal readonly string Folder = Path.Combine(Path.GetTempPath(), "hphv-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Moq's Returns needs a delegate matching the out parameter of LoadData, which no Func
        /// type can express.
        /// </summary>
        private delegate bool LoadDataFn(string file, string name, out Stream data);

        internal Host()
        {
            Directory.CreateDirectory(Folder);
            var workbench = new Mock<IWorkbench>();
            workbench.Setup(w => w.CurrentVwb).Returns(string.Empty);
            workbench.Setup(w => w.SaveData(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<Stream>())).Returns<string, string, Stream>(Save);
            // It.Ref<Stream>.IsAny matches any out argument; Load then assigns the stream the
            // caller receives.
            workbench.Setup(w => w.LoadData(It.IsAny<string>(), It.IsAny<string>(), out It.Ref<Stream>.IsAny)).Returns(new LoadDataFn(Load));
            var components = new Mock<IComponentManager>();
            components.Setup(c => c.Add(It.IsAny<ISheetComponent>())).Callback<ISheetComponent>(Components.Add);
            components.Setup(c => c.Remove(It.IsAny<ISheetComponent>())).Callback<ISheetComponent>(c => Components.Remove(c));
            var sheets = new Mock<ISheetManager>();
            // The lambda runs on every call, so formula sheets added to FormulaSheets later are
            // still returned. ReadOnlyCollection wraps the list instead of copying it.
            sheets.Setup(s => s.GetAllOfType<IFormulaSheet>()).Returns(() => new ReadOnlyCollection<IFormulaSheet>(FormulaSheets));
            var restrictions = new Mock<IRestrictionsManager>();
            // Every restriction id answers RESTRICTION_NONE.
            restrictions.Setup(r => r.GetRestriction(It.IsAny<int>())).Returns(RestrictionsType.RESTRICTION_NONE);
            Program.Setup(p => p.Workbench).Returns(workbench.Object);
            Program.Setup(p => p.ComponentManager).Returns(components.Object);
            Program.Setup(p => p.SheetManager).Returns(sheets.Object);
            Program.Setup(p => p.RestrictionsManager).Returns(restrictions.Object);
            // This is a process-wide static, so constructing a new Host redirects all controls
            // created from then on.
            Perception.Common.ProgramProvider.Program = Program.Object;
        }

        /// <summary>
        /// Connects every configured mainframe of the acquisition system; the mainframe handed back
        /// through ref is not kept.
        /// </summary>
        internal static void ConnectEngine()
        {
            CtrlAcquisitionSystem system = CtrlAcquisitionSystemFactory.Create();
            foreach (CfgMainFrame cfg in system.Configuration)
            {
                CtrlMainFrame mf = null;
                cfg.Connect("", "", "", null, ref mf);
            }
        }

        /// <summary>
        /// Creates the file with nssCREATE_NEW and the nested storages System and name, then writes
        /// all of data from position 0 into a stream named name + ".data". It returns true whenever
        /// no exception is thrown.
        /// </summary>
        private static bool Save(string file, string name, Stream data)
        {
            INSSStorage root, system, region;
            INSSStream stream;
            new NSSFiles().CreateStorage(file, nssFlags.nssCREATE_NEW, out root);
            root.CreateStorage("System", nssFlags.nssCREATE_NEW, out system);
            system.CreateStorage(name, nssFlags.nssCREATE_NEW, out region);
            region.CreateStream(name + ".data", nssFlags.nssCREATE_NEW, out stream);
            byte[] bytes = new byte[data.Length];
            data.Position = 0;
            data.Read(bytes, 0, bytes.Length);
            int written = 0;
            stream.Write(bytes, bytes.Length, ref written);
            // The root is flushed and then disposed, which ends the write to the file.
            root.Flush();
            ((IDisposable)root).Dispose();
            return true;
        }

        /// <summary>
        /// Each level is opened only if the one above it opened, through ?., so a missing file,
        /// storage or stream leaves data null and the method returns false.
        /// </summary>
        private static bool Load(string file, string name, out Stream data)
        {
            data = null;
            INSSStorage root, system = null, region = null;
            INSSStream stream = null;
            new NSSFiles().OpenStorage(file, nssFlags.nssOPEN_EXISTING, out root);
            root?.OpenStorage("System", nssFlags.nssOPEN_EXISTING, out system);
            system?.OpenStorage(name, nssFlags.nssOPEN_EXISTING, out region);
            region?.OpenStream(name + ".data", nssFlags.nssOPEN_EXISTING, out stream);
            if (stream != null)
            {
                var bytes = new MemoryStream();
                byte[] buffer = new byte[4096];
                int read;
                // Reads in 4096-byte chunks until a read returns 0; 5000 bytes, for example, come
                // as 4096, then 904, then 0. The final Write of 0 bytes adds nothing.
                do
                {
                    stream.Read(buffer, buffer.Length, out read);
                    bytes.Write(buffer, 0, read);
                }
                while (read > 0);
                // Rewound so the caller reads from the start.
                bytes.Position = 0;
                data = bytes;
            }
            (root as IDisposable)?.Dispose();
            return data != null;
        }

        /// <summary>A private field of a form or control (the designer's controls).</summary>
        internal static T Field<T>(object owner, string name)
        {
            // Public and non-public instance fields are both searched. An unknown name makes
            // GetField return null and then throws, and a wrong T throws InvalidCastException.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>
        /// Runs action, answering each modal dialog it opens with answers in turn (the dialog's text is
        /// kept in Shown).
        /// </summary>
        internal static List<string> Answer(System.Action action, params DialogResult[] answers)
        {
            return Answer(action, null, answers);
        }

        /// <summary>As Answer, with prepare done on each dialog before it is answered.</summary>
        internal static List<string> Answer(System.Action action, Action<Form> prepare, params DialogResult[] answers)
        {
            // The Windows Forms timer ticks on the UI thread, and those ticks keep arriving while
            // a ShowDialog inside action runs its modal message loop. Every 50 ms the last open
            // modal form takes the next answer, and setting DialogResult closes it. Once the queue
            // is empty, further dialogs are left open.
            var shown = new List<string>();
            var queue = new Queue<DialogResult>(answers);
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                    if (dialog == null || queue.Count == 0)
                        return;
                    // Each entry is the caption, ": ", then every control text joined by " | ";
                    // FormulaTests matches "Formula[1]: StartTime" against this.
                    shown.Add(dialog.Text + ": " + string.Join(" | ", AllTexts(dialog)));
                    // prepare runs before the result is set, so controls such as a radio button
                    // are changed while the dialog is still open.
                    prepare?.Invoke(dialog);
                    dialog.DialogResult = queue.Dequeue();
                };
                timer.Start();
                // The using block disposes the timer once action returns, so later dialogs are not
                // answered.
                action();
            }
            return shown;
        }

        /// <summary>
        /// Depth-first: each child's own text, then its ListBox items if it is a ListBox, then its
        /// children. The root's own text is not included; Answer adds it as the caption.
        /// </summary>
        private static IEnumerable<string> AllTexts(Control control)
        {
            foreach (Control child in control.Controls)
            {
                if (!string.IsNullOrEmpty(child.Text))
                    yield return child.Text;
                var list = child as ListBox;
                if (list != null)
                    foreach (object item in list.Items)
                        yield return item.ToString();
                foreach (string text in AllTexts(child))
                    yield return text;
            }
        }
    }
}
