/*
 * Exception with no message or data of its own; its constructor is internal, so only this assembly
 * can create it.
 */
using System;

namespace Perception.RTFormulaDatabase.Synchronizer
{
	class DataNotConsecutiveException : Exception
	{
		internal DataNotConsecutiveException() : base()
		{
		}
	}
}
