/*
 * Common base for special placeholder providers such as headers. It implements each
 * IPWDataProvider and IPWDataNotifier member explicitly with inert values, so a subclass supplies
 * only a Prefix and its constructors. ID comes from _id, and Name and Units are always empty.
 * GroupName, NumberFormatting and Properties simply store what is assigned, which is how
 * DataProviderHelper carries group names and saved Properties across rebuilds.
 */
namespace Perception.PowerWizard.Interfaces
{
    using System.Drawing;

    public abstract partial class SpecialDataProvider : IPWDataProvider, IPWDataNotifier
    {
        /// <summary>
        /// One counter shared by every subclass and advanced with Interlocked.Increment, so
        /// concurrent constructors never get the same number. It starts at 1, so the first
        /// generated suffix is 2.
        /// </summary>
        protected static int s_ProviderID = 1;
        private DataProviderProperties _props;
        protected abstract string Prefix { get; }

        private string _id;

        #region IPWDataProvider
        string IPWDataProvider.ID
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Always empty, so DataProviderComparor falls back to its ID-based name rule for these
        /// providers.
        /// </summary>
        string IPWDataProvider.Name
        {
            get
            {
                return string.Empty;
            }
        }

        string IPWDataProvider.GroupName { get; set; }

        bool IPWDataProvider.Enabled
        {
            get { return false; }
        }

        PWDataType IPWDataProvider.DataType
        {
            get { return PWDataType.Unknown; }
        }

        PWSignalType IPWDataProvider.SignalType
        {
            get { return PWSignalType.Unknown; }
        }

        System.Drawing.Color IPWDataProvider.Color
        {
            get { return System.Drawing.Color.Empty; }
        }

        string IPWDataProvider.Units
        {
            get { return string.Empty; }
        }

        double IPWDataProvider.DisplayFrom
        {
            get
            {
                return 0d;
            }
        }

        double IPWDataProvider.DisplayTo
        {
            get
            {
                return 0d;
            }
        }

        PWSlicerRelevanceType IPWDataProvider.SlicerRelevance
        {
            get { return PWSlicerRelevanceType.None; }
        }

        event DataAddedEventHandler IPWDataNotifier.DataAdded
        {
            add { }
            remove { }
        }

        void IPWDataProvider.GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
        {
            values = new double[0];
            times = new double[0];
            triggerTimes = new double[0];
        }

        /// <summary>
        /// Returns null arrays and a NaN step, whereas the other overload returns empty arrays;
        /// callers of this overload must handle null.
        /// </summary>
        void IPWDataProvider.GetData(double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes)
        {
            values = null;
            xStep = double.NaN;
            triggerTimes = null;
        }

        double IPWDataProvider.GetXStep(double startTime, double endTime)
        {
            return double.NaN;
        }

        void IPWDataNotifier.StartProviding()
        {
        }

        void IPWDataNotifier.StopProviding()
        {
        }

        string IPWDataProvider.NumberFormatting
        {
            get;
            set;
        }

        DataProviderProperties IPWDataProvider.Properties
        {
            get { return _props; }
            set { _props = value; }
        }

        bool IPWDataNotifier.ProvidingAllowed
        {
            get { return false; }
        }

        #endregion
    }
}
