// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// An editor in a bar: a combo box for a RepositoryItemComboBox, a text box otherwise. A value the
	/// user picks or types raises EditValueChanging (which may cancel it) and EditValueChanged on the
	/// repository item; leaving the editor raises its Leave.
	/// </summary>
	public class BarEditItem : BarItem
	{
		private object m_EditValue;
		private bool m_Updating;

		public RepositoryItem Edit { get; set; }

		public object EditValue
		{
			get { return m_EditValue; }
			set { m_EditValue = value; RefreshViews(); }
		}

		internal override ToolStripItem CreateView(BarItemLink link, BarViewKind kind)
		{
			RepositoryItemComboBox comboItem = Edit as RepositoryItemComboBox;
			if (comboItem != null)
			{
				ToolStripComboBox combo = new ToolStripComboBox();
				combo.SelectedIndexChanged += (sender, e) => OnViewValue(combo.Text);
				combo.TextChanged += (sender, e) => { if (combo.DropDownStyle != ComboBoxStyle.DropDownList) OnViewValue(combo.Text); };
				combo.Leave += (sender, e) => Edit?.RaiseLeave();
				return combo;
			}
			ToolStripTextBox box = new ToolStripTextBox();
			box.TextChanged += (sender, e) => OnViewValue(box.Text);
			box.Leave += (sender, e) => Edit?.RaiseLeave();
			return box;
		}

		private void OnViewValue(string text)
		{
			if (m_Updating || Equals(text, Convert.ToString(m_EditValue)))
				return;
			ChangingEventArgs args = new ChangingEventArgs(m_EditValue, text);
			Edit?.RaiseEditValueChanging(args);
			if (args.Cancel)
			{
				RefreshViews();
				return;
			}
			m_EditValue = args.NewValue;
			RefreshViews();
			Edit?.RaiseEditValueChanged();
		}

		internal override void UpdateView(ToolStripItem view, BarItemLink link, BarViewKind kind)
		{
			m_Updating = true;
			try
			{
				string caption = Caption;
				base.UpdateView(view, link, kind);
				view.DisplayStyle = ToolStripItemDisplayStyle.Text;
				string value = Convert.ToString(m_EditValue);
				ToolStripComboBox combo = view as ToolStripComboBox;
				RepositoryItemComboBox comboItem = Edit as RepositoryItemComboBox;
				if (combo != null && comboItem != null)
				{
					combo.DropDownStyle = comboItem.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
					combo.Items.Clear();
					foreach (object choice in comboItem.Items)
						combo.Items.Add(choice);
					int index = combo.Items.IndexOf(value);
					if (index < 0 && m_EditValue != null)
						index = combo.Items.IndexOf(m_EditValue);
					if (index >= 0)
						combo.SelectedIndex = index;
					else if (combo.DropDownStyle != ComboBoxStyle.DropDownList)
						combo.Text = value;
				}
				else
				{
					view.Text = value;
				}
				view.ToolTipText = string.IsNullOrEmpty(view.ToolTipText) ? caption : view.ToolTipText;
			}
			finally
			{
				m_Updating = false;
			}
		}
	}
}
