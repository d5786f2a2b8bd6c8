/*
 * Serialized weapon progress: one entry per weapon, pairing its id with the installed upgrade id,
 * which stays null while locked.
 */
using MessagePack;
using System.Collections.Generic;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject(keyAsPropertyName: false)]
	public class WeaponsModuleState
	{
		[Key(0)]
		public List<WeaponState> WeaponStates = new List<WeaponState>();
	}

	[MessagePackObject(keyAsPropertyName:false)]
	public class WeaponState
	{
		[Key(1)]
		public string WeaponId;

		[Key(2)]
		public string UpgradeId;

	}

}
