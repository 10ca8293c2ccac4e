using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Scripting;
using Xunit;

namespace Perception.Tests
{
    /// <summary>
    /// Script actions that name their target: a target that is not there (yet) stays named, and the
    /// dialog that chooses it lets the user choose.
    /// </summary>
    public class ScriptActionSetupTests
    {
        private static SerializationInfo Info<T>(params string[] namesAndValues)
        {
            var info = new SerializationInfo(typeof(T), new FormatterConverter());
            for (int i = 0; i < namesAndValues.Length; i += 2)
                info.AddValue(namesAndValues[i], namesAndValues[i + 1]);
            return info;
        }

        private static SerializationInfo Saved(ISerializable action)
        {
            ((IDeserializationCallback)action).OnDeserialization(null);
            var info = new SerializationInfo(action.GetType(), new FormatterConverter());
            action.GetObjectData(info, new StreamingContext());
            return info;
        }

        [Fact]
        public void Actions_LoadedBeforeTheirSheetOrDisplayExists_AreSavedAgainWithItsName()
        {
            // A workbench's actions are loaded before the sheets and displays they name are there.
            var sheetAction = new SetActiveSheetScriptAction(Info<SetActiveSheetScriptAction>("SheetName", "UserSheet7", "SheetUserName", "Results"), new StreamingContext());
            SerializationInfo sheet = Saved(sheetAction);
            Assert.Equal("UserSheet7", sheet.GetString("SheetName"));
            Assert.Equal("Results", sheet.GetString("SheetUserName"));

            var displayAction = new SetActiveDisplayAction(Info<SetActiveDisplayAction>("DisplayName", "Display 3"), new StreamingContext());
            Assert.Equal("Display 3", Saved(displayAction).GetString("DisplayName"));
        }

        [Fact]
        public void LoadSheetConfiguration_WithNothingChosenYet_LetsTheUserChooseASheetAndAFile()
        {
            using (var dialog = new LoadSheetConfigurationPropertiesForm("Load sheet configuration"))
            {
                // As the action opens it when it has no sheet yet.
                dialog.SetSaveLoadSheets(new List<object> { "Sheet A" });
                dialog.SelectedObject = null;
                foreach (string name in new[] { "cmbSheetName", "tbConfigFile", "btnBrowse" })
                    Assert.True(dialog.Controls.Find(name, true)[0].Enabled, name);
            }
        }
    }
}
