/*
 * Row type of the BotPresets page; with no fields, each row loads as an empty object.
 */
using System;

namespace DraviBex.SharedLogic.Modules
{
	[Serializable]
	public class BotPreset
	{
	}
}
