/*
 * Lets the user choose a preferred interface language from all specific cultures, sorted by
 * display name, or a first entry meaning the system language. The constructor fills the list and
 * then selects the stored LCID through Setting_Language. The setter adds a culture that is missing
 * from the list, so any stored choice can still be shown.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Perception.Settings.Controls
{
    /// <summary>
    /// The language page of the preferences (Settings.General): the preferred user-interface
    /// language, or none (the system's). Shows the stored choice when created.
    /// </summary>
    internal class GeneralControl : UserControl
    {
        private const string NONE = "(System language)";
        private readonly ComboBox m_Language = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };

        public GeneralControl()
        {
            Controls.Add(m_Language);
            // Both controls dock to the top. The label is added after the combo box, so it is laid
            // out first and sits above it.
            Controls.Add(new Label { Text = "Language", Dock = DockStyle.Top });
            m_Language.Items.Add(NONE);
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures).OrderBy(c => c.DisplayName))
                m_Language.Items.Add(new CultureItem(culture));
            int lcid;
            // A stored value that is not an integer selects the system entry. An integer goes to
            // GetCultureInfo, which throws for an LCID it doesn't know.
            Setting_Language = int.TryParse(Properties.Settings.Default.PreferredLanguageLCID, out lcid) ? CultureInfo.GetCultureInfo(lcid) : null;
        }

        /// <summary>The chosen language; null for the system's.</summary>
        public CultureInfo Setting_Language
        {
            // The system entry is the plain NONE string, so the cast gives null for it.
            get { return (m_Language.SelectedItem as CultureItem)?.Culture; }
            set
            {
                // Entries are matched by LCID, not by reference, so a separately created
                // CultureInfo for the same language finds the existing entry.
                object item = value == null ? null : m_Language.Items.OfType<CultureItem>().FirstOrDefault(c => c.Culture.LCID == value.LCID);
                // A culture that is not among the specific cultures, such as a neutral one, is
                // appended at the end so it can still be selected.
                if (item == null && value != null) m_Language.Items.Add(item = new CultureItem(value));
                m_Language.SelectedItem = item ?? NONE;
            }
        }

        private sealed class CultureItem
        {
            public CultureItem(CultureInfo culture) { Culture = culture; }
            public CultureInfo Culture { get; private set; }
            public override string ToString() { return Culture.DisplayName; }
        }
    }
}
