/*
 * Declares a class whose only method takes a parent form and does nothing.
 */
using System.Windows.Forms;

namespace Perception
{
	internal class TestEventTester
	{
		public void Test(Form Parent)
		{
		}
	}
}
