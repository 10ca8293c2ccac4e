namespace Perception.CSI.Support
{
    /// <summary>
    /// The program's sheets as the scripting support sees them: Active.Sheet is the active sheet
    /// when it can take workbench settings and layouts (IActiveSheet), else null.
    /// </summary>
    public static class Sheets
    {
        private static readonly ActiveSheet s_Active = new ActiveSheet();

        public static ActiveSheet Active
        {
            get { return s_Active; }
        }
    }
}
