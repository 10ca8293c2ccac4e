using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Moq;
using Perception.Components;
using Perception.Interfaces;
using Perception.Sheets;

namespace Perception.PowerWizard.Tests
{
    /// <summary>
    /// What the program hands the sheet: an IProgram whose component manager records the components,
    /// whose sheet manager holds the sheets in SheetList and whose restrictions are those in Restricted; the engine stand-in's mainframes connected (021 is the
    /// Power Wizard's hardware provider over them). Silent mode: no getting-started window.
    /// </summary>
    internal sealed class Host
    {
        internal readonly Mock<IProgram> Program = new Mock<IProgram>();
        internal readonly List<ISheetComponent> Components = new List<ISheetComponent>();
        internal readonly HashSet<int> Restricted = new HashSet<int>();
        internal readonly Mock<ISheetManager> Sheets = new Mock<ISheetManager>();
        internal readonly List<ISheet> SheetList = new List<ISheet>();
        internal readonly string Folder = Path.Combine(Path.GetTempPath(), "pw-tests-" + Guid.NewGuid().ToString("N"));

        internal Host()
        {
            Directory.CreateDirectory(Folder);
            Perception.Common.ProgramProvider.SilentMode = true;
            var components = new Mock<IComponentManager>();
            components.Setup(c => c.Add(It.IsAny<ISheetComponent>())).Callback<ISheetComponent>(Components.Add);
            components.Setup(c => c.Remove(It.IsAny<ISheetComponent>())).Callback<ISheetComponent>(c => Components.Remove(c));
            var restrictions = new Mock<IRestrictionsManager>();
            restrictions.Setup(r => r.ContainsRestrictions).Returns(() => Restricted.Count > 0);
            restrictions.Setup(r => r.GetRestriction(It.IsAny<int>())).Returns<int>(id => Restricted.Contains(id) ? RestrictionsType.RESTRICTION_RESTRICTED : RestrictionsType.RESTRICTION_NONE);
            Sheets.Setup(m => m.GetAllOfType<IInfoSheet>()).Returns(new ReadOnlyCollection<IInfoSheet>(new List<IInfoSheet>()));
            Sheets.Setup(m => m.GetAllLoadedTypes<IInfoSheet>()).Returns(new List<Type>());
            Sheets.As<IEnumerable<ISheet>>().Setup(m => m.GetEnumerator()).Returns(() => SheetList.GetEnumerator());
            Program.Setup(p => p.SheetManager).Returns(Sheets.Object);
            Program.Setup(p => p.ComponentManager).Returns(components.Object);
            Program.Setup(p => p.RestrictionsManager).Returns(restrictions.Object);
            Perception.Common.ProgramProvider.Program = Program.Object;
        }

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
