/*
 * Exposes four automation hooks (start and stop of acquisition, before and after data recording)
 * as items that pair a command looked up by URI with a caption. Each item shows its run button and
 * action text only when its command was found; otherwise it hides the button and shows a
 * not-possible message. Commands are looked up once in the constructor and stored, so a command
 * registered later is not picked up by an existing view model.
 */
using System.Windows;
using System.Windows.Input;
using Perception.Core.Binding;
using Perception.Core.Property;
using Perception.ILO.Engine.Interfaces;
using Perception.Core.Diagnostics;
using Perception.Controls.Engine.Properties;


namespace Perception.Controls.Engine.ViewModels
{
  public class AutomationSetupItem
  {
    private ICommand _command;
    private string _caption;

    /// <summary>
    /// Leaves command and caption null, so the item reports a hidden button and the not-possible
    /// text.
    /// </summary>
    public AutomationSetupItem()
    {

    }

    public AutomationSetupItem(ICommand command, string caption)
    {
      _command = command;
      _caption = caption;
    }

    public Visibility VisibilityButton
    {
      get
      {
        // Hidden rather than Collapsed, so the missing button still keeps its layout space.
        if (_command == null)
          return Visibility.Hidden;
        return Visibility.Visible;
      }
    }

    public string TextActions
    {
      get
      {
        // The two texts follow the same null check as the button visibility, so they always agree.
        if (_command == null)
          return Resources.IDS_AUTOMATION_NOT_POSSIBLE;
          return Resources.IDS_AUTOMATION_RUN_ACTIONS;      
      }
    }

    public ICommand Command
    {
      get { return _command; }
    }

    public string Caption
    {
      get { return _caption; }
    }
  }
    
  public class AutomationSetupViewModel : PropertyChanged
  {
    private AutomationSetupItem _automationAtStartCommand;
    private AutomationSetupItem _automationAtStopCommand;
    private AutomationSetupItem _automationAtEndDataRecorded;
    private AutomationSetupItem _automationBeforeDataRecorded;

    public AutomationSetupViewModel()
    {
      

      // An item treats a null command as unavailable, so a failed lookup only disables that one
      // item.
      _automationAtStartCommand = new AutomationSetupItem(CommandProvider.GetCommand("automation://StartAcquisition")
                                                         ,Resources.IDS_AUTOMATION_START_CAPTION);
      _automationAtStopCommand = new AutomationSetupItem(CommandProvider.GetCommand("automation://StopAcquisition")
                                                          ,Resources.IDS_AUTOMATION_STOP_CAPTION);

      _automationAtEndDataRecorded = new AutomationSetupItem(CommandProvider.GetCommand("automation://AfterDataRecorded")
                                                            ,Resources.IDS_AUTOMATION_STOP_RECORDING_CAPTION);

      _automationBeforeDataRecorded = new AutomationSetupItem(CommandProvider.GetCommand("automation://BeforeDataRecorded")
                                                             ,Resources.IDS_AUTOMATION_START_RECORDING_CAPTION);
    }

    protected override void DisposeInternal(bool disposing)
    {
      base.DisposeInternal(disposing);
    }

    public Visibility VisibilityAutomation
    {
      get
      {
        // Only the start-acquisition command is checked; if it is missing the whole section
        // collapses even when the other three commands exist.
        if (_automationAtStartCommand.Command!=null)
          return Visibility.Visible;

        return Visibility.Collapsed;
      }
    }

    public AutomationSetupItem StartAcquisitionSetup
    {
      get { return _automationAtStartCommand; }
  }

    public AutomationSetupItem StopAcquisitionSetup
    {
      get { return _automationAtStopCommand; }
    }

    public AutomationSetupItem AfterDataRecordedSetup
    {
      get { return _automationAtEndDataRecorded; }
    }

    public AutomationSetupItem BeforeDataRecordedSetup
    {
      get { return _automationBeforeDataRecorded; }
    }

   
  }
}
