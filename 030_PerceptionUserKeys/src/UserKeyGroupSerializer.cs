using System;
using System.Runtime.Serialization;

using Perception.Interfaces;

namespace Perception.UserKeys
{
	/// <summary>
	/// Serializer for the UserKeyGroup object
	/// </summary>
	/// <remarks>
	/// <para>Use the <c>UserKeyGroupSerializer</c> to save a settings file to a Xml stream.
	/// The settings file holds the user key information.</para>
	/// </remarks>
	/// <seealso cref="UserKeyGroup"/>
	/// <seealso cref="IUserKeyGroup"/>
	internal class UserKeyGroupSerializer : ISerializable, IDisposable
	{
		private IUserKeyGroup m_UserKeyGroup;
		/// <summary>
		/// This field name is the key in saved files, so renaming it breaks loading of existing
		/// files.
		/// </summary>
		private const string Field_UserKeyGroup = "UserKeyGroup";

		public UserKeyGroupSerializer(IUserKeyGroup userKeyGroup)
		{
			m_UserKeyGroup = userKeyGroup;
		}

		internal IUserKeyGroup UserKeyGroup { get { return m_UserKeyGroup; } }

		private UserKeyGroupSerializer(SerializationInfo info, StreamingContext context)
		{
			m_UserKeyGroup = Tools.GetValue(info, Field_UserKeyGroup, m_UserKeyGroup);
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(Field_UserKeyGroup, m_UserKeyGroup);
		}

		/// <summary>
		/// This does nothing. The wrapped group is not disposed here, so the caller still owns it.
		/// </summary>
		public virtual void Dispose()
		{
		}

		internal void DisposeObject(object item)
		{
			IDisposable disposableItem = item as IDisposable;
			if (disposableItem != null)
				disposableItem.Dispose();
		}
	}
}
