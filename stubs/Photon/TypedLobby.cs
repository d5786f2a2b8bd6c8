// Stand-in for PUN classic's TypedLobby: the lobby a room is listed in (the callers pass null: the default lobby).
public class TypedLobby
{
}
