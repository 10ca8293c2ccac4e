/*
 * Time interval from Start to End that carries trigger times. Whenever the section is built or
 * changed, the triggers are filtered to those not earlier than End minus TRIGGER_HISTORY. Valid
 * needs both bounds to be non-NaN and Start to be at most End. Continue and Copy merge another
 * section's triggers, and the two IsContinuous checks decide whether data follows on, either
 * within a step tolerance or by a strictly later time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    public class Section
    {
        const double TRIGGER_HISTORY = 20;

        public Section(double start, double end, double[] triggerTimes = null)
        {
            this.Start = start;
            this.End = end;
            TriggerTimes = ClipTriggers(End - TRIGGER_HISTORY, triggerTimes);
        }

        /// <summary>
        /// Null stays null. Otherwise the order is kept and triggers before start are dropped, so
        /// with End 50 only triggers at 30 or later survive.
        /// </summary>
        private double[] ClipTriggers(double start, double[] triggerTimes)
        {
            if (triggerTimes == null)
            {
                return null;
            }

            List<double> filtered = new List<double>();
            foreach (double trigger in triggerTimes)
            {
                if (start <= trigger)
                {
                    filtered.Add(trigger);
                }
            }

            return filtered.ToArray();
        }

        public double Start
        {
            get;
            private set;
        }

        public double End
        {
            get;
            private set;
        }

        public double Length
        {
            get 
            { 
                return End - Start; 
            }
        }

        public double[] TriggerTimes
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return string.Format("Section [ Start={0} End={1} Length={2} Valid={3} ]", this.Start, this.End, this.Length, this.Valid);
        }

        public bool Valid
        {
            get
            {
                return (Start <= End && !Double.IsNaN(Start) && !Double.IsNaN(End));
            }
        }

        /// <summary>
        /// Sets both bounds without checking them; triggers dropped by an earlier clip are not
        /// restored.
        /// </summary>
        public void Clip(double start, double end)
        {
            this.Start = start;
            this.End = end;
            TriggerTimes = ClipTriggers(End - TRIGGER_HISTORY, TriggerTimes);
        }

        public void Continue(Section nextSection, double xstep)
        {
            Continue(nextSection, xstep, false);
        }
        /// <summary>
        /// With force the check is skipped. End only grows and Start is kept, so a next section
        /// that ends earlier leaves End unchanged.
        /// </summary>
        public void Continue(Section nextSection, double xstep, bool force)
        {
            if (!force && !IsContinuous(nextSection, xstep))
            {
                throw new NotContinuousException();
            }

            this.End = Math.Max(this.End, nextSection.End);
            TriggerTimes = ClipTriggers(End - TRIGGER_HISTORY, CombineTriggers(TriggerTimes, nextSection.TriggerTimes));
        }

        /// <summary>
        /// With no next triggers, this section's list is kept; with none here, the next list is
        /// taken. Otherwise the two lists are joined and exact duplicates removed, keeping first
        /// occurrences.
        /// </summary>
        private double[] CombineTriggers(double[] triggerTimesCurrentSection, double[] triggerTimesNextSection)
        {
            double[] combinedTriggerTimes = TriggerTimes;
            if (triggerTimesNextSection != null)
            {
                if(triggerTimesCurrentSection == null)
                {
                    combinedTriggerTimes = triggerTimesNextSection;
                }
                else
                {
                    combinedTriggerTimes = triggerTimesCurrentSection.Concat(triggerTimesNextSection).ToArray();
                    combinedTriggerTimes = combinedTriggerTimes.Distinct().ToArray();
                }
            }
            return combinedTriggerTimes;
        }
        

        /// <summary>
        /// The next section may start at most 1.5 steps after End: with End 10 and step 1, a start
        /// of 11.5 is accepted but 11.6 is not.
        /// </summary>
        public bool IsContinuous(Section nextSection, double xstep)
        {
            return (Valid && nextSection != null && nextSection.Valid && nextSection.Start <= (End + 1.5 * xstep));
        }

        /// <summary>
        /// Only the first new time is checked, and it must lie strictly after End.
        /// </summary>
        public bool IsContinuous(double[] timesNewSection)
        {
            if (timesNewSection == null || timesNewSection.Length == 0)
            {
                return false;
            }
            double startNewSection = timesNewSection[0];

            return (Valid && startNewSection > End);
        }

        /// <summary>
        /// Makes Valid false; trigger times are left as they are.
        /// </summary>
        public void Reset()
        {
            Start = Double.NaN;
            End = Double.NaN;
        }

        /// <summary>
        /// Takes over both bounds and merges the other section's triggers into this one's.
        /// </summary>
        public void Copy(Section section)
        {
            Start = section.Start;
            End = section.End;
            TriggerTimes = ClipTriggers(End - TRIGGER_HISTORY, CombineTriggers(TriggerTimes, section.TriggerTimes));
        }
        
    }
}
