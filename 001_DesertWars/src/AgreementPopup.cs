/*
 * Gates play behind a terms and privacy agreement: two buttons open the fixed terms-of-use and
 * privacy-policy pages, and accepting records the choice and closes the popup. Showing, accepting
 * and clicking outside each send a tutorial or click event to the game statistics.
 */
using DraviBex.UI;
using UnityDI;
using UnityEngine;

public class AgreementPopup : MonoBehaviour
{
    /// <summary>
    /// Injected by ContainerHolder.Container.BuildUp in Awake, so it stays null until then.
    /// </summary>
    [Dependency] private Gui _gui;
    [Dependency] private DesertWars.FlurryIntegration _flurryIntegration;

    public const string ToUUrl = "http://studio.example/terms-of-use/";
    public const string PPUrl = "http://studio.example/privacy-policy/";

    public const string agreed_key = "agreed_key";

    /// <summary>
    /// Not serialized, so it only tracks the current run; the saved flag lives in PlayerPrefs under
    /// agreed_key.
    /// </summary>
    [System.NonSerialized] public bool Agreed;

    void Awake()
    {
        ContainerHolder.Container.BuildUp(this);
    }

    void Start()
    {
        DesertWars.GameStatistics.OnTutorialStatStep("AgreementShow");
    }

	public void ToUClick()
    {
        Application.OpenURL(ToUUrl);
    }

    public void PPClick()
    {
        Application.OpenURL(PPUrl);
    }

    public void AcceptClick()
    {
        Agreed = true;
        // Stores 1 under agreed_key so the acceptance outlives this run.
        PlayerPrefs.SetInt(agreed_key, 1);
        DesertWars.GameStatistics.OnTutorialStatStep("AgreementAccept");
        _gui.Close(gameObject);
    }

    public void OutsideClick()
    {
        DesertWars.GameStatistics.OnOutsideClick(GetType().Name);
    }
}
