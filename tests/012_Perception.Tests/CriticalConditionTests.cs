using System.Collections.Generic;
using System.IO;
using Perception.Common;
using Xunit;

namespace Perception.Tests
{
    /// <summary>
    /// The critical condition log (a power-down the program noted before it ended) is read back when the
    /// main window is made at the next start (scenario "window").
    /// </summary>
    public sealed class CriticalConditionTests
    {
        [Fact]
        public void Start_ALogCutOffAfterItsFirstLineStillBringsTheMainWindow()
        {
            string log = Path.Combine(Folders.Diagnostics, "CriticalConditions.txt");
            Directory.CreateDirectory(Folders.Diagnostics);
            File.WriteAllText(log, "---System text---\r\n");
            Dictionary<string, List<string>> facts;
            try
            {
                using (var tests = new ProgramTests())
                {
                    facts = tests.Host("window", "/NoDirect3dTest");
                }
            }
            finally
            {
                File.Delete(log);
            }

            Assert.Contains("PrimaryWorkbook", facts["form"]);
            Assert.Equal(new[] { "true" }, facts["ended"]);
        }
    }
}
