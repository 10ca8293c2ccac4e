namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Dummy data provider used to mark spans as containing user data
    /// </summary>
    public class BlankDataProvider : SpecialDataProvider
    {
        public static string PREFIX
        {
            get { return "BlankDataProvider.DataProvider"; }
        }
        
        protected override string Prefix
        {
            get
            {
                return PREFIX;
            }
        }

        /// <summary>
        /// Interlocked.Increment gives each new instance a distinct suffix even when instances are
        /// created on several threads.
        /// </summary>
        public BlankDataProvider()
            : this(PREFIX + System.Threading.Interlocked.Increment(ref SpecialDataProvider.s_ProviderID).ToString())
        {
        }

        /// <summary>
        /// Constructor to use with existing ID
        /// </summary>
        /// <param name="id"></param>
        public BlankDataProvider(string id)
            : base(id)
        {
        }
    }
}
