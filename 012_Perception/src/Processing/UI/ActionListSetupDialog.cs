/*
 * Edits a copy of an action list. Load fills the controls and a private list of actions from an
 * ActionList, Add and Remove change only that copy, and Store writes it back. The list itself
 * therefore changes only when the caller calls Store after OK. Action types come from
 * AutomationManager.ActionTypes and new actions from AutomationManager.CreateAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Perception.Interfaces;

namespace Perception.Processing.UI
{
    /// <summary>
    /// Setup of an action list: the switch, the start moment (recording processing only) and the
    /// actions in their order, chosen from the automation's known action types; an action that
    /// can be configured is configured when it is added.
    /// </summary>
    internal class ActionListSetupDialog : Form
    {
        private readonly CheckBox m_Enabled = new CheckBox { Text = "Enabled", Dock = DockStyle.Top };
        private readonly ComboBox m_Moment = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private readonly ComboBox m_Available = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private readonly ListBox m_Actions = new ListBox { Dock = DockStyle.Fill };
        /// <summary>
        /// Working copy in display order; m_Actions is rebuilt from it after every change, so their
        /// indexes always match.
        /// </summary>
        private readonly List<IScriptAction> m_List = new List<IScriptAction>();

        public ActionListSetupDialog(string title, bool withMoment)
        {
            Text = title;
            Width = 420;
            Height = 360;
            StartPosition = FormStartPosition.CenterParent;
            // Items are the enum names, so Load selects by ToString and Store parses the name
            // back.
            m_Moment.Items.AddRange(Enum.GetNames(typeof(RecordingStartMoment)));
            // Hidden for the other lists, yet Load and Store still pass the moment through, so
            // their StartMoment stays as it was.
            m_Moment.Visible = withMoment;
            foreach (Type type in AutomationManager.Instance.ActionTypes)
                m_Available.Items.Add(new TypeItem(type));

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button add = new Button { Text = "Add" };
            Button remove = new Button { Text = "Remove" };
            add.Click += (s, e) => AddSelected();
            remove.Click += (s, e) => RemoveSelected();
            // With right-to-left flow the first control sits rightmost: Cancel, then OK, Remove
            // and Add toward the left.
            buttons.Controls.AddRange(new Control[] { cancel, ok, remove, add });
            AcceptButton = ok;
            CancelButton = cancel;
            // Docking is laid out from the last added control: the button row takes the bottom
            // first, the three top controls stack with m_Enabled highest, and the list, added
            // first, fills what remains.
            Controls.Add(m_Actions);
            Controls.Add(m_Available);
            Controls.Add(m_Moment);
            Controls.Add(m_Enabled);
            Controls.Add(buttons);
        }

        /// <summary>Shows the list's settings.</summary>
        public void Load(ActionList list, RecordingStartMoment? preset)
        {
            m_Enabled.Checked = list.Enabled;
            // A preset wins over the list's stored moment.
            m_Moment.SelectedItem = (preset ?? list.StartMoment).ToString();
            m_List.Clear();
            m_List.AddRange(list.Actions);
            RefreshList();
        }

        /// <summary>Writes the dialog's settings into the list.</summary>
        public void Store(ActionList list)
        {
            list.Enabled = m_Enabled.Checked;
            RecordingStartMoment moment;
            // With no moment selected the list keeps its moment.
            if (Enum.TryParse(m_Moment.SelectedItem as string, out moment)) list.StartMoment = moment;
            // The list's own collection is refilled in place rather than replaced.
            list.Actions.Clear();
            list.Actions.AddRange(m_List);
        }

        /// <summary>The actions as the dialog holds them.</summary>
        public IList<IScriptAction> Actions { get { return m_List; } }

        /// <summary>Adds an action of the chosen type; a configurable one is configured first and dropped on Cancel.</summary>
        public bool AddAction(Type type)
        {
            IScriptAction action = AutomationManager.Instance.CreateAction(type);
            IConfigurable configurable = action as IConfigurable;
            // The dialog owns the configuration window; any result but OK discards the new action.
            if (configurable != null && configurable.Configure(this) != DialogResult.OK) return false;
            m_List.Add(action);
            RefreshList();
            return true;
        }

        private void AddSelected()
        {
            TypeItem item = m_Available.SelectedItem as TypeItem;
            if (item != null) AddAction(item.Type);
        }

        private void RemoveSelected()
        {
            int index = m_Actions.SelectedIndex;
            if (index < 0) return;
            m_List.RemoveAt(index);
            RefreshList();
        }

        private void RefreshList()
        {
            m_Actions.Items.Clear();
            foreach (IScriptAction action in m_List)
                m_Actions.Items.Add((action as IScriptActionInfo)?.Text ?? action.GetType().Name);
        }

        private sealed class TypeItem
        {
            public TypeItem(Type type) { Type = type; }
            public Type Type { get; private set; }
            public override string ToString()
            {
                // Runs on each call, building a throwaway instance through the parameterless
                // constructor to read its text; any failure, including a type without
                // IScriptActionInfo, shows the type name instead.
                try { return ((IScriptActionInfo)Activator.CreateInstance(Type)).Text; }
                catch (Exception) { return Type.Name; }
            }
        }
    }
}
