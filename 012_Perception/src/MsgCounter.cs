/*
 * Counts window messages that pass through the application's message loop, as a global
 * IMessageFilter. The filter is installed only when the executable's version info marks a
 * pre-release or private build. While installed, PreFilterMessage tallies WM_TIMER messages, both
 * in total and per window handle, and messages carrying the registered BeginInvoke callback id.
 * DumpAndPump logs an error when a count passes its threshold. Reset clears the counts. Every
 * static entry point does nothing when no counter is installed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using Perception.Win32;

namespace Perception
{
    /// <summary>
    /// Helper class for counting timer messages and BeginInvoke calls.
    /// Used to find code that is trying to be very real time.
    /// </summary>
    internal class MsgCounter : IMessageFilter
    {
        /// <summary>
        /// The installed filter. Null means monitoring is off, and each static member checks for
        /// that first.
        /// </summary>
        private static MsgCounter s_Counter = null;

        private Int32 m_nTimerCount = 0;
        private Int32 m_nInvokeCount = 0;
        private Int32 m_nMessageCount = 0;

        /// <summary>
        /// RegisterWindowMessage returns the same id for the same name within the session.
        /// PreFilterMessage compares against this id to count BeginInvoke callbacks.
        /// </summary>
        private int m_nBeginInvokeMsg = User32.RegisterWindowMessage("WindowsForms12_ThreadCallbackMessage");

        /// <summary>
        /// Holds the number of WM_TIMER messages for each window handle. Its Count, the number of
        /// distinct windows receiving timers, is what _Dump reports as the number of timers.
        /// </summary>
        private Dictionary<IntPtr, Int32> m_TimerCount = new Dictionary<IntPtr, int>();
    
        /// <summary>
        /// Dump the counts of messages/timer/timer count to the log
        /// </summary>
        /// <param name="strReason"></param>
        internal static void DumpAndPump(string strReason)
        {
            if (s_Counter != null)
            {
                // DoEvents processes pending messages between the two dumps, and nothing is reset
                // in between. The second dump therefore includes whatever that pump delivered.
                s_Counter._Dump(strReason + " start dump");
                Application.DoEvents();
                s_Counter._Dump(strReason + " end dump after pump");
            }

        }

        /// <summary>
        /// Reset the counters
        /// </summary>
        internal static void Reset()
        {
            if (s_Counter != null)
            {
                s_Counter._Reset();
            }
        }

        /// <summary>
        /// Returns true if the counter exists
        /// </summary>
        internal static bool Available
        {
            get { return (s_Counter != null); }
        }

        /// <summary>
        /// Turn on message monitoring if this is a non-release build.
        /// </summary>
        internal static void AddMessageFilter()
        {
            if (s_Counter != null)
            {
                return;
            }

            // Version flags come from the executable file. A build with neither flag installs
            // nothing, so the other static members stay inert.
            FileVersionInfo ver = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
            if (ver.IsPreRelease || ver.IsPrivateBuild)
            {
                s_Counter = new MsgCounter();
                Application.AddMessageFilter(s_Counter);
            }
        }

        /// <summary>
        /// Remove the Global message filter
        /// </summary>
        internal static void RemoveMessageFilter()
        {
            if (s_Counter != null)
            {
                Application.RemoveMessageFilter(s_Counter);
            }
            // The field is cleared even if it was already null, so a later AddMessageFilter
            // installs a new counter that starts at zero.
            s_Counter = null;
        }

        #region IMessageFilter Members

        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            m_nMessageCount++;
            if (m.Msg == User32.WM_MESSAGES.WM_TIMER)
            {
                m_nTimerCount++;
                // Example: three WM_TIMERs for handle A and one for handle B give m_nTimerCount 4
                // and entries {A: 3, B: 1}.
                if (m_TimerCount.ContainsKey(m.HWnd))
                {
                    m_TimerCount[m.HWnd] = m_TimerCount[m.HWnd] + 1;
                }
                else
                {
                    m_TimerCount.Add(m.HWnd, 1);
                }
            }
            else if (m.Msg == m_nBeginInvokeMsg)
            {
                m_nInvokeCount++;
            }
            // Returning false lets every message continue to normal dispatch; the filter only
            // observes.
            return false;
        }

        #endregion

        private void _Reset()
        {
            m_nTimerCount = 0;
            m_nInvokeCount = 0;
            m_nMessageCount = 0;

            m_TimerCount = new Dictionary<IntPtr, Int32>();
        }

        private void _Dump(string strReason)
        {
            StringBuilder sb = new StringBuilder();
            // Thresholds are more than 30 timer windows, more than 100 WM_TIMERs and more than 100
            // callbacks. For example, 101 WM_TIMERs with 5 callbacks produces one warning.
            // Warnings are appended into a single string.
            if (m_TimerCount.Count > 30)
            {
                sb.Append("Large number of timers " + m_TimerCount.Count.ToString());
            }
            if (m_nTimerCount > 100)
            {
                sb.Append("Large number of WM_TIMER messages " + m_nTimerCount.ToString());
            }

            if (m_nInvokeCount > 100)
            {
                sb.Append("Large number of BeginInvoke calls " + m_nInvokeCount.ToString());
            }

            string strMsg = sb.ToString();
            // Nothing is logged when no threshold is exceeded. Otherwise one entry is written in
            // the Error category.
            if (!string.IsNullOrEmpty(strMsg))
            {
                Perception.Win32.percLib32.PERC_LOG(strMsg, percLib32.PercLogCategory.Error);
            }
        }

    }

}
