/*
 * Loads the program's own assembly into the automation manager and checks every action type that
 * comes from it. Each type must be creatable, must have non-empty text, and must keep its
 * serialized values through an XML save and load. Values flattens GetObjectData into a name=value
 * string and recurses through nested serializable objects and collections via Text, so two objects
 * are compared by their saved content rather than by reference.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Interfaces;
using Perception.Processing;
using Perception.Serialization;
using Xunit;

namespace Perception.Tests
{
    /// <summary>The program's script actions: found in its own assembly, each with its text, and each kept through save and load.</summary>
    public class ScriptActionTests
    {
        [Fact]
        public void ScriptActions_AreFoundInTheProgram_AndSurviveSaveAndLoad()
        {
            AutomationManager.Instance.LoadAssembly(typeof(Program).Assembly.Location);
            // Types from other loaded assemblies are filtered out so only the program's actions
            // are checked; the failure message lists the names that were found.
            Type[] types = AutomationManager.Instance.ActionTypes.Where(t => t.Assembly == typeof(Program).Assembly).ToArray();
            Assert.Contains(typeof(Scripting.ExportToScriptAction), types);
            Assert.Contains(typeof(Scripting.RunExternalProgramScriptAction), types);
            Assert.True(types.Length >= 20, string.Join(", ", types.Select(t => t.Name)));

            foreach (Type type in types)
            {
                IScriptAction action = AutomationManager.Instance.CreateAction(type);
                Assert.False(string.IsNullOrEmpty(((IScriptActionInfo)action).Text), type.Name);
                // A loaded action (defaults filled in) is saved and loaded again unchanged.
                ISerializable loaded = SaveAndLoad(action);
                Assert.IsType(type, loaded);
                Assert.Equal(Values(loaded), Values(SaveAndLoad(loaded)));
            }
        }

        private static ISerializable SaveAndLoad(object action)
        {
            var stream = new MemoryStream();
            new XmlFormatter().Serialize(stream, action);
            // The stream is rewound before reading; otherwise deserialization would start at its
            // end.
            stream.Position = 0;
            return (ISerializable)new XmlFormatter().Deserialize(stream);
        }

        private static string Values(ISerializable action)
        {
            var info = new SerializationInfo(action.GetType(), new FormatterConverter());
            action.GetObjectData(info, new StreamingContext());
            var entries = new System.Collections.Generic.List<SerializationEntry>();
            foreach (SerializationEntry entry in info) entries.Add(entry);
            return string.Join(";", entries.Select(e => e.Name + "=" + Text(e.Value)));
        }

        private static string Text(object value)
        {
            // Exceptions are kept out of the recursion and printed through Convert.ToString, and
            // strings are kept out of the collection case because they would enumerate as
            // characters.
            if (value is ISerializable nested && !(value is Exception)) return "{" + Values(nested) + "}";
            if (value is System.Collections.IEnumerable list && !(value is string)) return "[" + string.Join(",", list.Cast<object>().Select(Text)) + "]";
            return Convert.ToString(value);
        }
    }
}
