/*
 * Serializable definition rows for car offers and cars. CarDef inherits its id, name, icon,
 * description and rarity from BaseItem and adds handling, hull and respawn values.
 */
using System;
using DesertWars;

namespace DraviBex.SharedLogic.Modules;

[Serializable]
public class CarOfferDef {
    public String Id;
    public String CarId;
    public String BankId;
    public int Discount;
}

[Serializable]
public class BaseItem {
    public String Id;
    public String Name;
    public String Icon;
    public String Description;
    public int Rarity;
}

[Serializable]
public class CarDef : BaseItem {
    public bool IsDefault;
    public bool IsInGame;

    public bool CanBeBought;

    public String DefaultMainWeapon;

    public string ModelName;

    public string SkillDescription;

    public bool ApplyRotationToWheelVisuals;
    public float WheelRadiusOverride;
    public float HandlingBiasOffset;
    public float TireFriction;

    public float MassCenterOffset;
    public CarHullType CarHullType;
    public int RespawnPrice;
}
