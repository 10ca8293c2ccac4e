/*
 * A drop-down setup control whose list of selectable data providers merges three sources, in this
 * order. First come the async providers, then signal providers of type CAN, Temperature or RTFDB,
 * then one SetpointValueDataProvider for each value of every setpoint that SetpointManager holds.
 * Each candidate is added only if the list holds no match under DataProviderComparor(false), so on
 * a duplicate the earlier source wins. How the list is shown is left to the
 * DataProviderDropDownSetupControl base.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data;

#endregion using

namespace Perception.PowerWizard
{
    internal class SetpointTableDropDownSetupControl :
        DataProviderDropDownSetupControl
    {
        #region construction, destruction and initialization

        #region public

        /// <summary>
        /// Passes null for both arguments. With a null source, GetAvailableDataProviders returns
        /// null instead of a list.
        /// </summary>
        public SetpointTableDropDownSetupControl()
            : this(null, null)
        {
        }

        public SetpointTableDropDownSetupControl(
            IPWDataProvidersSetup dataProvidersSetup,
            IPWDataProvidersSource dataProvidersSource)
            : base(dataProvidersSetup, dataProvidersSource)
        {
            // Runs after the base constructor has received both arguments.
            InitializeComponent();
        }

        #endregion public

        #endregion construction, destruction and initialization

        #region DataProviderDropDownSetupControl overrides

        /// <summary>
        /// Get the available datasources from the data sources manager
        /// </summary>
        protected override IReadOnlyList<IPWDataProvider> GetAvailableDataProviders(
            IPWDataProvidersSource dataProvidersSource)
        {
            // A null source yields null, not an empty list, so the later null-conditional reads of
            // dataProvidersSource never actually see null.
            if (dataProvidersSource == null)
            {
                return null;
            }
            var availableDataProviders = new List<IPWDataProvider>();

            var asyncDataProviders = dataProvidersSource?.AvailableAsyncDataProviders;
            if (asyncDataProviders != null && asyncDataProviders.Count > 0)
            {
                foreach (var dr in asyncDataProviders)
                {
                    // Contains with a comparer scans the whole list and creates a new comparer for
                    // each candidate, so the cost grows with the square of the number of
                    // providers.
                    if (!availableDataProviders.Contains(dr,
                            new DataProviderComparor(false)))
                    {
                        availableDataProviders.Add(dr);
                    }
                }
            }

            var availableDataSources = dataProvidersSource?.AvailableSignalDataProviders;
            if (availableDataSources != null)
            {
                foreach (var ds in availableDataSources)
                {
                    //Could be null, when the data source manager setup could not be done due to to invalid meas conf !
                    if (ds == null)
                    {
                        continue;
                    }

                    //Only show DC datatypes. NOTE: This should never be the save, because
                    //                              commands dont allow invalid datatypes to
                    //                              be selected in the first place !
                    if (ds.SignalType != PWSignalType.CAN &&
                        ds.SignalType != PWSignalType.Temperature &&
                        ds.SignalType != PWSignalType.RTFDB)
                    {
                        // Signals of any other type are dropped, even when no other provider in
                        // the list matches them.
                        continue;
                    }

                    if (!availableDataProviders.Contains(ds,
                            new DataProviderComparor(false)))
                    {
                        availableDataProviders.Add(ds);
                    }
                }
            }

            // Setpoints are added last, so a setpoint value that matches an async or signal
            // provider under the comparer is left out.
            var setpoints = SetpointManager.Instance.Setpoints;
            if (setpoints != null)
            {
                foreach (var setpoint in setpoints)
                {
                    // Null setpoints, and setpoints without values, contribute nothing.
                    if (setpoint?.Values == null)
                    {
                        continue;
                    }

                    foreach (var singleSetpoint in setpoint.Values)
                    {
                        // A new provider is built from only the value's name and unit on every
                        // call. Two values with the same name and unit count as duplicates only if
                        // DataProviderComparor judges them equal.
                        var dataProvider = new SetpointValueDataProvider(
                            singleSetpoint.Name,
                            singleSetpoint.Unit);

                        if (!availableDataProviders.Contains(dataProvider,
                                new DataProviderComparor(false)))
                        {
                            availableDataProviders.Add(dataProvider);
                        }
                    }
                }
            }

            // The result is a new list on each call, possibly empty, built in the insertion order
            // described above.
            return availableDataProviders;
        }

        #endregion DataProviderDropDownSetupControl overrides

        #region component designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(
                typeof(SetpointTableDropDownSetupControl));
            SuspendLayout();
            // 
            // SetpointTableDropDownSetupControl
            // 
            tvDataSources.LineColor = System.Drawing.Color.Black;
            resources.ApplyResources(this, "$this");
            Name = "SetpointTableDropDownSetupControl";
            ResumeLayout(false);
        }

        #endregion component designer generated code
    }
}
