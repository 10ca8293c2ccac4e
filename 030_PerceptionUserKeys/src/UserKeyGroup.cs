/*
 * Keeps a named and identified ordered list of user keys and raises events when keys are added,
 * removed, moved or changed and when the group is renamed. It registers itself with a script
 * manager as a script user, so ScriptInUse can report which keys reference a script.
 * DuplicateUserKey copies a key through ScriptSetupContext.Clone, keeps the same script object and
 * gives the copy a unique name. Serialization writes the name, identifier, manager and a copy of
 * the key list, and the deserializing constructor registers again. Dispose disposes the keys and
 * the registration and clears every event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

using Perception.Interfaces;
using Perception.UserKeys.Scripts;

namespace Perception.UserKeys
{
	internal class UserKeyGroup : IUserKeyGroup, ISerializable, IScriptUser, IDisposable
	{
		#region -- constructor/destructor --

		/// <summary>
		/// Registers with the manager immediately, so scriptManager must be non-null. The returned
		/// registration object is disposed in Dispose.
		/// </summary>
		public UserKeyGroup(string name, string identifier, IScriptManager scriptManager)
		{
			m_Name = name;
			Identifier = identifier;

			m_ScriptManager = scriptManager;
			m_registrationObject = m_ScriptManager.RegisterScriptUser(this);
		}

		#endregion

		#region -- public properties --

		public ReadOnlyCollection<IUserKey> UserKeys
		{
			get
			{
				// Returns a copy, so callers cannot change the group through it. After Dispose the
				// list is null and an empty collection is returned.
				if (m_lstUserKeys != null)
					return new ReadOnlyCollection<IUserKey>(new List<IUserKey>(m_lstUserKeys));

				// Return an empty collection
				return new ReadOnlyCollection<IUserKey>(new List<IUserKey>());
			}
		}

		#endregion

		#region -- public methods --

		/// <summary>
		/// The new key is not added to this group. It takes the next default name from the shared
		/// key counter.
		/// </summary>
		public IUserKey CreateNewUserKey()
		{
			return new UserKey(); 
		}

		public void AddUserKey(IUserKey userKey)
		{
			InsertUserKey(userKey, m_lstUserKeys.Count);
		}

		public void InsertUserKey(IUserKey userKey, int index)
		{
			if (userKey == null)
				return;

			// A key that is already present is ignored. The index is clamped, so with 4 keys, -3
			// becomes 0 and 10 becomes 4 (append). UserKeyAdded fires only after the insert.
			if (m_lstUserKeys != null && m_lstUserKeys.Contains(userKey))
				return;

			if (index < 0)
				index = 0;
			else if (index > m_lstUserKeys.Count)
				index = m_lstUserKeys.Count;

			m_lstUserKeys.Insert(index, userKey);
			if (UserKeyAdded != null)
				UserKeyAdded(userKey);
		}

		public void RemoveUserKey(IUserKey userKey)
		{
			if (userKey == null)
				return;

			// Remove returns false for an absent key, and then no event is raised.
			if (!m_lstUserKeys.Remove(userKey))
				return;

			if (UserKeyRemoved != null)
				UserKeyRemoved(userKey);
		}

		public void MoveUserKey(IUserKey userKey, int index)
		{
			if (userKey == null)
				return;
			
			if (m_lstUserKeys.IndexOf(userKey) < 0)
				return;

			// The index refers to a position after the key is taken out, hence the clamp to
			// Count-1. Example: with 3 keys, moving to 5 puts the key last at index 2.
			if (index < 0)
				index = 0;
			else if (index >= m_lstUserKeys.Count)
				index = m_lstUserKeys.Count - 1;

			m_lstUserKeys.Remove(userKey);
			m_lstUserKeys.Insert(index, userKey);
			if (UserKeyMoved != null)
				UserKeyMoved(userKey);
		}

		/// <summary>
		/// Creates a duplicate user key, which is fully independant from the original user key.
		/// </summary>
		/// <param name="userKey">user key to create a duplicate of</param>
		/// <returns>duplicated user key; null if it could not be created</returns>
		public IUserKey DuplicateUserKey(IUserKey userKey)
		{
			if (userKey == null)
				return null;

			// The round trip copies the key. Assigning the original script back makes the
			// duplicate share that script object, and the setter may adopt its image. The result
			// is null if cloning failed.
			IUserKey duplicate = ScriptSetupContext.Clone<IUserKey>(userKey);
			if (userKey.ScriptAction is IScript && duplicate != null)
				duplicate.ScriptAction = userKey.ScriptAction;

            if (duplicate != null)
			    duplicate.Text = GetUniqueKeyName(userKey.Text);

			return duplicate;
		}

		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				// Assigning a name that compares equal raises no NameChanged.
				if (string.Compare(m_Name, value) == 0)
					return;

				m_Name = value;
				if (NameChanged != null)
					NameChanged(m_Name);
			}
		}

        public string Identifier
        {
            get;
            private set;
        }

		#endregion

		#region -- EventHandling --

		public event UserKeyEvent UserKeyAdded;
		public event UserKeyEvent UserKeyRemoved;
		public event UserKeyEvent UserKeyMoved;
		public event UserKeyEvent UserKeyChanged;

		public event UserKeyGroupStringPropertyEvent NameChanged;

		public void OnUserKeyChanged(IUserKey userKey)
		{
			if (UserKeyChanged != null)
				UserKeyChanged(userKey);
		}

		#endregion
		#region -- private methods --

		/// <summary>
		/// Returns the name unchanged if it is free. Otherwise it splits the name into base, number
		/// and digit count, forces a trailing "_", and counts up with zero padding. Example: base
		/// "Key", number 7 and 2 digits try "Key_08", then "Key_09", and so on. With 0 digits the
		/// padding is empty and the number is written plainly.
		/// </summary>
		private string GetUniqueKeyName(string keyName)
		{
			string name = keyName;
			IUserKey key = GetKeyByName(name);
			if (key == null)
				return name;

			string baseName;
			int number, digits;
			ScriptManager.GetNameAndNumber(keyName, out baseName, out number, out digits);
			if (!baseName.EndsWith("_"))
				baseName += "_";
			int i = number;
			string padding = string.Empty;
			for (int j = 0; j < digits; j++)
				padding += "0";
			while (key != null)
			{
				i = i + 1;

				name = baseName + i.ToString(padding);
				key = GetKeyByName(name);
			}

			return name;
		}

		/// <summary>
		/// Linear, case-sensitive search over a copy of the keys. The first match wins and null
		/// entries are skipped.
		/// </summary>
		private IUserKey GetKeyByName(string keyName)
		{
			foreach (IUserKey key in this.UserKeys)
			{
				if (key == null)
					continue;

				if (string.Compare(key.Text, keyName) == 0)
					return key;
			}

			return null;
		}

		#endregion

		#region -- .NET serialization methods --

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name", Name);
			info.AddValue("Identifier", Identifier);
			info.AddValue("ScriptManager", m_ScriptManager);
			info.AddValue("UserKeys", new List<IUserKey>(this.UserKeys));
		}

		/// <summary>
		/// Name is set through its setter, but no NameChanged handlers exist yet. The fallbacks are
		/// the initial field values, so a missing key list leaves the empty list from the field
		/// initializer. The group registers again only if a manager was restored.
		/// </summary>
		protected UserKeyGroup(SerializationInfo info, StreamingContext context)
		{
			Name = Tools.GetValue(info, "Name", Name);
            Identifier = Tools.GetValue(info, "Identifier", Identifier);
			m_ScriptManager = Tools.GetValue(info, "ScriptManager", m_ScriptManager);
			m_lstUserKeys = Tools.GetValue(info, "UserKeys", m_lstUserKeys);
			if (m_ScriptManager != null)
				m_registrationObject = m_ScriptManager.RegisterScriptUser(this);
		}

		#endregion
		#region -- IDisposable Members --

		private IScriptManager m_ScriptManager;
		private IUserRegistrationObject m_registrationObject;

		List<IUserKey> m_lstUserKeys = new List<IUserKey>();

		private string m_Name = string.Empty;

		/// <summary>
		/// Removes all <c>UserKey</c> in the <c>UserKeys</c>.
		/// </summary>
		private List<IUserKey> DetachUserKeyCollection()
		{
			// Hands the list to the caller and leaves the field null, so UserKeys afterwards
			// returns an empty collection.
			List<IUserKey> detachedCollection = m_lstUserKeys;
			m_lstUserKeys = null;
			return detachedCollection;
		}

		/// <summary>
		/// Dispose function to clear events and resources.
		/// </summary>
		void IDisposable.Dispose()
		{
			// The keys are disposed first, then the registration, and last the event handlers are
			// dropped.
			DisposeUserKeys();
			DisposeObject(m_registrationObject);

			UserKeyAdded = null;
			UserKeyRemoved = null;
			UserKeyMoved = null;
			UserKeyChanged = null;
			NameChanged = null;
		}

		/// <summary>
		/// Destroys the memory used by the user keys in the <c>UserKeyCollection</c>
		/// </summary>
		private void DisposeUserKeys()
		{
			// Dispose of the user keys.
			List<IUserKey> userKeys = DetachUserKeyCollection();
			if (userKeys == null)
				return;

			foreach (IUserKey userKey in userKeys)
				DisposeObject(userKey);
		}

		/// <summary>
		/// Disposes the object if it is disposable.
		/// </summary>
		/// <param name="item">object that may be disposable.</param>
		private void DisposeObject(object item)
		{
			IDisposable disposableItem = item as IDisposable;
			if (disposableItem != null)
				disposableItem.Dispose();
		}

		#endregion

		#region IScriptUser Members

		/// <summary>
		/// Uses |= rather than a short-circuit, so every key is checked and adds its own entry to
		/// users.
		/// </summary>
		bool IScriptUser.ScriptInUse(IScript script, ref List<IScriptUserName> users)
		{
			if (script == null)
				return false;

			bool ScriptInUse = false;

			foreach (IUserKey key in this.UserKeys)
			{
				ScriptInUse |= key.ScriptInUse(script, ref users);
			}

			return ScriptInUse;
		}

		#endregion
	}
}
