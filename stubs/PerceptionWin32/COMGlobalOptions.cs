// Stand-in for the COM runtime's global options (IGlobalOptions, COMGLB_EXCEPTION_HANDLING):
// there is no COM runtime here; the chosen handling is kept and read back.
namespace COM
{
	public enum ComExceptionHandling
	{
		HandleExceptions = 0,
		PropagateInDebuggerOnly = 1,
		DoNotHandleExceptions = 2,
	}

	public static class COMGlobalOptions
	{
		public static ComExceptionHandling ExceptionHandling { get; private set; }

		/// <summary>How exceptions thrown in COM calls to this process are handled.</summary>
		public static void SetComExceptionHandling(ComExceptionHandling handling)
		{
			ExceptionHandling = handling;
		}
	}
}
