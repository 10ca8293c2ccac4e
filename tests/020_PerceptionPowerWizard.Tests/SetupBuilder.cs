using System;
using System.Collections.Generic;
using System.Linq;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.Tests
{
    /// <summary>
    /// Builds diagrams the way the setup's user does: a block, a connector, a measurement method
    /// picked from the factory, the first possible config setup, a free channel for every slot
    /// (as the connection-diagram panels offer them) and a cycle provider.
    /// </summary>
    internal static class SetupBuilder
    {
        internal static readonly PWChannelType[] SlotTypes =
        {
            PWChannelType.Voltage, PWChannelType.Current, PWChannelType.DigitalSpeed,
            PWChannelType.DigitalTorque, PWChannelType.AnalogSpeed, PWChannelType.AnalogTorque,
        };

        internal static TestHardwareProvider Hardware(IPWSetup setup) => setup.PowerWizardHardwareManager.Providers.OfType<TestHardwareProvider>().Single();

        /// <summary>
        /// A new block placed in the diagram, as the editor adds it.
        /// </summary>
        internal static IPWBlock AddBlock(IPWSetup setup)
        {
            IPWBlock block = setup.Diagram.CreateBlock();
            setup.Diagram.Blocks.Add(block);
            return block;
        }

        /// <summary>
        /// An enabled point at a new input of the block ("out" makes an output), as the editor adds it.
        /// </summary>
        internal static IPWMeasurementPoint AddPoint(IPWSetup setup, IPWBlock block, string connectorName, string methodTypeName)
        {
            BlockConnector connector = new BlockConnector(block, connectorName);
            (connectorName == "out" ? block.Outputs : block.Inputs).Add(connector);
            IPWMeasurementPoint point = ((IPWBlockConnector)connector).MeasurementPoint;
            point.Enabled = true;
            IPWMeasurementMethodInfo info = setup.MeasurementMethodFactory.GetAvailableMeasurementMethodInfo().Single(i => i.MeasurementMethodType.Name == methodTypeName);
            point.CreateMeasurementMethod(info, setup.PowerWizardHardwareManager);
            IPWMeasurementMethod method = point.MeasurementMethod;
            method.CreateConfigSetup(method.PossibleConfigSetups.First());
            AssignChannels(setup, method);
            return point;
        }

        internal static void AssignChannels(IPWSetup setup, IPWMeasurementMethod method)
        {
            IPWConfigSetupInfo info = method.ConfigSetup.ConfigSetupInfo;
            foreach (PWChannelType type in SlotTypes)
            {
                int slots = method.ConfigSetup.GetChannels(type, true).Count;
                for (int phase = 1; phase <= slots; phase++)
                {
                    IPWChannel channel = setup.PowerWizardHardwareManager.GetAvailableChannels(info, type, phase).First();
                    if (!SetChannel(info, type, channel, phase))
                    {
                        throw new InvalidOperationException(type + " " + phase);
                    }
                }
            }
        }

        internal static bool SetChannel(IPWConfigSetupInfo info, PWChannelType type, IPWChannel channel, int phase)
        {
            switch (type)
            {
                case PWChannelType.Voltage: return info.SetChannel(channel as IPWVoltageChannel, phase);
                case PWChannelType.Current: return info.SetChannel(channel as IPWCurrentChannel, phase);
                case PWChannelType.DigitalSpeed: return info.SetChannel(channel as IPWDigitalSpeedChannel, phase);
                case PWChannelType.DigitalTorque: return info.SetChannel(channel as IPWDigitalTorqueChannel, phase);
                case PWChannelType.AnalogSpeed: return info.SetChannel(channel as IPWAnalogSpeedChannel, phase);
                default: return info.SetChannel(channel as IPWAnalogTorqueChannel, phase);
            }
        }

        internal static IPWCycleProvider AddCycleProvider<TInfo>(IPWSetup setup, IPWMeasurementPoint point)
            where TInfo : IPWCycleProviderInfo
        {
            IPWCycleProviderManager manager = setup.CycleDetectorManager;
            IPWCycleProvider provider = manager.CreateCycleProvider(manager.AvailableProviders.OfType<TInfo>().First());
            provider.Identifier = "Cycles" + manager.ExistingCycleProviders.Count;
            point.CycleProvider = provider;
            return provider;
        }
    
        /// <summary>
        /// The text of the region an operation opens or closes.
        /// </summary>
        internal static string RegionText(IPWFormulaOperation operation) => ((FakeOperation)operation).Inputs[0].RealTimeExpression;

        /// <summary>
        /// What is wrong with the nesting of a region's RegionStart/RegionEnd pairs: an end whose
        /// text is not that of the start it closes, an end with no start, starts left open.
        /// </summary>
        internal static List<string> RegionFaults(IEnumerable<IPWFormulaOperation> operations)
        {
            List<string> faults = new List<string>();
            Stack<string> open = new Stack<string>();
            foreach (FakeOperation operation in operations)
            {
                if (operation.Formula == PWFormulas.RegionStart)
                {
                    open.Push(RegionText(operation));
                }
                else if (operation.Formula == PWFormulas.RegionEnd)
                {
                    string text = RegionText(operation);
                    if (open.Count == 0)
                    {
                        faults.Add("end without start: " + text);
                    }
                    else if (open.Peek() != text)
                    {
                        faults.Add("'" + open.Pop() + "' closed as '" + text + "'");
                    }
                    else
                    {
                        open.Pop();
                    }
                }
            }
            faults.AddRange(open.Select(text => "left open: " + text));
            return faults;
        }

        /// <summary>
        /// "Name = Formula(inputs)" for each named operation of a region.
        /// </summary>
        internal static List<string> Named(IEnumerable<IPWFormulaOperation> operations)
        {
            return operations.Cast<FakeOperation>().Where(o => o.Formula != PWFormulas.Comment && !string.IsNullOrEmpty(o.Name)).Select(o => o.Name + " = " + o.Expression).ToList();
        }
    }
}
