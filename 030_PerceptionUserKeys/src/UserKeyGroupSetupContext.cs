/*
 * Keeps an editable copy of one user key group and records how each original key relates to its
 * copy, so that edits can be applied to the original, dropped, or rolled back. CreateWorkingCopy
 * builds the copy and a dictionary from original keys to cloned keys. While editing, AddUserKey,
 * RemoveUserKey, GetClone and GetOriginal work through that dictionary. ApplyWorkingCopy writes
 * the name and each key change back to the original group. DestroyWorkingCopy releases the copy,
 * and CancelWorkingCopy restores the key counter saved when the copy was made.
 */
using Perception.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Perception.UserKeys
{
    class UserKeyGroupSetupContext : IConfigurableContext
    {
        int m_nKeyCounter;
        internal IUserKeyGroup UserKeyGroupOriginal {
            get;
            set;
        } 
        internal IUserKeyGroup UserKeyGroupCloned {
            get;
            set;
        } 

        /// <summary>
        /// Maps each original key to its state in the copy: a different object is its clone, the
        /// same object marks a key added while editing, and null marks a removed key.
        /// </summary>
        Dictionary<IUserKey, IUserKey> m_dicUserKeys = new Dictionary<IUserKey, IUserKey>();// SO - CloneUserKey

        public UserKeyGroupSetupContext(IUserKeyGroup userKeyGroup) {
            this.UserKeyGroupOriginal = userKeyGroup;
        }

        /// <summary>
        /// Any earlier copy is released first, so its entries and cloned group do not mix with the
        /// new one.
        /// </summary>
        internal virtual void CreateWorkingCopy() {
            DestroyWorkingCopy();
            //
            UserKeyGroupSerializer userKeyGroupSerializer = ScriptSetupContext.Clone(new UserKeyGroupSerializer(UserKeyGroupOriginal));
            // Also saves the current key counter; if it is 7 here, a later CancelWorkingCopy sets
            // it back to 7 however many keys were created meanwhile.
            CreateLinkDictionary(userKeyGroupSerializer.UserKeyGroup, UserKey.s_KeyCounter);
        }
        internal virtual void DestroyWorkingCopy() {
            foreach (KeyValuePair<IUserKey, IUserKey> pair in m_dicUserKeys) {
                IUserKey skOriginal = pair.Key;
                IUserKey skClone = pair.Value;

                // A key added during editing has no separate clone and ApplyWorkingCopy may have
                // put it into the original group, so it is only taken out of the cloned group, not
                // disposed.
                if (skOriginal == skClone) {
                    UserKeyGroupCloned.RemoveUserKey(skOriginal);
                }
                else {
                    DisposeObject(skClone);
                }
            }
            m_dicUserKeys.Clear();

            //
            DisposeObject(this.UserKeyGroupCloned);
        }
        /// <summary>
        /// Works on each entry whose key is a UserKey: a null value removes and disposes the
        /// original, the same object adds the new key to the original group, and a distinct clone
        /// is loaded into the original through Loaded.
        /// </summary>
        internal virtual void ApplyWorkingCopy() {
            UserKeyGroupOriginal.Name = UserKeyGroupCloned.Name;

            try {
                IUserKeyGroup skg = UserKeyGroupOriginal;
                if (skg != null) {
                    var processedKeys = new List<Tuple<IUserKey, IUserKey>>(); // changed keys need to be readded to the dictionary

                    foreach (KeyValuePair<IUserKey, IUserKey> pair in m_dicUserKeys) {
                        UserKey skOriginal = pair.Key as UserKey;
                        UserKey skClone = pair.Value as UserKey;

                        if (skOriginal != null) {
                            if (skClone == null) { // gelöscht
                                skg.RemoveUserKey(skOriginal);
                                DisposeObject(skOriginal);
                            }
                            else if (skClone == skOriginal) { // neu eingefügt
                                skg.AddUserKey(skClone);
                            }
                            else { // kopiert // changed
                                skOriginal.Loaded(skClone, this); // anpassungen am UserKey bewirken
                                processedKeys.Add(new Tuple<IUserKey, IUserKey>(skOriginal, skClone));
                            }
                        }
                    }

                    // replace changed keys in UserKey dictionary
                    foreach (var tuple in processedKeys) {
                        // Done after the first loop so the dictionary is not changed while it is
                        // enumerated; a later DestroyWorkingCopy then finds null for these keys
                        // and disposes nothing.
                        UserKeyGroupCloned.RemoveUserKey(tuple.Item2); // remove without event
                        this.m_dicUserKeys[tuple.Item1] = null; // now 1:1 connection as the cloned key becomes part of the group
                        }
                    }
            }
            catch (Exception ex) {
                // Entries handled before the exception stay applied; the rest are skipped.
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }
        internal virtual void CancelWorkingCopy() {
            UserKey.s_KeyCounter = m_nKeyCounter;
        }

        /// <summary>
        /// Keys are paired by list position, so both groups must list them in the same order. If a
        /// group or its key list is missing or empty, or the counts differ, no pairs are made and
        /// GetClone and GetOriginal return their input unchanged.
        /// </summary>
        void CreateLinkDictionary(IUserKeyGroup clone, int keyCounter) {
            this.UserKeyGroupCloned = clone;
            m_nKeyCounter = keyCounter;

            IUserKeyGroup original = UserKeyGroupOriginal;
            if (original == null) {
                return;
            }
            ReadOnlyCollection<IUserKey> originalKeys = original.UserKeys;
            if (originalKeys == null) {
                return;
            }
            if (originalKeys.Count <= 0) {
                return;
            }
            ReadOnlyCollection<IUserKey> cloneKeys = clone.UserKeys;
            if (cloneKeys == null) {
                return;
            }
            if (cloneKeys.Count <= 0) {
                return;
            }

            if (originalKeys.Count != cloneKeys.Count) {
                return;
            }

            for (int i = 0; i < originalKeys.Count; i++) {
                IUserKey key1 = originalKeys[i];
                IUserKey key2 = cloneKeys[i];

                if (key1 == null || key2 == null) {
                    continue;
                }

                m_dicUserKeys.Add(key1, key2);
            }
        }

        internal void DisposeObject(object item) {
            IDisposable disp = item as IDisposable;
            if (disp != null) {
                disp.Dispose();
            }
        }

        internal ReadOnlyCollection<IScriptAction> GetAvailableActions() {
            return UserKeyManager.Instance.ScriptManager.AvailableActions;
        }
        /// <summary>
        /// An existing entry is replaced, so the key maps to itself, which ApplyWorkingCopy reads
        /// as newly added.
        /// </summary>
        internal void AddUserKey(IUserKey userKey) {
            if (m_dicUserKeys.ContainsKey(userKey)) {
                m_dicUserKeys.Remove(userKey);
            }

            this.m_dicUserKeys.Add(userKey, userKey);
            this.UserKeyGroupCloned.AddUserKey(userKey);
        }

        internal void RemoveUserKey(IUserKey userKey) { 
            // Accepts an original or a cloned key; a clone is turned back into its original so the
            // entry can be found.
            IUserKey skOriginal = GetOriginal(userKey);
            
            if (!m_dicUserKeys.ContainsKey(skOriginal)) {
                return;
            }
            IUserKey skClone = m_dicUserKeys[skOriginal];
            m_dicUserKeys[skOriginal] = null; // original/cue kann null sein (neue fügen sich erst später ein)

            this.UserKeyGroupCloned.RemoveUserKey(skClone != null ? skClone : userKey);
            // Dispose on UserKeyGroupCloned => UserKey
        }

        /// <summary>
        /// Returns null for a key marked removed, and the key itself when it is null or has no
        /// entry.
        /// </summary>
        internal IUserKey GetClone(IUserKey userKey) { // dieser Aufruf muss beim SO-Löschen funktionieren -
            if (userKey == null) {
                return userKey;
            }

            if (m_dicUserKeys.ContainsKey(userKey)) {
                return m_dicUserKeys[userKey];
            }
            return userKey;
        }

        internal IUserKey GetOriginal(IUserKey userKey) {
            // Finding the original takes a linear search over the values.
            if (!m_dicUserKeys.ContainsValue(userKey)) {
                return userKey;
            }

            foreach (KeyValuePair<IUserKey, IUserKey> pair in m_dicUserKeys) {
                if (pair.Value == userKey) {
                    return pair.Key;
                }
            }

            return userKey;
        }
    }
}
