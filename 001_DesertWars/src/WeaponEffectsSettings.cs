/*
 * Per-weapon effect prefabs and tuning values live in this asset, which is created from the Unity
 * Create menu as Weapon Effects Definitions. Each weapon group pairs its projectile or beam,
 * muzzle and impact transforms with an offset. Some groups add extra numbers for plasma beam
 * damage scaling, explosions, lightning and fire.
 */
using UnityEngine;

[System.Serializable, CreateAssetMenu(menuName = "Weapon Effects Definitions")]
public class WeaponEffectsSettings : ScriptableObject
{
    [Header("Vulcan")]
    public Transform vulcanProjectile;
    public Transform vulcanMuzzle;
    public Transform vulcanImpact;
    public float vulcanOffset;
    [Header("Solo gun")]
    public Transform soloGunProjectile;
    public Transform soloGunMuzzle;
    public Transform soloGunImpact;
    public float soloGunOffset;

    [Header("Sniper")]
    public Transform sniperBeam;
    public Transform sniperMuzzle;
    public Transform sniperImpact;
    public float sniperOffset;
    [Header("Shotgun")]
    public Transform shotGunProjectile;
    public Transform shotGunMuzzle;
    public Transform shotGunImpact;
    public float shotGunOffset;
    [Header("Seeker")]
    public Transform seekerProjectile;
    public Transform seekerMuzzle;
    public Transform seekerImpact;
    public float seekerOffset;
    [Header("Rail gun")]
    public Transform railgunBeam;
    public Transform railgunMuzzle;
    public Transform railgunImpact;
    public float railgunOffset;

    [Header("Plasma gun")]
    public Transform plasmagunProjectile;
    public Transform plasmagunMuzzle;
    public Transform plasmagunImpact;
    public float plasmaGunOffset;

    [Header("Plasma beam")]
    public Transform plasmaBeam;
    public float plasmaOffset;

    [Header("Plasma beam heavy")]
    public Transform plasmaBeamHeavy;
    public float plasmaBeamHeavyOffset;

    /// <summary>
    /// These fields have no header of their own, so the Inspector shows them under Plasma beam
    /// heavy. Their defaults apply only to newly created assets.
    /// </summary>
    public float ExplosionRadius = 15;
    public float ExplosionForce = 1000;

    [Header("Lightning gun")]
    public Transform lightningGunBeam;
    public float lightingGunBeamOffset;

    /// <summary>
    /// The Color32 value is converted to Color by dividing each channel by 255, so 255 becomes 1.
    /// </summary>
    public Color PlasmaBeamColorOfMinDamage = new Color32(60, 149, 238, 255);
    public Color PlasmaBeamColorOfMaxDamage = Color.white;

    public float PlasmaBeamTimeToMaxDamage = 3;
    public float PlasmaBeamMinDamageKoeff = 0.3f;
    public float PlasmaBeamMaxDamageKoeff = 1;
    public float MaxTimeWithoutTarget = 2;
    public float LightningAditionalLightLength = 17;

    [Header("Flame")]
    public Transform flameRed;
    public float flameOffset;
    public float FireRange = 16;
    public float FireRadius = 2;
    public float FireDmgPercentPerSec = 0.06f;
    public float FireDmgTime = 6;
    [Header("Laser impulse")]
    public Transform laserImpulseProjectile;
    public Transform laserImpulseMuzzle;
    public Transform laserImpulseImpact;
    public float laserImpulseOffset;
    /// <summary>
    /// This repeated Laser impulse header labels the plasma bolt fields in the Inspector.
    /// </summary>
    [Header("Laser impulse")]
    public Transform plasmaBolt;
    public Transform plasmaBoltProjectile;
}
