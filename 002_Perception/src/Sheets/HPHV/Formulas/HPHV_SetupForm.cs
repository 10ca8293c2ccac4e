/*
 * Hosts three test entry forms, one per tab page, under a setup menu whose test selection picks
 * the visible page. The tab headers are hidden, so the menu is the only way to switch pages. The
 * constructor collects the entry forms in tab order into _EntryFormsList, and _nActivePage indexes
 * both the tabs and that list. Menu events forward their values to the active form only. SetSetup
 * and GetSetup copy values between an HPHVSetup object and the menu plus the no-load and OC forms.
 * Splitter moves on any form are copied to the others and, once Load has run, saved to application
 * settings.
 */
using Perception.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Perception.Sheets.HPHV.Formulas
{
    public partial class HPHV_SetupForm : UserControl
    {
        #region Properties

        /// <summary>
        /// Index of the shown test, used for both tabControl1.SelectedIndex and _EntryFormsList. It
        /// starts at 0, so the first form is active until the menu reports a change.
        /// </summary>
        private int _nActivePage;
        /// <summary>
        /// Filled in tab-page order, so list index i matches tab i as long as every page holds an
        /// entry form as its first control, as all three designer pages do.
        /// </summary>
        private List<BaseEntryForm> _EntryFormsList;

        /// <summary>
        /// Raised with false when the menu asks to leave edit mode; the menu's own value is not
        /// passed on.
        /// </summary>
        public event OnBooleanValueChangedEventHandler OnExitEditModeRequest;

        #endregion Properties

        #region Ctor

        public HPHV_SetupForm()
        {
            //==========================================================================
            //
            //		 Build Ui
            //
            //==========================================================================

            InitializeComponent();

            //==========================================================================
            //
            //		 Create the Views collection, add the
            //		 views (if any),
            //
            //==========================================================================

            _EntryFormsList = new List<BaseEntryForm>();

            //==========================================================================
            //
            //		 Build the entry forms collection
            //
            //==========================================================================

            foreach (TabPage tabPage in tabControl1.TabPages)
            {
                // Empty pages are skipped, and only the first control of a page is checked, so an
                // entry form placed later on a page would not be collected.
                if (tabPage.Controls.Count > 0)
                {
                    if (tabPage.Controls[0] is BaseEntryForm)
                    {
                        _EntryFormsList.Add(tabPage.Controls[0] as BaseEntryForm);
                    }
                }
            }

            // Replaces the background color set in InitializeComponent.
            BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;

            //==========================================================================
            //
            //		Hide tabs controls - SelectedIndex by Global Menu
            //
            //==========================================================================

            HideTabsControl();

            //==========================================================================
            //
            //		Set Ui according to Menu State
            //
            //==========================================================================

            SetMenuUI();
        }

        #endregion Ctor

        #region Get/Set

        /// <summary>
        /// Fills the menu from CommonSetup, then hands the per-test sections to the no-load and OC
        /// forms. SinglePhase is inverted because the menu stores ThreePhase.
        /// </summary>
        internal void SetSetup(HPHVSetup hPHVSetup)
        {
            (mainMenu1).SelectedTest = (int)hPHVSetup.CommonSetup.TestType;
            (mainMenu1).ThreePhase = !hPHVSetup.CommonSetup.SinglePhase;
            (mainMenu1).UseTravelSignal = hPHVSetup.CommonSetup.UseTravelSignal;
            (mainMenu1).UseOpenCloseSignals = hPHVSetup.CommonSetup.UseOpenCloseControllingTravelSignal;
            (mainMenu1).Frequency = hPHVSetup.CommonSetup.Frequency;
            (mainMenu1).chkGeneratingFormulas.Checked = hPHVSetup.CommonSetup.GenerateFormulas;
            (mainMenu1).chkConfigurateDisplay.Checked = hPHVSetup.CommonSetup.ModifyDisplay;
            (mainMenu1).chkCreateUserKeys.Checked = hPHVSetup.CommonSetup.GenerateUserKeys;
            (mainMenu1).chkCreateUserTable.Checked = hPHVSetup.CommonSetup.GenerateUserTable;

            this.shortCircuitNoLoad1.SetSetup(hPHVSetup.HPHVSwitchGearNoLoad);
            this.shortCircuitOC1.SetSetup(hPHVSetup.HPHVSwitchGearOCO);
        }

        /// <summary>
        /// Mirror of SetSetup. SelectedTest is cast straight to HPHV_MeasurementType, so the menu's
        /// test order must match the enum values.
        /// </summary>
        internal void GetSetup(HPHVSetup hPHVSetup)
        {
            hPHVSetup.CommonSetup.TestType = (HPHV_MeasurementType)(mainMenu1).SelectedTest;
            hPHVSetup.CommonSetup.SinglePhase = !(mainMenu1).ThreePhase;
            hPHVSetup.CommonSetup.UseTravelSignal = (mainMenu1).UseTravelSignal;
            hPHVSetup.CommonSetup.UseOpenCloseControllingTravelSignal = (mainMenu1).UseOpenCloseSignals;
            hPHVSetup.CommonSetup.Frequency = (mainMenu1).Frequency;
            hPHVSetup.CommonSetup.GenerateFormulas = (mainMenu1).chkGeneratingFormulas.Checked;
            hPHVSetup.CommonSetup.ModifyDisplay = (mainMenu1).chkConfigurateDisplay.Checked;
            hPHVSetup.CommonSetup.GenerateUserKeys = (mainMenu1).chkCreateUserKeys.Checked;
            hPHVSetup.CommonSetup.GenerateUserTable = (mainMenu1).chkCreateUserTable.Checked;

            this.shortCircuitNoLoad1.GetSetup(hPHVSetup.HPHVSwitchGearNoLoad);
            this.shortCircuitOC1.GetSetup(hPHVSetup.HPHVSwitchGearOCO);
        }

        #endregion Get/Set 

        #region Private Methods

        void HideTabsControl()
        {
            //==========================================================================
            //
            //		Hide Tabs Headers from tab controlls,
            //      Each initial selectedIndex, should be set from outside, according
            //      To active global-menu item
            //
            //==========================================================================

            tabControl1.Appearance = TabAppearance.FlatButtons;
            // With TabSizeMode.Fixed, a 0x1 item size collapses the header strip, so users cannot
            // switch pages by clicking tabs.
            tabControl1.ItemSize = new System.Drawing.Size(0, 1);
            tabControl1.SizeMode = TabSizeMode.Fixed;
            foreach (TabPage tabPage in tabControl1.TabPages)
            {
                tabPage.Text = "";
                tabPage.BackColor = ColorHelper.SELDAVIK_LIGHT_BLUE;
            }
        }

        /// <summary>
        /// The menu index is used as the tab index and as the entry-form index. SetMenuUI then
        /// reconfigures the menu for the newly shown form.
        /// </summary>
        void MainMenu1_OnSelectedIndexChanged(int nTestIndex)
        {
            _nActivePage = nTestIndex;
            tabControl1.SelectedIndex = nTestIndex;
            SetMenuUI();
        }

        /// <summary>
        /// Shows only the menu entries the active form supports, then pushes the current menu
        /// values into that form. This lets a form pick up settings changed while another page was
        /// showing. Example: index 2 (symmetrical power factor) has TravelSupported and
        /// OpenCloseSignalsSupport false, so both menu entries are hidden.
        /// </summary>
        void SetMenuUI()
        {
            BaseEntryForm entry_form = this.GetActiveEntryForm();
            if (entry_form != null)
            {
                mainMenu1.ShowTravelEntry = entry_form.TravelSupported;
                mainMenu1.ShowOpenCloseSignalsEntry = entry_form.OpenCloseSignalsSupport;
                mainMenu1.ShowPhaseSelection = entry_form.ThreePhaseSupported;
                mainMenu1.ShowFrequencyEntry = entry_form.FrequencySupported;
                entry_form.UseTravelSignal = mainMenu1.UseTravelSignal;                
                entry_form.UseOpenCloseControllingSignal = mainMenu1.UseOpenCloseSignals;
                entry_form.ThreePhase = mainMenu1.ThreePhase;
                entry_form.Frequency = mainMenu1.Frequency;
            }
        }

        /// <summary>
        /// Returns null for any index outside 0..Count-1, e.g. -1 or 3 with three forms. Every
        /// caller checks for null and does nothing in that case.
        /// </summary>
        private BaseEntryForm GetActiveEntryForm()
        {
            if ((_nActivePage > -1) && (_nActivePage < _EntryFormsList.Count))
            {
                return _EntryFormsList[_nActivePage];
            }
            return null;
        }

        #endregion Private Methods

        #region Menu Events 

        /// <summary>
        /// The menu reports a single-phase flag, while the form takes the opposite, three-phase
        /// flag.
        /// </summary>
        void MainMenu1_OnPhaseSelectionChanged(bool bSinglePhase)
        {
            BaseEntryForm entry_form = this.GetActiveEntryForm();
            if (entry_form != null)
            {
                entry_form.ThreePhase = !bSinglePhase;
            }
        }

        void MainMenu1_OnUseTravelSignalChanged(bool bUseTravelSignal)
        {
            BaseEntryForm entry_form = this.GetActiveEntryForm();
            if (entry_form != null)
            {
                entry_form.UseTravelSignal = bUseTravelSignal;
            }
        }

        void MainMenu1_OnUseOpenCloseControllingSignalChanged(bool bValue)
        {
            BaseEntryForm entry_form = this.GetActiveEntryForm();
            if (entry_form != null)
            {
                entry_form.UseOpenCloseControllingSignal = bValue;
            }
        }

        void MainMenu1_OnFrequencyChanged(int frequency)
        {
            BaseEntryForm entry_form = this.GetActiveEntryForm();
            if (entry_form != null)
            {
                entry_form.Frequency = frequency;
            }
        }

        #endregion Menu Events

        /// <summary>
        /// Checking for null skips raising the event when nothing has subscribed.
        /// </summary>
        private void MainMenu1_OnExitEditModeRequest(bool bValue)
        {
            if (OnExitEditModeRequest != null)
            {
                OnExitEditModeRequest(false);
            }
        }

        /// <summary>
        /// Keeps every entry form's splitter at the position the user just dragged to.
        /// </summary>
        private void SplitterHasBeenMoved(object sender, SplitterEventArgs e)
        {
            if (sender is IBaseEntryForm)
            {
                int value = (sender as IBaseEntryForm).SplitterDistance;

                // False until Load runs, so splitter moves reported during construction are not
                // written to settings.
                if (_bLoadEventHappent)
                {
                    Properties.Settings.Default.SplitterDistance = value;
                    Properties.Settings.Default.Save();
                }

                for (int i = 0; i < this._EntryFormsList.Count; i++)
                {
                    // Compared by reference, so only the forms other than the one that moved are
                    // updated.
                    if (this._EntryFormsList[i] != sender)
                    {
                        try
                        {
                            // Suppressing the event stops the assignment from re-entering this
                            // handler and repeating the copy across the forms. The finally block
                            // re-enables the event even if the setter throws.
                            this._EntryFormsList[i].SupressSplitterMovedEvent(true);
                            this._EntryFormsList[i].SplitterDistance = value;
                        }
                        finally
                        {
                            this._EntryFormsList[i].SupressSplitterMovedEvent(false);
                        }
                    }
                }
            }
        }

        private bool _bLoadEventHappent;
        private void HPHV_SetupForm_Load(object sender, EventArgs e)
        {
            // Set before applying the saved distance, so a move raised by that assignment is saved
            // again.
            _bLoadEventHappent = true;
            // A stored value of zero or less keeps the designer distance of 230. Only the first
            // form is set directly; the others are aligned only through SplitterHasBeenMoved.
            if (Properties.Settings.Default.SplitterDistance > 0)
            {
                this._EntryFormsList[0].SplitterDistance = Properties.Settings.Default.SplitterDistance;
            }
        }

        internal ToolStripItem[] GetDynamicToolBar()
        {
            // Returns null, so this control contributes no toolbar items.
            return null;
        }
    }
}
