/*
 * Shows the most recent kills using a fixed pool of six row clones. Each kill recycles the oldest
 * row, moves it to the top of both the list and the container, sets the two icons with team
 * colors, and lets the row hide itself after a delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KillFeed : MonoBehaviour
{
    [SerializeField] private KillFeedItem pooledObject;
    [SerializeField] private Transform _container;

    [SerializeField] public Color _myTeamColor;
    [SerializeField] public Color _enemyTeamColor;

    private List<KillFeedItem> _items;

    private int ITEMS_COUNT = 6;

    private void Awake()
    {
        _items = new List<KillFeedItem>(ITEMS_COUNT);

        for (int i = 0; i < ITEMS_COUNT; i++)
        {
            KillFeedItem item = Instantiate(pooledObject, _container, false);
            item.gameObject.SetActive(false);
            _items.Add(item);
        }

        // Moves the template under this object, keeping it out of the container that holds the
        // pooled rows.
        pooledObject.transform.SetParent(transform, false);
    }

    public void OnKill(bool isMyTeamKill, Sprite killerIcon, Sprite victimIcon)
    {
        // The last list entry is the oldest row, so the seventh kill reuses the row that showed
        // the first.
        var lastItem = _items[ITEMS_COUNT - 1];

        lastItem.gameObject.SetActive(true);
        lastItem.transform.SetAsFirstSibling();
        _items.RemoveAt(ITEMS_COUNT - 1);
        // The list order mirrors the display order, with the newest row at index 0.
        _items.Insert(0, lastItem);

        lastItem.KillerIcon.sprite = killerIcon;
        // The killer takes your team's color on your team's kills, and the victim takes the
        // opposite color.
        lastItem.KillerIcon.color = isMyTeamKill == false ? _enemyTeamColor : _myTeamColor;
        lastItem.VictimIcon.sprite = victimIcon;
        lastItem.VictimIcon.color = isMyTeamKill == false ? _myTeamColor : _enemyTeamColor;
        
        lastItem.Hide();
    }

    public void ClearFeed()
    {
        for (int i = 0; i < _items.Count; i++)
        {
            _items[i].gameObject.SetActive(false);
        }
    }
}
