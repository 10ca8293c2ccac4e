using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.Components;
using Perception.Interfaces;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Base of the setpoint map and table components: they show the setpoints the setpoint manager
    /// collects, handing each addition, removal or reset of its list on to their setpoint
    /// processor, and open their setup drop-down from the setup button in the header row.
    /// </summary>
    public abstract class SetpointComponentControl : SheetComponentControl
    {
        private readonly Button btnSetup;
        private IeDriveSetupSheet _eDriveSetupSheet;

        protected SetpointComponentControl()
        {
            btnSetup = new Button
            {
                Dock = DockStyle.Top,
                FlatStyle = FlatStyle.Flat,
                Height = 24,
                Image = Properties.Resources.menu_simple_blue_20x20,
                ImageAlign = ContentAlignment.MiddleLeft,
                Name = "btnSetup"
            };
            ContentPanel.Controls.Add(btnSetup);
            btnSetup.Click += (sender, e) => ShowSetup(btnSetup);

            ((INotifyCollectionChanged)SetpointManager.Instance.Setpoints).CollectionChanged += OnSetpointsChanged;
            Disposed += (sender, e) => ((INotifyCollectionChanged)SetpointManager.Instance.Setpoints).CollectionChanged -= OnSetpointsChanged;
        }

        /// <summary>
        /// The processor the setpoints are handed to.
        /// </summary>
        protected abstract IPWSetpointProcessor SetpointProcessor { get; }

        /// <summary>
        /// Opens the setup drop-down under anchor.
        /// </summary>
        protected abstract void ShowSetup(Control anchor);

        /// <summary>
        /// The data providers of the Power Wizard setup hosted by the setup sheet.
        /// </summary>
        protected IPWDataProvidersSource DataProvidersSource => _eDriveSetupSheet?.PowerWizardSetup?.Diagram as IPWDataProvidersSource;

        public void SetupControl(IeDriveSetupSheet eDriveSetupSheet)
        {
            _eDriveSetupSheet = eDriveSetupSheet;
            ShowAllSetpoints(SetpointProcessor);
        }

        /// <summary>
        /// The processor starts over with the manager's setpoints; an empty list is not handed on (a
        /// processor builds its columns from the first setpoint of a list).
        /// </summary>
        private static void ShowAllSetpoints(IPWSetpointProcessor processor)
        {
            processor.RemoveAllSetpoints();
            if (SetpointManager.Instance.Setpoints.Count > 0)
            {
                processor.AddSetpoints(SetpointManager.Instance.Setpoints.ToList());
            }
        }

        private void OnSetpointsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IPWSetpointProcessor processor = SetpointProcessor;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    processor.AddSetpoints(e.NewItems.Cast<IPWSetpoint>().ToList());
                    break;
                case NotifyCollectionChangedAction.Remove:
                    processor.RemoveSetpoints(e.OldItems.Cast<IPWSetpoint>().ToList());
                    break;
                default:
                    ShowAllSetpoints(processor);
                    break;
            }
        }
    }
}
