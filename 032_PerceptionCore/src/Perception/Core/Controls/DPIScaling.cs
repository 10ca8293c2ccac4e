namespace Perception.Core.Controls
{
    /// <summary>
    /// Screen pixels to millimetres at a resolution in dots per inch (25.4 mm an inch).
    /// </summary>
    public static class DPIScaling
    {
        private const double c_MillimetresPerInch = 25.4;

        public static double ConvertXPixelsToMM(double pixels, double dpiX)
        {
            return dpiX > 0 ? pixels * c_MillimetresPerInch / dpiX : 0;
        }

        public static double ConvertYPixelsToMM(double pixels, double dpiY)
        {
            return dpiY > 0 ? pixels * c_MillimetresPerInch / dpiY : 0;
        }
    }
}
