/*
 * Loads an optional test-support assembly from beside the program, or from a folder given on the
 * command line, and drives it only through reflection. The constructor finds the file, loads it,
 * creates an instance of its exported type named RWTSupport and passes the program interface to
 * that instance's public Initialize method. GuiActivated repeats that Initialize call later.
 * Dispose clears the instance, so any later Initialize call does nothing. Every step that fails is
 * reported through the assertion helper instead of being thrown, so the host keeps running without
 * the add-in.
 */
using Perception.Interfaces;
using Perception.Win32;

using System;
using System.IO;
using System.Reflection;

namespace Perception.RWTSupport
{
    class RWTSupport
    {
        /// <summary>
        /// All three fields stay null when the file is missing; each later step checks the field it
        /// needs and returns early.
        /// </summary>
        Assembly m_asmRWTSupport;
        Type m_typeRWTSupport;
        object m_RWTSupport;

        const string s_TestPath = "/TestPath:";

        internal RWTSupport(IProgram itfProgram)
        {
            // A missing file is a normal case: the constructor returns and the object stays inert.
            string sPath = Path.Combine(GetPath(), "RWTestSupport.dll");
            if( !File.Exists(sPath))
                return;

            // load assembly
            try
            {
                // A load failure is only asserted, leaving the assembly null, so CreateRWTSupport
                // below returns at once.
                m_asmRWTSupport = Assembly.LoadFile(sPath);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }

            try
            {
                CreateRWTSupport();

                Initialize(itfProgram);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                Initialize(itfProgram);
            }
        }

        public void GuiActivated(IProgram itfProgram)
        {
            try
            {
                Initialize(itfProgram);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex); 
            }
        }

        /// <summary>
        /// Gets the path in which we need to look for the add in
        /// </summary>
        string GetPath()
        {
            // debugging support in cmd line
            foreach (string sArg in Environment.GetCommandLineArgs())
            {
                // The first argument with this prefix wins, in any letter case: "/testpath:bin"
                // gives "bin". The rest of the argument is used as given, even when it is empty.
                if (sArg.StartsWith(s_TestPath, StringComparison.InvariantCultureIgnoreCase))
                {
                    string sTestPath = sArg.Substring(s_TestPath.Length);

                    return sTestPath;
                }
            }

            // The entry assembly can be null, for example under a unit test host, so the directory
            // of this assembly is used instead.
            Assembly assembly = Assembly.GetEntryAssembly();
            if (assembly == null) // May be running from unit test
            {
                assembly = Assembly.GetExecutingAssembly();
            }
            string sAssemblyDir = Path.GetDirectoryName(assembly.Location);

            return sAssemblyDir;
        }

        void Initialize(IProgram itfProgram)
        {
            try
            {
                // No instance means nothing was loaded or created, so there is nothing to call.
                if (m_RWTSupport == null)
                    return;

                // Looked up by name only, so the add-in's Initialize must be public. Any exception
                // from the lookup or the call, including one thrown inside the add-in, is asserted
                // here and not passed on.
                var method = m_typeRWTSupport.GetMethod("Initialize");
                if (method == null)
                    return;

                method.Invoke(m_RWTSupport, new object[] { itfProgram });
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        void CreateRWTSupport()
        {
            if (m_asmRWTSupport == null)
                return;

            // Matches on the simple name only, ignoring the namespace, and the first match is
            // kept. Activator.CreateInstance needs a public parameterless constructor.
            foreach (var type in m_asmRWTSupport.GetExportedTypes())
            {
                if (type.Name == "RWTSupport")
                {
                    m_typeRWTSupport = type;
                    break;
                }
            }
            if (m_typeRWTSupport == null)
                return;

            m_RWTSupport = Activator.CreateInstance(m_typeRWTSupport);
        }

        public void Dispose()
        {
            // implicit dispose
            var finalize = m_RWTSupport as IDisposable; 
            // The field is cleared before Dispose runs, so Initialize calls made after this point
            // return early.
            m_RWTSupport = null;
            if (finalize != null)
            {
                finalize.Dispose();
            }
        }
    }
}
