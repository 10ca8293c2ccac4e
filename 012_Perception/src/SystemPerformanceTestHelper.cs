/*
 * Runs the system performance tests through a dialog, optionally only when no earlier results file
 * exists. PerformTests empties the shared test manager and registers four tests. It then hands
 * control to the dialog, which is disposed even when a step throws.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Perception.Common;
using Perception.SystemPerformanceTests;
using Perception.SystemPerformanceTests.Managers;
using Perception.SystemPerformanceTests.Resources;

namespace Perception
{
	internal class SystemPerformanceTestHelper
	{
		private string m_strLogFile;

		internal SystemPerformanceTestHelper()
		{
			 // The results file is results.xml in the results folder under common application
			 // data. Here only its existence is checked.
			 m_strLogFile = Path.Combine(Folders.CommonApplicationData, PerformanceTestResources.IDS_DIR_RESULTS);
			 m_strLogFile = Path.Combine(this.m_strLogFile, "results.xml");
		}

		private bool ResultsExist()
		{
			 return new FileInfo(this.m_strLogFile).Exists;
		}

		internal void PerformTests(IWin32Window Owner)
		{
			PerformTests(Owner, true);
		}

		/// <summary>
		/// With TestAlways false, an existing results file skips the run. The one-argument overload
		/// always tests.
		/// </summary>
		internal void PerformTests(IWin32Window Owner, bool TestAlways)
		{
			if(!TestAlways && this.ResultsExist())
				return;

			Dialogs.SystemPerformanceTestDialog dlg = null;

			try
			{
				SystemPerformanceTestManager.Instance.Clear();

				RamTest ramTest = new RamTest();
				SystemPerformanceTestManager.Instance.Add(ramTest);

				Win2KTest win2K = new Win2KTest();
				SystemPerformanceTestManager.Instance.Add(win2K);

				CPUTest cpuTest = new CPUTest();
				SystemPerformanceTestManager.Instance.Add(cpuTest);

				PageFileTest pageFileTest = new PageFileTest();
				SystemPerformanceTestManager.Instance.Add(pageFileTest);

				dlg = new Dialogs.SystemPerformanceTestDialog();
				// Without an owner the dialog stands alone: it shows in the taskbar, stays on top
				// and is centered on screen.
				dlg.ShowInTaskbar = Owner == null;
				dlg.TopMost = Owner == null;

				if (Owner == null)
					dlg.StartPosition = FormStartPosition.CenterScreen;

				dlg.PerformTests(Owner);
			}
			catch(Exception e)
			{
				Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
			finally
			{
				if(dlg != null)
					dlg.Dispose();
			}
		}
	}
}
