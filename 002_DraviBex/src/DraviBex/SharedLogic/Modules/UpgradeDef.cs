/*
 * Serializable base data for one upgrade level: ids, item, type, duration in seconds, prices and
 * experience reward.
 */
using System;

namespace DraviBex.SharedLogic.Modules
{
	[Serializable]
	public class UpgradeDef
	{
		public string Id;
		public int Level;
		public UpgradeType UpgradeType;
		public string ItemId;
		public int Duration;
		public int IngamePrice;
		public int TokenPrice;
		public int RealPrice;
		public int SpeedUpRealPrice;
		public int ExpGain;
		public int MigrationFactor = 0;
	}
}
