/*
 * Declares a named group of user keys that can create, add, insert, move, duplicate and remove
 * keys, with an event for each change and for a rename; the group is disposable and lists its keys
 * as a read-only collection.
 */
namespace Perception.Interfaces
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// A named group of user keys, shown as one pane.
    /// </summary>
    public interface IUserKeyGroup : IDisposable
    {
        string Name { get; set; }

        string Identifier { get; }

        ReadOnlyCollection<IUserKey> UserKeys { get; }

        IUserKey CreateNewUserKey();

        void AddUserKey(IUserKey userKey);

        void InsertUserKey(IUserKey userKey, int index);

        void RemoveUserKey(IUserKey userKey);

        void MoveUserKey(IUserKey userKey, int index);

        IUserKey DuplicateUserKey(IUserKey userKey);

        void OnUserKeyChanged(IUserKey userKey);

        event UserKeyEvent UserKeyAdded;

        event UserKeyEvent UserKeyRemoved;

        event UserKeyEvent UserKeyMoved;

        event UserKeyEvent UserKeyChanged;

        event UserKeyGroupStringPropertyEvent NameChanged;
    }
}
