/*
 * Lists time display formats: relative, absolute local, or absolute UTC.
 */
namespace Perception.PowerWizard.Interfaces
{
	public enum TimeFormat
	{
		relative,
		AbsoluteLocal,
		UTCAbsolute
	}
}
