using Xunit;

namespace Perception.Sheets.HPHV.Formulas.Tests
{
    /// <summary>
    /// The sheet's tests share the program's singletons (formula database, settings, start manager,
    /// the files in the program's data folder): they run one after another, from the default settings.
    /// </summary>
    [CollectionDefinition("Sheet", DisableParallelization = true)]
    public class SheetCollection : ICollectionFixture<SheetCollection.DefaultSettings>
    {
        public class DefaultSettings
        {
            public DefaultSettings()
            {
                Clear();
            }

            /// <summary>The settings the sheet stores, back to their defaults (saved).</summary>
            internal static void Clear()
            {
                Properties.Settings.Default.HPHV_Setup = string.Empty;
                Properties.Settings.Default.SplitterDistance = 0;
                Properties.Settings.Default.Save();
            }
        }
    }
}
