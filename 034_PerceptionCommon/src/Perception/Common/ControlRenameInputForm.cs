namespace Perception.Common
{
    using Perception.Common.Helpers;

    /// <summary>
    /// Asks for a component's new name (ControlName); see RenameForm.
    /// </summary>
    public class ControlRenameInputForm : RenameForm
    {
        public ControlRenameInputForm(string caption)
            : base(caption)
        {
        }

        public string ControlName
        {
            get { return RenameText; }
            set { RenameText = value; }
        }
    }
}
