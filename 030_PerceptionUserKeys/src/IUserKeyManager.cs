namespace Perception.UserKeys
{
	/// <summary>
	/// This interface allows each Program that deals with User Keys, to access UserKey Manager and its 
	///  specialized methods
	/// </summary>
	public interface IUserKeyManager
	{
		/// <summary>
		/// Read-only, so callers use the manager's navigation object and cannot replace it.
		/// </summary>
		ICursorNavigation CursorNavigation
		{
			get;
		}
	}
}
