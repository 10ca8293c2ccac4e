namespace Perception.Driver.CommonAPI.Properties
{
    /// <summary>
    /// The driver's strings (Resource.resx).
    /// </summary>
    internal class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Perception.Driver.CommonAPI.Properties.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>The QuantumX firmware package could not be loaded.</summary>
        internal static string IDS_LOADING_FIRMWARE_FAILED => ResourceManager.GetString("IDS_LOADING_FIRMWARE_FAILED", Culture);

        /// <summary>QuantumX acquisition</summary>
        internal static string IDS_START_ACQUISITION_ERROR_CAPTION => ResourceManager.GetString("IDS_START_ACQUISITION_ERROR_CAPTION", Culture);

        /// <summary>The acquisition of the QuantumX modules could not be started.</summary>
        internal static string IDS_START_ACQUISITION_ERROR_MSG => ResourceManager.GetString("IDS_START_ACQUISITION_ERROR_MSG", Culture);

        /// <summary>The sample rate {0} Hz is not supported by {1}.{3}The sample rate {2} Hz is used instead.</summary>
        internal static string IDS_SAMPLERATE_CHANGED_MSG => ResourceManager.GetString("IDS_SAMPLERATE_CHANGED_MSG", Culture);

        /// <summary>Sample rate changed</summary>
        internal static string IDS_SAMPLERATE_CHANGED_CAP => ResourceManager.GetString("IDS_SAMPLERATE_CHANGED_CAP", Culture);
    }
}
