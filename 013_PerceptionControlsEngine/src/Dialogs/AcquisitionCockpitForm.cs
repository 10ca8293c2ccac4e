/*
 * Hosts a WPF acquisition setup cockpit control inside a Windows Forms dialog and keeps one shared
 * instance of that dialog. The constructor creates an acquisition controller, builds a view model
 * from its setup and system, and binds it to the hosted control once the designer has built it.
 * Dispose releases that view model along with the form. AcquisitionCockpitHelper keeps the form in
 * a static field and either shows it modelessly or brings it to the front.
 */
using Perception.Controls.Engine.ViewModels;
using Perception.Controls.Generic.Helpers;
using Perception.DXperience;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Perception.Controls.Engine.Dialogs
{
    [ExcludeFromCodeCoverage]
    public partial class AcquisitionCockpitForm : PerceptionForm
    {
        private readonly AcquisitionSetupCockpitViewModel _viewModel;
        private readonly IAcquisitionSetup _acqSetup;

        public AcquisitionCockpitForm()
        {
            CtrlAcquisitionSystem ctrl = CtrlAcquisitionSystemFactory.Create();
            _acqSetup = ctrl.AcquisitionSetup;
            _viewModel = new AcquisitionSetupCockpitViewModel(_acqSetup, ctrl.AcquisitionSystem);

            // This must run before the DataContext assignment below, because elementHost1 and its
            // hosted control are created here. Run earlier, elementHost1 would still be null when
            // its child is read.
            InitializeComponent();

            Text = AcquisitionCockpitHelper.CaptionText;
            (elementHost1.Child as Controls.AcquisitionSetupCockpitControl).DataContext = _viewModel;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            FunctionalIOForm frm = new FunctionalIOForm(CtrlAcquisitionSystemFactory.Create().AcquisitionSystem);
            frm.ShowDialog(this);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            CenterToScreen();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                // The view model is released only on the disposing path, after the designer
                // components.
                _viewModel?.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    [ExcludeFromCodeCoverage]
    public class AcquisitionCockpitHelper
    {
        public static string ButtonText => Properties.Resources.IDS_ACQUISITION_COCKPIT_COMMAND;
        public static string CaptionText => Properties.Resources.IDS_ACQUISITION_COCKPIT_CAPTION;

        private static AcquisitionCockpitForm _cockpitForm = null;

        public static void ShowCockpit(IWin32Window ownerForm)
        {
            Theming.Disable();

            // Closing a modeless form disposes it, so IsDisposed triggers a fresh instance here;
            // otherwise the existing form is reused rather than opening a second one.
            if ((_cockpitForm == null) || _cockpitForm.IsDisposed)
            {
                _cockpitForm = new AcquisitionCockpitForm();
            }
            if (_cockpitForm.Visible)
            {
                // Form is initialized and visible already.
                _cockpitForm.BringToFront();
            }
            else
            {
                // Show is modeless, so this returns at once and the owner stays usable.
                _cockpitForm.Show(ownerForm);
            }
        }

        public static void ShowRecordingModesExplained(IWin32Window ownerForm)
        {
            Theming.Disable();

            StorageModesExplainedForm explainForm = new StorageModesExplainedForm();
            explainForm.ShowDialog(ownerForm);
        }
    }
}
