// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars.Docking), written from the Perception callers on plain WinForms.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace DevExpress.XtraBars.Docking
{
	/// <summary>
	/// The dock panels of a form. A panel docked to an edge goes inside the controls named in
	/// TopZIndexControls (the bar dock controls), so bars stay outermost. The layout stream holds each
	/// panel's ID, caption, edge, visibility, size and tab container.
	/// </summary>
	public class DockManager : Component, ISupportInitialize
	{
		private readonly DockPanelCollection m_Panels = new DockPanelCollection();
		private DockPanel m_ActivePanel;

		public DockManager()
		{
			TopZIndexControls = new StringCollection();
			DockingOptions = new DockingOptions();
		}

		public DockManager(ContainerControl form) : this()
		{
			Form = form;
		}

		public ContainerControl Form { get; set; }
		public BarAndDockingController Controller { get; set; }
		public int DockModeVS2005FadeSpeed { get; set; }
		public BarManager MenuManager { get; set; }
		public object Images { get; set; }
		public DockingOptions DockingOptions { get; private set; }

		/// <summary>Type names of form controls that stay outside the docked panels.</summary>
		public StringCollection TopZIndexControls { get; private set; }

		public DockPanelCollection Panels { get { return m_Panels; } }

		public DockPanel this[int index] { get { return m_Panels[index]; } }

		public event ActivePanelChangedEventHandler ActivePanelChanged;
		public event DockPanelEventHandler ClosedPanel;
		public event VisibilityChangedEventHandler VisibilityChanged;
		public event SizingEventHandler Sizing;

		// Panels are placed as each one changes, so there is nothing to hold back between these calls.
		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		public void BeginUpdate()
		{
		}

		public void EndUpdate()
		{
		}

		/// <summary>Makes a new panel and docks it to an edge of the form.</summary>
		public DockPanel AddPanel(DockingStyle dock)
		{
			DockPanel panel = CreateDockPanel(dock, true);
			Register(panel);
			panel.DockTo(dock);
			return panel;
		}

		/// <summary>Takes a panel (with the panels of its tab container) out of the form and destroys it.</summary>
		public void RemovePanel(DockPanel panel)
		{
			if (panel == null || !m_Panels.m_Panels.Contains(panel))
				return;
			foreach (DockPanel child in new List<DockPanel>(panel.Children))
				RemovePanel(child);
			panel.DetachFromParent();
			panel.Parent?.Controls.Remove(panel);
			Unregister(panel);
			panel.Dispose();
		}

		public void Clear()
		{
			foreach (DockPanel panel in new List<DockPanel>(m_Panels))
				RemovePanel(panel);
		}

		/// <summary>Makes a panel object; createControlContainer false makes a tab container.</summary>
		protected virtual DockPanel CreateDockPanel(DockingStyle dock, bool createControlContainer)
		{
			return new DockPanel(createControlContainer, dock, this);
		}

		internal DockPanel CreateContainer(DockingStyle dock)
		{
			DockPanel container = CreateDockPanel(dock, false);
			Register(container);
			return container;
		}

		internal void Register(DockPanel panel)
		{
			if (!m_Panels.m_Panels.Contains(panel))
				m_Panels.m_Panels.Add(panel);
			panel.DockManager = this;
		}

		internal void Unregister(DockPanel panel)
		{
			m_Panels.m_Panels.Remove(panel);
			if (m_ActivePanel == panel)
				m_ActivePanel = null;
		}

		internal List<DockPanel> RootPanels()
		{
			return m_Panels.m_Panels.FindAll(panel => panel.ParentPanel == null);
		}

		/// <summary>Puts a panel on the form, inside the controls that stay outermost.</summary>
		internal void PlaceRoot(DockPanel panel)
		{
			Control form = Form;
			if (form == null)
				return;
			if (panel.Parent != form)
				form.Controls.Add(panel);
			int index = form.Controls.Count - 1;
			for (int i = 0; i < form.Controls.Count; i++)
			{
				Control control = form.Controls[i];
				if (control != panel && TopZIndexControls.Contains(control.GetType().FullName))
				{
					index = i;
					break;
				}
			}
			if (form.Controls.GetChildIndex(panel) < index)
				index--;
			form.Controls.SetChildIndex(panel, Math.Max(index, 0));
		}

		internal void OnPanelActivated(DockPanel panel)
		{
			if (panel == m_ActivePanel)
				return;
			DockPanel old = m_ActivePanel;
			m_ActivePanel = panel;
			ActivePanelChanged?.Invoke(this, new ActivePanelChangedEventArgs(panel, old));
		}

		internal void RaiseClosedPanel(DockPanel panel)
		{
			ClosedPanel?.Invoke(this, new DockPanelEventArgs(panel));
		}

		internal void RaiseVisibilityChanged(DockPanel panel)
		{
			VisibilityChanged?.Invoke(this, new VisibilityChangedEventArgs(panel, panel.Visibility));
		}

		/// <summary>True when no handler cancels the resize.</summary>
		internal bool RaiseSizing(DockPanel panel, Size newSize)
		{
			SizingEventArgs e = new SizingEventArgs(panel, newSize);
			Sizing?.Invoke(this, e);
			return !e.Cancel;
		}

		public void SaveLayoutToStream(Stream stream)
		{
			XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(true), Indent = true };
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				writer.WriteStartElement("DockManager");
				foreach (DockPanel panel in m_Panels)
				{
					writer.WriteStartElement("Panel");
					writer.WriteAttributeString("ID", panel.ID.ToString());
					writer.WriteAttributeString("Text", panel.Text ?? string.Empty);
					writer.WriteAttributeString("Container", XmlConvert.ToString(panel.IsContainer));
					writer.WriteAttributeString("Dock", (panel.ParentPanel ?? panel).Dock.ToString());
					writer.WriteAttributeString("Visibility", panel.Visibility.ToString());
					writer.WriteAttributeString("Width", XmlConvert.ToString(panel.DockSize.Width));
					writer.WriteAttributeString("Height", XmlConvert.ToString(panel.DockSize.Height));
					if (panel.ParentPanel != null)
					{
						writer.WriteAttributeString("Parent", panel.ParentPanel.ID.ToString());
						writer.WriteAttributeString("Index", XmlConvert.ToString(panel.Index));
						writer.WriteAttributeString("Active", XmlConvert.ToString(panel.ParentPanel.ActiveChild == panel));
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Brings back the panels of a saved layout: a panel whose ID is known is moved and sized as
		/// saved, an unknown one is made (empty, for its owner to fill).
		/// </summary>
		public void RestoreLayoutFromStream(Stream stream)
		{
			XmlDocument document = new XmlDocument();
			document.Load(stream);
			List<KeyValuePair<XmlElement, DockPanel>> restored = new List<KeyValuePair<XmlElement, DockPanel>>();
			foreach (XmlElement element in document.SelectNodes("/DockManager/Panel"))
			{
				Guid id = new Guid(element.GetAttribute("ID"));
				DockingStyle dock = (DockingStyle)Enum.Parse(typeof(DockingStyle), element.GetAttribute("Dock"));
				DockPanel panel = m_Panels.m_Panels.Find(candidate => candidate.ID == id);
				if (panel == null)
				{
					panel = CreateDockPanel(dock, !XmlConvert.ToBoolean(element.GetAttribute("Container")));
					panel.ID = id;
					Register(panel);
				}
				panel.Text = element.GetAttribute("Text");
				panel.DockSize = new Size(XmlConvert.ToInt32(element.GetAttribute("Width")), XmlConvert.ToInt32(element.GetAttribute("Height")));
				restored.Add(new KeyValuePair<XmlElement, DockPanel>(element, panel));
			}

			// Edge panels first, then the tabs of each container in their saved order.
			foreach (KeyValuePair<XmlElement, DockPanel> entry in restored)
			{
				if (entry.Key.HasAttribute("Parent"))
					continue;
				DockPanel panel = entry.Value;
				panel.DockTo((DockingStyle)Enum.Parse(typeof(DockingStyle), entry.Key.GetAttribute("Dock")));
				panel.SetVisibility((DockVisibility)Enum.Parse(typeof(DockVisibility), entry.Key.GetAttribute("Visibility")));
			}
			List<KeyValuePair<XmlElement, DockPanel>> tabs = restored.FindAll(entry => entry.Key.HasAttribute("Parent"));
			tabs.Sort((x, y) => XmlConvert.ToInt32(x.Key.GetAttribute("Index")).CompareTo(XmlConvert.ToInt32(y.Key.GetAttribute("Index"))));
			foreach (KeyValuePair<XmlElement, DockPanel> entry in tabs)
			{
				Guid parentId = new Guid(entry.Key.GetAttribute("Parent"));
				DockPanel container = m_Panels.m_Panels.Find(candidate => candidate.ID == parentId);
				if (container == null)
					continue;
				DockPanel panel = entry.Value;
				panel.DetachFromParent();
				panel.Parent?.Controls.Remove(panel);
				container.InsertChild(panel, XmlConvert.ToInt32(entry.Key.GetAttribute("Index")));
				panel.HiddenInContainer = entry.Key.GetAttribute("Visibility") == DockVisibility.Hidden.ToString();
				if (XmlConvert.ToBoolean(entry.Key.GetAttribute("Active")))
					container.ActiveChild = panel;
				else
					container.ActiveChild = container.ActiveChild;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_Panels.m_Panels.Clear();
				m_ActivePanel = null;
			}
			base.Dispose(disposing);
		}
	}
}
