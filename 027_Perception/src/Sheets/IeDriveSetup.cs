using System;
using System.Collections.Generic;
using Perception.Sheets.eDrive;

namespace Perception.Sheets
{
    /// <summary>
    /// The eDrive setup as RPC clients reach it (PowerWizardRPC): live values, the classic numeric and
    /// text configuration, the comment, actions, and the Power Wizard's own ("creator") values and
    /// strings; and the deployment of its formulas. The sheet hands each call on to its setup
    /// control.
    /// </summary>
    public interface IeDriveSetup
    {
        event EventHandler DeploymentStarted;

        event EventHandler DeploymentFinished;

        eDriveCallBackResult GetValues(out List<eDriveKeys> keys, out List<object> values);

        eDriveCallBackResult GetConfiguration(out List<eDriveConfigKey> keys, out List<double> values);

        eDriveCallBackResult SetConfiguration(List<eDriveConfigKey> keys, List<double> values);

        eDriveCallBackResult GetConfigurationStrings(out List<eDriveConfigStringKey> keys, out List<string> values);

        eDriveCallBackResult SetConfigurationStrings(List<eDriveConfigStringKey> keys, List<string> values);

        eDriveCallBackResult GetComment(out string comment);

        eDriveCallBackResult SetComment(string comment);

        eDriveCallBackResult PerformAction(eDriveActions action, ref object value);

        eDriveCallBackResult GetCreatorValues(out List<string> keys, out List<double> values);

        eDriveCallBackResult GetCreatorConfigurationStrings(out List<string> keys, out List<string> values);

        eDriveCallBackResult SetCreatorConfigurationStrings(List<string> keys, List<string> values);
    }
}
