#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Timers;
using Perception.Interfaces;
using Perception.Serialization;
using Perception.Win32;
using Timer = System.Timers.Timer;

#endregion

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>
    /// Connects the configured variables to subscriptions and passes each announced slice to a
    /// Synchronizer. It also runs a one-shot timeout timer that is re-armed after every
    /// Synchronize.
    /// </summary>
    internal abstract class SynchronizationBlock : ISynchronizationBlock, IDisposable
    {

        #region Inner types


        /// <summary>
        /// Only Disabled and Dynamic create this type, and SetConfiguration rejects any other
        /// implementation.
        /// </summary>
        private class Configuration : ISynchronizationBlockConfiguration
        {
            private List<Variable> m_Variables = new List<Variable>();

            internal void AddVariable(Variable variable)
            {
                m_Variables.Add(variable);
            }

            internal IEnumerable<Variable> Variables
            {
                get
                {
                    // Each enumeration yields fresh copies, so callers cannot alter the stored
                    // variables. Every Count() call builds those copies again.
                    foreach (Variable variable in m_Variables)
                    {
                        yield return new Variable(variable.Name, variable.Identifier, variable.WaveForm, variable.CreateDataSource, variable.ExcludeFromSubscription);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// An empty configuration: ConnectInputs subscribes nothing and Start starts no timer.
        /// </summary>
        public static ISynchronizationBlockConfiguration Disabled()
        {
            return SynchronizationBlock.Dynamic(new List<Variable>());
        }

        public static ISynchronizationBlockConfiguration Dynamic(List<Variable> variables)
        {
            var config = new Configuration();
            foreach (var variable in variables)
            {
                config.AddVariable(variable);
            }
            return config;
        }

        protected IVariableStore VariableStore { get; private set; }

        protected ISubscriptionManager SubscriptionManager { get; private set; }

        // Constructor
        public SynchronizationBlock(string name, string rootName)
        {
            Name = name;
            RootName = rootName;
        }

        ~SynchronizationBlock()
        {
            percLib32.PERC_ASSERT_FAILURE_MSG(String.Format("Finalizer called on SynchronizationBlock {0}", this.Name));
            Dispose(false);
        }

        #region IDisposable Implementation

        // Dispose of this object.
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            // Only dispose managed objects if the flag is true
            {
                // Do not invoke this on finalizer thread since it is possible that unmanaged code
                // elsewhere has already been finalized
                Stop();

                RemoveSynchronizedOutputVariables();
                DisconnectInputs();
                ConfigurationChanged = null;
                CalculateTimeOut = null;
            }
        }

        private bool m_Disposed;

        // Called by external objects
        public void Dispose()
        {
            // A second Dispose only asserts and is otherwise ignored.
            percLib32.PERC_ASSERT_ERROR(!m_Disposed, String.Format("SynchronizationBlock {0} already disposed", this.Name));
            if (!m_Disposed)
            {
                m_Disposed = true;
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        #endregion

        // Properties
        public string Name { get; private set; }

        public string RootName { get; private set; }

        // Properties
        public VariableStoreVariables Variables
        {
            get { return VariableStore.Get(Name); }
        }

        // Methods

        // Create
        //
        //      Purpose: Stores the subscription manager and the variable store used by this SynchronizationBlock.
        public void Create(ISubscriptionManager subscriptionManager, IVariableStore variableStore)
        {
            VariableStore = variableStore;
            SubscriptionManager = subscriptionManager;
        }

        // Configure
        //
        //      Purpose: To interface to this SynchronizationBlock.
        //
        //      Usage: This SynchronizationBlock is configured and initialized from the UI.  A prerequisite is that the
        //               SynchronizationBlock is not currently processing data (not in 'busy' state).
        //
        // Preconditions: SynchronizationBlock is not 'busy'.
        public void Configure(ISynchronizationBlockConfiguration configuration)
        {
            // Order matters. The old synchronizer removes its outputs before the new configuration
            // is stored and the new outputs are created, and listeners are told last. Inputs are
            // not reconnected here, so ConnectInputs has to follow.
            RemoveSynchronizedOutputVariables();
            SetConfiguration(configuration);
            CreateSynchronizedOutputVariables();
            OnConfigurationChanged();
        }

        // ConnectInputs
        //
        //      Purpose: To establish connections to the input wires of this SynchronizationBlock.
        //
        //      Usage: The SynchronizationBlock establishes the required connections declaratively, according to the
        //             configuration established by the Configure command. 
        //
        // Preconditions: SynchronizationBlock must be configured
        //
        // Postconditions: The required connections will be established.
        public void ConnectInputs()
        {
            // Always drops the previous collector first, so repeated calls do not stack
            // subscriptions.
            DisconnectInputs();
            // Only connect to video server if there are variables that use input data sources
            if (m_Configuration != null && m_Configuration.Variables.Count() > 0)
            {
                m_DataCollector = new DataSubscriber(this.SubscriptionManager);
                m_DataCollector.ConnectInputs(m_Configuration.Variables, this.Name);
            }
        }

        private Timer m_Updater_Timer;

        // Start
        //
        //      Purpose: To start the timeout timer of this SynchronizationBlock.
        //
        // Preconditions: Configuration is completed successfully, while not in 'busy' state.
        public void Start()
        {
            StartUpdateTimer();
        }

        /// <summary>
        /// The timer is stopped while a slice is processed and restarted afterwards.
        /// CalculateTimeOut therefore fires only after TIMEOUTTIME passes with no slice.
        /// averageValues selects the slice mean instead of the latest value.
        /// </summary>
        public void Synchronize(Section section, bool averageValues)
        {
            if (m_Updater_Timer != null) m_Updater_Timer.Stop();

            var watch = new Stopwatch();
            watch.Start();

            if (m_Configuration.Variables.Count() > 0)
            {
                var dataCollector = m_DataCollector;
                DataSubscriber.CollectedData data = dataCollector?.CollectData(section);

                if (data != null && data.Count > 0)
                {
                    m_Synchronizer?.Process(section, data, averageValues);
                }
            }

            watch.Stop();
            if (watch.ElapsedMilliseconds > 0) { percLib32.PERC_LOG($"GetAsyncRTFDBValues: source timer, took {watch.ElapsedMilliseconds} ms", percLib32.PercLogCategory.ePerfDiag); }

            if (m_Updater_Timer != null) m_Updater_Timer.Start();
        }

        // GetSynchronizedOutput
        //
        //      Purpose: To obtain the collated input data.
        //
        //      Usage: This function returns a timestamped and synchronised set of values for all the input data
        public void GetSynchronizedOutput(out Double timeStamp, out List<Double> values, out List<String> names)
        {
            // Before configuration, the result is a NaN timestamp and empty lists.
            if (this.m_Synchronizer == null)
            {
                timeStamp = Double.NaN;
                values = new List<Double>();
                names = new List<String>();
                return;
            }
            percLib32.PERC_LOG("GetAsyncRTFDBValues: Sink request", percLib32.PercLogCategory.ePerfDiag);
            this.m_Synchronizer.GetOutput(out timeStamp, out values, out names);
        }

        // Stop
        //
        //      Purpose: To stop the timeout timer of this SynchronizationBlock.
        //
        // Preconditions: SynchronizationBlock is running.
        public void Stop()
        {
            StopUpdateTimer();
        }

        // DisconnectInputs
        //
        //      Purpose: To disconnect from input data.
        //
        //      Usage: Declarative.
        //
        // Preconditions: Input wires are currently connected.
        //
        // Postconditions: Input wires are disconnected.
        public void DisconnectInputs()
        {
            if (m_DataCollector != null)
            {
                m_DataCollector.DisconnectInputs();
                m_DataCollector.Dispose();
                m_DataCollector = null;
            }
        }

        internal const long TIMEOUTTIME = 3000; // 3 seconds, in mS
        private Configuration m_Configuration = new Configuration();
        private DataSubscriber m_DataCollector;
        private Synchronizer m_Synchronizer;

        // SetConfiguration
        //
        //      Purpose: Establishes configuration for this SynchronizationBlock.
        //
        //      Usage: See Configure.
        //
        // Preconditions: Parameter is not null.
        //
        // Postconditions: Configuration is set.
        private void SetConfiguration(ISynchronizationBlockConfiguration configuration)
        {
            var config = configuration as Configuration;
            if (config == null) throw new ArgumentException();
            m_Configuration = config;
        }

        // RemoveSynchronizedOutputVariables
        //
        //      Purpose: To remove old output variables before creating new ones.
        //
        // Preconditions: Not busy.
        //
        // Postconditions: All output variables are removed from the VideoServer, free memory etc.

        private void RemoveSynchronizedOutputVariables()
        {
            if (m_Synchronizer != null)
            {
                m_Synchronizer.Dispose();
                m_Synchronizer = null;
            }
        }

        // CreateSynchronizedOutputVariables
        //
        //      Purpose: To create algorithm output variables in VideoServer.
        private void CreateSynchronizedOutputVariables()
        {
            // The fresh synchronizer's RemoveOutputVariables only resets its timestamp, because it
            // holds no outputs yet.
            if (m_Synchronizer != null)
            {
                m_Synchronizer.Dispose();
            }
            m_Synchronizer = new Synchronizer(this.Name, this.RootName, this.VariableStore);
            m_Synchronizer.RemoveOutputVariables();
            m_Synchronizer.Configure(m_Configuration.Variables);
        }

        protected void ClearSynchronizedOutputVariables()
        {
            if (this.m_Synchronizer == null) return;
            this.m_Synchronizer.ClearOutputVariables();
        }

        // Events
        public event ConfigurationChangedEventHandler ConfigurationChanged;

        public event CalculateTimeOutEventHandler CalculateTimeOut;

        // OnConfigurationChanged
        //
        //      Purpose: Raise the ConfigurationChanged event.
        //
        // Preconditions: SynchronizationBlock is configured.
        //
        // Postconditions: Any listeners for ConfigurationChanged events are informed.
        protected virtual void OnConfigurationChanged()
        {
            if (ConfigurationChanged != null)
            {
                ConfigurationChanged(this);
            }
        }

        protected virtual void OnCalculateTimeOut()
        {
            if (CalculateTimeOut != null)
            {
                CalculateTimeOut(this);
            }
        }

        // RemoveVariable
        //
        //      Purpose: To remove a specified variable from the variable store
        protected void RemoveVariable(OutputVariableBase variable)
        {
            if (VariableStore != null)
                VariableStore.Remove(variable);
        }

        // ClearVariable
        //
        //      Purpose: To clear a specified variable
        protected void ClearVariable(OutputVariableBase variable)
        {
            if (variable != null)
                variable.Clear();
        }

        /// <summary>
        /// The handler is detached before the timer is stopped and disposed.
        /// </summary>
        private void StopUpdateTimer()
        {
            if (this.m_Updater_Timer != null)
            {
                this.m_Updater_Timer.Elapsed -= m_Updater_Timer_Elapsed;
                this.m_Updater_Timer.Stop();
                this.m_Updater_Timer.Dispose();
            }
            m_Updater_Timer = null;
        }

        private void StartUpdateTimer()
        {
            // No timer is created when there are no variables, and a second Start keeps the
            // running timer.
            if (m_Configuration.Variables.Count() <= 0) return;
            if (this.m_Updater_Timer != null) return;

            // AutoReset false makes the timer fire once. Only Synchronize re-arms it.
            this.m_Updater_Timer = new Timer { AutoReset = false, Interval = TIMEOUTTIME };
            this.m_Updater_Timer.Elapsed += m_Updater_Timer_Elapsed;
            // enable for "timeout" invocation of conversion database calculation
            this.m_Updater_Timer.Start();
        }

        private void m_Updater_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            OnCalculateTimeOut();
        }
    }
}
