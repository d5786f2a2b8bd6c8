/*
 * Makes a button open a shared tooltip popup with localized help text chosen by _tipType, placed
 * on _side of _target or of the button itself. On click, ShowTip asks Gui for the TooltipPopup
 * screen, builds the text in a reused StringBuilder, passes it to the popup and then positions it.
 * Token tips need an item set through SetupTooltip, and its id must exist in the car or weapon
 * dictionary. Disabling the button closes a popup it opened.
 */
using DesertWars;
using DraviBex.Localization;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using System;
using System.Text;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class Tooltip : MonoBehaviour
{
	/// <summary>
	/// The values are explicit, and Unity serializes enum fields by their number, so changing a
	/// number changes which tip existing serialized components show.
	/// </summary>
	public enum TipType
	{
		BattlePoints = 2,
		BlastRadiusParameter = 13,
		BurnDamageParameter = 14,
		CarToken = 4,
		Crate = 3,
		DamageParameter = 15,
		DistanceParameter = 16,
		DurabilityParameter = 6,
		FirerateBeamParameter = 11,
		FirerateParameter = 10,
		HardMoney = 1,
		ImpulseParameter = 12,
		MobilityParameter = 9,
		RamDamageParameter = 8,
		SoftMoney = 0,
		SpeedParameter = 7,
		WeaponToken = 5,
		PremiumMoneyLimit = 17
	}

	/// <summary>
	/// The integer order indexes TooltipPopup's arrow angle and position lists, so it must stay Up,
	/// Down, Left, Right.
	/// </summary>
	public enum Side
	{
		Up,
		Down,
		Left,
		Right
	}

	[SerializeField]
	private TipType _tipType;

	[SerializeField]
	private Side _side;

	[SerializeField]
	private RectTransform _target;

	[SerializeField]
	private Vector3 _offset;

	[Dependency]
	private Gui _gui;

	[Dependency]
	private LocalizationData _localizationData;

	[Dependency]
	private DefinitionsContainer _definitions;

	[Dependency]
	private global::Rarity _rarity;

	private Button button;

	private RectTransform _rect;

	private BaseItem _itemDef;

	private StringBuilder _stringBuilder = new StringBuilder(128);

	private StringBuilder _nameBuilder = new StringBuilder(64);

	private TooltipPopup _tooltip;

	/// <summary>
	/// Sets the tip kind at runtime, overriding the serialized value; item is read only for
	/// CarToken and WeaponToken.
	/// </summary>
	public void SetupTooltip(TipType type, BaseItem item = null)
	{
		_tipType = type;
		_itemDef = item;
	}

	private void Awake()
	{
		ContainerHolder.Container.BuildUp(this);
		if (button == null)
		{
			button = GetComponent<Button>();
		}
		_rect = GetComponent<RectTransform>();
		button.onClick.AddListener(ShowTip);
	}

	private void OnDestroy()
	{
		button.onClick.RemoveAllListeners();
	}

	private void ShowTip()
	{
		// Both builders are reused across clicks, so they are emptied first.
		_stringBuilder.Length = 0;
		_nameBuilder.Length = 0;
		_tooltip = _gui.Show<TooltipPopup>(GuiScreenType.Tooltip, false);
		switch (_tipType)
		{
		case TipType.SoftMoney:
			_stringBuilder.Append(_localizationData.Get("SoftMoneyHint"));
			break;
		case TipType.HardMoney:
			_stringBuilder.Append(_localizationData.Get("HardMoneyHint"));
			break;
		case TipType.BattlePoints:
			_stringBuilder.Append(_localizationData.Get("ChestPointsHint"));
			break;
		case TipType.Crate:
			_stringBuilder.Append(_localizationData.Get("CrateHint"));
			break;
		case TipType.CarToken:
		{
			CarDef carDef = _definitions.Defs.CarDefDict[_itemDef.Id];
			// Wraps the localized car name in bold rich text coloured by its rarity's hex colour,
			// then inserts it as argument {0} of the CarTokenHint format.
			_nameBuilder.ConcatFormat("<color=#{0}><b>{1}</b></color>", _rarity.GetRarity(carDef.Rarity).GetHexColor(), _localizationData.Get(carDef.Name));
			_stringBuilder.ConcatFormat(_localizationData.Get("CarTokenHint"), _nameBuilder.ToString());
			break;
		}
		case TipType.WeaponToken:
		{
			WeaponDef weaponDef = _definitions.Defs.WeaponDefDict[_itemDef.Id];
			_nameBuilder.ConcatFormat("<color=#{0}><b>{1}</b></color>", _rarity.GetRarity(weaponDef.Rarity).GetHexColor(), _localizationData.Get(weaponDef.Name));
			_stringBuilder.ConcatFormat(_localizationData.Get("WeaponTokenHint"), _nameBuilder.ToString());
			break;
		}
		case TipType.DurabilityParameter:
			_stringBuilder.Append(_localizationData.Get("DurabilityHint"));
			break;
		case TipType.SpeedParameter:
			_stringBuilder.Append(_localizationData.Get("SpeedHint"));
			break;
		case TipType.RamDamageParameter:
			_stringBuilder.Append(_localizationData.Get("RamDamageHint"));
			break;
		case TipType.MobilityParameter:
			_stringBuilder.Append(_localizationData.Get("MobilityHint"));
			break;
		case TipType.FirerateParameter:
			_stringBuilder.Append(_localizationData.Get("firerate_firearms_Hint"));
			break;
		case TipType.FirerateBeamParameter:
			_stringBuilder.Append(_localizationData.Get("firerate_beams_Hint"));
			break;
		case TipType.ImpulseParameter:
			_stringBuilder.Append(_localizationData.Get("ImpulseHint"));
			break;
		case TipType.BlastRadiusParameter:
			_stringBuilder.Append(_localizationData.Get("blast_radius_hint"));
			break;
		case TipType.BurnDamageParameter:
			_stringBuilder.Append(_localizationData.Get("burn_damage_hint"));
			break;
		case TipType.DamageParameter:
			_stringBuilder.Append(_localizationData.Get("damage_hint"));
			break;
		case TipType.DistanceParameter:
			_stringBuilder.Append(_localizationData.Get("distance_hint"));
			break;
		case TipType.PremiumMoneyLimit:
			_stringBuilder.Append(_localizationData.Get("bucks_info_awards_screen"));
			break;
		// Any number outside the declared tip kinds throws before the popup gets any text.
		default:
			throw new ArgumentOutOfRangeException();
		}
		_tooltip.SetText(_stringBuilder);
		// Falls back to the button's own RectTransform when no _target is assigned.
		_tooltip.DoShow(_side, (!(_target != null)) ? _rect : _target, _offset);
	}

	private void OnDisable()
	{
		Close();
	}

	public void Close()
	{
		// Unity's overloaded null check also treats a destroyed popup as null, so a popup that is
		// already gone is skipped.
		if (_tooltip != null)
		{
            _gui.Close(_tooltip.gameObject);
        }
	}
}
