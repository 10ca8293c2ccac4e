using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Moq;
using Perception.Components;
using Perception.Interfaces;
using Perception.RPC_Callback;
using Perception.Sheets;

namespace Perception.PowerWizard.Tests
{
    /// <summary>
    /// What the program hands the sheet: an IProgram whose component manager records the components,
    /// whose sheet manager holds the sheets in SheetList and whose restrictions are those in Restricted; a workbench
    /// holding the data saved in Files and making the new user sheets (added to SheetList), an RPC callback manager
    /// whose registered handlers stand in Rpc; the engine
    /// stand-in's mainframes connected (021 is the Power Wizard's hardware provider over them). Silent mode: no
    /// getting-started window. The test thread is named the UI thread, as the program's start names its own, so the
    /// sheet's UI work from the mainframe refresh on pool threads waits for it instead of running beside it.
    /// </summary>
    internal sealed class Host
    {
        internal readonly Mock<IProgram> Program = new Mock<IProgram>();
        internal readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        internal readonly List<IRPC_CallbackHandler> Rpc = new List<IRPC_CallbackHandler>();
        internal readonly List<ISheetComponent> Components = new List<ISheetComponent>();
        internal readonly HashSet<int> Restricted = new HashSet<int>();
        internal readonly Mock<ISheetManager> Sheets = new Mock<ISheetManager>();
        internal readonly List<ISheet> SheetList = new List<ISheet>();

        internal Host()
        {
            Perception.Common.ProgramProvider.SilentMode = true;
            Perception.Common.ExtensionMethods.UIInvokers.Initialize();
            var components = new Mock<IComponentManager>();
            components.Setup(c => c.Add(It.IsAny<ISheetComponent>())).Callback<ISheetComponent>(Components.Add);
            components.Setup(c => c.Remove(It.IsAny<ISheetComponent>())).Callback<ISheetComponent>(c => Components.Remove(c));
            var restrictions = new Mock<IRestrictionsManager>();
            restrictions.Setup(r => r.ContainsRestrictions).Returns(() => Restricted.Count > 0);
            restrictions.Setup(r => r.GetRestriction(It.IsAny<int>())).Returns<int>(id => Restricted.Contains(id) ? RestrictionsType.RESTRICTION_RESTRICTED : RestrictionsType.RESTRICTION_NONE);
            Sheets.Setup(m => m.GetAllOfType<IInfoSheet>()).Returns(new ReadOnlyCollection<IInfoSheet>(new List<IInfoSheet>()));
            Sheets.Setup(m => m.GetAllLoadedTypes<IInfoSheet>()).Returns(new List<Type>());
            Sheets.As<IEnumerable<ISheet>>().Setup(m => m.GetEnumerator()).Returns(() => SheetList.GetEnumerator());
            Sheets.Setup(m => m.GetAllLoadedTypes<ISheet>()).Returns(new List<Type> { typeof(UserSheet) });
            Sheets.Setup(m => m.CreateUniqueName(It.IsAny<string>(), It.IsAny<string>())).Returns<string, string>((prefix, postFix) => prefix + postFix);
            Program.Setup(p => p.SheetManager).Returns(Sheets.Object);
            Program.Setup(p => p.ComponentManager).Returns(components.Object);
            Program.Setup(p => p.RestrictionsManager).Returns(restrictions.Object);
            var workbench = new Mock<IWorkbench>();
            workbench.Setup(w => w.SaveData(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<Stream>()))
                .Returns<string, string, Stream>((file, name, data) => { Files[file + "/" + name] = ((MemoryStream)data).ToArray(); return true; });
            Stream loaded;
            workbench.Setup(w => w.LoadData(It.IsAny<string>(), It.IsAny<string>(), out loaded))
                .Returns(new LoadData((string file, string name, out Stream data) =>
                {
                    byte[] bytes;
                    data = Files.TryGetValue(file + "/" + name, out bytes) ? new MemoryStream(bytes) : null;
                    return data != null;
                }));
            workbench.Setup(w => w.NewSheet(It.IsAny<ISheet>(), It.IsAny<Type>())).Returns(() =>
            {
                var sheet = new UserSheet();
                sheet.Initialize(Program.Object);
                SheetList.Add(sheet);
                return sheet;
            });
            Program.Setup(p => p.Workbench).Returns(workbench.Object);
            var rpc = new Mock<IRPC_CallbackManager>();
            rpc.Setup(m => m.RegisterHandler(It.IsAny<IRPC_CallbackHandler>())).Callback<IRPC_CallbackHandler>(Rpc.Add).Returns(true);
            rpc.Setup(m => m.UnregisterHandler(It.IsAny<IRPC_CallbackHandler>())).Callback<IRPC_CallbackHandler>(h => Rpc.Remove(h));
            Program.Setup(p => p.RPC_CallbackManager).Returns(rpc.Object);
            Perception.Common.ProgramProvider.Program = Program.Object;
        }

        private delegate bool LoadData(string file, string name, out Stream data);

        /// <summary>A private field of a form or control (the designer's controls).</summary>
        internal static T Field<T>(object owner, string name)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                if (f != null)
                    return (T)f.GetValue(owner);
            }
            throw new MissingFieldException(name);
        }
    }
}
