namespace Perception.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// A scrolling list of choices stacked top to bottom: check boxes when several may be chosen,
    /// radio buttons when only one may. The caller fills each item that AddItem hands out (text,
    /// tag, enabled state).
    /// </summary>
    public class MultiSelectList : Panel
    {
        private bool m_MultiSelect = true;

        public MultiSelectList()
        {
            AutoScroll = true;
        }

        /// <summary>
        /// The items now checked, in list order.
        /// </summary>
        public IEnumerable<ButtonBase> CheckedItems
        {
            get { return Controls.OfType<ButtonBase>().Where(IsChecked).OrderBy(b => b.Top).ToList(); }
        }

        /// <summary>
        /// Check boxes (true) or radio buttons (false); the items already in the list are remade
        /// in the new kind and keep text, tag, enabled and (for one item at most, with radio
        /// buttons) checked state.
        /// </summary>
        public void SetMultiSelect(bool multiSelect)
        {
            if (m_MultiSelect == multiSelect)
                return;
            m_MultiSelect = multiSelect;
            List<ButtonBase> old = Controls.OfType<ButtonBase>().OrderBy(b => b.Top).ToList();
            Controls.Clear();
            bool oneChecked = false;
            foreach (ButtonBase item in old)
            {
                ButtonBase copy = AddItem();
                copy.Text = item.Text;
                copy.Tag = item.Tag;
                copy.Enabled = item.Enabled;
                copy.UseMnemonic = item.UseMnemonic;
                bool check = IsChecked(item) && (multiSelect || !oneChecked);
                oneChecked |= check;
                SetChecked(copy, check);
                item.Dispose();
            }
        }

        /// <summary>
        /// Adds an empty item at the end of the list.
        /// </summary>
        public ButtonBase AddItem()
        {
            ButtonBase item = m_MultiSelect ? (ButtonBase)new CheckBox() : new RadioButton();
            item.AutoSize = false;
            item.Height = item.Font.Height + 8;
            item.Dock = DockStyle.Top;
            item.Padding = new Padding(4, 0, 0, 0);
            Controls.Add(item);
            item.BringToFront();
            return item;
        }

        public void RemoveItem(ButtonBase item)
        {
            if (item == null || !Controls.Contains(item))
                return;
            Controls.Remove(item);
            item.Dispose();
        }

        private static bool IsChecked(ButtonBase item)
        {
            return (item as CheckBox)?.Checked ?? (item as RadioButton)?.Checked ?? false;
        }

        private static void SetChecked(ButtonBase item, bool check)
        {
            if (item is CheckBox checkBox)
                checkBox.Checked = check;
            else if (item is RadioButton radio)
                radio.Checked = check;
        }
    }
}
