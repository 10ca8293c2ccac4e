// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars.Docking), written from the Perception callers on plain WinForms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Docking
{
	/// <summary>
	/// A dockable pane. A panel at an edge of the form (a root panel) has a caption with close and
	/// auto-hide buttons, and a grip on its inner edge to resize it. Docking a panel onto another
	/// makes a tab container that holds both; the container shows one child at a time and a tab per
	/// shown child. An auto-hidden root panel folds to a strip of captions; clicking one slides the
	/// panel out until HideSliding.
	/// </summary>
	public class DockPanel : Panel
	{
		/// <summary>
		/// These fixed pixel sizes are used for caption, tab, grip, folded strip and button in this
		/// stub; DevExpress takes those sizes from the active skin or paint style.
		/// </summary>
		private const int CaptionHeight = 20;
		private const int TabHeight = 22;
		private const int Grip = 4;
		private const int FoldedSize = 24;
		private const int ButtonSize = 14;

		private DockManager m_Manager;
		private DockingStyle m_Dock;
		private DockVisibility m_Visibility = DockVisibility.Visible;
		private readonly bool m_IsContainer;
		private readonly List<DockPanel> m_Children = new List<DockPanel>();
		private DockPanel m_ParentPanel;
		private DockPanel m_ActiveChild;
		private bool m_HiddenInContainer;
		private bool m_Sliding;
		private bool m_Sizing;
		private bool m_ResizeDrag;
		private Point m_DragStart;
		private Size m_DragStartSize;
		private Size m_DockSize = new Size(200, 200);
		private readonly FoldedStrip m_FoldedStrip;

		public DockPanel() : this(true, DockingStyle.Left, null)
		{
		}

		/// <summary>createControlContainer false makes a tab container for other panels.</summary>
		public DockPanel(bool createControlContainer, DockingStyle dock, DockManager dockManager)
		{
			m_IsContainer = !createControlContainer;
			m_Dock = dock;
			m_Manager = dockManager;
			ID = Guid.NewGuid();
			Options = new DockPanelOptions(Invalidate);
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
			m_FoldedStrip = new FoldedStrip(this) { Visible = false };
			Controls.Add(m_FoldedStrip);
			UpdateFrame();
		}

		public Guid ID { get; internal set; }

		public DockManager DockManager { get { return m_Manager; } internal set { m_Manager = value; } }

		public DockPanelOptions Options { get; private set; }

		/// <summary>The edge the panel docks to; a panel inside a tab container fills it.</summary>
		public new DockingStyle Dock
		{
			get { return m_ParentPanel != null ? DockingStyle.Fill : m_Dock; }
			set { DockTo(value); }
		}

		public DockVisibility Visibility
		{
			get
			{
				if (m_ParentPanel == null)
					return m_Visibility;
				return m_HiddenInContainer ? DockVisibility.Hidden : m_ParentPanel.m_Visibility;
			}
			set { SetVisibility(value); }
		}

		public DockPanel ParentPanel { get { return m_ParentPanel; } }

		public DockPanel RootPanel { get { return m_ParentPanel == null ? this : m_ParentPanel.RootPanel; } }

		/// <summary>Position among the container's children, or among the manager's edge panels.</summary>
		public int Index
		{
			get
			{
				if (m_ParentPanel != null)
					return m_ParentPanel.m_Children.IndexOf(this);
				return m_Manager == null ? -1 : m_Manager.RootPanels().IndexOf(this);
			}
		}

		/// <summary>Number of panels in this tab container.</summary>
		public int Count { get { return m_Children.Count; } }

		/// <summary>The child a tab container shows.</summary>
		public DockPanel ActiveChild
		{
			get { return m_ActiveChild; }
			internal set
			{
				if (value != null && !m_Children.Contains(value))
					return;
				m_ActiveChild = value;
				UpdateChildren();
			}
		}

		internal bool IsContainer { get { return m_IsContainer; } }

		internal IList<DockPanel> Children { get { return m_Children; } }

		internal Size DockSize { get { return m_DockSize; } set { m_DockSize = value; } }

		internal bool HiddenInContainer { get { return m_HiddenInContainer; } set { m_HiddenInContainer = value; } }

		/// <summary>
		/// An auto-hidden edge panel keeps its place in this stub: it shrinks to FoldedSize and
		/// draws its own strip of captions, and sliding out gives it back its full size in the
		/// form's layout. DevExpress instead moves auto-hidden panels to an auto-hide bar at the
		/// form's edge and slides them out over the other content.
		/// </summary>
		private bool IsFolded { get { return m_ParentPanel == null && m_Visibility == DockVisibility.AutoHide && !m_Sliding; } }

		/// <summary>Closes the panel (it stays where it is, hidden) and raises ClosedPanel.</summary>
		public void Close()
		{
			// In this stub, closing only hides the panel and then raises ClosedPanel. DevExpress
			// first raises the cancelable ClosingPanel event, which this stub's manager does not
			// have.
			SetVisibility(DockVisibility.Hidden);
			m_Manager?.RaiseClosedPanel(this);
		}

		/// <summary>Brings a closed panel back where it was.</summary>
		public void Restore()
		{
			if (Visibility == DockVisibility.Hidden)
				SetVisibility(DockVisibility.Visible);
		}

		public new void Show()
		{
			SetVisibility(DockVisibility.Visible);
		}

		public new void Hide()
		{
			SetVisibility(DockVisibility.Hidden);
		}

		/// <summary>Folds an auto-hidden panel that slid out back to its strip.</summary>
		public void HideSliding()
		{
			DockPanel root = RootPanel;
			if (root.m_Visibility == DockVisibility.AutoHide && root.m_Sliding)
			{
				root.m_Sliding = false;
				root.ApplyRootLayout();
			}
		}

		/// <summary>Makes this the active panel: its tab is chosen, a folded panel slides out, focus moves in.</summary>
		public new void Select()
		{
			if (m_ParentPanel != null)
				m_ParentPanel.ActiveChild = this;
			DockPanel root = RootPanel;
			if (root.IsFolded)
			{
				root.m_Sliding = true;
				root.ApplyRootLayout();
			}
			SelectNextControl(this, true, true, true, true);
			m_Manager?.OnPanelActivated(this);
		}

		/// <summary>Docks this panel as a tab at index of the target's tab container (made when the target has none).</summary>
		public void DockTo(DockPanel panel, int index)
		{
			if (panel == null || panel == this)
				return;
			DetachFromParent();
			DockPanel container = panel;
			if (container.m_ParentPanel != null && !container.m_IsContainer)
				container = container.m_ParentPanel;
			if (!container.m_IsContainer)
				container = container.WrapInContainer();
			if (container != null)
				container.InsertChild(this, index);
		}

		/// <summary>Docks this panel on its own at an edge of the form.</summary>
		public void DockTo(DockingStyle dock)
		{
			DetachFromParent();
			m_Dock = dock;
			m_Manager?.PlaceRoot(this);
			ApplyRootLayout();
		}

		/// <summary>Changes the visibility and raises VisibilityChanged for every panel of the same edge whose visibility changed.</summary>
		internal void SetVisibility(DockVisibility value)
		{
			DockPanel root = RootPanel;
			List<DockPanel> panels = new List<DockPanel>(root.m_Children) { root };
			List<DockVisibility> before = panels.ConvertAll(panel => panel.Visibility);
			ChangeVisibility(value);
			for (int i = 0; i < panels.Count; i++)
			{
				if (panels[i].Visibility != before[i])
					m_Manager?.RaiseVisibilityChanged(panels[i]);
			}
		}

		private void ChangeVisibility(DockVisibility value)
		{
			DockPanel container = m_ParentPanel;
			if (container == null)
			{
				m_Visibility = value;
				m_Sliding = false;
				ApplyRootLayout();
				return;
			}
			m_HiddenInContainer = value == DockVisibility.Hidden;
			if (value == DockVisibility.Hidden)
			{
				// The container closes with its last shown tab.
				if (!container.m_Children.Exists(child => !child.m_HiddenInContainer))
					container.ChangeVisibility(DockVisibility.Hidden);
			}
			else
			{
				if (container.m_ActiveChild == null || container.m_ActiveChild.m_HiddenInContainer)
					container.m_ActiveChild = this;
				container.ChangeVisibility(value);
			}
			container.UpdateChildren();
		}

		/// <summary>Puts a root panel in its place on the form: edge, size, folded or not.</summary>
		internal void ApplyRootLayout()
		{
			if (m_ParentPanel != null)
				return;
			m_Sizing = true;
			try
			{
				switch (m_Dock)
				{
					case DockingStyle.Left: base.Dock = DockStyle.Left; break;
					case DockingStyle.Right: base.Dock = DockStyle.Right; break;
					case DockingStyle.Top: base.Dock = DockStyle.Top; break;
					case DockingStyle.Bottom: base.Dock = DockStyle.Bottom; break;
					case DockingStyle.Fill: base.Dock = DockStyle.Fill; break;
					default: base.Dock = DockStyle.None; break;
				}
				if (IsVertical)
					Width = IsFolded ? FoldedSize : m_DockSize.Width;
				else if (m_Dock == DockingStyle.Top || m_Dock == DockingStyle.Bottom)
					Height = IsFolded ? FoldedSize : m_DockSize.Height;
				else
					Size = m_DockSize;
				base.Visible = m_Visibility != DockVisibility.Hidden;
			}
			finally
			{
				m_Sizing = false;
			}
			UpdateFrame();
			UpdateChildren();
		}

		private bool IsVertical { get { return m_Dock == DockingStyle.Left || m_Dock == DockingStyle.Right; } }

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// A size given from outside while docked and unfolded is the panel's dock size.
			if (!m_Sizing && m_ParentPanel == null && !IsFolded)
			{
				if (m_Dock != DockingStyle.Top && m_Dock != DockingStyle.Bottom && (specified & BoundsSpecified.Width) != 0)
					m_DockSize.Width = width;
				if (!IsVertical && (specified & BoundsSpecified.Height) != 0)
					m_DockSize.Height = height;
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}

		private DockPanel WrapInContainer()
		{
			if (m_Manager == null)
				return null;
			DockPanel container = m_Manager.CreateContainer(m_Dock);
			container.m_DockSize = m_DockSize;
			container.m_Visibility = m_Visibility == DockVisibility.Hidden ? DockVisibility.Visible : m_Visibility;
			Control host = Parent;
			if (host != null)
			{
				int index = host.Controls.GetChildIndex(this);
				host.Controls.Add(container);
				host.Controls.SetChildIndex(container, index);
				host.Controls.Remove(this);
			}
			bool hidden = m_Visibility == DockVisibility.Hidden;
			container.InsertChild(this, 0);
			m_HiddenInContainer = hidden;
			container.ApplyRootLayout();
			return container;
		}

		internal void InsertChild(DockPanel child, int index)
		{
			child.Parent?.Controls.Remove(child);
			index = Math.Max(0, Math.Min(index, m_Children.Count));
			m_Children.Insert(index, child);
			child.m_ParentPanel = this;
			child.m_HiddenInContainer = child.m_Visibility == DockVisibility.Hidden;
			child.m_Sliding = false;
			child.m_Sizing = true;
			child.base_Dock(DockStyle.Fill);
			child.m_Sizing = false;
			Controls.Add(child);
			if (m_ActiveChild == null || m_ActiveChild.m_HiddenInContainer)
				m_ActiveChild = child.m_HiddenInContainer ? m_ActiveChild : child;
			child.UpdateFrame();
			UpdateChildren();
		}

		private void base_Dock(DockStyle dock)
		{
			base.Dock = dock;
		}

		internal void DetachFromParent()
		{
			DockPanel container = m_ParentPanel;
			if (container == null)
				return;
			container.m_Children.Remove(this);
			container.Controls.Remove(this);
			m_ParentPanel = null;
			m_Visibility = m_HiddenInContainer ? DockVisibility.Hidden : container.m_Visibility;
			m_HiddenInContainer = false;
			m_Dock = container.m_Dock;
			m_DockSize = container.m_DockSize;
			if (container.m_ActiveChild == this)
				container.m_ActiveChild = container.m_Children.Find(child => !child.m_HiddenInContainer);
			base.Visible = true;
			UpdateFrame();
			container.UpdateChildren();
		}

		/// <summary>Shows the active child of a container and hides the others.</summary>
		private void UpdateChildren()
		{
			if (!m_IsContainer)
				return;
			foreach (DockPanel child in m_Children)
				child.Visible = child == m_ActiveChild && !child.m_HiddenInContainer;
			m_FoldedStrip.Invalidate();
			Invalidate();
		}

		/// <summary>Room for the caption, the tabs and the resize grip, and the folded strip when folded.</summary>
		private void UpdateFrame()
		{
			bool folded = IsFolded;
			m_FoldedStrip.Visible = folded;
			if (folded)
			{
				Padding = Padding.Empty;
				m_FoldedStrip.BringToFront();
				m_FoldedStrip.Bounds = ClientRectangle;
				return;
			}
			Rectangle frame = Frame;
			Padding = new Padding(frame.Left, frame.Top + (m_IsContainer ? 0 : CaptionHeight),
				ClientSize.Width - frame.Right, ClientSize.Height - frame.Bottom + (m_IsContainer ? TabHeight : 0));
			Invalidate();
		}

		/// <summary>The client area less the resize grip, which lies on the edge facing the form's middle.</summary>
		private Rectangle Frame
		{
			get
			{
				Rectangle frame = ClientRectangle;
				if (m_ParentPanel != null)
					return frame;
				switch (m_Dock)
				{
					case DockingStyle.Left: frame.Width -= Grip; break;
					case DockingStyle.Right: frame.X += Grip; frame.Width -= Grip; break;
					case DockingStyle.Top: frame.Height -= Grip; break;
					case DockingStyle.Bottom: frame.Y += Grip; frame.Height -= Grip; break;
				}
				return frame;
			}
		}

		private Rectangle CaptionRect
		{
			get { Rectangle frame = Frame; return new Rectangle(frame.X, frame.Y, frame.Width, m_IsContainer ? 0 : CaptionHeight); }
		}

		private Rectangle CloseButtonRect
		{
			get
			{
				Rectangle caption = CaptionRect;
				return Options.ShowCloseButton ? new Rectangle(caption.Right - ButtonSize - 3, caption.Y + 3, ButtonSize, ButtonSize) : Rectangle.Empty;
			}
		}

		private Rectangle AutoHideButtonRect
		{
			get
			{
				if (m_Manager == null || !m_Manager.DockingOptions.ShowAutoHideButton)
					return Rectangle.Empty;
				Rectangle caption = CaptionRect;
				int right = Options.ShowCloseButton ? CloseButtonRect.Left - 2 : caption.Right - 3;
				return new Rectangle(right - ButtonSize, caption.Y + 3, ButtonSize, ButtonSize);
			}
		}

		private IEnumerable<KeyValuePair<DockPanel, Rectangle>> TabRects(Graphics graphics)
		{
			Rectangle frame = Frame;
			int x = frame.X + 2;
			foreach (DockPanel child in m_Children)
			{
				if (child.m_HiddenInContainer)
					continue;
				int width = (int)graphics.MeasureString(child.Text, Font).Width + 12;
				yield return new KeyValuePair<DockPanel, Rectangle>(child, new Rectangle(x, frame.Bottom - TabHeight + 1, width, TabHeight - 3));
				x += width + 2;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			if (m_IsContainer)
			{
				foreach (KeyValuePair<DockPanel, Rectangle> tab in TabRects(g))
				{
					bool active = tab.Key == m_ActiveChild;
					using (Brush back = new SolidBrush(active ? SystemColors.Window : SystemColors.ControlLight))
						g.FillRectangle(back, tab.Value);
					g.DrawRectangle(SystemPens.ControlDark, tab.Value);
					TextRenderer.DrawText(g, tab.Key.Text, Font, tab.Value, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
				}
				return;
			}
			Rectangle caption = CaptionRect;
			bool focused = ContainsFocus;
			using (Brush back = new SolidBrush(focused ? SystemColors.ActiveCaption : SystemColors.InactiveCaption))
				g.FillRectangle(back, caption);
			Rectangle textRect = new Rectangle(caption.X + 4, caption.Y, caption.Width - 4 - (caption.Right - (AutoHideButtonRect.IsEmpty ? CloseButtonRect.Left : AutoHideButtonRect.Left)), caption.Height);
			if (AutoHideButtonRect.IsEmpty && CloseButtonRect.IsEmpty)
				textRect.Width = caption.Width - 4;
			TextRenderer.DrawText(g, Text, Font, textRect, focused ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText,
				TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			using (Pen pen = new Pen(focused ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText))
			{
				Rectangle close = CloseButtonRect;
				if (!close.IsEmpty)
				{
					g.DrawLine(pen, close.Left + 3, close.Top + 3, close.Right - 3, close.Bottom - 3);
					g.DrawLine(pen, close.Right - 3, close.Top + 3, close.Left + 3, close.Bottom - 3);
				}
				Rectangle pin = AutoHideButtonRect;
				if (!pin.IsEmpty)
				{
					Rectangle body = new Rectangle(pin.X + 3, pin.Y + 4, pin.Width - 6, pin.Height - 8);
					g.DrawRectangle(pen, body);
					if (RootPanel.m_Visibility != DockVisibility.AutoHide)
						g.DrawLine(pen, body.Left, body.Top + 2, body.Right, body.Top + 2);
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left && m_ParentPanel == null && !Frame.Contains(e.Location))
			{
				m_ResizeDrag = true;
				m_DragStart = PointToScreen(e.Location);
				m_DragStartSize = Size;
				Capture = true;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (m_ResizeDrag)
			{
				Point now = PointToScreen(e.Location);
				int dx = now.X - m_DragStart.X, dy = now.Y - m_DragStart.Y;
				Size size = m_DragStartSize;
				switch (m_Dock)
				{
					case DockingStyle.Left: size.Width += dx; break;
					case DockingStyle.Right: size.Width -= dx; break;
					case DockingStyle.Top: size.Height += dy; break;
					case DockingStyle.Bottom: size.Height -= dy; break;
				}
				size = new Size(Math.Max(size.Width, FoldedSize), Math.Max(size.Height, FoldedSize));
				if (size != Size && (m_Manager == null || m_Manager.RaiseSizing(this, size)))
				{
					m_DockSize = size;
					ApplyRootLayout();
				}
				return;
			}
			if (m_ParentPanel == null && !Frame.Contains(e.Location))
				Cursor = IsVertical ? Cursors.SizeWE : Cursors.SizeNS;
			else
				Cursor = Cursors.Default;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (m_ResizeDrag)
			{
				m_ResizeDrag = false;
				Capture = false;
				return;
			}
			if (e.Button != MouseButtons.Left)
				return;
			if (CloseButtonRect.Contains(e.Location))
			{
				Close();
			}
			else if (AutoHideButtonRect.Contains(e.Location))
			{
				SetVisibility(RootPanel.m_Visibility == DockVisibility.AutoHide ? DockVisibility.Visible : DockVisibility.AutoHide);
			}
			else if (CaptionRect.Contains(e.Location))
			{
				Select();
			}
			else if (m_IsContainer)
			{
				using (Graphics g = CreateGraphics())
				{
					foreach (KeyValuePair<DockPanel, Rectangle> tab in TabRects(g))
					{
						if (tab.Value.Contains(e.Location))
						{
							tab.Key.Select();
							break;
						}
					}
				}
			}
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			Invalidate();
			if (!m_IsContainer)
				m_Manager?.OnPanelActivated(this);
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			Invalidate();
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
			m_ParentPanel?.Invalidate();
			m_ParentPanel?.m_FoldedStrip.Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			UpdateFrame();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DetachFromParent();
				m_Manager?.Unregister(this);
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The strip an auto-hidden panel folds to: one caption per shown panel along the edge; a click
		/// slides the panel out with that caption's panel active.
		/// </summary>
		private sealed class FoldedStrip : Control
		{
			private readonly DockPanel m_Owner;

			internal FoldedStrip(DockPanel owner)
			{
				m_Owner = owner;
				SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
				BackColor = SystemColors.ControlDark;
			}

			private IEnumerable<KeyValuePair<DockPanel, Rectangle>> Buttons(Graphics graphics)
			{
				List<DockPanel> panels = m_Owner.m_IsContainer ? m_Owner.m_Children.FindAll(child => !child.m_HiddenInContainer) : new List<DockPanel> { m_Owner };
				int offset = 2;
				foreach (DockPanel panel in panels)
				{
					int length = (int)graphics.MeasureString(panel.Text, Font).Width + 12;
					Rectangle rect = m_Owner.IsVertical ? new Rectangle(2, offset, Width - 4, length) : new Rectangle(offset, 2, length, Height - 4);
					yield return new KeyValuePair<DockPanel, Rectangle>(panel, rect);
					offset += length + 2;
				}
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);
				foreach (KeyValuePair<DockPanel, Rectangle> button in Buttons(e.Graphics))
				{
					Rectangle rect = button.Value;
					e.Graphics.FillRectangle(SystemBrushes.Control, rect);
					e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, rect);
					if (m_Owner.IsVertical)
					{
						var state = e.Graphics.Save();
						e.Graphics.TranslateTransform(rect.Right - 4, rect.Top + 6);
						e.Graphics.RotateTransform(90);
						e.Graphics.DrawString(button.Key.Text, Font, SystemBrushes.ControlText, 0, 0);
						e.Graphics.Restore(state);
					}
					else
					{
						e.Graphics.DrawString(button.Key.Text, Font, SystemBrushes.ControlText, rect.X + 6, rect.Y + 4);
					}
				}
			}

			protected override void OnMouseClick(MouseEventArgs e)
			{
				base.OnMouseClick(e);
				using (Graphics g = CreateGraphics())
				{
					foreach (KeyValuePair<DockPanel, Rectangle> button in Buttons(g))
					{
						if (button.Value.Contains(e.Location))
						{
							button.Key.Select();
							return;
						}
					}
				}
			}
		}
	}
}
