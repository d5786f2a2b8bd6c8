/*
 * A kill feed row that deactivates itself 3.5 seconds after Hide is called.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class KillFeedItem : MonoBehaviour
{
    public Image KillerIcon;
    public Image VictimIcon;

    public void Hide()
    {
        // Unity cannot start a coroutine on an inactive object, hence the check.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(DoHide());
        }
    }

    private IEnumerator DoHide()
    {
        yield return new WaitForSeconds(3.5f);
        gameObject.SetActive(false);
    }
}
