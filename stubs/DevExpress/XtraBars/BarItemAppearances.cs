// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// The appearance of an item in each state; Normal is what a link is drawn with.
	/// </summary>
	public class BarItemAppearances
	{
		public BarItemAppearances()
		{
			Normal = new AppearanceObject();
			Hovered = new AppearanceObject();
			Pressed = new AppearanceObject();
			Disabled = new AppearanceObject();
			Normal.Changed += (sender, e) => Changed?.Invoke(this, EventArgs.Empty);
		}

		public AppearanceObject Normal { get; private set; }
		public AppearanceObject Hovered { get; private set; }
		public AppearanceObject Pressed { get; private set; }
		public AppearanceObject Disabled { get; private set; }

		internal event EventHandler Changed;
	}
}
