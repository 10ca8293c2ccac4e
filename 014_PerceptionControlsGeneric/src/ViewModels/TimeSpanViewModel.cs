/*
 * Holds a duration for editing as separate hour, minute, second and millisecond parts. Time is the
 * one stored value. Each part's getter reads from it, and each setter builds a whole TimeSpan from
 * the new part plus the current others, then passes it through SetTime, which replaces a zero or
 * negative result with one second. A change to Time raises notifications for every part and for
 * Time itself, so bound fields and listeners stay in step.
 */
using System;
using System.Globalization;
using System.Windows;
using Perception.Core.Property;

namespace Perception.Controls.Generic.ViewModels
{
    public class TimeSpanViewModel : Perception.Core.Property.PropertyChanged
    {
        private System.TimeSpan _time = new System.TimeSpan(0, 1, 0);
        private Visibility _visibilityMilliseconds = Visibility.Hidden;

        public TimeSpanViewModel()
        {
        }

        public System.TimeSpan Time
        {
            get { return _time; }
            set
            {
                if (_time.Equals(value) == false)
                {
                    _time = value;
                    NotifyPropertyChanged(nameof(Hours));
                    NotifyPropertyChanged(nameof(Minutes));
                    NotifyPropertyChanged(nameof(Seconds));
                    NotifyPropertyChanged(nameof(Milliseconds));
                    NotifyPropertyChanged(nameof(Time));
                }
            }
        }

        public int Hours
        {
            // For 1 day 2 hours, Days is 1 and Hours is 2, giving 26.
            get
            {
                //System.TimeSpan.Hours returns (0 - 23) hours so the hours need to include the days to get the total number of hours which is what we need for this control.
                return Time.Hours + (24 * Time.Days);
            }
            set
            {
                // The TimeSpan constructor carries overflow upward, so entering 30 with no days
                // gives 1 day 6 hours, which reads back as 30.
                var oldTime = Time;

                // if no new minutes are submitted assume current minutes are fine
                SetTime(new System.TimeSpan(0, value, oldTime.Minutes, oldTime.Seconds, oldTime.Milliseconds));
            }
        }

        public int Minutes
        {
            get { return Time.Minutes; ; }
            set
            {
                var oldTime = Time;

                // Passing Hours rather than oldTime.Hours keeps the days folded into the hour
                // count.
                SetTime(new System.TimeSpan(0, Hours, value, oldTime.Seconds, oldTime.Milliseconds));
            }
        }

        public int Seconds
        {
            get { return Time.Seconds; }
            set
            {
                var oldTime = Time;

                SetTime(new System.TimeSpan(0, Hours, oldTime.Minutes, value, oldTime.Milliseconds));
            }
        }

        private void SetTime(System.TimeSpan timeSpan)
        {
            // A part set so the total falls to zero or below, such as minutes 0 on a one-minute
            // span, gives 00:00:01 instead.
            if (timeSpan.TotalMilliseconds <= 0) Time = new System.TimeSpan(0, 0, 1);
            else Time = timeSpan;
        }

        public int Milliseconds
        {
            get { return Time.Milliseconds; }
            set
            {
                var oldTime = Time;
                SetTime(new System.TimeSpan(0, Hours, oldTime.Minutes, oldTime.Seconds, value));
            }
        }

        public string TimeSeparator { get { return DateTimeFormatInfo.CurrentInfo.TimeSeparator; } }

        public Visibility VisibilityMilliseconds
        {
            get
            {
                return _visibilityMilliseconds;
            }
            set
            {
                if (_visibilityMilliseconds != value)
                {
                    _visibilityMilliseconds = value;
                    NotifyPropertyChanged(nameof(VisibilityMilliseconds));
                }
            }
        }

        /// <summary>
        /// IModelObject Override
        /// </summary>
        protected override bool IsDataBindingUsed
        {
            get { return true; }
        }
    }
}
