/*
 * Keeps a process-wide list of registered IRemotableIPC parsers, passes command-line arguments to
 * them, and sorts file extensions into experiment, workbench or unknown. Parsers are added and
 * removed through the static register methods. InvokeExistingInstance is the instance entry point
 * and hands the same arguments to every registered parser, first as parameters and then as file
 * names.
 */
using System;
using Perception.Ipc;
using Perception.Interfaces;
using Perception.ILO.Engine;

namespace Perception
{
    internal class DDEHandler : System.MarshalByRefObject
    {
        private static System.Collections.Generic.List<IRemotableIPC> m_lstIPC;

        static DDEHandler()
        {
            m_lstIPC = new System.Collections.Generic.List<IRemotableIPC>(3);
        }

        /// <summary>
        /// This function is invoked when an existing instance of Perception
        /// is found and the new instance provides some commands to execute. 
        /// </summary>
        /// <param name="Args">Args for all types of parameters, provided to the new instance.</param>
        public void InvokeExistingInstance(String[] Args)
        {
            ParseCommandLine(Args, ParameterType.Parameter);
            ParseCommandLine(Args, ParameterType.FileName);
        }

        public static void RegisterParser(IRemotableIPC Parser)
        {
            if (m_lstIPC != null)
            {
                // Duplicates are allowed, so a parser added twice is called twice on each parse.
                m_lstIPC.Add(Parser);
            }
        }

        public static bool UnregisterParser(IRemotableIPC Parser)
        {
            if (m_lstIPC != null)
            {
                // Removes only the first matching entry, and returns false when the parser was
                // never registered.
                return m_lstIPC.Remove(Parser);
            }
            return false;
        }

        public static void ParseCommandLine(String[] Args, ParameterType ParameterType)
        {
            if (m_lstIPC == null)
            {
                return;
            }
            // Parsers run in the order they were registered. Registering or unregistering from
            // inside a parser call changes the list during enumeration, and List then throws
            // InvalidOperationException.
            foreach (IRemotableIPC ripc in m_lstIPC)
            {
                ripc.ParseCommandLine(Args, ParameterType);
            }
        }
        
        /// <summary>
        /// Create list of valid experiment file extensions. Returns an empty list if no extensions are provided.
        /// </summary>
        internal static System.Collections.Generic.List<string> GetExtensions()
        {
            Array extensionArray;
            int size;
            RecordingManagerFactory.Create().GetSupportedExtensions(out extensionArray, out size);
            System.Collections.Generic.List<string> extensionList = new System.Collections.Generic.List<string>(size);
            string[] extensions = extensionArray as string[];
            if (null != extensions)
            {
                foreach (string extension in extensions)
                {
                    if (false == string.IsNullOrEmpty(extension))
                    {
                        // Removes every dot and lower-cases, so ".ABC" becomes "abc". Null or
                        // empty entries are skipped.
                        extensionList.Add(extension.Replace(".", string.Empty).ToLower());
                    }
                }
            }
            else
            {
                extensionList = new System.Collections.Generic.List<string>(0);
            }
            return extensionList;
        }

        public static FileType GetFileType(string Extension)
        {
            Extension = Extension.Replace(".", string.Empty).ToLower();
            // Extension must not be null. It is normalised the same way as the supported list, so
            // ".Abc" and "abc" match alike. The experiment check comes first, and the list is
            // fetched anew on every call.
            if (GetExtensions().Contains(Extension))
            {
                return FileType.Experiment;
            }
            if (("pvwb" == Extension) || ("vwb" == Extension))
            {
                return FileType.Workbench;
            }
            return FileType.Unknown;
        }
    }
}
