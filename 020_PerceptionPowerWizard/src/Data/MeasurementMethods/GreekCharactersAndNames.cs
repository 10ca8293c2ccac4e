/*
 * Supplies five Greek letters either as symbols or as spelled-out names, depending on a user
 * preference, and rewrites strings so those letters become plain names or LaTeX commands. Each
 * letter is kept as a symbol constant paired with a name constant. The properties choose between
 * the two each time they are read. Both replace methods walk the input one text element at a time,
 * appending a substitute for a known letter or the element itself otherwise.
 */
using Perception.PowerWizard.Data.Properties;
using System;
using System.Globalization;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Supplies the Greek character used elsewhere in the program or the name
    /// of the character.
    /// </summary>
    public sealed class GreekCharactersAndNames
    {
        // Unicode characters
        private const string PHI_GREEK = "\u03c6";
        private const string PHI_FULL = "phi";

        /// <summary>
        /// This is the summation sign rather than the Greek capital letter, so only this code point
        /// is matched by the replace methods below.
        /// </summary>
        private const string SIGMA_GREEK = "\u2211";
        private const string SIGMA_FULL = "SIGMA";

        private const string UPSILON_GREEK = "\u03c5";
        private const string UPSILON_FULL = "upsilon";

        private const string ETA_GREEK = "\u03b7";
        private const string ETA_FULL = "eta";

        private const string LAMBDA_GREEK = "\u03bb";
        private const string LAMBDA_FULL = "lambda";

        /// <summary>
        /// Exposes the single instance; every member shown here is static, so callers reach them
        /// without it.
        /// </summary>
        public static GreekCharactersAndNames Instance => _instance;

        private GreekCharactersAndNames()
        {

        }

        /// <summary>
        /// Preferences is read on every access, so a changed setting affects the next read without
        /// any cached value to reset.
        /// </summary>
        internal static string PHI => Preferences.Instance.UseGreekCharacters ? PHI_GREEK : PHI_FULL;

        internal static string SIGMA => Preferences.Instance.UseGreekCharacters ? SIGMA_GREEK : SIGMA_FULL;

        internal static string UPSILON => Preferences.Instance.UseGreekCharacters ? UPSILON_GREEK : UPSILON_FULL;

        internal static string ETA => Preferences.Instance.UseGreekCharacters ? ETA_GREEK : ETA_FULL;

        internal static string LAMBDA => Preferences.Instance.UseGreekCharacters ? LAMBDA_GREEK : LAMBDA_FULL;

        /// <summary>
        /// Replaces all greek characters with the full text representation.
        /// </summary>
        /// <param name="strWithGreekCharacters">String that may or may not contain greek characters</param>
        /// <returns>String with the greek characters replaced by their full name</returns>
        public static string ReplaceGreekCharacters(string strWithGreekCharacters)
        {
            // Empty input returns this empty string; null input makes GetTextElementEnumerator
            // throw ArgumentNullException.
            String strWithoutGreekCharacters = String.Empty;

            // Text elements keep a base letter and any combining marks together, so a phi followed
            // by a combining accent is one element that matches no case and is copied unchanged.
            var textElementEnumerator = StringInfo.GetTextElementEnumerator(strWithGreekCharacters);
            while (textElementEnumerator.MoveNext())
            {
                // Each case compares the whole element against a constant, which is why the
                // symbols are declared const.
                switch (textElementEnumerator.GetTextElement())
                {
                    case PHI_GREEK:
                        strWithoutGreekCharacters += PHI_FULL;
                        break;
                    case SIGMA_GREEK:
                        strWithoutGreekCharacters += SIGMA_FULL;
                        break;
                    case UPSILON_GREEK:
                        strWithoutGreekCharacters += UPSILON_FULL;
                        break;
                    case ETA_GREEK:
                        strWithoutGreekCharacters += ETA_FULL;
                        break;
                    case LAMBDA_GREEK:
                        strWithoutGreekCharacters += LAMBDA_FULL;
                        break;
                    default:
                        // Any other element, including the spelled-out names themselves, passes
                        // through, so running the method twice changes nothing further.
                        strWithoutGreekCharacters += textElementEnumerator.GetTextElement();
                        break;
                }
            }
            // For example, "η_1" becomes "eta_1".
            return strWithoutGreekCharacters;
        }

        /// <summary>
        /// Replaces all greek characters with the latex text. Allows the greek characters
        /// to be written to jpg.
        /// </summary>
        /// <param name="strWithGreekCharacters">String that may or may not contain greek characters</param>
        /// <returns>String with the greek characters replaced by their latex code</returns>
        public static string ReplaceGreekCharactersWithLatexCode(string strWithGreekCharacters)
        {
            String strWithLatexCode = String.Empty;

            var textElementEnumerator = StringInfo.GetTextElementEnumerator(strWithGreekCharacters);
            while (textElementEnumerator.MoveNext())
            {
                switch (textElementEnumerator.GetTextElement())
                {
                    case PHI_GREEK:
                        // Verbatim strings keep the backslash literal, giving the LaTeX command
                        // text.
                        strWithLatexCode += @"\phi";
                        break;
                    case SIGMA_GREEK:
                        strWithLatexCode += @"\Sigma";
                        break;
                    case UPSILON_GREEK:
                        strWithLatexCode += @"\upsilon";
                        break;
                    case ETA_GREEK:
                        strWithLatexCode += @"\eta";
                        break;
                    case LAMBDA_GREEK:
                        strWithLatexCode += @"\lambda";
                        break;
                    // An underscore starts a subscript in LaTeX, so it is escaped; "η_1" becomes
                    // "\eta\_1".
                    case "_":
                        strWithLatexCode += @"\_";
                        break;
                    default:
                        strWithLatexCode += textElementEnumerator.GetTextElement();
                        break;
                }
            }
            return strWithLatexCode;
        }
        /// <summary>
        /// Created once when the type is initialised; the private constructor stops other code from
        /// making more.
        /// </summary>
        private static readonly GreekCharactersAndNames _instance = new GreekCharactersAndNames();
    }
}
