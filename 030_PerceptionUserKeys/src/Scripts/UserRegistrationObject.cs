using Perception.Interfaces;

namespace Perception.UserKeys.Scripts
{
  /// <summary>
  /// Registration object.
  /// </summary>
  internal sealed class UserRegistrationObject : IUserRegistrationObject, System.IDisposable
  {
    /// <summary>
    /// Handle returned for a registered script user. Disposing it unregisters that user from the
    /// manager.
    /// </summary>
    private IScriptUser _user;
    private ScriptManager _manager;

    /// <summary>
    /// Constructor.  
    /// </summary>
    internal UserRegistrationObject(IScriptUser user, ScriptManager manager)
    {
      this._user = user;
      this._manager = manager;
    }
    /// <summary>
    /// Destructor.
    /// </summary>
    ~UserRegistrationObject()
    {
      // Dispose.
      this.Dispose(false);
    }

    #region IUserRegistrationObject Members

    /// <summary>
    /// True if registered, false otherswise.
    /// </summary>
    public bool Registered
    {
      get { return this._user != null && this._manager != null && this._manager.IsRegistered(this._user); }
    }
    /// <summary>
    /// Unregister the object.
    /// </summary>
    public void Unregister()
    {
      // Fields are cleared afterwards, so later calls do nothing and Registered returns false.
      if (null != this._manager && null != this._user)
      {
        this._manager.UnregisterScriptUser(this._user);
      }
      this._user = null;
      this._manager = null;
    }

    #endregion

    /// <summary>
    /// Dispose of this object.
    /// </summary>
    public void Dispose()
    {
      // Dispose.
      this.Dispose(true);
      // Suppress finalization.
      System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Dispose of the object.
    /// </summary>
    private void Dispose(bool bDisposing)
    {
      try
      {
        // On the finalizer path the manager is not called, only the references are dropped, since
        // other objects may already be finalized. Any exception is swallowed.
        if (bDisposing)
        {
          this.Unregister();
        }
        this._manager = null;
        this._user = null;
      }
      catch
      {
      }
    }
  }
}
