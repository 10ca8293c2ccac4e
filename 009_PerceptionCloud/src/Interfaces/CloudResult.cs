/*
 * Lists the outcomes a cloud call can report: success or a failure kind.
 */
namespace Perception.Cloud.Interfaces
{
	public enum CloudResult
	{
		SUCCESS,
		BAD_SAS_TOKEN,
		BAD_REQUEST,
		UNAUTHORIZED,
		FORBIDDEN,
		NOT_FOUND,
		UNKNOWN,
		UNKNOWN_SERVER_ERROR
	}
}
