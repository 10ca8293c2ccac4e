using System;

namespace Perception.FormulaDatabase.Exceptions
{
    /// <summary>
    /// A formula was given a name that another formula of the table already has.
    /// </summary>
    [Serializable]
    public class DuplicateNameException : Exception
    {
        public DuplicateNameException()
            : base("A formula of this name already exists.")
        {
        }
    }
}
