using System.Collections.Generic;
using System.Linq;

namespace Perception.FormulaDatabase.Support
{
    public delegate void ErrorInfosChangedEvent();

    /// <summary>
    /// The errors and warnings of a formula or of a part of it, each one once. The Set methods add
    /// and raise ErrorInfosChanged (the NoEvent forms stay silent); ClearErrors is always silent, so
    /// a rebuild clears, merges and then notifies once.
    /// </summary>
    public class ErrorInfos
    {
        readonly List<ErrorInfo> m_Errors = new List<ErrorInfo>();

        public event ErrorInfosChangedEvent ErrorInfosChanged;

        public void SetError(ErrorStatus status, ErrorType type, string message)
        {
            SetErrorNoEvent(status, type, message);
            FireErrorInfosChanged();
        }

        public void SetErrorNoEvent(ErrorStatus status, ErrorType type, string message)
        {
            Add(new ErrorInfo(status, type, message));
        }

        /// <summary>Adds the other's errors and raises ErrorInfosChanged.</summary>
        public void SetErrors(ErrorInfos errorInfos)
        {
            SetErrorsNoEvent(errorInfos, true);
            FireErrorInfosChanged();
        }

        /// <summary>Takes the other's errors: added to these (add), or in their place.</summary>
        public void SetErrorsNoEvent(ErrorInfos errorInfos, bool add)
        {
            if (!add)
                ClearErrors();
            if (errorInfos == null || ReferenceEquals(errorInfos, this))
                return;
            foreach (var error in errorInfos.GetErrors())
                Add(error);
        }

        public void ClearErrors()
        {
            lock (m_Errors)
                m_Errors.Clear();
        }

        /// <summary>Removes the errors of this status and type.</summary>
        public void ClearErrors(ErrorStatus status, ErrorType type)
        {
            lock (m_Errors)
                m_Errors.RemoveAll(e => e.ErrorStatus == status && e.ErrorType == type);
        }

        public List<ErrorInfo> GetErrors()
        {
            lock (m_Errors)
                return new List<ErrorInfo>(m_Errors);
        }

        /// <summary>True when these are the given errors, in any order.</summary>
        public bool IsEqual(List<ErrorInfo> errors)
        {
            var mine = GetErrors();
            return errors != null && errors.Count == mine.Count && errors.All(mine.Contains);
        }

        public bool ContainsError()
        {
            return GetErrors().Any(e => e.ErrorStatus >= ErrorStatus.Error);
        }

        public bool ContainsWarning()
        {
            return GetErrors().Any(e => e.ErrorStatus == ErrorStatus.WARNING);
        }

        /// <summary>True when there is an error of at least this status that is not of the given type.</summary>
        public bool ContainsErrorStatusExclude(ErrorStatus status, ErrorType excludedType)
        {
            return GetErrors().Any(e => e.ErrorStatus >= status && e.ErrorType != excludedType);
        }

        public void FireErrorInfosChanged()
        {
            ErrorInfosChanged?.Invoke();
        }

        void Add(ErrorInfo error)
        {
            lock (m_Errors)
            {
                if (!m_Errors.Contains(error))
                    m_Errors.Add(error);
            }
        }
    }
}
