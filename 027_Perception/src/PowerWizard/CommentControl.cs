namespace Perception.PowerWizard {
	using System;
	using System.Runtime.CompilerServices;
	using Perception.Common.ExtensionMethods;
	using Perception.PowerWizard.Data;
	using Perception.PowerWizard.Interfaces;
	using Perception.PowerWizard.Properties;

	using Perception.Common.Helpers;

	/// <summary>
	///  Displays the comment control.
	/// </summary>
	internal partial class CommentControl : global::System.Windows.Forms.UserControl {
		/// <summary>
		///  The PowerWizard comment handler.
		/// </summary>
		private IPWCommentHandler _powerWizardCommentHandler;

		/// <summary>
		///  The PowerWizard hardware manager.
		/// </summary>
		private IPWHardwareManager _powerWizardHardwareManager;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommentControl"/> class.
		/// </summary>
		public CommentControl() {
			this.InitializeComponent();

			this.SetStyle(global::System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(global::System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(global::System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(global::System.Windows.Forms.ControlStyles.ResizeRedraw, false);

			this.InitUI();
			// Passing nulls disables the control until SetupControl supplies both a comment
			// handler and a hardware manager.
			this.SetupUI(null, null);

			this.Disposed += this.CommentControl_Disposed;

			this.HookUIControls();
		}

		/// <summary>
		///  Gets the create parameters with composited painting enabled.
		/// </summary>
		protected override global::System.Windows.Forms.CreateParams CreateParams {
			get {
				global::System.Windows.Forms.CreateParams createParams = base.CreateParams;
				// WS_EX_COMPOSITED paints this window and all its children in one double-buffered
				// pass, which avoids flicker when the labels are redrawn over a transparent
				// background.
				createParams.ExStyle |= 0x02000000; // WS_EX_COMPOSITED
				return createParams;
			}
		}

		/// <summary>
		/// Handles the CommentControl's Disposed event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void CommentControl_Disposed(object sender, EventArgs e) {
			// Cleanup runs before unhooking, and the handler and manager are released last.
			// Setting them to null removes this control's PropertyChanged subscriptions, so the
			// handler and manager no longer reference a disposed control.
			this.CleanupUI();

			this.UnhookUIControls();

			this.SetPowerWizardHardwareManager(null);
			this.SetPowerWizardCommentHandler(null);
		}

		/// <summary>
		///  Setup the comment control from the PowerWizard setup.
		/// </summary>
		/// <param name="powerWizardSetup">The PowerWizard setup.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void SetupControl(IPWSetup powerWizardSetup) {
			// A null setup clears both references and disables the control through SetupUI.
			this.SetPowerWizardCommentHandler(powerWizardSetup?.PowerWizardCommentHandler);
			this.SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);

			this.SetupUI(this._powerWizardCommentHandler, this._powerWizardHardwareManager);
		}

		/// <summary>
		/// Set the PowerWizard comment handler.
		/// </summary>
		/// <param name="powerWizardCommentHandler">The PowerWizard comment handler.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void SetPowerWizardCommentHandler(IPWCommentHandler powerWizardCommentHandler) {
			// The old handler is unhooked before it is replaced, so its events stop reaching this
			// control. Passing the same instance again unhooks it and then hooks it again, so it
			// never ends up subscribed twice.
			this.UnhookPowerWizardCommentHandler(this._powerWizardCommentHandler);

			this._powerWizardCommentHandler = powerWizardCommentHandler;

			this.HookPowerWizardCommentHandler(this._powerWizardCommentHandler);
		}

		/// <summary>
		/// Set the PowerWizard hardware manager.
		/// </summary>
		/// <param name="powerWizardHardwareManager">The PowerWizard hardware manager.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager) {
			this.UnhookPowerWizardHardwareManager(this._powerWizardHardwareManager);

			this._powerWizardHardwareManager = powerWizardHardwareManager;

			this.HookPowerWizardHardwareManager(this._powerWizardHardwareManager);
		}

		/// <summary>
		///  Setup the user interface.
		/// </summary>
		/// <param name="powerWizardCommentHandler">The PowerWizard comment handler.</param>
		/// <param name="powerWizardHardwareManager">The PowerWizard hardware manager.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void SetupUI(IPWCommentHandler powerWizardCommentHandler, IPWHardwareManager powerWizardHardwareManager) {
			//This method invokes the UI to set the panel's UI components
			UIInvokers.InvokeOnUI(this, () => {
				// The control is enabled only when both handler and manager are present. If either
				// is missing, the state already on screen for the other is left as it is.
				this.Enabled = (powerWizardCommentHandler != null) && (powerWizardHardwareManager != null);

				if (powerWizardHardwareManager != null) {
					this.SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState);
				}

				if (powerWizardCommentHandler != null) {
					this.SetCommentUI(powerWizardCommentHandler.Comment);
				}
			});
		}

		/// <summary>
		///  Initialize the user interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void InitUI() {
			//This method invokes the UI to reset the panel's UI components
			UIInvokers.InvokeOnUI(this, () => {
				this.tllComment.ForeColor = global::System.Drawing.Color.White;
				this.tllComment.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
				this.tllComment.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;

				toolTip.SetToolTip(this.tllComment, Resources.IDS_TOOLTIP_COMMENT);
				toolTip.SetToolTip(this.cbtbComment, Resources.IDS_TOOLTIP_COMMENT);
			});
		}

		/// <summary>
		///  Cleanup the user interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void CleanupUI() {
			//This method invokes the UI to reset the panel's UI components
			UIInvokers.InvokeOnUI(this, () => {
				this.cbtbComment.CommentDataSource = null;
			});
		}

		/// <summary>
		/// Set the acquisition state.
		/// </summary>
		/// <param name="acquisitionState">The acquisition state.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void SetAcquisitionStateUI(PWAcquisitionState acquisitionState) {
			UIInvokers.InvokeOnUI(this, () => {
				// The comment can only be edited while acquisition is idle, so a running
				// recording's comment cannot change under it.
				bool isAcquisitionIdle = acquisitionState == PWAcquisitionState.Idle;

				this.cbtbComment.Enabled = isAcquisitionIdle;

				if (isAcquisitionIdle) {
					this.tllComment.Text = Resources.IDS_NEXT_EXPERIMENT_COMMENT;
				} else if ((acquisitionState == PWAcquisitionState.Record) || (acquisitionState == PWAcquisitionState.Starting)) {
					this.tllComment.Text = Resources.IDS_CURRENT_EXPERIMENT_COMMENT;
				} else {
					this.tllComment.Text = Resources.IDS_NEXT_EXPERIMENT_COMMENT;
				}
			});
		}

		/// <summary>
		///  Set the comment text box.
		/// </summary>
		/// <param name="comment">The comment.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void SetCommentUI(string comment) {
			//This method invokes the UI to set the panel's UI components
			UIInvokers.InvokeOnUI(this, () => {
				// Typing raises TextChanged, which writes the comment to the handler, which raises
				// PropertyChanged and comes back here with the same text. This check ends that
				// round trip, so the box is not reassigned while the user is typing.
				if (this.cbtbComment.Text != comment) {
					this.cbtbComment.Text = comment;
				}
			});
		}

		/// <summary>
		/// Hook the PowerWizard comment handler's property changed event.
		/// </summary>
		/// <param name="powerWizardCommentHandler">The PowerWizard comment handler.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void HookPowerWizardCommentHandler(IPWCommentHandler powerWizardCommentHandler) {
			// Only handlers that implement INotifyPropertyChanged get live updates. Any other
			// handler is read once, in SetupUI.
			if (powerWizardCommentHandler is global::System.ComponentModel.INotifyPropertyChanged notifyPropertyChanged) {
				notifyPropertyChanged.PropertyChanged += this.OnPowerWizardCommentHandlerPropertyChanged;
			}
		}

		/// <summary>
		/// Remove the hook from the PowerWizard comment handler's property changed event.
		/// </summary>
		/// <param name="powerWizardCommentHandler">The PowerWizard comment handler.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void UnhookPowerWizardCommentHandler(IPWCommentHandler powerWizardCommentHandler) {
			if (powerWizardCommentHandler is global::System.ComponentModel.INotifyPropertyChanged notifyPropertyChanged) {
				notifyPropertyChanged.PropertyChanged -= this.OnPowerWizardCommentHandlerPropertyChanged;
			}
		}

		/// <summary>
		/// Hook the PowerWizard hardware manager's property changed event.
		/// </summary>
		/// <param name="powerWizardHardwareManager">The PowerWizard hardware manager.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager) {
			if(powerWizardHardwareManager is global::System.ComponentModel.INotifyPropertyChanged notifyPropertyChanged) {
				notifyPropertyChanged.PropertyChanged += this.NotifyPowerWizardHardwareManager_PropertyChanged;
			}
		}

		/// <summary>
		/// Remove the hook from the PowerWizard hardware manager's property changed event.
		/// </summary>
		/// <param name="powerWizardHardwareManager">The PowerWizard hardware manager.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager) {
			if(powerWizardHardwareManager is global::System.ComponentModel.INotifyPropertyChanged notifyPropertyChanged) {
				notifyPropertyChanged.PropertyChanged -= this.NotifyPowerWizardHardwareManager_PropertyChanged;
			}
		}

		/// <summary>
		/// Hook into the UI controls in the CommentControl.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void HookUIControls() {
			this.cbtbComment.TextChanged += this.cbtbComment_TextChanged;
		}

		/// <summary>
		/// Unhook the UI controls in the CommentControl.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void UnhookUIControls() {
			this.cbtbComment.TextChanged -= this.cbtbComment_TextChanged;
		}

		/// <summary>
		/// Called when the PowerWizard comment handler is changed.
		/// </summary>
		/// <param name="sender">The event sender. Typically an IPWCommentHandler.</param>
		/// <param name="e">The event data. Contains the name of the property.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void OnPowerWizardCommentHandlerPropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e) {
			switch(e.PropertyName) {
				case nameof(IPWCommentHandler.Comment):
					// The comment is read from the sender rather than from the field, so the event
					// always reports the object that raised it.
					if(sender is IPWCommentHandler powerWizardCommentHandler) {
						this.SetCommentUI(powerWizardCommentHandler.Comment);
					}
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Called when the PowerWizardHardwareManager changes.
		/// </summary>
		/// <param name="sender">The event sender. Typically an IPWHardwareManager.</param>
		/// <param name="e">The event data. Contains the name of the property.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void NotifyPowerWizardHardwareManager_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e) {
			switch(e.PropertyName) {
				case nameof(IPWHardwareManager.AcquisitionState):
					if(sender is IPWHardwareManager powerWizardHardwareManager) {
						this.SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState);
					}
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Handles the comment text box's TextChanged event.
		/// </summary>
		/// <param name="sender">The event sender. Typically a PlaceholderCommentTextBox.</param>
		/// <param name="e">The event data.</param>
		private void cbtbComment_TextChanged(object sender, EventArgs e) {
			// The field is copied once so the null check and the write use the same instance. With
			// no handler, edits stay in the box and are not stored.
			IPWCommentHandler powerWizardCommentHandler = this._powerWizardCommentHandler;
			if(powerWizardCommentHandler == null) {
				return;
			}

			powerWizardCommentHandler.Comment = this.cbtbComment.Text;
		}
	}
}
