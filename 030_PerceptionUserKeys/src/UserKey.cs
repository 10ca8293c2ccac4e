/*
 * Models one user key: a text, a tooltip, a 32x32 image and an attached script action, raising
 * PropertyChanged whenever one of them is set. Serialization stores a script by name and any other
 * action whole. On deserialization, a stored name is resolved lazily against
 * UserKeyManager.Instance.ScriptManager. An embedded script is merged into that manager in
 * OnDeserialization, reusing an identical script of the same name or else made unique. Loaded
 * copies the values of an edited key into this one. Dispose releases the image and any action that
 * is not a script.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;

using Perception.Common;

using Perception.Interfaces;

using Perception.UserKeys.Properties;

using Perception.UserKeys.Scripts;

namespace Perception.UserKeys
{
	internal class UserKey : IUserKey, ISerializable, IDeserializationCallback, INotifyPropertyChanged, IDisposable
	{
		public event PropertyChangedEventHandler PropertyChanged;

		private Image m_Image = null;
		private string m_Text = string.Empty;
		private string m_ToolTipText = string.Empty;
		private IScriptAction m_ScriptAction;
		private IScript m_LoadedScript;
		private string m_LoadedScriptName = string.Empty;

		/// <summary>
		/// While true, the key has no image of its own, so a newly assigned action's image is
		/// adopted. Adopting an image sets the flag to false, so later action changes keep that
		/// first image.
		/// </summary>
		private bool m_bUseFirstImage = true;

		private const int IMAGE_WIDTH = 32;
		private const int IMAGE_HEIGHT = 32;

		/// <summary>
		/// Shared by all keys and only ever incremented, so default names keep counting up across
		/// groups.
		/// </summary>
		internal static int s_KeyCounter = 0;

		public UserKey()
		{
			m_Text = GetNewDefaultKeyName();
			m_Image = null;
			m_ToolTipText = string.Empty;
			// Assigned through the property so the image-adoption logic runs. With a null action
			// it only raises ScriptActionChanged.
			ScriptAction = null;
		}

		private static string GetNewDefaultKeyName()
		{
			// The assignment increments the counter before formatting, so the first key is
			// numbered 1, the next 2.
			return string.Format(Resources.IDS_USERKEYNAME_FORMAT, s_KeyCounter = (s_KeyCounter + 1));
		}

		public Image Image
		{
			get
			{
				// Hands out a clone, leaving the caller responsible for disposing it while the
				// stored image stays owned by the key.
				if (m_Image != null)
					return m_Image.Clone() as Image;

				return null;
			}
			set
			{
				// The old image is disposed before it is replaced. The new one is resized to
				// 32x32, and a null result makes the key follow its action's image again.
				if (m_Image != null)
					m_Image.Dispose();

				m_Image = ClipImage(value);
				m_bUseFirstImage = (m_Image == null);

				FireImageChanged();
			}
		}

		public string Text
		{
			get { return m_Text; }
			set
			{
				m_Text = value;
				FireTextChanged();
			}
		}

		public string TooltipText
		{
			get { return m_ToolTipText; }
			set
			{
				m_ToolTipText = value;
				FireTooltipTextChanged();
			}
		}

		public bool ScriptInUse(IScript script, ref List<IScriptUserName> users)
		{
			if (script == null)
				return false;

			bool ScriptInUse = false;
			// Adds one entry to the caller's list when the attached action is the same script. The
			// list must be non-null.
			if (script.IsSame(this.ScriptAction as IScript))
			{
				ScriptInUse = true;
				users.Add(new ScriptUser(Text, Text));  // Pass the key name, since it will not be dropdown listed.
			}

			return ScriptInUse;
		}

		public IScriptAction ScriptAction
		{
			get
			{
				// While a loaded script name is pending, each read looks it up. A hit clears the
				// name, so later reads return the cached action. A miss sets the action to null.
				if (!string.IsNullOrEmpty(m_LoadedScriptName))
					m_ScriptAction = GetScriptByName(ref m_LoadedScriptName);

				return m_ScriptAction;
			}
			set
			{
				m_ScriptAction = value;
				if (m_bUseFirstImage)
				{
					IScriptActionInfo scriptActionInfo = m_ScriptAction as IScriptActionInfo;
					if (scriptActionInfo != null)
						Image = scriptActionInfo.Image;
				}
				FireScriptActionChanged();
			}
		}

		private void FireImageChanged()
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs("Image"));
		}

		private void FireTextChanged()
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs("Text"));
		}

		private void FireTooltipTextChanged()
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs("TooltipText"));
		}

		private void FireScriptActionChanged()
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs("ScriptAction"));
		}

		private Image ClipImage(Image image)
		{
			return ImageHelper.GetResizedImage(image, IMAGE_WIDTH, IMAGE_HEIGHT);
		}

		/// <summary>
		/// Passes ownership of the image to the caller without disposing it.
		/// </summary>
		private Image DetachImage()
		{
			Image image = m_Image;
			m_Image = null;

			return image;
		}

		/// <summary>
		/// Reads through the getter, which may resolve a pending name, and clears through the
		/// setter, which raises ScriptActionChanged.
		/// </summary>
		private IScriptAction DetachScript()
		{
			IScriptAction action = ScriptAction;
			ScriptAction = null;

			return action;
		}

		/// <summary>
		/// Image is read through its getter, so a clone is written.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Text", Text);
			info.AddValue("Image", Image);
			info.AddValue("TooltipText", TooltipText);

			if (ScriptAction is IScript)
				info.AddValue("ScriptName", (ScriptAction as IScript).Name);
			else
				info.AddValue("ScriptAction", ScriptAction);
		}

		/// <summary>
		/// Fields are set directly, so neither events nor image adoption happen here. Script
		/// resolution is left to OnDeserialization or to the ScriptAction getter.
		/// </summary>
		protected UserKey(SerializationInfo info, StreamingContext context)
		{
			m_Text = Tools.GetValue(info, "Text", string.Empty);
			m_Image = ClipImage(Tools.GetValue<Image>(info, "Image", null));
			m_bUseFirstImage = (m_Image == null);
			m_ToolTipText = Tools.GetValue(info, "TooltipText", string.Empty);

			// Save (for restoring after deserializing)
			m_LoadedScriptName = string.Empty;
			m_LoadedScript = Tools.GetValue<IScript>(info, "Script", null);
			m_LoadedScriptName = Tools.GetValue(info, "ScriptName", string.Empty);
			m_ScriptAction = Tools.GetValue<IScriptAction>(info, "ScriptAction", null);
		}

		/// <summary>
		/// GetScriptByName empties its argument on a hit, which is why the name is rebuilt on each
		/// pass. Example: if "Macro_A" and "Macro_A_2" exist, the result is "Macro_A_3". Suffixes
		/// start at _2.
		/// </summary>
		private string GetUniqueScriptName(string scriptName)
		{
			string name = scriptName;
			IScriptAction script = GetScriptByName(ref name);
			if (script == null)
				return name;

			int i = 1;
			while (script != null)
			{
				i = i + 1;

				name = scriptName + string.Format("_{0}", i);
				script = GetScriptByName(ref name);
			}

			return name;
		}

		/// <summary>
		/// Handles an embedded script by its statement count. With none, the key gets no action.
		/// With one, that single statement becomes the action directly. With more, or with null
		/// statements, the script is merged into the manager. Without an embedded script and
		/// without an action, the name is resolved, and it stays pending if it is not found.
		/// </summary>
		void IDeserializationCallback.OnDeserialization(Object sender)
		{
			if (m_LoadedScript != null)
			{
				ReadOnlyCollection<IScriptAction> actions = m_LoadedScript.Statements;
				if (actions != null && actions.Count <= 1)
				{
					if (actions.Count == 0)
					{
						m_ScriptAction = null;
						m_LoadedScript = null;
						m_LoadedScriptName = string.Empty;
					}
					else
					{
						m_ScriptAction = actions[0];
						m_LoadedScript = null;
						m_LoadedScriptName = string.Empty;
					}
				}
				else
				{
					// Make the group name also unique !
					if (string.IsNullOrEmpty(m_LoadedScript.Name))
					{
						string uniqueName = "Macro_" + this.Text;
						string scriptName = GetUniqueScriptName(uniqueName);
						m_LoadedScript.Name = scriptName;
					}

					// Check if same script already exists in Userkeymanager.Instance
					foreach (IScriptAction scriptAction in UserKeyManager.Instance.ScriptManager.AvailableActions)
					{
						IScript script = scriptAction as IScript;
						if (script != null && m_LoadedScript.IsSame(script))
						{
							if (string.IsNullOrEmpty(script.Name))
								UserKeyManager.Instance.ScriptManager.RemoveScript(script);
							else
							{
								// Found identical script, take found script and dispose loaded script
								if (string.Compare(m_LoadedScript.Name, script.Name) == 0)
								{
									m_ScriptAction = script;
									m_LoadedScript = null;
									m_LoadedScriptName = string.Empty;
									return;
								}
								else
								{
									Script.MakeUnique(m_LoadedScript as Script);
								}
							}
						}
					}

					UserKeyManager.Instance.ScriptManager.AddScript(m_LoadedScript);
					m_ScriptAction = m_LoadedScript;
					m_LoadedScript = null;
					m_LoadedScriptName = string.Empty;
				}
			}
			else if (m_ScriptAction == null)
				m_ScriptAction = GetScriptByName(ref m_LoadedScriptName);
		}

		/// <summary>
		/// Uses a culture-sensitive, case-sensitive comparison, and the first match wins. A hit
		/// empties scriptName, which is how a pending loaded name is consumed. An empty name
		/// returns null.
		/// </summary>
		private IScriptAction GetScriptByName(ref string scriptName)
		{
			if (string.IsNullOrEmpty(scriptName))
				return null;

			foreach (IScriptAction action in UserKeyManager.Instance.ScriptManager.AvailableActions)
			{
				IScript script = action as IScript;
				if (script != null && string.Compare(scriptName, script.Name) == 0)
				{
					scriptName = string.Empty;
					return action;
				}
			}

			return null;
		}

		/// <summary>
		/// Dispose function to clear events and resources.
		/// </summary>
		void IDisposable.Dispose()
		{
			// Dispose of image resources
			Image = null;

			// Dispose of the script action.
			IScriptAction scriptAction = DetachScript();
			// Scripts are left alone; only other actions are disposed here.
			if (!(scriptAction is IScript))         // Do not dispose of scripts
				DisposeObject(scriptAction);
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

		/// <summary>
		/// Moves the image out of the loaded key instead of cloning it. Because the field is set
		/// directly, the flag is recomputed and the event raised by hand. The action is then set
		/// through the property, so it can adopt an image, and the pending name is cleared so the
		/// getter cannot override the action.
		/// </summary>
		internal void Loaded(UserKey loadedUserKey, UserKeyGroupSetupContext context)
		{
			Text = loadedUserKey.Text;
			m_Image = loadedUserKey.DetachImage();
			m_bUseFirstImage = (m_Image == null);
			FireImageChanged();

			ScriptAction = loadedUserKey.ScriptAction;
			m_LoadedScriptName = string.Empty;

			TooltipText = loadedUserKey.TooltipText;
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
