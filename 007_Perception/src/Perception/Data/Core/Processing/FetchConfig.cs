/*
 * Holds a fetch size and core count, replacing any non-positive argument with a default: 100,000
 * for the size, or the machine's processor count capped at three. A lazily created shared instance
 * serves as Default until a caller assigns another.
 */
namespace Perception.Data.Core.Processing
{
    using System;

    using Perception.Data.Core.Interfaces;

    public class FetchConfig : IFetchConfig
    {
        private const int DEFAULT_FETCH_SIZE = 100_000;

        internal static IFetchConfig _default;

        private static int DefaultProcessorCount
        {
            // An eight-core machine yields 3; a single-core machine yields 1.
            get => Math.Min(System.Environment.ProcessorCount, 3);
        }


        public static IFetchConfig Default
        {
            // Assigning null makes the next read build a fresh default instance.
            get => _default ??= new FetchConfig();
            set => _default = value;
        }


        public FetchConfig() : this(DEFAULT_FETCH_SIZE)
        { }

        public FetchConfig(int fetchSize)
            : this(fetchSize, DefaultProcessorCount)
        {
        }

        public FetchConfig(int fetchSize, int numberOfCores)
        {
            if (fetchSize <= 0)
                fetchSize = DEFAULT_FETCH_SIZE;
            this.FetchSize = fetchSize;

            if (numberOfCores <= 0)
                numberOfCores = DefaultProcessorCount;

            this.NumberOfCores = numberOfCores;
        }

        private int FetchSize { get; set; }

        private int NumberOfCores { get; set; }

        int IFetchConfig.FetchSize => FetchSize;

        int IFetchConfig.NumerOfCores => NumberOfCores;

    }
}
