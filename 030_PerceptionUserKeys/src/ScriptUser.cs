/*
 * Immutable pair of a component name and an item name, both fixed by the constructor, that names
 * one user of a script.
 */
using Perception.Interfaces;

namespace Perception.UserKeys
{
    class ScriptUser : IScriptUserName
    {
        public ScriptUser(string component, string item)
        {
            ComponentName = component;
            ItemName = item;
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
