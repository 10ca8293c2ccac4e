/*
 * Shows a dialog for the cursor-navigation settings: a level text, a crossing direction picked
 * from a drop-down, and a step-size text. The caller sets the three properties before showing the
 * form and reads them back after OK. The drop-down's item texts and s_CrossingTypes share one
 * order, so a selected index maps straight to a crossing type. DialogLayout builds the layout and
 * the OK and Cancel buttons.
 */
using System.Windows.Forms;
using Perception.DXperience;
using Perception.WavCalc;

namespace Perception.UserKeys.Commands
{
    /// <summary>
    /// Edits the cursor-navigation settings of the user keys: the level and direction of a level crossing and the step size
    /// (numbers with units, or data-source names).
    /// </summary>
    internal class CursorNavigationPropertiesForm : PerceptionForm
    {
        /// <summary>
        /// The order must match the item texts added in the constructor: index 0 "Rising and
        /// falling" is POSITIVE_AND_NEGATIVE, 1 is Rising and 2 is Falling. Reordering either list
        /// breaks the mapping.
        /// </summary>
        private static readonly CrossingType[] s_CrossingTypes =
        {
            CrossingType.CROSSINGTYPE_POSITIVE_AND_NEGATIVE, CrossingType.CROSSINGTYPE_POSITIVE_UP, CrossingType.CROSSINGTYPE_NEGATIVE_DOWN
        };

        private readonly TextBox m_tbLevel = new TextBox { Dock = DockStyle.Fill };
        private readonly ComboBox m_cbCrossingType = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox m_tbStepSize = new TextBox { Dock = DockStyle.Fill };

        public CursorNavigationPropertiesForm()
        {
            Text = "Cursor navigation";
            m_cbCrossingType.Items.AddRange(new object[] { "Rising and falling", "Rising", "Falling" });
            // Starting on the first choice gives the LevelCrossingType getter a valid index before
            // anything is set.
            m_cbCrossingType.SelectedIndex = 0;
            // Labels and fields alternate, label first, because DialogLayout fills a two-column
            // table in the order given.
            DialogLayout.Build(this, new Control[] { new Label { Text = "Level crossing level:" }, m_tbLevel,
                new Label { Text = "Level crossing direction:" }, m_cbCrossingType, new Label { Text = "Step size:" }, m_tbStepSize });
        }

        public string cLevelCrossingLevel
        {
            get { return m_tbLevel.Text; }
            set { m_tbLevel.Text = value; }
        }

        public CrossingType LevelCrossingType
        {
            get { return s_CrossingTypes[m_cbCrossingType.SelectedIndex]; }
            // A value that is not in the array gives IndexOf -1, which Max turns into 0, so the
            // dialog then shows "Rising and falling".
            set { m_cbCrossingType.SelectedIndex = System.Math.Max(0, System.Array.IndexOf(s_CrossingTypes, value)); }
        }

        public string cStepsize
        {
            get { return m_tbStepSize.Text; }
            set { m_tbStepSize.Text = value; }
        }
    }
}
