/*
 * Keeps an editable working copy of a script manager alongside the original. CreateWorkingCopy
 * deep-copies the original through an XML serialize/deserialize round trip. CreateLinkDictionary
 * then pairs each original script with its clone by position, and also stores a serialized
 * snapshot of the script serializers and the current script counter. While editing, AddScript and
 * RemoveScript update both the link dictionary and the cloned manager, and GetClone and
 * GetOriginal translate between the two sides. ApplyWorkingCopy pushes the dictionary's state back
 * into the original manager. CancelWorkingCopy restores the counter and deserializes the snapshot,
 * and DestroyWorkingCopy disposes the clones and closes the snapshot.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

using Perception.Common;

using Perception.Interfaces;

using Perception.Serialization;

using Perception.Win32;

using Perception.UserKeys.Scripts;

namespace Perception.UserKeys
{
	/// <summary>
	/// Implements both setup-context interfaces over a single link dictionary, so a working copy
	/// must exist before the edit methods are used.
	/// </summary>
	internal class ScriptSetupContext : IScriptSetupContext, IConfigurableContext
	{
		#region -- internal methods --

		/// <summary>
		/// Destroying first disposes the clones of any earlier session and empties the dictionary,
		/// which CreateLinkDictionary needs because Dictionary.Add throws on a key that is already
		/// present.
		/// </summary>
		internal virtual void CreateWorkingCopy()
		{
			// Destroy any previous working copy
			DestroyWorkingCopy();

			// Create a new working copy (deep copy user key management)
			ScriptManagerSerializer scriptManager = Clone<ScriptManagerSerializer>(new ScriptManagerSerializer(ScriptManagerOriginal));
			// The counter read here is kept so that CancelWorkingCopy can put it back.
			CreateLinkDictionary(scriptManager.ScriptManager, Script.s_ScriptCounter);
		}

		internal virtual void ApplyWorkingCopy()
		{
			try
			{
				IScriptManager scriptManager = ScriptManagerOriginal;
				if (scriptManager == null)
					return;

				// Each entry falls into one of three cases. A null value removes the original
				// script. A value that is the same reference as its key is a script added during
				// editing, so it is added to the original manager. Any other value is a changed
				// clone, whose data is copied into the original through Loaded. Keys that are not
				// Script are skipped. An exception stops the loop and is reported through the
				// assert helper.
				foreach (KeyValuePair<IScript, IScript> keyValuePair in m_dicScripts)
				{
					Script original = keyValuePair.Key as Script;
					Script cloned = keyValuePair.Value as Script;
					if (original == null)
						continue;

					if (cloned == null)
						scriptManager.RemoveScript(original);
					else
					{
						// Did the script not change and is still the same reference ?
						if (cloned == original)
							scriptManager.AddScript(cloned);
                        // Update the Script
						else
							original.Loaded(cloned, this); 
					}
				}
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}
		}

		/// <summary>
		/// A value that is the same reference as its key was registered by AddScript rather than
		/// cloned, so it is not disposed. Null values pass through DisposeObject harmlessly.
		/// </summary>
		internal virtual void DestroyWorkingCopy()
		{
			foreach (KeyValuePair<IScript, IScript> keyValuePair in m_dicScripts)
			{
				IScript original = keyValuePair.Key;
				IScript clone = keyValuePair.Value;
				if (original != clone)
					DisposeObject(clone);
			}
			m_dicScripts.Clear();

			CloseSerializersStream();
		}

		internal virtual void CancelWorkingCopy()
		{
			// Resets the shared script counter to its value when the working copy was created,
			// then replays the serializer snapshot. The snapshot is skipped if serialization had
			// failed and left the stream null.
			Script.s_ScriptCounter = m_nScriptCounter;

			if (m_SerializedStream != null)
			{
				// Restore serialized scripts.
				XmlFormatter scriptManager = new XmlFormatter();
				scriptManager.Deserialize(m_SerializedStream);
			}
		}

		#endregion
		#region -- private methods --

		/// <summary>
		/// Creates a serializer memory stream containing the script serializers.
		/// </summary>
		private void CreateSerializersStream()
		{
			CloseSerializersStream();

			// The serializers are copied into a list before serializing. The resulting stream is
			// rewound to position 0 by Serialize.
			List<ISerializable> serializers = new List<ISerializable>(ScriptManager.Serializers);
			m_SerializedStream = Serialize(serializers);
		}

		/// <summary>
		/// Closes the serializer memory stream containing the script serializers.
		/// </summary>
		private void CloseSerializersStream()
		{
			if (m_SerializedStream != null)
				m_SerializedStream.Close();

			// Clearing the field lets CancelWorkingCopy and the next Close see that no snapshot
			// exists.
			m_SerializedStream = null;
		}

		#endregion
		#region -- protected methods --

		/// <summary>
		/// Scripts are paired by index only when both action lists are non-empty and of equal
		/// length. Otherwise the dictionary stays empty, but the cloned manager and the counter are
		/// still stored. Example: original [A, info, B] and clone [A', info', B'] give A→A' and
		/// B→B', while the non-script entries are skipped.
		/// </summary>
		protected void CreateLinkDictionary(IScriptManager clone, int scriptCounter)
		{	
			CreateSerializersStream();
			ScriptManagerCloned = clone;
			m_nScriptCounter = scriptCounter;

			if (ScriptManagerOriginal == null)
				return;

			ReadOnlyCollection<IScriptAction> originalActions = ScriptManagerOriginal.AvailableActions;
			if (originalActions == null || originalActions.Count <= 0)
				return;

			ReadOnlyCollection<IScriptAction> clonedActions = clone.AvailableActions;
			if (clonedActions == null || clonedActions.Count <= 0)
				return;

			if (originalActions.Count != clonedActions.Count)
				return;

			for (int i = 0; i < originalActions.Count; i++)
			{
				IScript original = originalActions[i] as IScript;
				IScript clone1 = clonedActions[i] as IScript;
				if (original != null && clone1 != null)
					m_dicScripts.Add(original, clone1);
			}
		}

		#endregion
		#region -- internal methods --

		/// <summary>
		/// Returns the mapped value, which is null for a removed script. A script with no entry is
		/// returned unchanged.
		/// </summary>
		internal IScript GetClone(IScript script)
		{
			if (script == null)
				return script;

			if (m_dicScripts.ContainsKey(script))
				return m_dicScripts[script];

			return script;
		}

		/// <summary>
		/// Reverse lookup by linear scan. A script added during editing maps to itself, so it is
		/// returned as is.
		/// </summary>
		internal IScript GetOriginal(IScript script)
		{
			if (script == null)
				return script;

			if (!m_dicScripts.ContainsValue(script))
				return script;

			foreach (KeyValuePair<IScript, IScript> keyValue in m_dicScripts)
				if (keyValue.Value == script)
					return keyValue.Key;

			return script;
		}

		/// <summary>
		/// Replaces any existing entry with a self-mapping, which ApplyWorkingCopy treats as "add
		/// to the original". ScriptManagerCloned must already be set.
		/// </summary>
		internal void AddScript(IScript script)
		{
			if (script == null)
				return;

			if (m_dicScripts.ContainsKey(script))
				m_dicScripts.Remove(script);

			m_dicScripts.Add(script, script);
			ScriptManagerCloned.AddScript(script);
		}

		/// <summary>
		/// The entry is set to null instead of being deleted, so ApplyWorkingCopy knows to remove
		/// the original. A script with no entry is not removed from the cloned manager.
		/// </summary>
		internal void RemoveScript(IScript script)
		{
			if (script == null)
				return;

			IScript original = GetOriginal(script);
			if (original == null)
				return;

			if (!m_dicScripts.ContainsKey(original))
				return;

			m_dicScripts[original] = null;
			ScriptManagerCloned.RemoveScript(script);
		}

		/// <summary>
		/// Builds the action list shown during editing. It follows the original order, keeps
		/// IScriptActionInfo entries as they are (checked first), swaps scripts for their clones
		/// and drops removed ones, then appends self-mapped scripts. Example: original [info, A, B]
		/// with {A→A', B→null, C→C} yields [info, A', C]. A script that is not a Script becomes
		/// null through the cast and is left out.
		/// </summary>
		internal ReadOnlyCollection<IScriptAction> GetAvailableActions()
		{
			ReadOnlyCollection<IScriptAction> actions = ScriptManagerOriginal.AvailableActions;
			List<IScriptAction> lstActions = new List<IScriptAction>();
			foreach (IScriptAction action in actions)
			{
				if (action is IScriptActionInfo)
				{
					lstActions.Add(action);
					continue;
				}

				IScript script = action as IScript;
				if (script != null)
				{
                    script = GetClone(script as Script);

                    if (script != null)
                        lstActions.Add(script);
                }
			}

			// Add the remaining scripts
			foreach (KeyValuePair<IScript, IScript> keyValue in m_dicScripts)
			{
				IScript script = keyValue.Value;
				if (script == null)
					continue;

				// The Contains check stops clones that are already listed from being appended a
				// second time.
				if (!lstActions.Contains(script))
					lstActions.Add(script);
			}
			
			return new ReadOnlyCollection<IScriptAction>(lstActions);
		}

		#endregion
		#region -- private methods --

		/// <summary>
		/// Disposes the object if it is disposable.
		/// </summary>
		/// <param name="item">object that may be disposable.</param>
		internal void DisposeObject(object item)
		{
			IDisposable disposableItem = item as IDisposable;
			if (disposableItem != null)
				disposableItem.Dispose();
		}
		#endregion

		private int m_nScriptCounter;
		private MemoryStream m_SerializedStream;

		/// <summary>
		/// Maps each original script to its working clone. A null value means removed, and a value
		/// equal to its key means added.
		/// </summary>
		protected Dictionary<IScript, IScript> m_dicScripts = new Dictionary<IScript, IScript>();

		#region -- constructor/destructor --

		/// <summary>
		/// Only the original manager is set here. ScriptManagerCloned stays null until
		/// CreateLinkDictionary runs.
		/// </summary>
		public ScriptSetupContext(IScriptManager scriptManager)
		{
			ScriptManagerOriginal = scriptManager;
		}

		#endregion
		#region -- public properties --

		public IScriptManager ScriptManagerOriginal { get; set; }
		public IScriptManager ScriptManagerCloned { get; set; }

		#endregion

        #region -- .NET serialization methods (copy) --

        /// <summary>
        /// Deep copy by serializing and then deserializing. Returns null for null input, for a
        /// failed round trip (after asserting) or for a result that is not a T. The temporary
        /// stream is always closed.
        /// </summary>
        internal static T Clone<T>(T Control) where T : class, ISerializable
        {
            if (Control == null)
                return default(T);

            MemoryStream serializedStream = null;

            try
            {
                serializedStream = Serialize(Control);

                return new XmlFormatter().Deserialize(serializedStream) as T;
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return default(T);
            }
            finally
            {
                if (serializedStream != null)
                    serializedStream.Close();
            }
        }

        /// <summary>
        /// The Clone streaming state tells ISerializable implementers that the data is for a copy.
        /// The stream is rewound so the caller can read it at once, and the caller becomes
        /// responsible for closing it.
        /// </summary>
        internal static MemoryStream Serialize(object item)
        {
            if (item == null)
                return null;

            MemoryStream serializedStream = null;
            try
            {
                serializedStream = new MemoryStream();
                XmlFormatter serializer = new XmlFormatter(null, new StreamingContext(StreamingContextStates.Clone));
                serializer.Serialize(serializedStream, item);

                serializedStream.Seek(0, SeekOrigin.Begin);
                return serializedStream;
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return null;
            }
        }

        #endregion
    }
}
