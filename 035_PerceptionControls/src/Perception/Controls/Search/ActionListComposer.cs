/*
 * Lets the user build an ordered list of actions. The search box reaches the info provider through
 * SearchAdapter, and a chosen hit comes back through AddAction, which asks the provider to create
 * the action. Moving, removing and configuring act on the selection and raise ActionListChanged,
 * and UpdateButtons refreshes the buttons and the description after each change. m_Filling is set
 * around list changes the composer makes itself, so that they don't raise SelectedActionChanged.
 */
namespace Perception.Controls.Search
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using Perception.Interfaces;

    /// <summary>
    /// Builds a list of actions: a search box above finds actions through the info provider and
    /// adds a new one (CreateAction) after the selected action; the list below can be reordered
    /// (movable actions only), entries removed and the selected one configured. Configuring first
    /// raises ConfigureActionRequested; unless a handler cancels it, an IConfigurableEx action is
    /// configured with ConfigurableContext, an IConfigurable one without.
    /// </summary>
    public class ActionListComposer : UserControl
    {
        private readonly SearchControl m_Search = new SearchControl();
        private readonly ListBox m_List = new ListBox();
        private readonly Label m_Description = new Label();
        private readonly Button m_Up = new Button();
        private readonly Button m_Down = new Button();
        private readonly Button m_Remove = new Button();
        private readonly Button m_Configure = new Button();
        private ActionListComposerInfoProvider m_Provider;
        /// <summary>
        /// True while the composer itself rewrites the list; List_SelectedIndexChanged then raises
        /// no SelectedActionChanged.
        /// </summary>
        private bool m_Filling;

        public event EventHandler ActionListChanged;
        public event EventHandler SelectedActionChanged;
        public event CancelEventHandler ConfigureActionRequested;

        public ActionListComposer()
        {
            m_Search.Dock = DockStyle.Top;
            m_Search.ShowDropDown = true;
            m_Search.SortContent = true;
            m_Search.SearchControlInfoProvider = new SearchAdapter(this);

            m_Description.Dock = DockStyle.Bottom;
            m_Description.Height = 40;
            m_Description.AutoEllipsis = true;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Right;
            buttons.FlowDirection = FlowDirection.TopDown;
            buttons.AutoSize = true;
            buttons.WrapContents = false;
            AddButton(buttons, m_Up, "\u25B2", (s, e) => Move(-1));
            AddButton(buttons, m_Down, "\u25BC", (s, e) => Move(1));
            AddButton(buttons, m_Remove, "\u2716", (s, e) => RemoveSelected());
            AddButton(buttons, m_Configure, "...", (s, e) => ConfigureSelected());

            m_List.Dock = DockStyle.Fill;
            m_List.IntegralHeight = false;
            // The list text comes from the provider; without a provider, or when it returns a null
            // name, the item's ToString is shown.
            m_List.Format += (s, e) => e.Value = m_Provider?.GetActionName(e.ListItem) ?? e.ListItem?.ToString();
            m_List.FormattingEnabled = true;
            m_List.SelectedIndexChanged += List_SelectedIndexChanged;
            m_List.DoubleClick += (s, e) => ConfigureSelected();
            m_List.KeyDown += List_KeyDown;

            Controls.Add(m_List);
            Controls.Add(buttons);
            Controls.Add(m_Description);
            // Added last so it docks first, at the top; the list, added first, fills whatever
            // space the others leave.
            Controls.Add(m_Search);
            UpdateButtons();
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ActionListComposerInfoProvider ActionListComposerInfoProvider
        {
            get { return m_Provider; }
            set
            {
                m_Provider = value;
                // Refresh formats the entries again with the new provider's names.
                Refresh();
            }
        }

        /// <summary>
        /// The context handed to the actions configured here.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IConfigurableContext ConfigurableContext { get; set; }

        /// <summary>
        /// A copy of the actions in list order; setting it replaces the list.
        /// </summary>
        [Browsable(false)]
        public List<object> CurrentActionList
        {
            get { return new List<object>(m_List.Items.Cast<object>()); }
            set
            {
                // Kept so the selection survives the replacement if the same action is in the new
                // list.
                object selected = m_List.SelectedItem;
                m_Filling = true;
                try
                {
                    m_List.Items.Clear();
                    if (value != null)
                    {
                        foreach (object action in value)
                        {
                            // Null entries are skipped.
                            if (action != null)
                                m_List.Items.Add(action);
                        }
                    }
                    if (selected != null && m_List.Items.Contains(selected))
                        m_List.SelectedItem = selected;
                }
                finally
                {
                    // Replacing the list raises neither SelectedActionChanged nor
                    // ActionListChanged.
                    m_Filling = false;
                }
                UpdateButtons();
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedAction
        {
            get { return m_List.SelectedItem; }
            set
            {
                // null clears the selection; an action that is not in the list leaves the
                // selection unchanged.
                if (value == null)
                    m_List.ClearSelected();
                else if (m_List.Items.Contains(value))
                    m_List.SelectedItem = value;
            }
        }

        /// <summary>
        /// Shows the actions' names and descriptions anew.
        /// </summary>
        public override void Refresh()
        {
            m_Filling = true;
            try
            {
                // Assigning an item back in place makes the list format it again, so changed names
                // show; m_Filling hides any selection change this causes.
                for (int i = 0; i < m_List.Items.Count; i++)
                    m_List.Items[i] = m_List.Items[i];
            }
            finally
            {
                m_Filling = false;
            }
            UpdateButtons();
            base.Refresh();
        }

        private static void AddButton(FlowLayoutPanel panel, Button button, string text, EventHandler click)
        {
            button.Text = text;
            button.Size = new System.Drawing.Size(28, 24);
            button.Click += click;
            panel.Controls.Add(button);
        }

        private void List_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
            if (!m_Filling)
                SelectedActionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void List_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete removes the selected action and Enter configures it, just like the buttons.
            if (e.KeyCode == Keys.Delete)
                RemoveSelected();
            else if (e.KeyCode == Keys.Enter)
                ConfigureSelected();
        }

        private void AddAction(ISearchControlResultObject hit)
        {
            // Without a provider, or when it returns null, nothing is added.
            object action = m_Provider?.CreateAction(hit);
            if (action == null)
                return;
            // The action goes after the selection, or at the end when nothing is selected. With 5
            // actions and the third selected (index 2), it goes to index 3 and becomes the
            // selection, which raises SelectedActionChanged.
            int index = m_List.SelectedIndex < 0 ? m_List.Items.Count : m_List.SelectedIndex + 1;
            m_List.Items.Insert(index, action);
            m_List.SelectedIndex = index;
            // Clears the search box without starting a new search.
            m_Search.SetText(string.Empty);
            ActionListChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Move(int step)
        {
            int index = m_List.SelectedIndex;
            int target = index + step;
            // Both the moved action and the neighbour it swaps with must be movable, so an action
            // the provider fixes in place is never passed over. Example: moving index 2 up gives
            // target 1.
            if (index < 0 || target < 0 || target >= m_List.Items.Count || !IsMovable(m_List.Items[index]) || !IsMovable(m_List.Items[target]))
                return;
            object action = m_List.Items[index];
            m_Filling = true;
            try
            {
                // The two entries are adjacent, so removing one and inserting it at target swaps
                // them.
                m_List.Items.RemoveAt(index);
                m_List.Items.Insert(target, action);
                m_List.SelectedIndex = target;
            }
            finally
            {
                m_Filling = false;
            }
            UpdateButtons();
            ActionListChanged?.Invoke(this, EventArgs.Empty);
        }

        private void RemoveSelected()
        {
            int index = m_List.SelectedIndex;
            if (index < 0)
                return;
            m_List.Items.RemoveAt(index);
            // Removing the selected item clears the selection, so the same index is selected
            // again, or the new last entry: removing index 2 of 3 selects index 1.
            if (m_List.Items.Count > 0)
                m_List.SelectedIndex = Math.Min(index, m_List.Items.Count - 1);
            UpdateButtons();
            ActionListChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ConfigureSelected()
        {
            object action = m_List.SelectedItem;
            if (action == null)
                return;
            CancelEventArgs request = new CancelEventArgs();
            // A handler can set Cancel to stop the configuration dialog.
            ConfigureActionRequested?.Invoke(this, request);
            if (request.Cancel)
                return;

            DialogResult result;
            // IConfigurableEx is tested first, so an action that has both interfaces receives
            // ConfigurableContext. An action with neither interface is left alone.
            if (action is IConfigurableEx configurableEx)
                result = configurableEx.Configure(FindForm(), ConfigurableContext);
            else if (action is IConfigurable configurable)
                result = configurable.Configure(FindForm());
            else
                return;
            // Only a Cancel result leaves the list as it was; any other result refreshes the names
            // and reports a change.
            if (result == DialogResult.Cancel)
                return;
            Refresh();
            ActionListChanged?.Invoke(this, EventArgs.Empty);
        }

        private bool IsMovable(object action)
        {
            // Without a provider, every action is movable.
            return m_Provider == null || m_Provider.IsMovableAction(action);
        }

        private void UpdateButtons()
        {
            int index = m_List.SelectedIndex;
            object action = m_List.SelectedItem;
            m_Remove.Enabled = action != null;
            m_Configure.Enabled = action is IConfigurable || action is IConfigurableEx;
            // The short circuits put the index checks ahead of the neighbour lookups, so no item
            // outside the list is ever read.
            m_Up.Enabled = index > 0 && IsMovable(action) && IsMovable(m_List.Items[index - 1]);
            m_Down.Enabled = index >= 0 && index < m_List.Items.Count - 1 && IsMovable(action) && IsMovable(m_List.Items[index + 1]);
            // Empty when nothing is selected or when there is no provider.
            m_Description.Text = action == null ? string.Empty : m_Provider?.GetActionDescription(action) ?? string.Empty;
        }

        /// <summary>
        /// Lets the search box search through the composer's info provider.
        /// </summary>
        private sealed class SearchAdapter : ISearchControlInfoProvider
        {
            private readonly ActionListComposer m_Owner;

            internal SearchAdapter(ActionListComposer owner)
            {
                m_Owner = owner;
            }

            public List<ISearchControlResultObject> GetObjects(string query)
            {
                // May return null; SearchControl then shows no hits.
                return m_Owner.m_Provider?.GetObjects(query);
            }

            public ISearchControlResultObject SelectedListObject
            {
                // Browsing through the hit list is ignored; only a chosen hit adds an action.
                set { }
            }

            public ISearchControlResultObject SelectedObject
            {
                set { m_Owner.AddAction(value); }
            }
        }
    }
}
