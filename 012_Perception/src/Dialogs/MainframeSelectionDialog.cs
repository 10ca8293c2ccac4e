/*
 * Shows the mainframes of the acquisition configuration as a list of selectable items, and each
 * item keeps its CfgMainFrame in Tag. The constructor attaches handlers to the configuration's
 * events, then fills the list and the info label. Those handlers may run on other threads, so they
 * re-post themselves through BeginInvoke and then add, remove or refresh items on the UI thread.
 * UpdateMainframe decides each item's text, enabled state and check state. The public properties
 * read the mainframes back from the item Tags.
 */
using Perception;
using Perception.Controls;
using Perception.DXperience;
using Perception.EngineCommon;
using Perception.ILO.Engine;
using Perception.Properties;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Dialogs
{
	internal class MainframeSelectionDialog : PerceptionForm
	{
		private CfgMainFrames m_Configuration;

		private bool m_bAlreadyDisposed;

		private IContainer components;

		private Button btnRescan;

		private Button btnOk;

		private Button btnCancel;

		private Panel pnlBottom;

		private MultiSelectList m_lstMainframes;

		private Panel pnlTop;

		private Label lblInfo;

		private Label lblMainframes;

		public int MainFrameCount => m_lstMainframes.Controls.Count;

		public CfgMainFrame[] MainFrames => GetMainFrames();

		public CfgMainFrame[] SelectedMainFrames => GetSelectedMainFrames();

		public MainframeSelectionDialog()
		{
			InitializeComponent();
			// The security key option decides whether the list is put into multi-select mode.
			bool multiSelect = SecurityKeyHelper.Instance.OptionAllowed(4);
			Text = Resources.IDS_MAINFRAME_SELECTION_TITLE;
			m_lstMainframes.SetMultiSelect(multiSelect);
			m_Configuration = GlobalManager.Instance.AcquisitionSystem.Configuration;
			// With no configuration, nothing is subscribed, the list stays empty and the info text
			// reports that no mainframes are available.
			if (m_Configuration != null)
			{
				// Handlers are attached before AddMainframes, which may start a scan, so that
				// mainframes reported through MainFrameAdded reach the list.
				m_Configuration.MainFrameAdded += Configuration_MainFrameAdded;
				m_Configuration.MainFrameRemoved += Configuration_MainFrameRemoved;
				m_Configuration.MainframeFree += m_Configuration_MainframeFree;
				m_Configuration.MainframeOccupied += m_Configuration_MainframeOccupied;
				m_Configuration.MainframeChanged += Configuration_MainframeChanged;
			}
			AddMainframes();
			SetInfoText();
		}

		private void AddMainframes()
		{
			if (m_Configuration != null)
			{
				// The list is cleared and rebuilt, so calling this again does not duplicate items.
				m_lstMainframes.Controls.Clear();
				if (m_Configuration.Count > 0)
				{
					foreach (CfgMainFrame item in m_Configuration)
					{
						AddMainFrame(item);
					}
				}
				else
				{
					// With nothing configured yet, a scan is started instead, and any results
					// arrive through Configuration_MainFrameAdded.
					m_Configuration.ScanForMainframes();
				}
				// Makes sure one item starts checked if none was checked by UpdateMainframe.
				CheckMainFrameItem();
			}
		}

		private void SetInfoText()
		{
			if (MainFrameCount > 0)
			{
				lblInfo.Text = Resources.IDS_MAINFRAME_SELECTION_INFO_AVAILABLE;
			}
			else
			{
				lblInfo.Text = Resources.IDS_MAINFRAME_SELECTION_INFO_NOTAVAILABLE;
			}
		}

		/// <summary>
		/// Returns as soon as any item is checked; otherwise it checks the first enabled CheckBox
		/// or RadioButton. Example: if A is disabled because another user holds it and B is free,
		/// then B gets checked.
		/// </summary>
		private void CheckMainFrameItem()
		{
			bool flag = false;
			foreach (ButtonBase item in m_lstMainframes.CheckedItems)
			{
				flag = true;
				break;
			}
			if (flag)
			{
				return;
			}
			foreach (object current in m_lstMainframes.Controls)
			{
				ButtonBase buttonBase = (Control)current as ButtonBase;
				if (buttonBase != null && buttonBase.Enabled)
				{
					if (buttonBase is CheckBox)
					{
						(buttonBase as CheckBox).Checked = true;
						return;
					}
					if (buttonBase is RadioButton)
					{
						(buttonBase as RadioButton).Checked = true;
						return;
					}
				}
			}
		}

		private CfgMainFrame[] GetMainFrames()
		{
			// MainFrameCount is only the starting capacity; controls whose Tag is not a
			// CfgMainFrame are skipped.
			List<CfgMainFrame> list = new List<CfgMainFrame>(MainFrameCount);
			foreach (Control control in m_lstMainframes.Controls)
			{
				if (control.Tag is CfgMainFrame)
				{
					list.Add(control.Tag as CfgMainFrame);
				}
			}
			return list.ToArray();
		}

		private CfgMainFrame[] GetSelectedMainFrames()
		{
			// The 5 is only an initial capacity; the list grows as needed.
			List<CfgMainFrame> list = new List<CfgMainFrame>(5);
			foreach (ButtonBase checkedItem in m_lstMainframes.CheckedItems)
			{
				if (checkedItem.Tag is CfgMainFrame)
				{
					list.Add(checkedItem.Tag as CfgMainFrame);
				}
			}
			return list.ToArray();
		}

		private void AddMainFrame(CfgMainFrame MainFrame)
		{
			// Null entries and entries marked for deletion get no item.
			if (MainFrame != null && MainFrame.CommunicationStatus != CfgStatus.DeleteRequest)
			{
				ButtonBase buttonBase = m_lstMainframes.AddItem();
				buttonBase.UseMnemonic = false;
				buttonBase.Tag = MainFrame;
				UpdateMainframe(buttonBase);
			}
		}

		private void RemoveMainFrame(CfgMainFrame MainFrame)
		{
			try
			{
				foreach (Control control in m_lstMainframes.Controls)
				{
					// Matches by reference and removes only the first match. Exceptions are
					// reported through the assert helper and are not passed on.
					if (control.Tag != null && MainFrame == (control.Tag as CfgMainFrame))
					{
						m_lstMainframes.RemoveItem(control as ButtonBase);
						break;
					}
				}
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}
		}

		private ButtonBase FindMainframeControl(CfgMainFrame Mainframe)
		{
			foreach (Control control in m_lstMainframes.Controls)
			{
				// Matches with ComObjectsEqual rather than by reference. It returns null when no
				// item matches, and UpdateMainframe ignores null.
				if (EngineHelper.ComObjectsEqual(control.Tag as CfgMainFrame, Mainframe))
				{
					return control as ButtonBase;
				}
			}
			return null;
		}

		private void UpdateCurrentMainframes()
		{
			// The catch swallows the exception, so the previous cursor is restored even after a
			// failure.
			Cursor current = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				foreach (object control in m_lstMainframes.Controls)
				{
					ButtonBase buttonBase = control as ButtonBase;
					if (buttonBase != null)
					{
						UpdateMainframe(buttonBase);
					}
				}
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}
			Cursor.Current = current;
		}

		private void UpdateMainframe(ButtonBase Item)
		{
			if (Item != null)
			{
				if (Item.Tag is CfgMainFrame)
				{
					CfgMainFrame cfgMainFrame = Item.Tag as CfgMainFrame;
					if (cfgMainFrame.InUse)
					{
						// A mainframe in use is shown as "Name (ActiveUser)".
						Item.Text = $"{cfgMainFrame.Name} ({cfgMainFrame.ActiveUser})";
					}
					else
					{
						Item.Text = cfgMainFrame.Name;
					}
					bool inUse = cfgMainFrame.InUse;
					// The flag is true only when the current user on this machine holds the
					// mainframe. The string comparisons are case-sensitive.
					bool flag = inUse && string.Compare(cfgMainFrame.ActiveUser, Environment.UserName) == 0 && string.Compare(cfgMainFrame.ActiveWorkstation, Environment.MachineName) == 0;
					bool flag2 = false;
					if (Program.RunningIntegrated)
					{
						flag2 = (string.Compare(cfgMainFrame.Type, Program.IntegratedName(), false) == 0);
					}
					// Held by someone else gives disabled and unchecked. Held by this user gives
					// enabled and checked. A type that matches the integrated name gives disabled
					// but checked.
					Item.Enabled = (!inUse || flag) && !flag2;
					if (Item is CheckBox)
					{
						(Item as CheckBox).Checked = (flag || flag2);
					}
					else if (Item is RadioButton)
					{
						(Item as RadioButton).Checked = (flag || flag2);
					}
				}
			}
		}

		private void btnRescan_Click(object sender, EventArgs e)
		{
			// Existing items are refreshed first, and the scan then reports new mainframes through
			// MainFrameAdded.
			UpdateCurrentMainframes();
			m_Configuration.ScanForMainframes();
		}

		private void Configuration_MainFrameAdded(object sender, CfgMainFrame MainFrame)
		{
			// Null mainframes and mainframes marked for deletion are dropped before being posted
			// to the UI thread.
			if (MainFrame != null)
			{
				if (MainFrame.CommunicationStatus != CfgStatus.DeleteRequest)
				{
					if (InvokeRequired)
					{
						// BeginInvoke runs this handler again later on the UI thread, where
						// InvokeRequired is false.
						BeginInvoke(new CfgMainFrames.MainFrameAddedDelegate(Configuration_MainFrameAdded), sender, MainFrame);
						return;
					}
					AddMainFrame(MainFrame);
					SetInfoText();
				}
			}
		}

		private void Configuration_MainFrameRemoved(object sender, CfgMainFrame MainFrame)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new CfgMainFrames.MainFrameRemovedDelegate(Configuration_MainFrameRemoved), sender, MainFrame);
			}
			else
			{
				RemoveMainFrame(MainFrame);
				SetInfoText();
			}
		}

		private void m_Configuration_MainframeOccupied(object sender, CfgMainFrame MainFrame, string UserName, string Workstation)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new CfgMainFrames.MainframeOccupiedDelegate(m_Configuration_MainframeOccupied), sender, MainFrame, UserName, Workstation);
			}
			else
			{
				UpdateMainframe(FindMainframeControl(MainFrame));
			}
		}

		private void m_Configuration_MainframeFree(object sender, CfgMainFrame MainFrame)
		{
			if (InvokeRequired)
			{
				// MainFrameRemovedDelegate is used because it has the same (sender, mainframe)
				// shape.
				BeginInvoke(new CfgMainFrames.MainFrameRemovedDelegate(m_Configuration_MainframeFree), sender, MainFrame);
			}
			else
			{
				UpdateMainframe(FindMainframeControl(MainFrame));
			}
		}

		private void Configuration_MainframeChanged(object sender, CfgMainFrame MainFrame)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new CfgMainFrames.MainframeChangedDelegate(Configuration_MainframeChanged), sender, MainFrame);
			}
			else
			{
				UpdateMainframe(FindMainframeControl(MainFrame));
			}
		}

		protected override void Dispose(bool disposing)
		{
			// A second call does nothing.
			if (m_bAlreadyDisposed)
			{
				return;
			}
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				if (m_Configuration != null)
				{
					// Detaching stops configuration events from reaching a disposed form.
					m_Configuration.MainFrameAdded -= Configuration_MainFrameAdded;
					m_Configuration.MainFrameRemoved -= Configuration_MainFrameRemoved;
					m_Configuration.MainframeFree -= m_Configuration_MainframeFree;
					m_Configuration.MainframeOccupied -= m_Configuration_MainframeOccupied;
					m_Configuration.MainframeChanged -= Configuration_MainframeChanged;
				}
			}
			// The configuration reference is dropped even when called from a finalizer.
			m_Configuration = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls. Sizes, positions and texts come from the form's resources. OK and
		/// Cancel close the dialog through DialogResult, and Rescan goes to btnRescan_Click.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainframeSelectionDialog));
			this.btnRescan = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.pnlBottom = new System.Windows.Forms.Panel();
			this.m_lstMainframes = new Perception.Controls.MultiSelectList();
			this.pnlTop = new System.Windows.Forms.Panel();
			this.lblMainframes = new System.Windows.Forms.Label();
			this.lblInfo = new System.Windows.Forms.Label();
			this.pnlBottom.SuspendLayout();
			this.pnlTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnRescan
			// 
			resources.ApplyResources(this.btnRescan, "btnRescan");
			this.btnRescan.Name = "btnRescan";
			this.btnRescan.Click += new System.EventHandler(this.btnRescan_Click);
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Name = "btnOk";
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			// 
			// pnlBottom
			// 
			this.pnlBottom.Controls.Add(this.btnRescan);
			this.pnlBottom.Controls.Add(this.btnCancel);
			this.pnlBottom.Controls.Add(this.btnOk);
			resources.ApplyResources(this.pnlBottom, "pnlBottom");
			this.pnlBottom.Name = "pnlBottom";
			// 
			// m_lstMainframes
			// 
			resources.ApplyResources(this.m_lstMainframes, "m_lstMainframes");
			this.m_lstMainframes.BackColor = System.Drawing.SystemColors.Window;
			this.m_lstMainframes.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_lstMainframes.Name = "m_lstMainframes";
			// 
			// pnlTop
			// 
			this.pnlTop.Controls.Add(this.lblMainframes);
			this.pnlTop.Controls.Add(this.lblInfo);
			resources.ApplyResources(this.pnlTop, "pnlTop");
			this.pnlTop.Name = "pnlTop";
			// 
			// lblMainframes
			// 
			resources.ApplyResources(this.lblMainframes, "lblMainframes");
			this.lblMainframes.Name = "lblMainframes";
			// 
			// lblInfo
			// 
			resources.ApplyResources(this.lblInfo, "lblInfo");
			this.lblInfo.Name = "lblInfo";
			// 
			// MainframeSelectionDialog
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnCancel;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_lstMainframes);
			this.Controls.Add(this.pnlTop);
			this.Controls.Add(this.pnlBottom);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MainframeSelectionDialog";
			this.ShowInTaskbar = false;
			this.pnlBottom.ResumeLayout(false);
			this.pnlTop.ResumeLayout(false);
			this.pnlTop.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
