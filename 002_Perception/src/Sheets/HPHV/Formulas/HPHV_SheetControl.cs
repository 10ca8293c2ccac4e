/*
 * Hosts the HPHV sheet's operation form and setup form as two pages of a tab control whose headers
 * are collapsed, so only code switches between them. At run time the constructor subscribes to the
 * acquisition system's all-group state event. Each change updates IsIdle, moves to the UI thread,
 * is passed to the operation form and rebuilds the parent sheet's menus. Setting EditMode shows
 * the setup page; leaving it compares the edited setup with the stored one and, if they differ,
 * asks before saving settings, generating formulas and reconfiguring the operation form. SetParent
 * must be called before EditMode is assigned, since SetEditMode calls _parentSheet directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.Helpers;
using Perception.ILO.Engine;
using Perception.Win32;
using Perception.Core.ExtensionMethods;
using Perception.EngineCommon;
using Perception.Sheets.HPHV.Formulas.Properties;
using Perception.FormulaDatabase;
using Perception.Interfaces;
using Perception.XmlTools;
using System.Xml;

namespace Perception.Sheets.HPHV.Formulas
{
  internal class HPHV_SheetControl : UserControl, IStartClient
  {
    /// <summary>
    /// The stored setup. The setup form edits its own copy, and the form's values are copied back
    /// here only after the user answers Yes in AskForUpdateConfiguration.
    /// </summary>
    private HPHVSetup _HPHVSetup = null;
    /// <summary>
    /// Becomes true only through SetEditMode, and only when EditModeAllowed passes.
    /// </summary>
    private bool _editMode = false;

    /// <summary>
    /// Set by Initialize. While it is null, EditModeAllowed returns false, so edit mode is refused
    /// until Initialize has run.
    /// </summary>
    private IProgram _program;
    private SheetControl _parentSheet = null;

    private CtrlAcquisitionSystem _acquisitionSystem = null;
    private CtrlGroup _groupAll = null;


    private StartManager _startManager = null;

    private bool m_bDisposed = false;

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.TabPage tabControlPage;
    private System.Windows.Forms.TabPage tabSetupPage;
    private HPHV_SetupForm hphV_SetupForm1;
    private HPHV_OperationForm hphV_ControlForm1;

    public event AcquisitionStateChanged OnAcqChanged;

    internal HPHVSetup hPHVSetup
    {
      get { return _HPHVSetup; }
    }

    /// <summary>
    /// False while the group reports a run count above zero or the event reports a pause. It is
    /// written on the event's thread before the UI dispatch.
    /// </summary>
    public bool IsIdle = true;

    #region Constructor / Destructor
    // ---------------------------
    // Constructor
    // --------------------------- 
    public HPHV_SheetControl()
    {
      // Must run first, because HideTabsControl and the operation form link below use the controls
      // created here.
      InitializeComponent();

      _startManager = StartManager.Instance;

      _HPHVSetup = new HPHVSetup();
      HideTabsControl();

      hphV_ControlForm1.ParentHPHVSheetControl = this;

      // Acquisition wiring happens only at run time. In the designer _groupAll stays null, the
      // event never fires and IsIdle keeps its initial true.
      if (!DesignMode)
      {
        try
        {
          _acquisitionSystem = CtrlAcquisitionSystemFactory.Create();
          _groupAll = _acquisitionSystem.Groups.GroupAll;
          if (_groupAll != null) HookToGroupAll();
        }
        catch (Exception ex)
        {
          // A failure is reported but not rethrown, so the control can be left with no group
          // subscription and stay idle.
          percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
        }
        // _parentSheet is still null during construction, so this menu rebuild does nothing until
        // SetParent has been called.
        UpdateControl();
      }
    }

    /// <summary>
    /// base.DesignMode is true only once the control is sited. LicenseManager.UsageMode also
    /// catches construction by the designer, as in the constructor above.
    /// </summary>
    protected new bool DesignMode
    {
      get
      {
        if (base.DesignMode) return true;
        return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
      }
    }

    private void HookToGroupAll()
    {
      try
      {
        if (_groupAll != null)
        {
          _groupAll.AcquisitionStateChanged += new CtrlGroup.AcquisitionStateChangedDelegate(AcquisitionStateChanged);
        }
      }
      catch (Exception ex)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
      }
    }

    /// <summary>
    /// The Running argument is not used for the idle test; the group's current iRun is queried
    /// instead, combined with Paused. Example: iRun 0 and Paused 1 give IsIdle false.
    /// </summary>
    private void AcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
    {
      if (_groupAll == null)
      {
        IsIdle = true;
      }
      else if (_groupAll.GetGroupAcquisitionState().iRun > 0 || Paused > 0)
      {
        IsIdle = false;
      }
      else
      {
        IsIdle = true;
      }
      
      // The listeners and menu rebuilds touch controls, so they run through InvokeOnUI after
      // IsIdle has been set.
      this.InvokeOnUI(() =>
      {
        DoAcquisitionStateChanged(sender, Running, OneShot, Stopping, Paused, Idle);
      });
    }

    private void DoAcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
    {
      OnAcqChanged?.Invoke(IsIdle);
      hphV_ControlForm1.AcquisitionStateChanged(this, Running, OneShot, Stopping, Paused, Idle);
      UpdateMenus();
    }

    private void UpdateMenus()
    {
      if (_parentSheet != null)
      {
        _parentSheet.RebuildDynamicMenu(EventArgs.Empty);
        _parentSheet.RebuildToolItems(EventArgs.Empty);
      }
    }

    private void UpdateControl()
    {
      UpdateMenus();
    }

    private void UnHookfromGroupAll()
    {
      {
        try
        {
          if (_groupAll != null)
          {
            // Delegates compare equal by target and method, so this new instance removes the
            // handler added in HookToGroupAll.
            _groupAll.AcquisitionStateChanged -= new CtrlGroup.AcquisitionStateChangedDelegate(AcquisitionStateChanged);
          }
        }
        catch (Exception ex)
        {
          percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
        }
      }
    }
    private void HideTabsControl()
    {
      tabControl1.Appearance = TabAppearance.FlatButtons;
      // A one-pixel item height with fixed sizing and flat buttons hides the tab headers. Pages
      // change only through SelectedIndex: 0 is the operation page and 1 is the setup page.
      tabControl1.ItemSize = new Size(0, 1);
      tabControl1.SizeMode = TabSizeMode.Fixed;
      foreach (TabPage tp in tabControl1.TabPages)
      {
        tp.Text = "";
        tp.BackColor = ColorHelper.SELDAVIK_LIGHT_BLUE;
      }
    }
    #endregion

    #region General properties and methods
    internal void SetParent(SheetControl sheet)
    {
      _parentSheet = sheet;
    }

    internal void Initialize(IProgram iProgram)
    {
      _program = iProgram;
      hphV_ControlForm1.Initialize(iProgram);
      // Configures the operation form from the current setup. This is the default setup unless
      // LoadFromXml has already filled it.
      hphV_ControlForm1.ConfigureUI(_HPHVSetup);
    }
    internal bool EditMode
    {
      get { return _editMode; }
      // The setter goes through SetEditMode, so reading EditMode back can return false after
      // assigning true if edit mode is not allowed.
      set
      {
        HPHVModeStates mode = HPHVModeStates.Operating;
        if (value == true) mode = HPHVModeStates.Edit;
        SetEditMode(mode);
      }

    }
    #endregion

    #region Start Manager
    public string StatusDescription
    {
      get
      {
        return "HPHV formulas Start manager start conditions test";
      }
    }
    /// <summary>
    /// The start manager's start-condition check. While in edit mode it shows an information box
    /// and returns SC_RESTRICTED; otherwise it returns Continue with empty details.
    /// </summary>
    public StartCondition PreStart(IWin32Window WindowHandle, out string StartConditionDetails)
    {
      if (EditMode)
      {
        StartConditionDetails = Perception.Sheets.HPHV.Formulas.Properties.Resources.IDS_CAN_NOT_START_IN_EDIT_MODE;
        string Msg = Perception.Sheets.HPHV.Formulas.Properties.Resources.IDS_CAN_NOT_START_IN_EDIT_MODE_MSG;
        PerceptionMessageBox.Show(WindowHandle,
                            Msg,
                            Perception.Sheets.HPHV.Formulas.Properties.Resources.IDS_CAN_NOT_START_IN_EDIT_MODE_TITLE,
                            MessageBoxButtons.OK,
                            PerceptionMessageBoxIcon.Information);
        return StartCondition.SC_RESTRICTED;
      }

      StartConditionDetails = string.Empty;
      return StartCondition.Continue;
    }
    #endregion

    #region SheetControl Events
    internal void OnRebuildDynamicMenuRequested(EventArgs eventArgs)
    {
      if (_parentSheet != null)
      {
        _parentSheet.RebuildDynamicMenu(eventArgs);
      }
    }

    private void SetEditMode(HPHVModeStates Mode)
    {
      if (EditModeAllowed() == true)
      {
        _editMode = (Mode == HPHVModeStates.Edit);
      }
      else
      {
        _editMode = false;
      }

      if (_editMode)
      {
        // Copies the stored setup into the form before the setup page is shown, so editing starts
        // from the stored values.
        hphV_SetupForm1.SetSetup(_HPHVSetup);
        tabControl1.SelectedIndex = 1;
        _parentSheet.SetSetupMode(true);
      }
      else
      {
        _parentSheet.SetSetupMode(false);
        tabControl1.SelectedIndex = 0;
        // This branch also runs when edit mode is switched off while already off. The user is
        // asked only if the form differs from the stored setup.
        if (CheckIfSetupHasChanged() == true)
        {
          AskForUpdateConfiguration();
        }
      }

      // Rebuilt in both branches because GetDynamicToolBar returns different items depending on
      // EditMode.
      _parentSheet.RebuildDynamicMenu(EventArgs.Empty);
      _parentSheet.RebuildToolItems(EventArgs.Empty);

    }

    private bool IsFormulaSheetLoaded()
    {
      if (Perception.Common.ProgramProvider.Program.SheetManager.GetAllOfType<IFormulaSheet>().Count < 1)
      {
        return false;
      }

      return true;
    }

    internal void AskForUpdateConfiguration()
    {
      string strUpdate = Perception.Sheets.HPHV.Formulas.Properties.Resources.IDS_CONFIRM_1_THE_FOLLOWING_ACTIONS_WILL_BE_DONE + System.Environment.NewLine;

      // Builds the confirmation text from a temporary copy of the form, so nothing is stored if
      // the user answers No.
      HPHVSetup hphV_Setup = new HPHVSetup();
      hphV_SetupForm1.GetSetup(hphV_Setup);

      if (hphV_Setup.CommonSetup.GenerateFormulas)
      {
        if (IsFormulaSheetLoaded() == false)
        {
          PerceptionMessageBox.Show(this, Perception.Sheets.HPHV.Formulas.Properties.Resources.IDS_FORMULA_GENERATION_NO_FORMULA_SHEET, Perception.Sheets.HPHV.Formulas.Properties.Resources.IDS_FORMULA_GENERATION_FAIL_TITLE, MessageBoxButtons.OK, PerceptionMessageBoxIcon.Warning);
          // Returns before asking, without storing anything. The form's edits stay pending, so the
          // prompt comes back the next time edit mode is left.
          return;
        }
        strUpdate += System.Environment.NewLine
                   + System.Environment.NewLine
                   + Perception.Sheets.HPHV.Formulas.Properties.Resources.IDS_CONFIRM_2_PREVIOUS_FORMULAS_REMOVED + System.Environment.NewLine
                   + "  " + Perception.Sheets.HPHV.Formulas.Properties.Resources.IDS_CONFIRM_3_USER_FORMULAS_TOP_BOTTOM_STAY;
      }

      if (hphV_Setup.CommonSetup.ModifyDisplay)
      {
        strUpdate += System.Environment.NewLine
                   + System.Environment.NewLine
                   + Perception.Sheets.HPHV.Formulas.Properties.Resources.IDS_CONFIRM_4_DISPLAY_WILL_BE_CONFIGURED;
      }

      if (hphV_Setup.CommonSetup.GenerateUserKeys)
      {
        strUpdate += System.Environment.NewLine
                    + System.Environment.NewLine
                    + Perception.Sheets.HPHV.Formulas.Properties.Resources.IDS_CONFIRM_5_USERKEYS_WILL_BE_SET;

      }

      if (hphV_Setup.CommonSetup.GenerateUserTable)
      {
        strUpdate += System.Environment.NewLine
                    + System.Environment.NewLine
                    + Perception.Sheets.HPHV.Formulas.Properties.Resources.IDS_CONFIRM_6_USERTABLE_WILL_BE_SET;


      }

      // Added whatever options are chosen.
      strUpdate += System.Environment.NewLine
                    + System.Environment.NewLine
                    + Perception.Sheets.HPHV.Formulas.Properties.Resources.IDS_CONFIRM_7_DIGITISER_MIGHT_BE_SET;

      strUpdate += System.Environment.NewLine
                + System.Environment.NewLine
                + Perception.Sheets.HPHV.Formulas.Properties.Resources.IDS_CONFIRM_8_DO_YOU_WANT_TO_CONTINUE
                + System.Environment.NewLine
                + System.Environment.NewLine;
      
      // Button2 makes No the default answer.
      if (PerceptionMessageBox.Show(this, strUpdate, Perception.Sheets.HPHV.Formulas.Properties.Resources.IDS_CONFIRM_TITLE_GENERATE_NEW_CONFIGURATION, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
      {
        hphV_SetupForm1.GetSetup(_HPHVSetup);

        // Settings are saved before formula generation, so they persist even if generation then
        // fails.
        _HPHVSetup.SaveToSettings();

        bool bContinue = true;

        if (_HPHVSetup.CommonSetup.GenerateFormulas)
        {
          string errMsg = string.Empty;
          if (FormulaHelper.CreateFormulas_HPHV(_HPHVSetup, FormulaDB.Instance, out errMsg) == false)
          {
            string msg = Perception.Sheets.HPHV.Formulas.Properties.Resources.IDS_FORMULA_GENERATION_FAIL + System.Environment.NewLine + System.Environment.NewLine + errMsg;
            PerceptionMessageBox.Show(this, msg, Perception.Sheets.HPHV.Formulas.Properties.Resources.IDS_FORMULA_GENERATION_FAIL_TITLE, MessageBoxButtons.OK, PerceptionMessageBoxIcon.Warning);
            bContinue = false;
          }
        }

        if (bContinue)
        {
          // Reconfigures the operation form only if formulas were not requested or were created
          // without error.
          hphV_ControlForm1.ConfigureUI(_HPHVSetup, true);
        }
      }
    }
    #endregion
    /// <summary>
    /// Detects a change only as far as HPHVSetup.ToString reflects it: equal strings mean
    /// unchanged.
    /// </summary>
    private bool CheckIfSetupHasChanged()
    {
      HPHVSetup hphV_Setup = new HPHVSetup();
      hphV_SetupForm1.GetSetup(hphV_Setup);
      string s1 = hphV_Setup.ToString();
      string s2 = _HPHVSetup.ToString();

      return s1 != s2;
    }

    private bool EditModeAllowed()
    {
      bool isDefiner = false;
      IRestrictionsManager iRestrictions = null;
      IRestrictionsID_Callback iRestrictionsIds = null;
      if (_program != null)
      {
        isDefiner = _program.DefinerMode;
        iRestrictions = _program.RestrictionsManager;
        iRestrictionsIds = _program.SheetManager as IRestrictionsID_Callback;
      }

      int restrictionID = -1;
      if (iRestrictions != null && iRestrictionsIds != null)
      {
        bool isRestricted = iRestrictions.ContainsRestrictions;
        restrictionID = iRestrictionsIds.GetRestrictionsID(this);
      }

      // A missing or negative restriction ID is treated as 0.
      if (restrictionID < 0)
      {
        restrictionID = 0;
      }

      // Queries the restriction at ID plus 3; for example, ID 2 queries restriction 5. Definer
      // mode allows edit mode whatever the restriction is. A null _program yields false.
      return ((_program?.RestrictionsManager.GetRestriction(restrictionID + 3) == RestrictionsType.RESTRICTION_NONE) || isDefiner);
    }

    internal void SetActiveDisplay()
    {
      hphV_ControlForm1.SetActiveDisplay();
    }

    internal void SetRestrictionIDs()
    {
      _parentSheet.SetRestrictionIDs();
    }

		#region Load and Save Data

    /// <summary>
    /// Both child nodes are optional, and a missing one is skipped. The setup is loaded and applied
    /// to the operation form before the form restores its own state. Any exception is reported and
    /// returns false.
    /// </summary>
    internal bool LoadFromXml(XmlNode xmlParent)
    {
      try
      {
        XmlNode xmlNode = XmlHelper.GetNode(xmlParent , "HPHVFormulaGenerator");
        if (xmlNode != null)
        {
          _HPHVSetup.LoadFromXml(xmlNode);

          hphV_ControlForm1.ConfigureUI(_HPHVSetup);
        }

        XmlNode xmlNodeControl = XmlHelper.GetNode(xmlParent, "HPHVControlForm");
        if (xmlNodeControl != null)
        {
          hphV_ControlForm1.LoadFromXml(xmlNodeControl);
        }

      }
      catch (Exception ex)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Writes the control-form node first. If creating the generator node then fails, the method
    /// returns false with the control-form node already written.
    /// </summary>
    internal bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlParent)
    {
      try
      {
        XmlNode xmlNodeControlForm = XmlHelper.CreateNode(xmlDoc, xmlParent, "HPHVControlForm");
        if (xmlNodeControlForm == null)
        {
          return false;
        }

        hphV_ControlForm1.SaveToXml(xmlDoc, xmlNodeControlForm);

        XmlNode xmlNodeHPHVFormulaGenerator = XmlHelper.CreateNode(xmlDoc, xmlParent, "HPHVFormulaGenerator");
        if (xmlNodeHPHVFormulaGenerator == null)
        {
          return false;
        }
        return _HPHVSetup.SaveToXml(xmlDoc, xmlNodeHPHVFormulaGenerator);
      }
      catch (Exception ex)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
        return false;
      }
    }

    #endregion
    private void ExitEditModeRequest(bool bValue)
    {
      // Raised by the setup form through the handler wired in InitializeComponent.
      EditMode = bValue;
    }

    internal void Register()
    {
      hphV_ControlForm1.Register();

      // Registration lets the start manager call PreStart before acquisition starts.
      _startManager.RegisterClient(this);
    }


    /// <summary>
    /// The toolbar comes from whichever form is currently shown.
    /// </summary>
    internal ToolStripItem[] GetDynamicToolBar()
    {
      if (EditMode)
      {
        return hphV_SetupForm1.GetDynamicToolBar();
      }
      else
      {
        return hphV_ControlForm1.GetDynamicToolBar();
      }

    }

    internal void UnRegister()
    {
      hphV_ControlForm1.UnRegister();

      if (_startManager != null)
      {
        _startManager?.UnregisterClient(this);
        // Cleared so that a second UnRegister does not unregister this client again.
        _startManager = null;
      }
    }

    #region Destructor / IDisposable

    /// <summary>
    /// Runs once, guarded by m_bDisposed. Exceptions while unhooking are swallowed so disposal
    /// continues.
    /// </summary>
    private void CleanUp()
    {
      if (m_bDisposed)
      {
        return;
      }

      try
      {
        // Collect Management stuff
        if (_groupAll != null)
        {
          UnHookfromGroupAll();
          _groupAll = null;
        }

        if (_acquisitionSystem != null)
        {
          _acquisitionSystem = null;
        }
      }
      catch
      {
      }
      m_bDisposed = true;
    }


    protected override void Dispose(bool disposing)
    {
      // Runs whether or not disposing is true; only the components container depends on disposing.
      CleanUp();

      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HPHV_SheetControl));
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tabControlPage = new System.Windows.Forms.TabPage();
      this.tabSetupPage = new System.Windows.Forms.TabPage();
      this.hphV_SetupForm1 = new Perception.Sheets.HPHV.Formulas.HPHV_SetupForm();
      this.hphV_ControlForm1 = new Perception.Sheets.HPHV.Formulas.HPHV_OperationForm();
      this.tabControl1.SuspendLayout();
      this.tabControlPage.SuspendLayout();
      this.tabSetupPage.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControl1
      // 
      this.tabControl1.Controls.Add(this.tabControlPage);
      this.tabControl1.Controls.Add(this.tabSetupPage);
      resources.ApplyResources(this.tabControl1, "tabControl1");
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      // 
      // tabControlPage
      // 
      this.tabControlPage.Controls.Add(this.hphV_ControlForm1);
      resources.ApplyResources(this.tabControlPage, "tabControlPage");
      this.tabControlPage.Name = "tabControlPage";
      // 
      // hphV_ControlForm1
      // 
      resources.ApplyResources(this.hphV_ControlForm1, "hphV_ControlForm1");
      this.hphV_ControlForm1.Name = "hphV_ControlForm1";
      // 
      // tabSetupPage
      // 
      this.tabSetupPage.Controls.Add(this.hphV_SetupForm1);
      resources.ApplyResources(this.tabSetupPage, "tabSetupPage");
      this.tabSetupPage.Name = "tabSetupPage";
      // 
      // hphV_SetupForm1
      // 
      this.hphV_SetupForm1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(170)))), ((int)(((byte)(183)))));
      resources.ApplyResources(this.hphV_SetupForm1, "hphV_SetupForm1");
      this.hphV_SetupForm1.Name = "hphV_SetupForm1";
      this.hphV_SetupForm1.OnExitEditModeRequest += new OnBooleanValueChangedEventHandler(this.ExitEditModeRequest);
      // 
      // HPHV_SheetControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tabControl1);
      this.Name = "HPHV_SheetControl";
      this.tabControl1.ResumeLayout(false);
      this.tabControlPage.ResumeLayout(false);
      this.tabSetupPage.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
