/*
 * Keeps a list of user scripts and a shared table of script action types found by scanning plugin
 * assemblies on a background task, which starts when the type is first used. Members that need the
 * actions block on that task first, and one static lock guards the action table, the registered
 * users and each instance's script list. Scripts are saved and restored through ISerializable;
 * Loaded then moves a restored manager's scripts into the live one and renames duplicates. Helper
 * walks over script statements find recursion, uses of one script by another and the users of a
 * script.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Forms;

using Perception.Interfaces;
using Perception.Interfaces.Attributes;
using Perception.PluginManager;
using Perception.PluginManager.Delegates;

namespace Perception.UserKeys.Scripts
{
	internal class ScriptManager : IScriptManager, IDisposable, ISerializable
	{
		/// <summary>
		/// Keyed by concrete type so that CreateAction can make a fresh instance of a type listed
		/// here, and so that a later scan skips types already added.
		/// </summary>
		private static Dictionary<Type, IScriptAction> s_availableActions = new Dictionary<Type, IScriptAction>();
		private static PluginManager<IScriptActionInfo> s_plugins = new PluginManager<IScriptActionInfo>(string.Empty);
		private static object s_lock = new object();
		/// <summary>
		/// Task running InitPlugins; WaitUntilActionsInitialized blocks on it before
		/// s_availableActions is read.
		/// </summary>
		private static Task s_InitTask;
		private static List<ISerializable> s_SerializableObjects = new List<ISerializable>();
		private static List<IScriptUser> s_Users = new List<IScriptUser>();

		internal ScriptManager()
		{
		}

		/// <summary>
		/// Restores the shared script counter as well as the scripts, so that script numbering
		/// continues from the saved value rather than restarting.
		/// </summary>
		internal ScriptManager(SerializationInfo info, StreamingContext context)
		{
			Script.s_ScriptCounter = info.GetValue(Field_ScriptCounter, Script.s_ScriptCounter);

			List<IScript> lst = info.GetValue(Field_Scripts, null as List<IScript>);
			m_scripts.AddRange(lst);
		}

		static ScriptManager()
		{
			// Plugin scanning runs off the calling thread; the first member that needs the action
			// table waits for it to finish.
			s_InitTask = Task.Factory.StartNew(InitPlugins);
		}

		private static void InitPlugins()
		{
			s_plugins.SearchPattern = "*.dll";
			s_plugins.UseAppDomain = false;
			// Both checks decide, per key or assembly, whether loading goes ahead; their results
			// come from the license helper.
			s_plugins.PublicKeyCheckNeeded = KeyCheck;
			s_plugins.AssemblyCheckNeeded = AssemblyCheck;
			s_plugins.LoadAllTypes = true;
			s_plugins.AddStandardExclusions();
			s_plugins.AddExclusion("DevExpress.Data.v14.2.dll");
			s_plugins.AddExclusion("DevExpress.Office.v14.2.Core.dll");
			s_plugins.AddExclusion("DevExpress.Printing.v14.2.Core.dll");
			s_plugins.AddExclusion("DevExpress.RichEdit.v14.2.Core.dll");
			s_plugins.AddExclusion("DevExpress.Sparkline.v14.2.Core.dll");
			s_plugins.AddExclusion("DevExpress.Utils.v14.2.dll");
			s_plugins.AddExclusion("DevExpress.XtraBars.v14.2.dll");
			s_plugins.AddExclusion("DevExpress.XtraEditors.v14.2.dll");
			s_plugins.AddExclusion("DevExpress.XtraNavBar.v14.2.dll");
			s_plugins.AddExclusion("DevExpress.XtraPrinting.v14.2.dll");
			s_plugins.AddExclusion("DevExpress.XtraTreeList.v14.2.dll");
			s_plugins.AddExclusion("TestTools.dll");
			s_plugins.AddExclusion("ecl32.dll");
			s_plugins.AddExclusion("Microsoft.Ink.dll");
			s_plugins.AddExclusion("Perception.Driver.Base.dll");
			s_plugins.AddExclusion("Perception.Driver.CommonAPI.dll");
			s_plugins.AddExclusion("Perception.Sheets.LogSheet.dll");
			s_plugins.AddExclusion("iexplore.exe");
			s_plugins.AddExclusion("TestServer.exe");
			s_plugins.AddExclusion("RWTResultDatabase.dll");
			s_plugins.ExcludeFolder("Tests", true);
			s_plugins.ExcludeFolder("Exports", true);
			s_plugins.ExcludeFolder("Drivers", true);
			
			// The manager must be fully set up before Start, and UpdateAvailableActions needs the
			// started manager to create instances.
			s_plugins.Start();

			UpdateAvailableActions();
		}

		#region Field_Names
		private const string Field_Scripts = "Scripts";
		private const string Field_ScriptCounter = "ScriptCounter";
		#endregion

		private List<IScript> m_scripts = new List<IScript>();

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(Field_ScriptCounter, Script.s_ScriptCounter);

			List<IScript> lst = new List<IScript>(ScriptCollection);
			info.AddValue(Field_Scripts, lst);
		}

		/// <summary>
		/// Swaps in an empty list under the lock and hands back the old one, so the caller owns
		/// those scripts and this manager no longer lists or disposes them.
		/// </summary>
		private List<IScript> DetachScriptCollection()
		{
			lock (s_lock)
			{
				List<IScript> tmp = m_scripts;
				m_scripts = new List<IScript>();
				return tmp;
			}
		}

		/// <summary>
		/// Disposes the current scripts, then takes over the loaded manager's list; detaching stops
		/// the loaded manager from disposing the scripts it hands over.
		/// </summary>
		internal void Loaded(ScriptManager loadedManager)
		{
			lock (s_lock)
			{
				DisposeScripts();

				if (loadedManager != null)
					m_scripts = MakeUnique(loadedManager.DetachScriptCollection());
			}
		}

		/// <summary>
		/// Order is kept; a script that IsSame as an earlier one is renamed through
		/// Script.MakeUnique before it is added, so only later copies change.
		/// </summary>
		private List<IScript> MakeUnique(List<IScript> list)
		{
			List<IScript> lstUnique = new List<IScript>();
			foreach (IScript script in list)
			{
				if (ListContainsScript(lstUnique, script))
					Script.MakeUnique(script as Script);

				lstUnique.Add(script);
			}

			return lstUnique;
		}

		private bool ListContainsScript(List<IScript> lstUnique, IScript script)
		{
			foreach (IScript itfScript in lstUnique)
			{
				if (itfScript.IsSame(script))
					return true;
			}

			return false;
		}

		private static void UpdateAvailableActions()
		{
			// The filter skips types already in the table, so running this again adds only types
			// that are new.
			foreach (IScriptActionInfo item in s_plugins.CreateAll(type => !s_availableActions.ContainsKey(type)))
			{
				// Instances that are scripts are not actions to offer here, so they are disposed
				// at once and dropped.
				if (item is IScript)
				{
					if (item is IDisposable)
						((IDisposable)item).Dispose();

					continue;
				}

				if (item is IScriptAction)
				{
					if (IsLicensed(item))
						s_availableActions.Add(item.GetType(), item as IScriptAction);
				}
			}
		}

		/// <summary>
		/// Returns true when the provider has no LicenseOption attributes or when any one of them
		/// names an allowed option; it returns false only when every such attribute names a refused
		/// option.
		/// </summary>
		private static bool AttributeCheck(ICustomAttributeProvider data)
		{
			// Shouldn't be here, but in case
			if (data == null)
				return true;

			object[] attrs = data.GetCustomAttributes(typeof(LicenseOptionAttribute), false);
			if (attrs == null)
				return true;

			if (attrs.Length == 0)
				return true;

			bool bRet = true;
			foreach (object obj in attrs)
			{
				LicenseOptionAttribute licenseAttr = obj as LicenseOptionAttribute;
				if (licenseAttr != null)
				{
					if (SecurityKeyHelper.Instance.OptionAllowed((int)licenseAttr.RequiredOption))
						return true;
					bRet = false;
				}
			}
			return bRet;
		}

		private static bool AssemblyCheck(object Data)
		{
			return AttributeCheck(Data as ICustomAttributeProvider);
		}

		private static bool KeyCheck(object Data)
		{
			// Returns the negation of OptionAllowed for this option value.
			return SecurityKeyHelper.Instance.OptionAllowed(256) == false;
		}

		private static bool IsLicensed(IScriptActionInfo item)
		{
			// Shouldn't be here, but in case
			if (item == null)
				return true;

			return AttributeCheck(item.GetType());
		}

		#region IScriptManager
		private ReadOnlyCollection<IScript> ScriptCollection
		{
			get
			{
				lock (s_lock)
				{
					// Copies the list under the lock so callers can enumerate it while other
					// threads add or remove scripts.
					return new ReadOnlyCollection<IScript>(new List<IScript>(m_scripts));
				}
			}
		}

		IScriptAction IScriptManager.CreateAction(object objectType)
		{
			WaitUntilActionsInitialized();

			// A script passed in is returned as is, not recreated; other objects get a new
			// instance of their type, but only if that type is in the table, else null.
			if (objectType is IScript)
				return objectType as IScriptAction;

			Type type = objectType.GetType();

			lock (s_lock)
			{
				if (s_availableActions.ContainsKey(type))
					return Activator.CreateInstance(type) as IScriptAction;
			}

			return null;
		}

		private void WaitUntilActionsInitialized()
		{
			// Wait until everything is initialized
			s_InitTask.Wait();
		}

		ReadOnlyCollection<IScriptAction> IScriptManager.AvailableActions
		{
			get
			{
				WaitUntilActionsInitialized();

				lock (s_lock)
				{
					List<IScriptAction> lst = new List<IScriptAction>(s_availableActions.Values);
					// Scripts are listed as actions too, after the plugin actions; the nested lock
					// in ScriptCollection is fine because C# locks can be taken again by the
					// thread that holds them.
					lst.AddRange(ScriptCollection);

					return new ReadOnlyCollection<IScriptAction>(lst);
				}
			}
		}

		void IScriptManager.AddScript(IScript script)
		{
			lock (s_lock)
			{
				if (!m_scripts.Contains(script))
					m_scripts.Add(script);
			}
		}

		void IScriptManager.RemoveScript(IScript script)
		{
			lock (s_lock)
			{
				if (m_scripts.Contains(script))
					m_scripts.Remove(script);
			}
		}

		/// <summary>
		/// Collects users from two sources: registered script users, and a breadth-first walk over
		/// every other script and the scripts nested in their statements.
		/// </summary>
		bool IScriptManager.ScriptInUse(IScript script, out List<IScriptUserName> scriptUsers)
		{
			List<IScript> pending = new List<IScript>();

			int index = 0;

			scriptUsers = new List<IScriptUserName>();

			pending.AddRange(ScriptCollection);
			pending.Remove(script);

			List<IScriptUser> lstExpired;

			lock (s_lock)
			{
				lstExpired = new List<IScriptUser>();
				foreach (IScriptUser user in s_Users)
				{
					try
					{
						// A user that throws is taken as gone and removed from the registry after
						// the loop, since the list cannot change while it is being enumerated.
						user.ScriptInUse(script, ref scriptUsers);
					}
					catch
					{
						lstExpired.Add(user);
					}
				}

				foreach (IScriptUser expired in lstExpired)
				{
					s_Users.Remove(expired);
				}
			}

			// pending grows while it is read; the Contains check before adding queues each nested
			// script only once, so cycles end.
			while (index < pending.Count)
			{
				IScript itfScript = pending[index];
				foreach (IScriptAction action in itfScript.Statements)
				{
					IScript statementScript = action as IScript;
					if (statementScript == null)
					{
						if (action is IScriptUser)
						{
							List<IScriptUserName> lstUsers = new List<IScriptUserName>();
							if (((IScriptUser)action).ScriptInUse(script, ref lstUsers))
							{
								string name = null;
								foreach (IScriptUserName item in lstUsers)
								{
									// Joins the item names with commas, e.g. items "A" and "B" in
									// script "Main" give the entry "Main (A, B)".
									if (string.IsNullOrEmpty(name))
										name = item.ItemName;
									else
										name += string.Format(", {0}", item.ItemName);
								}

								scriptUsers.Add(new ScriptUserNameWrapper(itfScript.ComponentName, string.Format("{0} ({1})", itfScript.ItemName, name)));
							}
						}
						continue;
					}

					if (statementScript.IsSame(script))
						scriptUsers.Add(itfScript);

					if (!pending.Contains(statementScript))
						pending.Add(statementScript);
				}

				++index;
			}
			return scriptUsers.Count != 0;
		}

		void IScriptManager.ExecuteDialog(IWin32Window owner)
		{
			using (ScriptManagerForm frm = new ScriptManagerForm(null))
				frm.ShowDialog(owner);
		}

		/// <summary>
		/// Depth-first search: callstack holds the current path and processed holds scripts already
		/// found free of cycles. On a cycle the repeated script is added again, so callstack ends
		/// with the loop, e.g. A, B, A.
		/// </summary>
		private static bool CheckRecursive(IScript script, List<IScript> callstack, List<IScript> processed)
		{
			if (script == null)
				return false;

			if (callstack.Contains(script))
			{
				callstack.Add(script);
				return true;
			}

			ReadOnlyCollection<IScriptAction> actions = script.Statements;
			if (actions == null)
				return false;

			callstack.Add(script);

			foreach (IScriptAction action in actions)
			{
				Script actionScript = action as Script;
				if (actionScript != null)
				{
					if (!processed.Contains(actionScript))
					{
						if (CheckRecursive(actionScript, callstack, processed))
							return true;
					}
				}
			}

			callstack.Remove(script);
			processed.Add(script);

			return false;
		}

		/// <summary>
		/// Finds whether existingScript reaches scriptBeingUsed through nested statements; on
		/// success callstack holds the path. processed is filled on entry, so each script is
		/// visited once even where the graph has cycles.
		/// </summary>
		internal static bool IsUsing(IScript existingScript, IScript scriptBeingUsed, List<IScript> callstack, List<IScript> processed)
		{
			callstack.Add(existingScript);
			processed.Add(existingScript);

			if (existingScript.IsSame(scriptBeingUsed))
				return true;

			ReadOnlyCollection<IScriptAction> actions = existingScript.Statements;
			if (actions == null)
				return false;

			if (actions.Contains(scriptBeingUsed))
			{
				callstack.Add(scriptBeingUsed);
				return true;
			}

			foreach (IScriptAction action in actions)
			{
				Script actionScript = action as Script;
				if (actionScript != null)
				{
					if (!processed.Contains(actionScript))
					{
						if (IsUsing(actionScript, scriptBeingUsed, callstack, processed))
							return true;
					}
				}
			}

			callstack.Remove(existingScript);

			return false;
		}

		internal static bool IsRecursive(IScript itfScript, out List<IScript> callstack)
		{
			List<IScript> processed = new List<IScript>();
			callstack = new List<IScript>();

			return CheckRecursive(itfScript, callstack, processed);
		}

		bool IScriptManager.IsRecursive(IScript itfScript, out List<IScript> callstack)
		{
			return IsRecursive(itfScript, out callstack);
		}

		bool IScriptManager.IsUsing(IScript existingScript, IScript lookupScript, out List<IScript> callstack)
		{
			callstack = new List<IScript>();
			if (existingScript == null || lookupScript == null)
				return false;

			List<IScript> processed = new List<IScript>();

			// Seeds callstack with the script being looked for, before the walk adds the path from
			// existingScript.
			callstack.Add(lookupScript);

			return IsUsing(existingScript, lookupScript, callstack, processed);
		}

		void IScriptManager.RegisterSerializer(ISerializable serializableObject)
		{
			if (s_SerializableObjects.Contains(serializableObject))
				return;

			s_SerializableObjects.Add(serializableObject);
		}

		void IScriptManager.UnregisterSerializer(ISerializable serializableObject)
		{
			s_SerializableObjects.Remove(serializableObject);
		}

		internal static ReadOnlyCollection<ISerializable> Serializers
		{
			get
			{
				return new ReadOnlyCollection<ISerializable>(new List<ISerializable>(s_SerializableObjects));
			}
		}

		IUserRegistrationObject IScriptManager.RegisterScriptUser(IScriptUser user)
		{
			lock (s_lock)
			{
				if (!s_Users.Contains(user))
				{
					s_Users.Add(user);
					// A repeat registration gets an object that holds no user, so disposing it
					// cannot unregister the first registration.
					return new UserRegistrationObject(user, this);
				}
			}

			return new UserRegistrationObject(null, this);
		}

		internal void UnregisterScriptUser(IScriptUser user)
		{
			lock (s_lock)
			{
				if (s_Users.Contains(user))
					s_Users.Remove(user);
			}
		}

		internal bool IsRegistered(IScriptUser user)
		{
			lock (s_lock)
			{
				return s_Users.Contains(user);
			}
		}

		IScript IScriptManager.DuplicateScript(IScript script)
		{
			if (script == null)
				return null;

			IScript newScript = ScriptSetupContext.Clone(script);
			if (newScript != null)
				newScript.Name = GetUniqueScriptName(script.Name);

			return newScript;
		}

		/// <summary>
		/// Adds one to the trailing number and keeps its width, e.g. "Test_007" in use gives base
		/// "Test_", 7 and three digits, then "Test_008". A name with no digits, such as "Test",
		/// gives an empty format and so "Test_1".
		/// </summary>
		private string GetUniqueScriptName(string scriptName)
		{
			string sUniqueName = scriptName;
			IScript duplScript = GetScriptByName(sUniqueName);
			if (duplScript == null)
				// This not in use
				return sUniqueName;

			string baseName;
			int counter, numDigits;
			GetNameAndNumber(sUniqueName, out baseName, out counter, out numDigits);

			if (!baseName.EndsWith("_"))
				baseName += "_";

			int newCounter = counter;
			string numberStr = string.Empty;
			for (int i = 0; i < numDigits; ++i)
				numberStr += "0";

			while (duplScript != null)
			{
				++newCounter;
				sUniqueName = baseName + newCounter.ToString(numberStr);
				duplScript = GetScriptByName(sUniqueName);
			}
			return sUniqueName;
		}

		/// <summary>
		/// Reads trailing digits from the end back; "Run12" gives "Run", 12, 2. An all-digit name
		/// keeps the whole string as the base. Digits too many for an int fail TryParse and leave
		/// the number at 0.
		/// </summary>
		internal static void GetNameAndNumber(string strFullName, out string strBaseName, out int nSeqNumber, out int nDigits)
		{
			nSeqNumber = 0;
			strBaseName = strFullName;
			nDigits = 0;

			string strNum = string.Empty;
			for (int i = strFullName.Length - 1; i >= 0; i--)
			{
				if (Char.IsDigit(strFullName[i]))
				{
					strNum = strFullName[i].ToString() + strNum;
					++nDigits;
				}
				else
				{
					strBaseName = strFullName.Substring(0, i + 1);
					break;
				}
			}
			int number;
			if (Int32.TryParse(strNum, out number))
				nSeqNumber = number;
		}

		private IScript GetScriptByName(string scriptName)
		{
			foreach (IScript script in ScriptCollection)
			{
				if (script == null)
					continue;

				// Ordinal, case-sensitive comparison, so names differing only in case count as
				// distinct.
				if (String.Compare(script.Name, scriptName) == 0)
					return script;
			}

			return null;
		}

		#endregion

		internal void DisposeScripts()
		{
			List<IScript> scripts = DetachScriptCollection();
			if (scripts == null)
				return;

			foreach (IScript script in scripts)
				DisposeObject(script);
		}

		void IDisposable.Dispose()
		{
			DisposeScripts();
		}

		/// <summary>
		/// Objects that don't implement IDisposable are skipped.
		/// </summary>
		private void DisposeObject(object item)
		{
			IDisposable diposeable = item as IDisposable;
			if (diposeable != null)
				diposeable.Dispose();
		}
	}

	internal class ScriptUserNameWrapper : IScriptUserName
	{
		public ScriptUserNameWrapper(string componentName, string itemName)
		{
			ComponentName = componentName;
			ItemName = itemName;
		}

		public string ComponentName
		{
			get;
			private set;
		}

		public string ItemName
		{
			get;
			private set;
		}
	}
}
