/*
 * Lists the comparisons a condition can apply: equality, numeric ordering, and text prefix,
 * substring and suffix tests.
 */
using System.Windows.Forms;
using Perception.Controls;
using Perception.Components;
using DevExpress.XtraBars;

namespace Perception.UserKeys
{
	internal enum ComparisionOperator
	{

		Equals = 0,
		DoesNotEqual = 1,
		IsGreaterThan = 2,
		IsGreaterThanOrEqualTo = 3,
		IsLessThan = 4,
		IsLessThanOrEqualTo = 5,
		StartsWith = 6,
		Contains = 7,
		EndsWith = 8,


	}
}
