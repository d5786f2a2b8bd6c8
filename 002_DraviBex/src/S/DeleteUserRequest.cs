using MessagePack;

namespace S
{
	/// <summary>
	/// A request part: delete the player's data on the back end; the player is the one the request
	/// is sent for.
	/// </summary>
	[MessagePackObject(false)]
	public class DeleteUserRequest
	{
	}
}
