/*
 * Finds scripts by name among the available actions of the user key manager's script manager,
 * lists their names for selection, and writes a script to a file as XML. Each lookup walks the
 * actions in order, skips actions that are not IScript, and returns the first script whose Name
 * matches. The name-based SaveMacro resolves the script through GetMacroByName and hands it to the
 * IScript overload, which does the file work.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Perception.Interfaces;
using Perception.Serialization;
using Perception.UserKeys.Properties;

namespace Perception.UserKeys
{
    public static class MacroHelper
    {
        public static IScript GetScriptAction(string macroName)
        {
            // With no available actions it returns null before looping; when actions exist but
            // none matches, the loop below also ends at null.
            if (UserKeyManager.Instance.ScriptManager.AvailableActions.Count < 1)
            {
                return null;
            }
            for (int i = 0; i < UserKeyManager.Instance.ScriptManager.AvailableActions.Count; i++)
            {
                IScriptAction itfAction = UserKeyManager.Instance.ScriptManager.AvailableActions[i];
                // Only actions implementing IScript are compared, using an exact, case-sensitive
                // equality on Name, so with duplicate names only the first in list order is ever
                // returned.
                if (itfAction is IScript)
                {
                    IScript script = itfAction as IScript;
                    if (script.Name == macroName)
                    {
                        return script;
                    }
                }
            }
            return null;
        }

        public static void FillListWithAvailableMacros(List<string> MacroList)
        {
            // Any previous content is discarded and index 0 is always the NO_MACRO_USED
            // placeholder, with script names after it in manager order; for example, two scripts
            // among the actions give a list of three entries.
            MacroList.Clear();

            MacroList.Add(Resources.NO_MACRO_USED);
            for (int i = 0; i < UserKeyManager.Instance.ScriptManager.AvailableActions.Count; i++)
            {
                IScriptAction scriptAction = UserKeyManager.Instance.ScriptManager.AvailableActions[i];
                if (scriptAction is IScript)
                {
                    IScript script = scriptAction as IScript;
                    if (script != null)
                    {
                        MacroList.Add(script.Name);
                    }
                }
            }
        }

        public static IScript GetMacroByName(string MacroName)
        {
            for (int i = 0; i < UserKeyManager.Instance.ScriptManager.AvailableActions.Count; i++)
            {
                IScriptAction itfAction = UserKeyManager.Instance.ScriptManager.AvailableActions[i];
                if (itfAction is IScript)
                {
                    IScript script = itfAction as IScript;
                    // Same first-match, case-sensitive search as GetScriptAction; with an empty
                    // action list the loop does not run and null is returned.
                    if (script.Name == MacroName)
                    {
                        return script;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Save macro to XML file.
        /// </summary>
        /// <param name="strMacroName">Macro name.</param>
        /// <param name="path">The file path.</param>
        /// <param name="errorMsg">Not empty on error. The warning and error message we have in case of problems.</param>
        /// <returns>Returns true on success.</returns>
        public static bool SaveMacro(string strMacroName, string path, out string errorMsg)
        {
            errorMsg = string.Empty;
            IScript iScript = GetMacroByName(strMacroName);
            // When no script has that name it returns false with errorMsg set, and the path is
            // never touched.
            if (iScript == null)
            {
                errorMsg = string.Format(Resources.MSG_Can_not_find_group, strMacroName);
                return false;
            }
            return SaveMacro(iScript, path, out errorMsg);
        }

        /// <summary>
        /// Save macro to XML file.
        /// </summary>
        /// <param name="aMacro">The macro.</param>
        /// <param name="path">The file path.</param>
        /// <param name="errorMsg">Not empty on error. The warning and error message we have in case of problems.</param>
        /// <returns>Returns true on success.</returns>
        public static bool SaveMacro(IScript aMacro, string path, out string errorMsg)
        {
            errorMsg = string.Empty;
            if (string.IsNullOrEmpty(path))
            {
                errorMsg = Resources.MSG_Path_Can_Not_Be_Empty;
                return false;
            }
            // An existing file is deleted first; if deletion throws, the method returns false with
            // the path and exception text and writes nothing.
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch (System.Exception e)
                {
                    errorMsg = string.Format(Resources.MSG_FileAlreadyExists_CanNotBeDeleted, path) + System.Environment.NewLine + e.Message;
                    return false;
                }
            }
            IFormatter formatter = new XmlFormatter(null, new StreamingContext(StreamingContextStates.Clone));
            // FileMode.Create creates the file, and the script is serialized straight into it.
            // Unlike the delete step, exceptions from opening or serializing reach the caller
            // instead of becoming errorMsg.
            Stream stream = new FileStream(path, FileMode.Create);
            formatter.Serialize(stream, aMacro);
            stream.Close();
            return true;
        }
    }
}
