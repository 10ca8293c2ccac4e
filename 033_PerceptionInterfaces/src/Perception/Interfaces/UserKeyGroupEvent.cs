/*
 * Event signature that carries the user key group concerned.
 */
namespace Perception.Interfaces
{
    public delegate void UserKeyGroupEvent(IUserKeyGroup userKeyGroup);
}
