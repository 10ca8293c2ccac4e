using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Perception.Interfaces;

namespace Perception.Processing
{
    /// <summary>
    /// Knows the script actions the automation can run: the public IScriptAction types with a
    /// parameterless constructor in the loaded assemblies.
    /// </summary>
    public class AutomationManager
    {
        private static readonly AutomationManager s_Instance = new AutomationManager();
        private readonly List<Type> m_ActionTypes = new List<Type>();
        private readonly HashSet<string> m_Loaded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static AutomationManager Instance { get { return s_Instance; } }

        /// <summary>Starts afresh: forgets the actions of earlier loads.</summary>
        public void Start()
        {
            lock (m_ActionTypes)
            {
                m_ActionTypes.Clear();
                m_Loaded.Clear();
            }
        }

        /// <summary>
        /// Adds the action types of the assembly at this path (each assembly once); throws when it
        /// can't be loaded.
        /// </summary>
        public void LoadAssembly(string path)
        {
            lock (m_ActionTypes)
            {
                if (!m_Loaded.Add(path)) return;
            }
            Assembly assembly = Assembly.LoadFrom(path);
            Type[] types;
            try { types = assembly.GetExportedTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null && t.IsPublic).ToArray(); }
            var found = types.Where(t => t.IsClass && !t.IsAbstract && typeof(IScriptAction).IsAssignableFrom(t)
                && typeof(IScriptActionInfo).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null);
            lock (m_ActionTypes)
            {
                m_ActionTypes.AddRange(found.Where(t => !m_ActionTypes.Contains(t)));
            }
            Trace.TraceInformation("AutomationManager: {0} action types after loading {1}", m_ActionTypes.Count, path);
        }

        /// <summary>The action types found so far.</summary>
        public IList<Type> ActionTypes
        {
            get { lock (m_ActionTypes) return m_ActionTypes.ToArray(); }
        }

        /// <summary>A new action of that type.</summary>
        public IScriptAction CreateAction(Type type)
        {
            return (IScriptAction)Activator.CreateInstance(type);
        }
    }
}
