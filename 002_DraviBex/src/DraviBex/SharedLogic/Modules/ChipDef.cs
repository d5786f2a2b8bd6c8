using System;

namespace DraviBex.SharedLogic.Modules
{
	[Serializable]
	public class ChipDef
	{
		public string Id;
		public SkillType SkillType;
	}
}
