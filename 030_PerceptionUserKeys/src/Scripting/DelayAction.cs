/*
 * Script action that pauses for a configurable number of seconds, default 3, while still pumping
 * window messages. It stores the delay under a single serialization key and edits it through
 * DelayPropertiesForm, and its help text shows the current delay.
 */
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Drawing;
using Perception.Common;
using Perception.Interfaces;
using Perception.Win32;
using Perception.UserKeys.Properties;

namespace Perception.UserKeys.Scripting
{
    public class DelayAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable
    {
        private const string DELAY_IN_SECONDS_KEY = "DelayInSec";

        public DelayAction()
        {
            const double DEFAULT_DELAY = 3;
            DelayInSeconds = DEFAULT_DELAY;
        }

        /// <summary>
        /// Deserialization constructor. It reads the same key that GetObjectData writes and passes
        /// the same 3-second default to GetValue.
        /// </summary>
        public DelayAction(SerializationInfo info, StreamingContext context)
        {
            const double DEFAULT_DELAY = 3;
            DelayInSeconds = info.GetValue(DELAY_IN_SECONDS_KEY, DEFAULT_DELAY);
        }

        private double DelayInSeconds { get; set; }

        #region ScriptActionEditable Members

        ScriptActionResult IScriptAction.RunAction(IScriptContext context)
        {
            try
            {
                // show the wait cursor
                Cursor.Current = Cursors.WaitCursor;

                // time the delay
                var watch = new System.Diagnostics.Stopwatch();
                watch.Start();

                // a very small sleep loop that allows windows message to be processed
                while (watch.ElapsedMilliseconds < (long) (DelayInSeconds * 1000))
                {
                    System.Threading.Thread.Sleep(100);
                    Application.DoEvents();
                }
                watch.Stop();
            }
            finally
            {
                // show the normal cursor
                Cursor.Current = Cursors.Default;
            }

            return ScriptActionResult.Success;
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(DELAY_IN_SECONDS_KEY, DelayInSeconds);
        }

        Image IScriptActionInfo.Image
        {
            get { return Resources.userkey_sleep_icon_32x32; }
        }

        string IScriptActionInfo.Text
        {
            get { return Resources.IDS_ACTION_DELAY; }
        }

        string IScriptActionInfo.HelpText
        {
            // Formatted on each read, so the text reflects a delay changed through Configure.
            get { return string.Format(Resources.IDS_ACTION_DELAY_HELP, DelayInSeconds); }
        }

        string IScriptActionInfo.Category
        {
            get { return Resources.IDS_ACTION_ANIMATION_CATEGORY; }
        }

        /// <summary>
        /// The delay is copied back only on OK. Any other result leaves it unchanged and is still
        /// returned to the caller.
        /// </summary>
        DialogResult IConfigurable.Configure(IWin32Window owner)
        {
            using (var form = new DelayPropertiesForm())
            {
                form.DelayInSeconds = DelayInSeconds;
                DialogResult result = form.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    DelayInSeconds = form.DelayInSeconds;
                }

                return result;
            }
        }

        #endregion

        /// <summary>
        /// Same rule as the cursor actions: the context's NotifyUser result replaces the passed
        /// one, otherwise an internal assertion is raised.
        /// </summary>
        private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
        {
            if (context != null)
            {
                actionResult = context.NotifyUser(this, message, actionResult);
            }
            else
            {
                percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.PERC_SEVERITY_INTERNAL);
            }

            return actionResult;
        }
    }
}
