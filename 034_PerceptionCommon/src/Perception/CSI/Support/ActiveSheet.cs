/*
 * Looks up the current program's active sheet on every read: null when there is no program, no
 * sheet manager, or the active sheet isn't an IActiveSheet.
 */
namespace Perception.CSI.Support
{
    using Perception.Common;

    /// <summary>
    /// The program's active sheet (see Sheets.Active).
    /// </summary>
    public sealed class ActiveSheet
    {
        internal ActiveSheet()
        {
        }

        public Perception.Sheets.IActiveSheet Sheet
        {
            get
            {
                IProgram program = ProgramProvider.Program;
                return program == null || program.SheetManager == null ? null : program.SheetManager.GetActiveSheet() as Perception.Sheets.IActiveSheet;
            }
        }
    }
}
