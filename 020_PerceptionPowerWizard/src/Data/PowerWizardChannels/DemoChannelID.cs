/*
 * Identifies a demo channel by its name string and lets that identity be serialized, compared,
 * hashed and tested for equality. The identifier is captured once, either from a channel's Name or
 * from serialized data under the "ID" key. Every comparison and equality check goes through one
 * private CompareTo on that string, so two instances are equal only when both are DemoChannelID
 * objects with equal identifiers.
 */
using System;
using System.Runtime.Serialization;

using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.PowerWizardChannels
{
	[Serializable]
	internal class DemoChannelID :
		IPWChannelID, ISerializable, IComparable,
		IEquatable<IPWChannelID>, IEquatable<DemoChannelID>
	{
		private const string serID = "ID";

		public DemoChannelID(IPWChannel demoPowerWizardChannel)
		{
			Identifier = demoPowerWizardChannel.Name;
		}

		public DemoChannelID(SerializationInfo info, StreamingContext context)
		{
			// Reads back the value that GetObjectData stored under the same key.
			Identifier = info.GetValue(serID, default(string));
		}

		private string Identifier { get; set; }

		string IPWChannelID.Identifier
		{
			get
			{
				return Identifier;
			}
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(serID, Identifier);
		}

		private int CompareTo(DemoChannelID other)
		{
			// Null, including any object turned to null by the as casts because it is not a
			// DemoChannelID, gives -1 and is therefore never equal.
			if (other == null)
				return -1;

			// Compares the other identifier against this one, so "A".CompareTo("B") as this and
			// other gives a positive result.
			return other.Identifier.CompareTo(Identifier);
		}

		int IComparable.CompareTo(object obj)
		{
			return CompareTo(obj as DemoChannelID);
		}

		bool IEquatable<IPWChannelID>.Equals(IPWChannelID other)
		{
			return CompareTo(other as DemoChannelID) == 0;
		}

		public override bool Equals(object obj)
		{
			return CompareTo(obj as DemoChannelID) == 0;
		}

		bool IEquatable<DemoChannelID>.Equals(DemoChannelID other)
		{
			return CompareTo(other) == 0;
		}

		public override int GetHashCode()
		{
			// Hashes the same identifier that equality compares, so equal IDs produce equal hash
			// codes.
			return Identifier.GetHashCode();
		}
	}
}
