namespace Perception.PhasorData.ViewModel
{
    public enum MagnitudeGridType
    {
        /// <summary>
        /// A standard normalization
        /// </summary>
        Standard = 0,

        /// <summary>
        /// 100 percent, and then center cut out.
        /// </summary>
        Hundred = 1,

        /// <summary>
        /// Display data larger than 100% in order to acount for
        /// more than one line in a display plot.
        /// </summary>
        Overrange = 2
    }
}
