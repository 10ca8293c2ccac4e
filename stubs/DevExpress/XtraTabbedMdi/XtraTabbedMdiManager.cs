// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraTabbedMdi), written from the Perception callers on plain WinForms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab;
using DevExpress.XtraTab.Buttons;
using DevExpress.XtraTab.ViewInfo;

namespace DevExpress.XtraTabbedMdi
{
	/// <summary>
	/// Shows each MDI child of a form as a tab: a header strip above the MDI area holds one tab per
	/// visible child, the Prev/Next buttons and the custom header buttons. The children fill the MDI
	/// area without frames; clicking a tab activates its child, and activating a child selects its tab
	/// (SelectedPageChanged). Mouse presses on the header are raised as MouseDown/MouseUp in header
	/// coordinates, which CalcHitInfo maps to a page.
	/// </summary>
	public class XtraTabbedMdiManager : Component, ISupportInitialize
	{
		private Form m_MdiParent;
		private MdiClient m_Client;
		private readonly ToolStrip m_Header;
		private XtraMdiTabPage m_SelectedPage;
		private int m_UpdateCount;

		public XtraTabbedMdiManager(IContainer container)
		{
			Pages = new XtraMdiTabPageCollection(this);
			CustomHeaderButtons = new CustomHeaderButtonCollection();
			CustomHeaderButtons.Changed += (sender, e) => RefreshHeader();
			Appearance = new AppearanceObject();
			Appearance.Changed += (sender, e) => RefreshHeader();
			AppearancePage = new PageAppearance();
			AppearancePage.HeaderActive.Changed += (sender, e) => RefreshHeader();
			m_Header = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden, CanOverflow = true };
			m_Header.MouseDown += (sender, e) => MouseDown?.Invoke(this, e);
			m_Header.MouseUp += (sender, e) => MouseUp?.Invoke(this, e);
			m_Header.Resize += (sender, e) => m_Header.PerformLayout();
			container?.Add(this);
		}


		public XtraMdiTabPageCollection Pages { get; private set; }
		public CustomHeaderButtonCollection CustomHeaderButtons { get; private set; }
		public AppearanceObject Appearance { get; private set; }
		public PageAppearance AppearancePage { get; private set; }
		public BarAndDockingController Controller { get; set; }
		public object Images { get; set; }

		private TabButtons m_HeaderButtons;
		public TabButtons HeaderButtons
		{
			get { return m_HeaderButtons; }
			set { m_HeaderButtons = value; RefreshHeader(); }
		}

		private TabButtonShowMode m_HeaderButtonsShowMode;
		public TabButtonShowMode HeaderButtonsShowMode
		{
			get { return m_HeaderButtonsShowMode; }
			set { m_HeaderButtonsShowMode = value; RefreshHeader(); }
		}

		/// <summary>The header's bounds in the MDI parent.</summary>
		public Rectangle Bounds { get { return m_Header.Bounds; } }

		public event EventHandler SelectedPageChanged;
		public event MouseEventHandler MouseDown;
		public event MouseEventHandler MouseUp;

		public Form MdiParent
		{
			get { return m_MdiParent; }
			set
			{
				if (value == m_MdiParent)
					return;
				Detach();
				m_MdiParent = value;
				if (m_MdiParent == null)
					return;
				m_MdiParent.ControlAdded += MdiParent_ControlAdded;
				m_MdiParent.MdiChildActivate += MdiParent_MdiChildActivate;
				m_MdiParent.Controls.Add(m_Header);
				m_Header.BringToFront();
				foreach (Control control in m_MdiParent.Controls)
				{
					if (control is MdiClient)
						AttachClient((MdiClient)control);
				}
				RefreshHeader();
			}
		}

		public XtraMdiTabPage SelectedPage
		{
			get { return m_SelectedPage; }
			set
			{
				if (value != null && value.MdiChild != null && value.MdiChild.Visible)
					value.MdiChild.Activate();
				else
					SetSelectedPage(value);
			}
		}

