/*
 * Drops pickup items near a car when its damageable reports death, or when this component is
 * destroyed while Photon is connected. Every client counts the disabled items that have no owner
 * or belong to this car. Only the master client moves them with `PickupItem.Drop`. If the killer
 * id matches the local player's view id, the count is credited through `SmashBoxes`. Nothing
 * happens without a game mode object, when it forbids item drops, or in team deathmatch.
 */
using DesertWars;
using System.Collections.Generic;
using UnityDI;
using UnityEngine;

public class PickupDropOnDestroy : Photon.PunBehaviour
{
    private BattleResultsCollector _battleResultsCollector;
    [SerializeField] private CarScript _carScript;
    [SerializeField] private PhotonView _photonView;

    public float DropOffset = 0.5f;

    private void Start()
    {
        _battleResultsCollector = ContainerHolder.Container.Resolve<BattleResultsCollector>();
        // Paired with the unsubscription in `OnDestroy`, so a destroyed car leaves no handler on
        // its damageable.
        _carScript.damageable.OnDeath += DropPickups;
    }

    public void OnDestroy()
    {
        if (PhotonNetwork.connected)
        {
            // Passes -1 as the killer id; it is compared with the local player's view id below.
            DropPickups(-1);
        }
        _carScript.damageable.OnDeath -= DropPickups;
    }

    /// <summary>
    /// Builds a fresh list on each access from the static disabled set. Items whose `OwnerId` is
    /// null are included, so any car that drops collects every ownerless disabled item.
    /// </summary>
    public List<PickupItem> OwnedPickupItems
    {
        get
        {
            var res = new List<PickupItem>();
            foreach (var p in PickupItem.DisabledPickupItems)
            {
                // Destroyed Unity objects compare equal to null and are skipped here.
                if (p == null)
                {
                    continue;
                }
                if (p.OwnerId == null || _carScript.UnitId == p.OwnerId.Value)
                {
                    res.Add(p);
                }
            }
            return res;
        }
    }

    private void DropPickups(int killerId)
    {
        if (GameModePicker.instance == null || GameModePicker.instance.GameModeObject == null)
        {
            return;
        }
        if (!GameModePicker.instance.GameModeObject.IsDropItemsAllowed)
        {
            return;
        }
        if (GameModePicker.GameMode == GameMode.TeamDeathmatch)
        {
            return;
        }

        var dropedItemsCount = 0;
        foreach (var item in OwnedPickupItems)
        {
            // Counted on every client, so the `SmashBoxes` credit below works on non-master
            // clients too.
            dropedItemsCount++;
            if (PhotonNetwork.isMasterClient)
            {
                Vector3 direction = Random.insideUnitSphere;
                direction.y = 0;
                // If x and z both come out zero, normalizing gives a zero vector and the item
                // appears straight above the car.
                direction = direction.normalized;

                // With `DropOffset` 0.5, the item starts 0.5 units out sideways and 1 unit up from
                // the car's position.
                var dropPosition = transform.position + DropOffset * direction + Vector3.up;
                item.Drop(dropPosition, true);
            }
        }

        if (killerId == CarScript.Player.photonView.viewID)
        {
            _battleResultsCollector.SmashBoxes(dropedItemsCount);
        }
    }
}
