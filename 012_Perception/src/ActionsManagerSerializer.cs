using System;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Processing;

namespace Perception
{
	/// <summary>
	/// Carries the action manager's state into a workbench and back: the script action types the
	/// automation knows (AutomationManager). A loaded workbench brings the assemblies of its action
	/// types in again, so its action lists find their actions.
	/// </summary>
	[Serializable]
	public sealed class ActionsManagerSerializer : ISerializable
	{
		private const string FIELD_TYPES = "ActionTypes";

		public ActionsManagerSerializer()
		{
		}

		private ActionsManagerSerializer(SerializationInfo info, StreamingContext context)
		{
			string[] names = Tools.GetValue<string[]>(info, FIELD_TYPES, new string[0]);
			foreach (string name in names)
			{
				Type type = Type.GetType(name, false);
				if (type != null && !AutomationManager.Instance.ActionTypes.Contains(type))
				{
					AutomationManager.Instance.LoadAssembly(type.Assembly.Location);
				}
			}
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(FIELD_TYPES, AutomationManager.Instance.ActionTypes.Select(t => t.AssemblyQualifiedName).ToArray(), typeof(string[]));
		}
	}
}
