/*
 * Review-mode line plot that creates its cursor and window-selection dialog view models on first
 * access. It stops handing them out once disposal starts and disposes them along with itself.
 */
using System;
using System.Windows;
using Perception.Common;
using Perception.Core.Extensions;
using Perception.SpectralDisplay.Data.ViewModel.LinePlot.Dialogs;


namespace Perception.SpectralDisplay.Data.ViewModel.LinePlot
{
    public class ReviewLinePlotViewModel : BaseLinePlotViewModel
    {
        private CursorDialogViewModel _cursorDialogViewModel;
        private WindowSelectionDialogViewModel _windowSelectionDialogViewModel;
        public ReviewLinePlotViewModel(VisualizationViewModel model) : base(model)
        {
        }

        protected override void DisposeInternal(Boolean disposing)
        {
            if (disposing)
            {
                // Dispose IDisposable fields
                _cursorDialogViewModel?.Dispose();
                // Fields are cleared after disposal, and the getters return null once disposing,
                // so no caller receives a disposed dialog.
                _cursorDialogViewModel = null;
                _windowSelectionDialogViewModel?.Dispose();
                _windowSelectionDialogViewModel = null;
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Uses Hidden rather than Collapsed, so the label keeps its layout space when there is no
        /// linked display name.
        /// </summary>
        public override Visibility ShowLindedDisplayLabel => string.IsNullOrEmpty(LinkedDisplayName) ? Visibility.Hidden : Visibility.Visible;

        public override CursorDialogViewModel CursorDialogViewModel
        {
            get
            {
                if (IsDisposed || IsDisposing) { return null; }

                // Created once and cached; the cursor dialog receives this view model.
                return _cursorDialogViewModel ?? (_cursorDialogViewModel = new CursorDialogViewModel(this));
            }
        }

        public override WindowSelectionDialogViewModel WindowSelectionDialogViewModel
        {
            get
            {
                if (IsDisposed || IsDisposing) { return null; }

                // Built from the model's spectral setup on first access and cached.
                return _windowSelectionDialogViewModel ?? (_windowSelectionDialogViewModel = new WindowSelectionDialogViewModel(_model.SpectralSetup));
            }
        }
    }
}
