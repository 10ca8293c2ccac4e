/*
 * Holds an input filter's enable flag, a requested and an actual frequency, and a capabilities
 * value, and follows the standard dispose pattern. Setting Frequency writes the requested field
 * first and then, through the private Frequency_Actual setter, the actual field, so after any set
 * both read the same. Until Frequency is first set, the requested value is 100 kHz while the
 * actual value is null. Capabilities start at NotSupported and can be changed freely through their
 * internal property.
 */
using System;
using Perception;
using Perception.ILO.Engine;
using Perception.Win32;
using Perception.Controls.Engine;

namespace Perception.Sheets.eDrive
{
    #region      ----------------------------------------
    internal class InputFilter : IDisposable
    {
        private bool? m_Enabled = true;
        private double? m_Frequency;
        private double? m_Frequency_Requested = 100.0E3;

        private Capabilities m_ActualFrequencyCapabilities = Capabilities.NotSupported;
        #region Static functions
        /// <summary>
        /// Disposes the referenced filter if there is one and always clears the caller's variable,
        /// so a second call or a null reference only sets it to null again.
        /// </summary>
        internal static void DisposeInstance(ref InputFilter filter)
        {
            if (filter != null)
            {
                filter.Dispose();
            }
            filter = null;
        }
        #endregion

        #region Properties
        public bool? Enabled
        {
            get { return m_Enabled; }
            private set { m_Enabled = value; }
        }
        internal double? Frequency_Requested
        {
            get { return m_Frequency_Requested; }
        }
        internal double? Frequency
        {
            get { return m_Frequency; }
            set
            {
                m_Frequency_Requested = value;
                Frequency_Actual = m_Frequency_Requested;
            }
        }
        private double? Frequency_Actual
        {
            set { m_Frequency = value; }
        }
        internal Capabilities ActualFrequencyCapabilities
        {
            get { return m_ActualFrequencyCapabilities; }
            set { m_ActualFrequencyCapabilities = value; }
        }
        #endregion
        #region Finalize / Dispose
        /// <summary>
        /// Reaching the finalizer means Dispose was never called, because Dispose suppresses
        /// finalization; it reports an assertion failure and then runs the non-disposing path.
        /// </summary>
        ~InputFilter()
        {
            percLib32.PERC_ASSERT_FAILURE_MSG("~InputFilter");
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool disposing)
        {
        }
        #endregion

    }
    #endregion
}
