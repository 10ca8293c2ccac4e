/*
 * Holds one error or warning of a formula, fixed at construction, and compares it by value. Equal
 * errors therefore match in lists and hashed collections.
 */
namespace Perception.FormulaDatabase.Support
{
    /// <summary>
    /// One error or warning of a formula: how serious, what about, and the message shown.
    /// </summary>
    public class ErrorInfo
    {
        public ErrorInfo(ErrorStatus errorStatus, ErrorType errorType, string errorMessage)
        {
            ErrorStatus = errorStatus;
            ErrorType = errorType;
            ErrorMessage = errorMessage;
        }

        public ErrorStatus ErrorStatus { get; private set; }
        public ErrorType ErrorType { get; private set; }
        public string ErrorMessage { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as ErrorInfo;
            // Equal only to another ErrorInfo with the same status, type and ordinally equal
            // message; null and other types give false.
            return other != null && other.ErrorStatus == ErrorStatus && other.ErrorType == ErrorType
                && string.Equals(other.ErrorMessage, ErrorMessage);
        }

        public override int GetHashCode()
        {
            // Combines the three parts with the factor 31 that Equals also compares. A null
            // message hashes like an empty one, which keeps equal objects at equal hashes.
            return ((int)ErrorStatus * 31 + (int)ErrorType) * 31 + (ErrorMessage ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            // Gives e.g. "Error (SyntaxError): message", with the enum names as text.
            return ErrorStatus + " (" + ErrorType + "): " + ErrorMessage;
        }
    }
}