		/// <summary>The page whose tab is at a point of the header, if any.</summary>
		public BaseTabHitInfo CalcHitInfo(Point point)
		{
			foreach (ToolStripItem item in m_Header.Items)
			{
				XtraMdiTabPage page = item.Tag as XtraMdiTabPage;
				if (page != null && item.Visible && item.Bounds.Contains(point))
					return new BaseTabHitInfo(page);
			}
			return new BaseTabHitInfo(null);
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		public void BeginUpdate()
		{
			m_UpdateCount++;
		}

		public void EndUpdate()
		{
			if (m_UpdateCount > 0)
				m_UpdateCount--;
			if (m_UpdateCount == 0)
				RefreshHeader();
		}

		private void MdiParent_ControlAdded(object sender, ControlEventArgs e)
		{
			MdiClient client = e.Control as MdiClient;
			if (client != null)
				AttachClient(client);
		}

		private void AttachClient(MdiClient client)
		{
			if (m_Client == client)
				return;
			m_Client = client;
			m_Client.ControlAdded += Client_ControlAdded;
			m_Client.ControlRemoved += Client_ControlRemoved;
			m_Client.Resize += Client_Resize;
			foreach (Control control in m_Client.Controls)
				AddPage(control as Form);
		}

		private void Client_ControlAdded(object sender, ControlEventArgs e)
		{
			AddPage(e.Control as Form);
		}

		private void Client_ControlRemoved(object sender, ControlEventArgs e)
		{
			XtraMdiTabPage page = Pages[e.Control as Form];
			if (page == null)
				return;
			page.MdiChild.TextChanged -= Child_TextChanged;
			page.MdiChild.VisibleChanged -= Child_VisibleChanged;
			Pages.m_Pages.Remove(page);
			if (m_SelectedPage == page)
				SetSelectedPage(m_MdiParent?.ActiveMdiChild != null ? Pages[m_MdiParent.ActiveMdiChild] : null);
			RefreshHeader();
		}

		private void AddPage(Form child)
		{
			if (child == null || Pages[child] != null)
				return;
			Pages.m_Pages.Add(new XtraMdiTabPage(this, child));
			child.FormBorderStyle = FormBorderStyle.None;
			FitChild(child);
			child.TextChanged += Child_TextChanged;
			child.VisibleChanged += Child_VisibleChanged;
			RefreshHeader();
		}

		private void FitChild(Form child)
		{
			if (m_Client != null && child.WindowState == FormWindowState.Normal)
				child.Bounds = m_Client.ClientRectangle;
		}

		private void Client_Resize(object sender, EventArgs e)
		{
			foreach (XtraMdiTabPage page in Pages)
				FitChild(page.MdiChild);
		}

		private void Child_TextChanged(object sender, EventArgs e)
		{
			UpdateTab(Pages[(Form)sender]);
		}

		private void Child_VisibleChanged(object sender, EventArgs e)
		{
			BarViews.Defer(m_Header, () =>
			{
				RefreshHeader();
				// A child shown again may come up under the others.
				PutSelectedOnTop();
			});
		}

		/// <summary>Draws a page's text and image on its tab.</summary>
		internal void UpdateTab(XtraMdiTabPage page)
		{
			foreach (ToolStripItem item in m_Header.Items)
			{
				if (page != null && item.Tag == page)
				{
					item.Text = page.Text;
					item.Image = page.Image;
				}
			}
		}

		private void MdiParent_MdiChildActivate(object sender, EventArgs e)
		{
			Form child = m_MdiParent.ActiveMdiChild;
			SetSelectedPage(child != null ? Pages[child] : null);
		}

		private void SetSelectedPage(XtraMdiTabPage page)
		{
			if (page == m_SelectedPage)
				return;
			m_SelectedPage = page;
			if (page != null)
				FitChild(page.MdiChild);
			BarViews.Defer(m_Header, PutSelectedOnTop);
			ShowSelection();
			SelectedPageChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Puts the selected page's child above the others. Moving it back and then to the front makes
		/// the window system restack it even when the child is already first among the MDI children.
		/// </summary>
		private void PutSelectedOnTop()
		{
			if (m_SelectedPage == null || !m_SelectedPage.MdiChild.Visible)
				return;
			m_SelectedPage.MdiChild.SendToBack();
			m_SelectedPage.MdiChild.BringToFront();
		}

		/// <summary>Draws the header again: a tab per visible page, then the header buttons at the right.</summary>
		internal void RefreshHeader()
		{
			if (m_UpdateCount > 0 || m_Header.IsDisposed)
				return;
			m_Header.SuspendLayout();
			ToolStripItem[] old = new ToolStripItem[m_Header.Items.Count];
			m_Header.Items.CopyTo(old, 0);
			m_Header.Items.Clear();
			foreach (ToolStripItem item in old)
				item.Dispose();

			m_Header.BackColor = Appearance.EffectiveBackColor.IsEmpty ? SystemColors.Control : Appearance.EffectiveBackColor;
			int visiblePages = 0;
			foreach (XtraMdiTabPage page in Pages)
			{
				if (!page.PageVisible)
					continue;
				visiblePages++;
				ToolStripButton tab = new ToolStripButton(page.Text, page.Image) { Tag = page, DisplayStyle = ToolStripItemDisplayStyle.ImageAndText };
				XtraMdiTabPage target = page;
				tab.Click += (sender, e) => SelectedPage = target;
				m_Header.Items.Add(tab);
			}

			// In this stub, WhenNeeded shows Prev and Next as soon as more than one page is
			// visible. DevExpress shows them only when the tab headers do not fit in the header.
			bool showNavigation = m_HeaderButtonsShowMode != TabButtonShowMode.WhenNeeded || visiblePages > 1;
			List<ToolStripItem> buttons = new List<ToolStripItem>();
			if (showNavigation && (m_HeaderButtons & TabButtons.Prev) != 0)
				buttons.Add(HeaderButton(ButtonPredefines.Left, true, () => Step(-1)));
			if (showNavigation && (m_HeaderButtons & TabButtons.Next) != 0)
				buttons.Add(HeaderButton(ButtonPredefines.Right, true, () => Step(1)));
			foreach (CustomHeaderButton custom in CustomHeaderButtons)
			{
				CustomHeaderButton button = custom;
				buttons.Add(HeaderButton(button.Kind, button.Enabled, button.PerformClick));
			}
			// Items aligned right are laid out from the right edge, so the last button is added first.
			for (int i = buttons.Count - 1; i >= 0; i--)
				m_Header.Items.Add(buttons[i]);
			ShowSelection();
			m_Header.ResumeLayout();
			m_Header.PerformLayout();
		}

		/// <summary>Marks the selected page's tab with the active header colours.</summary>
		private void ShowSelection()
		{
			foreach (ToolStripItem item in m_Header.Items)
			{
				ToolStripButton tab = item as ToolStripButton;
				if (tab == null || !(tab.Tag is XtraMdiTabPage))
					continue;
				bool selected = tab.Tag == m_SelectedPage;
				tab.Checked = selected;
				Color back = AppearancePage.HeaderActive.EffectiveBackColor;
				Color fore = AppearancePage.HeaderActive.EffectiveForeColor;
				tab.BackColor = !selected ? Color.Empty : back.IsEmpty ? SystemColors.Highlight : back;
				tab.ForeColor = !selected ? Color.Empty : fore.IsEmpty ? SystemColors.HighlightText : fore;
			}
		}

		private static ToolStripItem HeaderButton(ButtonPredefines kind, bool enabled, Action click)
		{
			ToolStripButton button = new ToolStripButton(null, HeaderGlyph(kind)) { Alignment = ToolStripItemAlignment.Right, Enabled = enabled, ToolTipText = kind.ToString() };
			button.Click += (sender, e) => click();
			return button;
		}

		private static readonly Dictionary<ButtonPredefines, Image> s_Glyphs = new Dictionary<ButtonPredefines, Image>();

		private static Image HeaderGlyph(ButtonPredefines kind)
		{
			Image cached;
			if (s_Glyphs.TryGetValue(kind, out cached))
				return cached;
			Bitmap glyph = new Bitmap(12, 12);
			s_Glyphs[kind] = glyph;
			using (Graphics g = Graphics.FromImage(glyph))
			using (Pen pen = new Pen(Color.Black, 2))
			{
				switch (kind)
				{
					case ButtonPredefines.Plus:
						g.DrawLine(pen, 6, 1, 6, 11);
						g.DrawLine(pen, 1, 6, 11, 6);
						break;
					case ButtonPredefines.DropDown:
						g.FillPolygon(Brushes.Black, new[] { new Point(1, 3), new Point(11, 3), new Point(6, 9) });
						break;
					case ButtonPredefines.Left:
						g.FillPolygon(Brushes.Black, new[] { new Point(9, 1), new Point(9, 11), new Point(3, 6) });
						break;
					case ButtonPredefines.Right:
						g.FillPolygon(Brushes.Black, new[] { new Point(3, 1), new Point(3, 11), new Point(9, 6) });
						break;
					default:
						g.DrawLine(pen, 2, 2, 10, 10);
						g.DrawLine(pen, 10, 2, 2, 10);
						break;
				}
			}
			return glyph;
		}

		/// <summary>Selects the visible page before (-1) or after (+1) the selected one.</summary>
		private void Step(int direction)
		{
			List<XtraMdiTabPage> visible = Pages.m_Pages.FindAll(page => page.PageVisible);
			if (visible.Count == 0)
				return;
			int index = visible.IndexOf(m_SelectedPage);
			index = index < 0 ? 0 : Math.Max(0, Math.Min(visible.Count - 1, index + direction));
			SelectedPage = visible[index];
		}

		private void Detach()
		{
			if (m_Client != null)
			{
				m_Client.ControlAdded -= Client_ControlAdded;
				m_Client.ControlRemoved -= Client_ControlRemoved;
				m_Client.Resize -= Client_Resize;
				m_Client = null;
			}
			if (m_MdiParent != null)
			{
				m_MdiParent.ControlAdded -= MdiParent_ControlAdded;
				m_MdiParent.MdiChildActivate -= MdiParent_MdiChildActivate;
				m_MdiParent.Controls.Remove(m_Header);
			}
			foreach (XtraMdiTabPage page in Pages)
			{
				page.MdiChild.TextChanged -= Child_TextChanged;
				page.MdiChild.VisibleChanged -= Child_VisibleChanged;
			}
			Pages.m_Pages.Clear();
			m_SelectedPage = null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Detach();
				m_MdiParent = null;
				m_Header.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
