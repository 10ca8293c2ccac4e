/*
 * Connects a block's input variables to the subscription manager and gathers their data for a
 * section. ConnectInputs subscribes each variable and keys the subscription by variable name.
 * CollectData asks each subscription for time-stamped data first, falls back to equidistant data,
 * and fills one InputData per name. DisconnectInputs unregisters everything; Dispose calls it and
 * then drops the manager reference, so ConnectInputs must not be called afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Perception.RTFormulaDatabase.Synchronizer;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>
    /// Pairs a subscription with the variable's Identifier; one instance is kept per variable name.
    /// </summary>
    internal class SubscriptionInfo
    {
        internal ISubscriptionBase Subscription
        {
            get;
            private set;
        }

        internal object Identifier
        {
            get;
            private set;
        }

        internal SubscriptionInfo(ISubscriptionBase subscription, object identifier)
        {
            Subscription = subscription;
            Identifier = identifier;
        }
    }

    internal class DataSubscriber : IDisposable
    {
        /// <summary>
        /// Input data keyed by variable name. Reading an unknown name throws KeyNotFoundException,
        /// and assigning a name replaces any existing entry.
        /// </summary>
        public class CollectedData : IEnumerable<InputData>
        {
            Dictionary<string, InputData> m_Data = new Dictionary<string, InputData>();
            public InputData this[string name]
            {
                get
                {
                    return m_Data[name];
                }
                set
                {
                    m_Data[name] = value;
                }
            }

            public int Count
            {
                get
                {
                    return m_Data.Count;
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public IEnumerator<InputData> GetEnumerator()
            {
                foreach (InputData value in m_Data.Values)
                {
                    yield return value;
                }
            }
        }

        private ISubscriptionManager m_DataCollector;
        private Dictionary<string, SubscriptionInfo> m_Subscriptions = new Dictionary<string, SubscriptionInfo>();

        public DataSubscriber(ISubscriptionManager dataCollector)
        {
            m_DataCollector = dataCollector;
        }

        ~DataSubscriber()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer path only clears the reference; it does not unregister subscriptions.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisconnectInputs();
            }
            m_DataCollector = null;
        }

        public void ConnectInputs(IEnumerable<Variable> inputs, string blockName)
        {
            // A duplicate variable name throws ArgumentException from Dictionary.Add. If any
            // variable fails, the variables before it stay subscribed.
            foreach (var variable in inputs)
            {
                var subscription = m_DataCollector.SubscribeMinMax(variable.Name, blockName, variable.ExcludeFromSubscription);
                if (subscription == null)
                {
                    throw new InputNotAvailableException(variable.Name);
                }

                m_Subscriptions.Add(variable.Name, new SubscriptionInfo(subscription, variable.Identifier));
            }
        }

        public void DisconnectInputs()
        {
            foreach (var value in m_Subscriptions)
            {
                m_DataCollector.Unregister(value.Value.Subscription);
            }

            m_Subscriptions.Clear();
        }

        /// <summary>
        /// Every subscribed name gets an entry even when no data is found: StartTime stays NaN and
        /// both segments stay null.
        /// </summary>
        public CollectedData CollectData(Section section)
        {
            var result = new CollectedData();
            foreach(var item in m_Subscriptions)
            {
                var varName = item.Key;
                var identifier = item.Value.Identifier;

                var data = new InputData(varName);
                result[varName] = data;

                var subscription = item.Value.Subscription as IMinMaxSubscription;

                data.SampleData.YUnit = subscription.YUnit;
                data.SampleData.StartTime = double.NaN;
                data.SampleData.Data = null;
                data.SampleData.AsyncData = null;
                // Time-stamped data wins when it is valid; equidistant data is requested only
                // otherwise. StartTime comes from whichever segment is kept.
                var asyncData = subscription.DataWithTimes(section);
                if (asyncData != null && asyncData.Valid)
                {
                    data.SampleData.StartTime = asyncData.Section.Start;
                    data.SampleData.AsyncData = asyncData;
                }
                else
                {
                    var ydata = subscription.Data(section);
                    if (ydata != null && ydata.Valid)
                    {
                        data.SampleData.StartTime = ydata.Section.Start;
                        data.SampleData.Data = ydata;
                    }
                }
            }

            return result;
        }
    }
}
