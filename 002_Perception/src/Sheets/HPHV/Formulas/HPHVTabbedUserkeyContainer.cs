/*
 * Hosts two UserKeyContainer instances on two tab pages and forwards parent, program, XML
 * load/save and setup calls to both. Only an OCO test with user key overruling shows the second
 * page. Every other test type collapses the tab strip, so the first container looks like a plain
 * panel. The constructor records the tab control's alignment, appearance, size mode, item size and
 * page texts as the designer set them. UnHideTabsControl needs these to restore the strip after
 * HideTabsControl has changed it. NumberOfUserKeys counts the second container only while its page
 * is attached.
 */
using System;
using System.Windows.Forms;
using Perception.XmlTools;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace Perception.Sheets.HPHV.Formulas 
{
    // ReSharper disable once InconsistentNaming
    internal partial class HPHVTabbedUserkeyContainer : UserControl
    {
        #region Fields ...

        /// <summary>
        /// These four values and _tabTexts are snapshots taken once in the constructor and read
        /// only by UnHideTabsControl.
        /// </summary>
        private TabAlignment _tabControlAlignment;
        private TabAppearance _tabControlAppearance = TabAppearance.FlatButtons;
        private TabSizeMode _tabControlSizeMode;
        private System.Drawing.Size _tabSize;
        /// <summary>
        /// Page texts in page order, read back by position when the tabs are shown again.
        /// </summary>
        private readonly List<string> _tabTexts = new List<string>();
        #endregion
        #region Constructors and Destructor ...

        public HPHVTabbedUserkeyContainer()
        {
            InitializeComponent();

            SetStyle(ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);

            SetStyle(ControlStyles.ResizeRedraw, false);

            _tabControlAlignment = tabControl1.Alignment;
            _tabControlAppearance = tabControl1.Appearance;
            _tabControlSizeMode = tabControl1.SizeMode;
            _tabSize = new System.Drawing.Size(tabControl1.ItemSize.Width, tabControl1.ItemSize.Height);

            foreach (TabPage tabPage in tabControl1.TabPages)
            {
                _tabTexts.Add(tabPage.Text);
            }

            userKeyContainer1.BackColor = Common.Helpers.ColorHelper.SELDAVIK_LIGHT_BLUE;
            userKeyContainer2.BackColor = Common.Helpers.ColorHelper.SELDAVIK_LIGHT_BLUE;
            tabControl1.BackColor = Common.Helpers.ColorHelper.SELDAVIK_LIGHT_BLUE;
            // HideTabsControl can detach tabPage2 from the tab control, so its container is
            // disposed explicitly here to reach it either way.
            Disposed += OnDisposed;
        }
        #endregion
        #region Event Handlers ...

        private void OnDisposed(object sender, EventArgs e)
        {
            userKeyContainer1?.Dispose();
            userKeyContainer2?.Dispose();
        }
        #endregion

        #region Internal Methods...

        internal void SetParent(MainMenu mainMenu)
        {
            userKeyContainer1.SetParent(mainMenu);
            userKeyContainer2.SetParent(mainMenu);
        }

        internal void Initialize(IProgram iProgram)
        {
            userKeyContainer1.Initialize(iProgram);
            userKeyContainer2.Initialize(iProgram);
        }

        internal void LoadFromXml(System.Xml.XmlNode nodeMainMenu)
        {
            userKeyContainer1.LoadFromXml(nodeMainMenu);
            userKeyContainer2.LoadFromXml(nodeMainMenu);
        }

        internal void SaveToXml(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode xmlNode)
        {
            userKeyContainer1.SaveToXml(xmlDoc, xmlNode);
            userKeyContainer2.SaveToXml(xmlDoc, xmlNode);
        }

        /// <summary>
        /// Both containers receive the setup before visibility is decided, so the hidden second
        /// container still holds the current setup.
        /// </summary>
        internal void SetSetup(HPHVSetup hphvSetup)
        {
            userKeyContainer1.SetSetup(hphvSetup);
            userKeyContainer2.SetSetup(hphvSetup);

            SetTabVisibility(hphvSetup);
        }

        private void SetTabVisibility(HPHVSetup hphvSetup)
        {
            var cMeasureType = hphvSetup.CommonSetup.TestType;

            // OCO with UseUserKeyOverruling is the only case that shows the tabs. NoLoad, both
            // power factor types and any other value all hide them.
            switch (cMeasureType) {

                case HPHV_MeasurementType.OCO:
                    if (hphvSetup.HPHVSwitchGearOCO.UseUserKeyOverruling)
                    {
                        UnHideTabsControl();
                    }
                    else
                    {
                        HideTabsControl();
                    }
                    break;

                case HPHV_MeasurementType.NoLoad:
                    HideTabsControl();
                    break;

                case HPHV_MeasurementType.SymmetricalPowerFactor:
                    HideTabsControl();
                    break;
                    
                case HPHV_MeasurementType.AsymmetricalPowerFactor:
                    HideTabsControl();
                    break;

                default:
                    HideTabsControl();
                    break;
            }
        }

        /// <summary>
        /// Removes the second page and shrinks the tab headers to a fixed 0-by-1 size with blank
        /// texts, leaving only the first page's content visible.
        /// </summary>
        private void HideTabsControl()
        {
            if (tabControl1.TabPages.Contains(tabPage2))
            {
                tabControl1.TabPages.Remove(tabPage2);
            }

            tabControl1.SelectedIndex = 0;
            tabControl1.Alignment = TabAlignment.Top;
            tabControl1.Appearance = TabAppearance.FlatButtons;
            tabControl1.ItemSize = new System.Drawing.Size(0, 1);
            tabControl1.SizeMode = TabSizeMode.Fixed;
            foreach (TabPage tab in tabControl1.TabPages)
            {
                tab.Text = "";
            }
        }

        /// <summary>
        /// Attaches tabPage2 again (it goes after tabPage1) and restores the designer's header
        /// layout saved in the constructor.
        /// </summary>
        private void UnHideTabsControl()
        {
            if (!tabControl1.TabPages.Contains(tabPage2))
            {
                tabControl1.TabPages.Add(tabPage2);
            }
            
            tabControl1.Alignment = _tabControlAlignment;
            tabControl1.Appearance = _tabControlAppearance;
            tabControl1.ItemSize = new System.Drawing.Size(_tabSize.Width, _tabSize.Height);
            tabControl1.SizeMode = _tabControlSizeMode;
            var i = 0;
            // Texts are matched by position. The loop stops once the saved texts run out, so any
            // extra pages keep their current text.
            foreach (TabPage tab in tabControl1.TabPages)
            {
                tab.Text = _tabTexts[i];
                i++;
                if (i >= _tabTexts.Count) { break; }
            }
        }

        /// <summary>
        /// Returns the larger of the two counts while the second page is shown, for example 3 and 5
        /// give 5. Otherwise it returns only the first container's count.
        /// </summary>
        internal int NumberOfUserKeys ()
        {
            var nNumberOfUserKeys_1 = userKeyContainer1.NumberOfUserKeys();
            if (tabControl1.TabPages.Contains(tabPage2))
            {
                var nNumberOfUserKeys_2 = userKeyContainer2.NumberOfUserKeys();
                return (nNumberOfUserKeys_1 > nNumberOfUserKeys_2 ? nNumberOfUserKeys_1 : nNumberOfUserKeys_2); 
            }


            return nNumberOfUserKeys_1; 
        }
        #endregion
    }
}
