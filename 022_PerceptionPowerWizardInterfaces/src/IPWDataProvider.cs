using System.Drawing;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Interface of every data source including channels of any kind, IEC blocks, all hardware providers and efficiencies.
  /// </summary>
  /// <remarks>Please keep in mind, that in every public function of this interface
  /// the provider is providing own objects. If the intenion is to handle the data and not share it,
  /// be sure to copy the data where neccessary.</remarks>
  public interface IPWDataProvider : IPWDataNotifier
  {
    #region Properties

    /// <summary>
    /// Gets the unique ID of this data provider
    /// </summary>
    string ID { get; }

    /// <summary>
    /// Gets the local name
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets or sets the group name
    /// </summary>
    string GroupName { get; set; }

    /// <summary>
    /// Returns all values, xStep, triggerIndices and triggerTimes in a given time-range.
    /// </summary>
    /// <param name="startTime"><see cref="IPWDataProvider"/>.GetData() - Startime of data</param>
    /// <param name="endTime"><see cref="IPWDataProvider"/>.GetData() - End time of data</param>
    /// <param name="average"><see cref="IPWDataProvider"/>.GetData() - Average true/false</param>
    /// <param name="values"><see cref="IPWDataProvider"/>.GetData() - Data values</param>
    /// <param name="xStep"><see cref="IPWDataProvider"/>.GetData() - Sample time difference</param>
    /// <param name="triggerTimes"><see cref="IPWDataProvider"/>.GetData() - Contains triggers returned by GetData() function</param>
    /// <remarks>The GetData contains only triggerTime and no triggerIndices. Keep in mind, in case of a triggerEvent equals startTime a corresponding time is returned, otherwise the endTime is returned.</remarks>
    /// <remarks>StartTime and EndTime are included/verbose for the requested value-range.</remarks>
    void GetData(double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes);

    /// <summary>
    /// Gets all values of a given time-range.
    /// </summary>
    /// <param name="startTime"><see cref="IPWDataProvider"/>.GetData() - Startime of data</param>
    /// <param name="endTime"><see cref="IPWDataProvider"/>.GetData() - End time of data</param>
    /// <param name="values"><see cref="IPWDataProvider"/>.GetData() - Data values</param>
    /// <param name="times"><see cref="IPWDataProvider"/>.GetData() - Time values</param>
    /// <param name="triggerTimes"><see cref="IPWDataProvider"/>.GetData() - Contains triggers returned by GetData() function</param>
    /// <remarks>The GetData contains only triggerTime and no triggerIndices. Keep in mind, in case of a triggerEvent equals startTime a corresponding time is returned, otherwise the endTime is returned</remarks>
    /// <remarks>StartTime and EndTime are included/verbose for the requested value-range.</remarks>
    void GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes);

    /// <summary>
    /// Gets the xStep size of the requested time-range.
    /// </summary>
    /// <param name="startTime"><see cref="IPWDataProvider"/>.GetData() - Startime of data</param>
    /// <param name="endTime"><see cref="IPWDataProvider"/>.GetData() - End time of data</param>
    double GetXStep(double startTime, double endTime);

    /// <summary>
    /// Gets a value indicating if the data provider is enabled
    /// </summary>
    bool Enabled { get; }

    /// <summary>
    /// Gets the PWDataType of the provider
    /// </summary>
    PWDataType DataType { get; }

    /// <summary>
    /// Gets the PWSignalType of the provider
    /// </summary>
    PWSignalType SignalType { get; }

    /// <summary>
    /// Gets the color
    /// </summary>
    Color Color { get; }

    /// <summary>
    /// Gets the physical units
    /// </summary>
    string Units { get; }

    /// <summary>
    /// Result value from
    /// </summary>
    double DisplayFrom { get; }

    /// <summary>
    /// Result value to
    /// </summary>
    double DisplayTo { get; }

    /// <summary>
    /// Gets the relevance type of the provider as slicer
    /// </summary>
    PWSlicerRelevanceType SlicerRelevance { get; }

    /// <summary>
    /// Gets or sets the formatting string used with 'ToString'
    /// </summary>
    string NumberFormatting { get; set; }

    /// <summary>
    /// Addition provider properties containing serializable arbitrary object data.
    /// </summary>
    DataProviderProperties Properties { get; set; }
    #endregion Properties
  }
}
