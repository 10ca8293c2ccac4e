/*
 * Holds one numerical output variable per configured input and fills them from collected input
 * data for a time section, together with the timestamp of the last fill. Configure creates the
 * variables in the store under the block name. Process finds a sample time range the inputs share,
 * then FillValue writes either the sample at the range end or the average over the range.
 * GetOutput reads values and timestamp back. Writes and reads take the shared
 * VariableStore.VariableLockObject, so a reader never sees a partly filled set.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Interfaces;
using Perception.Serialization;
using Perception.Win32;

#endregion

namespace Perception.RTFormulaDatabase.Synchronizer
{
    internal class Synchronizer : IDisposable
    {
        private IVariableStore m_VariableStore;
        /// <summary>
        /// Keyed by input name; inputs without an entry are ignored by FillValue.
        /// </summary>
        private Dictionary<string, OutputVariableBase> m_OutputVariables = new Dictionary<string, OutputVariableBase>();
        /// <summary>
        /// Stays NaN until Process runs and returns to NaN on removal or clearing.
        /// </summary>
        private double m_dValuesTimeStamp = Double.NaN;
        private string m_BlockName;
        private string m_DataSourceRootName;

        // Constructor
        public Synchronizer(string blockName, string dataSourceRootName, IVariableStore variableStore)
        {
            m_BlockName = blockName;
            m_DataSourceRootName = dataSourceRootName;
            m_VariableStore = variableStore;
        }

        // Destructor
        ~Synchronizer()
        {
            // Passes false, so the finalizer never touches the variable store.
            Dispose(false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            // Dispose managed and unmanaged resources here..
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                RemoveOutputVariables();
            }
        }

        #endregion

        // Methods
        public void Configure(IEnumerable<Variable> inputs)
        {
            // Without a store, no variables are created.
            if (m_VariableStore == null) return;
            foreach (Variable input in inputs)
            {
                // Duplicate names keep their first variable, and variables from earlier calls are
                // kept.
                if (!m_OutputVariables.ContainsKey(input.Name))
                {
                    string identifier = input.Name;
                    // Empty names and inputs flagged CreateDataSource get no output variable.
                    if (!String.IsNullOrEmpty(identifier) && !input.CreateDataSource)
                    {
                        m_OutputVariables.Add(input.Name, m_VariableStore.CreateNumericalVariable(
                        m_BlockName,
                        identifier));
                    }
                }
            }
        }

        // Process
        //
        //      Purpose: Adds a new packet of input data.
        //
        // Postconditions: The output variables are filled with the values of the input data in the matching
        //                  sample time range.
        public void Process(Section section, IEnumerable<InputData> data, bool averageValues)
        {
            var dHighest = Double.NaN;
            var dLowest = Double.NaN;

            GetHighestAndLowestMatchingSampleTime(section, data, out dHighest, out dLowest);
            // When no shared time is found, the timestamp falls back to the section end, or NaN
            // without a section. dLowest may stay NaN, which makes FindIndex return -1 and yields
            // NaN values when averaging.
            if (double.IsNaN(dHighest))
            {
                dHighest = section?.End ?? double.NaN;
            }

            lock (VariableStore.VariableLockObject)
            {
                // The timestamp is set even if no variable gets a value.
                this.m_dValuesTimeStamp = dHighest;

                foreach (InputData input in data)
                {
                    if (input == null) continue;
                    FillValue(input, this.m_OutputVariables, dLowest, dHighest, averageValues);
                }
            }
        }

        internal void GetOutput(out Double timeStamp, out List<Double> values, out List<String> names)
        {
            timeStamp = Double.NaN;
            values = new List<double>();
            names = new List<String>();
            lock (VariableStore.VariableLockObject)
            {
                timeStamp = this.m_dValuesTimeStamp;
                foreach (var entry in this.m_OutputVariables)
                {
                    // Stops at the first non-numerical entry and returns the pairs gathered before
                    // it.
                    var nv = entry.Value as NumericalOutputVariable;
                    if (nv == null)
                    {
                        return;
                    }
                    values.Add(nv.Value);
                    names.Add(entry.Key);
                }
            }
        }

        /// <summary>
        /// Only the first input with async samples is searched, since the loop returns inside its
        /// first pass. For times [1,2,3,4] in section [1.5,3.5], where every input covers 2 and 3,
        /// dHighest is 3 and dLowest is 2. dHighest can be set even when false is returned.
        /// </summary>
        internal bool GetHighestAndLowestMatchingSampleTime(
                Section section, 
                IEnumerable<InputData> data, 
                out Double dHighest,
                out Double dLowest)
        {
            dHighest = Double.NaN;
            dLowest = Double.NaN;

            if (section == null)
            {
                return false;
            }

            foreach (var inputData in data)
            {
                if (inputData == null) continue;
                var sampleData = inputData.SampleData;
                if (sampleData == null || !sampleData.AsyncDataAvailable) continue;

                var asyncData = sampleData.AsyncData;
                if (asyncData == null || asyncData.Count <= 0) continue;
                var gotTimes = asyncData.CopyTimes(0);

                // search backwards
                for (var index = gotTimes.Length - 1; index >= 0; index--)
                {
                    var time = gotTimes[index];
                    if (time > section.End) continue;
                    // The walk goes down through ascending times, so a time below Start means no
                    // in-range time remains.
                    if (time < section.Start) return false;
                    if (InputsContainsValueWithTime(data, time))
                    {
                        dHighest = time;
                        break;
                    }
                }

                // search up
                for (var index = 0; index < gotTimes.Length; index++)
                {
                    var time = gotTimes[index];
                    if (time < section.Start) continue;
                    if (time > section.End) return false;
                    if (InputsContainsValueWithTime(data, time))
                    {
                        dLowest = time;
                        return true;
                    }
                }
                return false;
            }

            return false;
        }

        /// <summary>
        /// An async input counts as containing the time when FindIndex finds it at or after its
        /// first sample and no later than its last. A non-async input fails only when its data
        /// section ends before the time. Null inputs and inputs without data are ignored.
        /// </summary>
        private bool InputsContainsValueWithTime(IEnumerable<InputData> data, double time)
        {
            foreach (var inputData in data)
            {
                if (inputData == null) continue;
                var sampleData = inputData.SampleData;
                if (sampleData == null) continue;

                bool sampleDataAsyncDataAvailable = sampleData.AsyncDataAvailable;
                if (sampleDataAsyncDataAvailable)
                {
                    var asyncData = sampleData.AsyncData;
                    if (asyncData == null || asyncData.Count <= 0) continue;

                    var gotTimes = asyncData.CopyTimes(0);
                    int findIndex = FindIndex(time, gotTimes);
                    if (findIndex >= 0) continue;

                    return false;
                }

                var sampleDataDataAvailable = sampleData.DataAvailable;
                if (!sampleDataDataAvailable) continue;

                var data2 = sampleData.Data;
                if (data2 != null && data2.Count > 0 && data2.Section.End < time) return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps the larger of the inputs' latest in-range times and the smaller of their earliest
        /// ones. It returns false as soon as a scan runs past either edge of the section.
        /// </summary>
        internal bool GetHighestAndLowestSampleTime(Section section, IEnumerable<InputData> data, out Double dHighest, out Double dLowest)
        {
            dHighest = Double.NaN;
            dLowest = Double.NaN;
            if (section == null)
            {
                return false;
            }
            foreach (var inputData in data)
            {
                if (inputData == null) continue;
                var sampleData = inputData.SampleData;
                if (sampleData == null || !sampleData.AsyncDataAvailable) continue;
                
                var asyncData = sampleData.AsyncData;
                if (asyncData == null || asyncData.Count <= 0) continue;

                var gotTimes = asyncData.CopyTimes(0);
                
                // search backwards
                for (var index = gotTimes.Length - 1; index >= 0; index--)
                {
                    var time = gotTimes[index];
                    if (time > section.End) continue;
                    if (time < section.Start) return false;
                    if (Double.IsNaN(dHighest) || time > dHighest)
                    {
                        dHighest = time;
                        break;
                    }
                }

                // search up
                for (var i = 0; i < gotTimes.Length; i++)
                {
                    var time = gotTimes[i];
                    if (time < section.Start) continue;
                    if (time > section.End) return false;
                    if (double.IsNaN(dLowest) || time < dLowest)
                    {
                        dLowest = time;
                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Any exception is swallowed and the output is left as it was. YUnit is copied before the
        /// value is set.
        /// </summary>
        private void FillValue(InputData inputData, Dictionary<string, OutputVariableBase> outputs, double startTime, double endTime, bool averageValues)
        {
            try
            {

                if (inputData == null)
                {
                    return;
                }

                if (outputs == null)
                {
                    return;
                }

                if (!outputs.ContainsKey(inputData.Name))
                {
                    return;
                }

                var output = outputs[inputData.Name] as NumericalOutputVariable;

                if (output == null)
                {
                    return;
                }

                var sampleData = inputData.SampleData;

                if (sampleData == null)
                {
                    return;
                }

                output.YUnit = sampleData.YUnit;

                if (sampleData.AsyncDataAvailable)
                {
                    var asyncData = sampleData.AsyncData;
                    if (asyncData != null && asyncData.Count > 0)
                    {
                        if (averageValues)
                        {
                            var gotTimes = asyncData.CopyTimes(0);
                            // Averages the samples from the start index to the end index
                            // inclusive. For times [0,1,2,3], start 1 and end 2.5 give indexes 1
                            // and 2, so the value is the mean of those two samples.
                            var fromIndex = FindIndex(startTime, gotTimes);
                            var toIndex = FindIndex(endTime, gotTimes);
                            if (fromIndex < 0 || toIndex < 0)
                            {
                                output.Value = Double.NaN;
                                return;
                            }

                            var copySamples = asyncData.CopySamples(fromIndex, toIndex - fromIndex + 1);
                            output.Value = copySamples.Average();
                        }
                        else
                        {
                            var gotTimes = asyncData.CopyTimes(0);
                            // Without averaging, the value is the sample at or just before
                            // endTime.
                            var index = FindIndex(endTime, gotTimes);
                            if (index < 0)
                            {
                                output.Value = Double.NaN;
                                return;
                            }

                            output.Value = asyncData.CopySamples(index, 1)[0];
                        }
                        return;
                    }
                }

                // Inputs without usable async data get NaN.
                output.Value = Double.NaN;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Linear scan that expects ascending times. It returns the exact match, or the earlier
        /// neighbour when the time falls between samples. It returns -1 before the first sample,
        /// after the last, or for NaN; for [0,1,2], 1.5 gives 1 and 3 gives -1.
        /// </summary>
        private int FindIndex(double time, double[] times)
        {
            if (times == null)
            {
                return -1;
            }

            for (var i = 0; i < times.Length; i++)
            {
                var t = times[i];
                if (t == time)
                {
                    return i;
                }
                if (t > time)
                {
                    return i - 1;
                }
            }

            return -1;
        }

        /// <summary>
        /// The timestamp resets even without a store; the map keeps its entries, so Configure skips
        /// those names afterwards.
        /// </summary>
        internal void RemoveOutputVariables()
        {
            lock (VariableStore.VariableLockObject)
            {
                this.m_dValuesTimeStamp = Double.NaN;

                if (this.m_VariableStore == null)
                {
                    return;
                }

                foreach (var entry in m_OutputVariables)
                {
                    this.m_VariableStore.Remove(entry.Value);
                }
            }
        }

        /// <summary>
        /// Empties each variable's value while keeping the variables in the store.
        /// </summary>
        internal void ClearOutputVariables()
        {
            lock (VariableStore.VariableLockObject)
            {
                this.m_dValuesTimeStamp = Double.NaN;

                foreach (var value in m_OutputVariables.Values)
                {
                    value.Clear();
                }
            }
        }
    }
}
