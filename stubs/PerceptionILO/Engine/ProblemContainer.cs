// Stand-in for the acquisition engine (Perception.ILO): the problems of one problem provider: its own, and the
// aggregate of its own and those of the providers below it. A problem reported here is raised on its provider
// (ProblemAdded, through the provider's FireProblemAdded) and passed up the owners (FireAggregateProblemAdded),
// so that the acquisition system at the top lists every problem of the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Interfaces;

namespace Perception.ILO.Engine
{
    public class ProblemContainer : IDisposable
    {
        readonly IProblemProvider m_Owner;
        readonly List<Problem> m_Problems = new List<Problem>();
        readonly List<IProblem> m_Aggregate = new List<IProblem>();

        public ProblemContainer(IProblemProvider owner, string name)
        {
            m_Owner = owner;
            Name = name;
        }

        public string Name { get; }

        public int ProblemCount { get { lock (m_Aggregate) return m_Problems.Count; } }
        public int AggregateProblemCount { get { lock (m_Aggregate) return m_Aggregate.Count; } }

        /// <summary>The own problem of that number (from 1), null when there is none.</summary>
        public IProblem GetProblem(int Index)
        {
            lock (m_Aggregate)
                return Index >= 1 && Index <= m_Problems.Count ? m_Problems[Index - 1] : null;
        }

        /// <summary>The aggregate problem of that number (from 1), null when there is none.</summary>
        public IProblem GetAggregateProblem(int Index)
        {
            lock (m_Aggregate)
                return Index >= 1 && Index <= m_Aggregate.Count ? m_Aggregate[Index - 1] : null;
        }

        /// <summary>Adds the provider's problem of that type (once); source and detail tell where and why.</summary>
        public void ReportProblem(IProblemProvider provider, ProblemType type, string source, object detail)
        {
            var problem = new Problem(provider, type, source, detail);
            lock (m_Aggregate)
            {
                if (m_Problems.Any(p => p.Provider == provider && p.ID == type))
                    return;
                m_Problems.Add(problem);
                m_Aggregate.Add(problem);
            }
            Fire("FireProblemAdded", provider, problem);
            (m_Owner as IProblemProviderOwner)?.FireAggregateProblemAdded(provider, problem);
        }

        /// <summary>Removes the provider's problem of that type, when it has one.</summary>
        public void RemoveProblem(IProblemProvider provider, ProblemType type)
        {
            Problem problem;
            lock (m_Aggregate)
            {
                problem = m_Problems.FirstOrDefault(p => p.Provider == provider && p.ID == type);
                if (problem == null)
                    return;
                m_Problems.Remove(problem);
                m_Aggregate.Remove(problem);
            }
            Fire("FireProblemRemoved", provider, problem);
            (m_Owner as IProblemProviderOwner)?.FireAggregateProblemRemoved(provider, problem);
        }

        /// <summary>A problem of a provider below the owner (the owner passes it on).</summary>
        internal void AddAggregate(IProblem problem)
        {
            lock (m_Aggregate)
                m_Aggregate.Add(problem);
        }

        internal void RemoveAggregate(IProblem problem)
        {
            lock (m_Aggregate)
                m_Aggregate.Remove(problem);
        }

        /// <summary>Raises the provider's own problem event through its public Fire method.</summary>
        void Fire(string method, IProblemProvider provider, IProblem problem) =>
            m_Owner.GetType().GetMethod(method, new[] { typeof(IProblemProvider), typeof(IProblem) })?.Invoke(m_Owner, new object[] { provider, problem });

        /// <summary>The problems still reported go away with the container.</summary>
        public void Dispose()
        {
            Problem[] left;
            lock (m_Aggregate)
                left = m_Problems.ToArray();
            foreach (var problem in left)
                RemoveProblem(problem.Provider, problem.ID);
        }

        class Problem : IProblem
        {
            internal Problem(IProblemProvider provider, ProblemType type, string source, object detail)
            {
                Provider = provider;
                ID = type;
                Source = source;
                Detail = detail;
            }

            internal IProblemProvider Provider { get; }
            public ProblemType ID { get; }
            internal string Source { get; }
            internal object Detail { get; }

            public override string ToString() => Detail == null ? ID + ": " + Source : ID + ": " + Source + " (" + Detail + ")";
        }
    }
}
