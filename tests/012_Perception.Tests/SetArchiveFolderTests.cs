/*
 * Checks that SetArchiveFolderAction in date-and-time mode, built through its deserialization
 * constructor with only the mode value, places each new folder under the same base as the previous
 * one, so repeated runs do not nest folders. The thread culture is set to en-US for the run and
 * restored in finally.
 */
using System.Globalization;
using System.Runtime.Serialization;
using System.Threading;
using Perception.Scripting;
using Xunit;

namespace Perception.Tests
{
    /// <summary>The script action "Set archive folder" in its date-and-time mode, as a script runs it again and again.</summary>
    public class SetArchiveFolderTests
    {
        [Fact]
        public void DateTimeMode_PutsTheNextFolderBesideTheOneOfTheLastRun()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                var saved = new SerializationInfo(typeof(SetArchiveFolderAction), new FormatterConverter());
                saved.AddValue("NextFolderMethod", (int)SetArchiveFolderAction.NextFolderMethod.DateTime);
                var action = new SetArchiveFolderAction(saved, new StreamingContext());

                string first = action.GetNextStoragePath(@"D:\Remote");
                string second = action.GetNextStoragePath(first);
                Assert.StartsWith(@"D:\Remote\", first);
                Assert.StartsWith(@"D:\Remote\", second);
                // Both paths have the same number of backslash-separated parts, so the second
                // folder was placed beside the first rather than inside it.
                Assert.Equal(first.Split('\\').Length, second.Split('\\').Length);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
