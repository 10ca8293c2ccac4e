namespace Perception.FormulaDatabase
{
    /// <summary>
    /// The program's post-processing formula database: one formula list, which the sheets and the
    /// Power Wizard write.
    /// </summary>
    public sealed class FormulaDB
    {
        static readonly FormulaDB s_Instance = new FormulaDB();

        FormulaDB()
        {
            Formulas = new Formulas();
        }

        public static FormulaDB Instance
        {
            get { return s_Instance; }
        }

        public Formulas Formulas { get; private set; }
    }
}
