/*
 * Inert placeholder provider; DataProviderHelper.GetDataProvider builds one for any saved ID
 * without a blank or header prefix. Each IPWDataProvider and IPWDataNotifier member is implemented
 * explicitly, so callers reach it only through those interfaces. ID, Name and Units come from
 * protected properties, and GroupName, NumberFormatting and Properties keep whatever is assigned.
 * The remaining members report disabled, unknown, zero, NaN or empty values.
 */
namespace Perception.PowerWizard.Interfaces
{
    using System.Drawing;
    using Win32;

    public partial class EmptyDataProvider : IPWDataProvider, IPWDataNotifier
    {
        private DataProviderProperties _props;

        #region IPWDataProvider
        string IPWDataProvider.ID
        {
            get { return ID; }
        }

        string IPWDataProvider.Name
        {
            get { return Name; }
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
            get { return Units; }
        }

        double IPWDataProvider.DisplayFrom
        {
            get { return 0d; }
        }

        double IPWDataProvider.DisplayTo
        {
            get { return 0d; }
        }

        PWSlicerRelevanceType IPWDataProvider.SlicerRelevance
        {
            get { return PWSlicerRelevanceType.None; }
        }

        /// <summary>
        /// Handlers are discarded when added, so subscribers are never called.
        /// </summary>
        event DataAddedEventHandler IPWDataNotifier.DataAdded
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Returns empty arrays, so callers can read Length without a null check.
        /// </summary>
        void IPWDataProvider.GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
        {
            values = new double[0];
            times = new double[0];
            triggerTimes = new double[0];
        }

        /// <summary>
        /// Unlike the other overload, this one returns null arrays and a NaN step, so callers must
        /// check for null here.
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
            get
            {
                return _props;
            }
            set
            {
                _props = value;
            }
        }

        /// <summary>
        /// Always false, and StartProviding does nothing, so the placeholder never produces data.
        /// </summary>
        bool IPWDataNotifier.ProvidingAllowed
        {
            get { return false; }
        }
        #endregion

        #region Common

        /// <summary>
        /// Gives the placeholder a new DataProviderProperties keyed by id; Properties is null until
        /// this is called or Properties is assigned.
        /// </summary>
        protected void CreateProperties(string id)
        {
            _props = new DataProviderProperties(id);
        }

        protected string ID { get; set; }

        protected string Name { get; set; }

        protected string Units { get; set; }
        #endregion
    }

}
