/*
 * A Chips page row: the chip's id, name, rarity and SkillType.
 */
using System;

namespace DraviBex.SharedLogic.Modules
{
	[Serializable]
	public class ChipDef
	{
		public string Id;
		public string Name;
		public int Rarity;
		public SkillType SkillType;
	}
}
