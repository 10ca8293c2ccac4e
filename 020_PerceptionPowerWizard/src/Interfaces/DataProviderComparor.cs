/*
 * Decides whether two IPWDataProvider instances refer to the same data, so that lists can be
 * matched and deduplicated. Equals hands off to AreEqual, which tries looser tests in turn and
 * stops at the first match. First it compares IDs, then a display name derived by GetName, then,
 * only when the constructor flag is set, a shared DataSourceName.
 */
namespace Perception.PowerWizard.Interfaces
{
    using System.Collections.Generic;

    public class DataProviderComparor : IEqualityComparer<IPWDataProvider>
    {
        /// <summary>
        /// Set once by the constructor; it turns on the last, DataSourceName-based test in
        /// AreEqual.
        /// </summary>
        private bool _useSourceNamesProvider;

        public DataProviderComparor(bool useSourceNamesProvider = false)
        {
            _useSourceNamesProvider = useSourceNamesProvider;
        }

        public bool Equals(IPWDataProvider dataProvider1, IPWDataProvider dataProvider2)
        {
            return AreEqual(dataProvider1, dataProvider2, _useSourceNamesProvider);
        }

        private static bool AreEqual(IPWDataProvider dataProvider1, IPWDataProvider dataProvider2, bool useSourceNamesProvider)
        {
            // Two nulls are equal; a null and a non-null are not.
            if (dataProvider1 == null || dataProvider2 == null)
            {
                return dataProvider1 == dataProvider2;
            }

            var name1 = dataProvider1.ID;
            var name2 = dataProvider2.ID;
            // string.Equals compares ordinally, and two null IDs also count as a match.
            if (string.Equals(name1, name2))
            {
                return true;
            }

            var name11 = GetName(dataProvider1);
            var name21 = GetName(dataProvider2);
            // Both derived names must be non-empty, so two providers that each lack a Name and a
            // three-field ID never match on this step.
            if (!string.IsNullOrEmpty(name11) && !string.IsNullOrEmpty(name21) && string.Equals(name11, name21))
            {
                return true;
            }

            if (useSourceNamesProvider)
            {
                // If either provider does not implement ISourceNamesProvider, this step cannot
                // match.
                var inp1 = dataProvider1 as ISourceNamesProvider;
                var inp2 = dataProvider2 as ISourceNamesProvider;

                if (inp1 != null && inp2 != null && string.Equals(inp1.DataSourceName, inp2.DataSourceName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses Name when it is set. Otherwise it rebuilds a name from an ID of exactly three
        /// '~'-separated fields, dropping the first field: ID "a~b~c" gives
        /// "Active.RTFormulas.b.c". Any other shape gives an empty string.
        /// </summary>
        private static string GetName(IPWDataProvider dataProvider)
        {
            if (dataProvider == null)
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(dataProvider.Name))
            {
                return dataProvider.Name;
            }
            else if (!string.IsNullOrEmpty(dataProvider.ID))
            {
                var fields = dataProvider.ID.Split('~');
                if (fields.Length == 3)
                {
                    return DataProviderHelper.ACTIVERECORDINGDATASOURCEPREFEX + "." + fields[1] + "." + fields[2];
                }
            }

            return string.Empty;
        }

        public int GetHashCode(IPWDataProvider dataProvider1)
        {
            if (dataProvider1 == null)
            {
                return 0;
            }

            return dataProvider1.GetHashCode();
        }
    }
}
