/*
 * Numbers the programs known to the code. Every value shown is odd, from 1 to 21.
 */
namespace Perception
{
	internal enum Prog
	{
		Perception = 1,
		PerceptionExports = 3,
		TeamProView = 5,
		DataViewer = 7,
		DemoProgrammer = 9,
		VisionNet = 11,
		PerceptionExtended = 13,
		GEN3t = 15,
		DSPAcquisitionBoard = 17,
		EngineeringTooling = 19,
		Calibration = 21
	}
}
