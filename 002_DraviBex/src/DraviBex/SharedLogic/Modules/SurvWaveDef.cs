using System;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// One option of a survival wave; wave 0 holds the settings.
	/// </summary>
	[Serializable]
	public class SurvWaveDef
	{
		public int WaveNo;
		public SurvWaveOptionType Type;
		public string ItemId;
		public int Value;
	}
}
