/*
 * Exception types for synchronizer errors; each type except NotContinuousException keeps the
 * offending name or types as a property next to the formatted message. Section.Continue throws
 * NotContinuousException when a section does not follow on.
 */
using System;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    public class VariableExistsException : Exception
    {
        public VariableExistsException(string variableName) : base(string.Format("Variable {0} already exists", variableName))
        {
            this.VariableName = variableName;
        }

        public string VariableName { get; private set; }
    }

    public class VariableTypeMismatchException : Exception
    {
        /// <summary>
        /// Both types must be non-null because their ToString is called while the base message is
        /// built.
        /// </summary>
        public VariableTypeMismatchException(string name, Type requested, Type actual) :
            base(string.Format("{0}: Type Mismatch, requested type: {1}, actual: {2}", name, requested.ToString(), actual.ToString()))
        {
            Requested = requested;
            Actual = actual;
        }

        public Type Requested { get; private set; }
        public Type Actual { get; private set; }
    }

    /// <summary>
    /// Thrown by DataSubscriber.ConnectInputs when the manager returns no subscription for a
    /// variable.
    /// </summary>
    public class InputNotAvailableException : Exception
    {
        public InputNotAvailableException(string name) : base(name + ": Input not available")
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class NotContinuousException : Exception
    {
        public NotContinuousException() 
            : base()
        {
        }

        public NotContinuousException(string message)
            : base(message)
        {
        }
    }
}
