/*
 * Debounces typing. Each text change made while the box has focus restarts a timer. When the timer
 * elapses, when the box loses focus, or when Enter is pressed, the timer is stopped and
 * TypingFinished is raised. The timer is a Windows Forms timer, so the event is raised on the UI
 * thread.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// A text box that raises TypingFinished once the user has stopped typing for Delay
    /// milliseconds, or at once when the box is left or Enter is pressed.
    /// </summary>
    public class TypeDelayTextBox : TextBox
    {
        private readonly Timer _timer = new Timer();

        public event EventHandler TypingFinished;

        public TypeDelayTextBox()
        {
            _timer.Interval = 1000;
            _timer.Tick += Timer_Tick;
        }

        public TypeDelayTextBox(IContainer container)
            : this()
        {
            container?.Add(this);
        }

        [DefaultValue(1000)]
        [Description("The delay interval in milliseconds before the 'TypingFinished' event is fired")]
        [Category("Custom")]
        public int Delay
        {
            get { return _timer.Interval; }
            set { _timer.Interval = value; }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Only changes made while the box is focused start the delay, so text set from code
            // while another control has focus raises nothing.
            if (Focused)
            {
                // Stop followed by Start restarts the interval. With a Delay of 1000, a key typed
                // 800 ms after the previous one moves the event to 1000 ms after the new key.
                _timer.Stop();
                _timer.Start();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter)
                FinishTyping();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // Leaving raises TypingFinished even when nothing was typed, so handlers can run more
            // than once for the same text, for example after Enter and then Leave.
            FinishTyping();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            FinishTyping();
        }

        private void FinishTyping()
        {
            // Stopping first keeps a pending tick from raising the event a second time.
            _timer.Stop();
            TypingFinished?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            // The timer belongs to no container, so it is disposed here.
            if (disposing)
                _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
