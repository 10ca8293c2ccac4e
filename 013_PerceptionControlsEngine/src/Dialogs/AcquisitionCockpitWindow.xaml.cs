/*
 * Serves as the WPF window counterpart of the cockpit dialog. It assigns a new view model as
 * DataContext before InitializeComponent, so bindings find it as soon as they are created. When
 * the window closes, it clears the DataContext before disposing that view model.
 */
using Perception.Controls.Engine.ViewModels;
using Perception.Core.Extensions;
using Perception.ILO.Engine;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Perception.Controls.Engine.Dialogs
{
    /// <summary>
    /// Interaction logic for AcquisitionCockpitWindow.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class AcquisitionCockpitWindow : Window
    {
        public AcquisitionCockpitWindow()
        {
            CtrlAcquisitionSystem ctrl = CtrlAcquisitionSystemFactory.Create();
            this.DataContext = new AcquisitionSetupCockpitViewModel(ctrl.AcquisitionSetup, ctrl.AcquisitionSystem);
            InitializeComponent();
            Closed += Frm_Closed;
        }
        
        private void Frm_Closed(object sender, EventArgs e)
        {
            AcquisitionSetupCockpitViewModel vm = DataContext as AcquisitionSetupCockpitViewModel;
            // Clearing the DataContext first detaches the bindings before the view model is
            // disposed.
            DataContext = null;
            vm?.Dispose();
        }
    }
}
