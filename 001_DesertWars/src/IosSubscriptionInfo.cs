/*
 * Shows the subscription info panel only on iPhone or in the editor, with its content's left
 * offset set for that platform. Its buttons open the terms-of-use and privacy pages in the
 * browser.
 */
using UnityEngine;

public class iOSSubscriptionInfo : MonoBehaviour
{
    [SerializeField]
    private RectTransform _content;
    [SerializeField]
    private int offsetNormal = 356;
    [SerializeField]
    private int offsetIos = 635;

    private void Start()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.isEditor)
        {
            gameObject.SetActive(true);
            _content.offsetMin = new Vector2(offsetIos, _content.offsetMin.y);
        }
        else
        {
            // On other platforms the object disables itself but still sets the left offset to
            // offsetNormal, 356 by default.
            gameObject.SetActive(false);
            _content.offsetMin = new Vector2(offsetNormal, _content.offsetMin.y);
        }
    }

    public void ToUClick()
    {
        Application.OpenURL("http://torvatia.ru/terms-of-use/#Subscription");
    }

    public void PPClick()
    {
        Application.OpenURL("http://torvatia.ru/privacy-policy/");
    }
}
