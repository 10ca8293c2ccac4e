/*
 * Event signature that carries the single user key concerned.
 */
namespace Perception.Interfaces
{
    public delegate void UserKeyEvent(IUserKey userKey);
}
