// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// The strip along one edge of the form that holds the bars docked there. Bars go in rows by
	/// DockRow and side by side by DockCol; a bar that uses the whole row (the main menu) gets a row of
	/// its own. The control grows to fit its rows.
	/// </summary>
	public class BarDockControl : Control
	{
		private readonly List<Bar> m_Bars = new List<Bar>();
		private bool m_Arranging;

		internal BarManager Manager { get; set; }

		public BarDockStyle DockStyle
		{
			get
			{
				switch (Dock)
				{
					case System.Windows.Forms.DockStyle.Top: return BarDockStyle.Top;
					case System.Windows.Forms.DockStyle.Bottom: return BarDockStyle.Bottom;
					case System.Windows.Forms.DockStyle.Left: return BarDockStyle.Left;
					case System.Windows.Forms.DockStyle.Right: return BarDockStyle.Right;
					default: return BarDockStyle.None;
				}
			}
			set
			{
				switch (value)
				{
					case BarDockStyle.Top: Dock = System.Windows.Forms.DockStyle.Top; break;
					case BarDockStyle.Bottom: Dock = System.Windows.Forms.DockStyle.Bottom; break;
					case BarDockStyle.Left: Dock = System.Windows.Forms.DockStyle.Left; break;
					case BarDockStyle.Right: Dock = System.Windows.Forms.DockStyle.Right; break;
					default: Dock = System.Windows.Forms.DockStyle.None; break;
				}
			}
		}

		private bool Vertical { get { return DockStyle == BarDockStyle.Left || DockStyle == BarDockStyle.Right; } }

		internal void Arrange(List<Bar> bars, Bar mainMenu)
		{
			m_Bars.Clear();
			m_Bars.AddRange(bars);
			// Stable order: row, then column, then the order of the manager's Bars.
			List<Bar> ordered = new List<Bar>(bars);
			ordered.Sort((x, y) =>
			{
				int result = x.DockRow.CompareTo(y.DockRow);
				if (result == 0)
					result = x.DockCol.CompareTo(y.DockCol);
				return result != 0 ? result : bars.IndexOf(x).CompareTo(bars.IndexOf(y));
			});

			m_Arranging = true;
			SuspendLayout();
			try
			{
				foreach (Control control in new List<Control>(ControlsOf()))
				{
					if (!bars.Exists(bar => bar.Strip == control))
						Controls.Remove(control);
				}

				int offset = 0, across = 0, thickness = 0;
				int? row = null;
				bool previousWhole = false;
				foreach (Bar bar in ordered)
				{
					ToolStrip strip = bar.GetStrip();
					if (strip.Parent != this)
						Controls.Add(strip);
					strip.LayoutStyle = Vertical ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.HorizontalStackWithOverflow;
					bool whole = bar == mainMenu || bar.OptionsBar.UseWholeRow;
					if (row == null || row.Value != bar.DockRow || whole || previousWhole)
					{
						offset += thickness;
						across = 0;
						thickness = 0;
						row = bar.DockRow;
					}
					Size preferred = PreferredSize(strip);
					if (Vertical)
					{
						int length = whole ? Height : preferred.Height;
						strip.SetBounds(offset, across, preferred.Width, length);
						across += length;
						thickness = Math.Max(thickness, preferred.Width);
					}
					else
					{
						int length = whole ? Width : preferred.Width;
						strip.SetBounds(across, offset, length, preferred.Height);
						across += length;
						thickness = Math.Max(thickness, preferred.Height);
					}
					strip.PerformLayout();
					previousWhole = whole;
				}
				offset += thickness;
				if (Vertical)
					Width = offset;
				else
					Height = offset;
			}
			finally
			{
				ResumeLayout();
				m_Arranging = false;
			}
		}

		/// <summary>The size a strip needs for its shown items, laid out along the dock control.</summary>
		private Size PreferredSize(ToolStrip strip)
		{
			int along = 0, across = 0;
			foreach (ToolStripItem item in strip.Items)
			{
				if (!item.Available)
					continue;
				Size size = item.AutoSize ? item.GetPreferredSize(Size.Empty) : item.Size;
				if (Vertical)
				{
					along += size.Height + item.Margin.Vertical;
					across = Math.Max(across, size.Width + item.Margin.Horizontal);
				}
				else
				{
					along += size.Width + item.Margin.Horizontal;
					across = Math.Max(across, size.Height + item.Margin.Vertical);
				}
			}
			across = Math.Max(across, 20);
			return Vertical
				? new Size(across + strip.Padding.Horizontal, along + strip.Padding.Vertical + 4)
				: new Size(along + strip.Padding.Horizontal + 4, across + strip.Padding.Vertical);
		}

		private IEnumerable<Control> ControlsOf()
		{
			foreach (Control control in Controls)
				yield return control;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (!m_Arranging && m_Bars.Count > 0)
				Manager?.LayoutBars();
		}
	}
}
