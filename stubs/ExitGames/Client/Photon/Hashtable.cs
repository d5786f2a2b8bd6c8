// Stand-in for Photon's ExitGames.Client.Photon.Hashtable: the table of room properties and filters PUN takes.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
	}
}
