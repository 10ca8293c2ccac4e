/*
 * Checks that running the storage-mode explain command opens a modal form with the expected
 * caption and picture. The command runs on its own STA thread, where a WinForms timer polls for
 * the form, reads its caption and image size into captured locals, and closes it so the modal call
 * can return. The test thread then joins and asserts on those locals.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Perception.ILO.Engine;
using Perception.Controls.Engine.Dialogs;
using Perception.Controls.Engine.ViewModels;
using Xunit;

namespace Perception.Controls.Engine.Tests
{
    public class ExplainStorageModesTests
    {
        /// <summary>
        /// The storage-mode section's explain command opens the modal picture of the storage modes; a user closes it.
        /// </summary>
        [Fact]
        public void ExplainCommandShowsTheStorageModesPicture()
        {
            string caption = null;
            System.Drawing.Size picture = System.Drawing.Size.Empty;
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    // Ticks arrive only while a message loop runs on this thread, which the modal
                    // form supplies once Execute shows it; every 200 ms the handler looks again
                    // until the form exists.
                    var timer = new System.Windows.Forms.Timer { Interval = 200 };
                    timer.Tick += (s, e) =>
                    {
                        StorageModesExplainedForm form = Application.OpenForms.OfType<StorageModesExplainedForm>().FirstOrDefault();
                        if (form == null)
                            return;
                        // Stopping first means no later tick can touch the form after Close.
                        timer.Stop();
                        caption = form.Text;
                        picture = ((PictureBox)form.Controls["pictureBox"]).Image.Size;
                        form.Close();
                    };
                    timer.Start();
                    // Execute is expected to block until the form closes, so the timer is disposed
                    // only after the dialog has gone.
                    using (var vm = new StartDataRecordingViewModel(CtrlAcquisitionSystemFactory.Create().AcquisitionSetup))
                        vm.ExplainStorageModesCommand.Execute(null);
                    timer.Dispose();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            // WinForms forms and timers need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // The 30 second limit fails the test, rather than hanging it, if the form never
            // appears or never closes.
            Assert.True(thread.Join(TimeSpan.FromSeconds(30)));
            Assert.Null(error);
            Assert.Equal(Properties.Resources.IDS_RECORDING_SELECT_CAPTION, caption);
            Assert.Equal(Properties.Resources.StorageModesExplained.Size, picture);
        }
    }
}
