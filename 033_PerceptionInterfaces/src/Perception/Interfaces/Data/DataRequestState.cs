namespace Perception.Interfaces.Data
{
    /// <summary>
    /// The state of a data request. A request's state only moves up this list.
    /// </summary>
    public enum DataRequestState
    {
        /// <summary>Not started.</summary>
        Created = 0,

        /// <summary>Fetching.</summary>
        InProcess = 1,

        /// <summary>New data is there; the display must be updated.</summary>
        UpdateRequired = 2,

        /// <summary>Finished; there was no data.</summary>
        NoDataObtained = 3,

        /// <summary>Finished with data for some of the traces.</summary>
        PartiallyLoaded = 4,

        /// <summary>Finished with data.</summary>
        Success = 5,

        Error = 6,

        Cancelled = 7,
    }
}
