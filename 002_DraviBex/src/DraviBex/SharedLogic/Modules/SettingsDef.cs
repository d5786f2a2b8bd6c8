/*
 * One integer setting, looked up by its Id.
 */
using System;

namespace DraviBex.SharedLogic.Modules
{
	[Serializable]
	public class SettingsDef
	{
		public string Id;
		public int Value;
	}
}
