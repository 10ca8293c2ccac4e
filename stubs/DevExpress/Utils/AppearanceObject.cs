// Stand-in for the outside DevExpress WinForms library (DevExpress.Utils), written from the Perception callers on plain WinForms.
using System;
using System.Drawing;

namespace DevExpress.Utils
{
	/// <summary>
	/// Colours and font of one state of an item. A colour or font that is set is switched on in
	/// <see cref="Options"/>; <see cref="Changed"/> lets the owner repaint.
	/// </summary>
	public class AppearanceObject
	{
		private Color m_BackColor = Color.Empty;
		private Color m_ForeColor = Color.Empty;
		private Font m_Font;

		public AppearanceObject()
		{
			Options = new AppearanceOptions();
		}

		public AppearanceOptions Options { get; }

		public Color BackColor
		{
			get { return m_BackColor; }
			set { m_BackColor = value; Options.UseBackColor = !value.IsEmpty; OnChanged(); }
		}

		public Color ForeColor
		{
			get { return m_ForeColor; }
			set { m_ForeColor = value; Options.UseForeColor = !value.IsEmpty; OnChanged(); }
		}

		public Font Font
		{
			get { return m_Font; }
			set { m_Font = value; Options.UseFont = value != null; OnChanged(); }
		}

		/// <summary>The back colour to draw with, or Color.Empty for the default.</summary>
		internal Color EffectiveBackColor { get { return Options.UseBackColor ? m_BackColor : Color.Empty; } }
		internal Color EffectiveForeColor { get { return Options.UseForeColor ? m_ForeColor : Color.Empty; } }
		internal Font EffectiveFont { get { return Options.UseFont ? m_Font : null; } }

		internal event EventHandler Changed;

		private void OnChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}
	}
}
