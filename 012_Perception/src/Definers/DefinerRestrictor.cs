/*
 * Keeps a locked map from restriction ID to restriction type and serializes it as two parallel
 * integer arrays. RestrictionsChanged is raised only after a real change, and only once the lock
 * is released. A missing ID and an ID stored as RESTRICTION_NONE both read as unrestricted through
 * GetRestriction; only IsException tells them apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Perception.Definers
{
    /// <summary>
    /// The definer's restrictions: a restriction type per restriction ID (menu item, control).
    /// An ID set explicitly to RESTRICTION_NONE is an exception: it stays allowed where its
    /// parent is restricted. Saved with the workbench (restrictions region).
    /// </summary>
    [Serializable]
    public class DefinerRestrictor : ISerializable
    {
        private const string FIELD_IDS = "IDs";
        private const string FIELD_TYPES = "Types";

        private readonly Dictionary<int, RestrictionsType> m_Restrictions = new Dictionary<int, RestrictionsType>();

        public event EventHandler RestrictionsChanged;

        public DefinerRestrictor()
        {
        }

        /// <summary>
        /// Rebuilds the map from the two arrays. A null array becomes empty, and pairs are read
        /// only up to the shorter length, so 3 IDs with 2 types give 2 entries; a repeated ID keeps
        /// its last type.
        /// </summary>
        protected DefinerRestrictor(SerializationInfo info, StreamingContext context)
        {
            int[] ids = Tools.GetValue<int[]>(info, FIELD_IDS, null) ?? new int[0];
            int[] types = Tools.GetValue<int[]>(info, FIELD_TYPES, null) ?? new int[0];
            for (int i = 0; i < Math.Min(ids.Length, types.Length); i++)
                m_Restrictions[ids[i]] = (RestrictionsType)types[i];
        }

        /// <summary>True when any ID is restricted.</summary>
        public bool ContainsRestrictions
        {
            // Entries stored as RESTRICTION_NONE do not count, so a map holding only exceptions
            // gives false.
            get { lock (m_Restrictions) return m_Restrictions.Values.Any(t => t != RestrictionsType.RESTRICTION_NONE); }
        }

        public RestrictionsType GetRestriction(int restrictionID)
        {
            lock (m_Restrictions)
            {
                RestrictionsType type;
                return m_Restrictions.TryGetValue(restrictionID, out type) ? type : RestrictionsType.RESTRICTION_NONE;
            }
        }

        public void SetRestriction(int restrictionID, RestrictionsType restrictionsType)
        {
            lock (m_Restrictions)
            {
                RestrictionsType old;
                // Setting an ID to the type it already has raises no event. A new ID set to
                // RESTRICTION_NONE is stored and does raise it.
                if (m_Restrictions.TryGetValue(restrictionID, out old) && old == restrictionsType) return;
                m_Restrictions[restrictionID] = restrictionsType;
            }
            RestrictionsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>True when the ID is set explicitly to no restriction.</summary>
        public bool IsException(int restrictionID)
        {
            lock (m_Restrictions)
            {
                RestrictionsType type;
                return m_Restrictions.TryGetValue(restrictionID, out type) && type == RestrictionsType.RESTRICTION_NONE;
            }
        }

        /// <summary>Forgets the IDs from fromRestrictionID to toRestrictionID (both included).</summary>
        public void RemoveRestrictions(int fromRestrictionID, int toRestrictionID)
        {
            int removed;
            lock (m_Restrictions)
            {
                // The matching keys are copied first because the dictionary cannot change while
                // its keys are enumerated. When from is greater than to, nothing matches and no
                // event is raised.
                int[] ids = m_Restrictions.Keys.Where(id => id >= fromRestrictionID && id <= toRestrictionID).ToArray();
                foreach (int id in ids) m_Restrictions.Remove(id);
                removed = ids.Length;
            }
            if (removed > 0) RestrictionsChanged?.Invoke(this, EventArgs.Empty);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            lock (m_Restrictions)
            {
                // Keys and Values of an unchanged dictionary enumerate in the same order, which
                // keeps the two arrays paired.
                info.AddValue(FIELD_IDS, m_Restrictions.Keys.ToArray());
                info.AddValue(FIELD_TYPES, m_Restrictions.Values.Select(t => (int)t).ToArray());
            }
        }
    }
}
