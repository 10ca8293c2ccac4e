namespace Perception.Interfaces
{
    using System;

    /// <summary>
    /// The registration of a script user; disposing it unregisters.
    /// </summary>
    public interface IUserRegistrationObject : IDisposable
    {
        bool Registered { get; }

        void Unregister();
    }
}
