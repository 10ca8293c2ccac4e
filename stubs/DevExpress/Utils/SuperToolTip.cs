// Stand-in for the outside DevExpress WinForms library (DevExpress.Utils), written from the Perception callers on plain WinForms.
using System;
using System.Text;

namespace DevExpress.Utils
{
	/// <summary>
	/// A tool tip of several lines. A bar item shows the lines, joined, as its tool-tip text.
	/// </summary>
	public class SuperToolTip : IDisposable
	{
		public SuperToolTip()
		{
			Items = new ToolTipItemCollection();
		}

		public ToolTipItemCollection Items { get; private set; }

		/// <summary>The lines joined by line breaks; empty lines are left out.</summary>
		internal string GetText()
		{
			StringBuilder text = new StringBuilder();
			foreach (ToolTipItem item in Items)
			{
				if (string.IsNullOrEmpty(item.Text))
					continue;
				if (text.Length > 0)
					text.AppendLine();
				text.Append(item.Text);
			}
			return text.ToString();
		}

		public void Dispose()
		{
			Items.Clear();
		}
	}
}
