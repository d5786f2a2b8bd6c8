// Stand-in for PUN classic's AuthenticationValues: the user id the client connects with.
public class AuthenticationValues
{
	public AuthenticationValues()
	{
	}

	public AuthenticationValues(string userId)
	{
		UserId = userId;
	}

	public string UserId { get; set; }
}
