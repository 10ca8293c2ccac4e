/*
 * Event signature that carries only the property's new string value.
 */
namespace Perception.Interfaces
{
    public delegate void UserKeyGroupStringPropertyEvent(string value);
}
