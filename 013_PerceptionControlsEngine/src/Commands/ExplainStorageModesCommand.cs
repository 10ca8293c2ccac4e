using System;
using System.Windows.Forms;
using System.Windows.Input;
using Perception.Controls.Engine.Dialogs;

namespace Perception.Controls.Engine.Commands
{
   /// <summary>
   /// Opens the modal form that explains the storage modes, over the active window.
   /// </summary>
   public class ExplainStorageModesCommand : ICommand
   {
      public event EventHandler CanExecuteChanged
      {
         add { }
         remove { }
      }

      public bool CanExecute(object parameter)
      {
         return true;
      }

      public void Execute(object parameter)
      {
         AcquisitionCockpitHelper.ShowRecordingModesExplained(Form.ActiveForm);
      }
   }
}
