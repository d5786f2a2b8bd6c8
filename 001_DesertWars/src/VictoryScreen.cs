/*
 * A Unity MonoBehaviour with no fields or behavior beyond an empty public constructor.
 */
using System.Runtime.CompilerServices;
using DesertWars;
using DesertWars.Audio;
using DesertWars.Custom_Maps;
using DesertWars.Data;
using DesertWars.FtueCustomGame;
using DesertWars.Monetization;
using DesertWars.Utilities;
using MapData.Gameplay;
using DraviBex.Localization;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using UnityEngine;
using UnityEngine.UI;

public class VictoryScreen : MonoBehaviour
{
	/// <summary>
	/// The constructor does nothing, so it sets no state.
	/// </summary>
	public VictoryScreen()
	{
	}
 
}
