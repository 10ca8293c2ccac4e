/*
 * Provider for group headers. DataProviderHelper recreates it from any saved ID that starts with
 * PREFIX and renames its Properties.Text along with the group.
 */
namespace Perception.PowerWizard.Interfaces
{
    using System.Threading;

    public class HeaderDataProvider : SpecialDataProvider
    {
        public static string PREFIX
        {
            get
            {
                return "HeaderDataProvider.DataProvider";
            }
        }

        protected override string Prefix
        {
            get
            {
                return PREFIX;
            }
        }

        /// <summary>
        /// Takes its number from the counter shared by all SpecialDataProvider types; the first
        /// call gives suffix 2.
        /// </summary>
        public HeaderDataProvider()
            : this(PREFIX + Interlocked.Increment(ref s_ProviderID))
        {
        }

        public HeaderDataProvider(string id)
            : base(id)
        {
        }

    }
}
