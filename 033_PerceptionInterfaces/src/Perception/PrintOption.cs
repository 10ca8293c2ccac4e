/*
 * Chooses between printing normally and showing a print preview.
 */
namespace Perception
{
    public enum PrintOption
    {
        NORMAL,
        Preview,
    }
}
