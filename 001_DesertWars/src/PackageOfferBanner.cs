/*
 * Shows one offer as a banner with its icon, localized name, countdown and pulsing glow. Clicking
 * it opens the offer screen for the banner's configured offer type. SetOffer binds the offer state
 * and its definition, and Update then drives the timer and the glow.
 */
using DesertWars;
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class PackageOfferBanner : MonoBehaviour
{
    [Dependency] private readonly DesertWarsOffersModule _offersModule;
    [Dependency] private readonly Definitions _defs;
    [Dependency] private readonly LocalizationData _loc;
    [Dependency] private readonly SharedTime _sharedTime;
    [Dependency] private readonly Gui _gui;
    [Dependency] private readonly DesertWarsPurchaser _purchaser;
    [Dependency] private readonly GameStatisticsModule _gameStatisticsModule;
    [Dependency] private readonly SpritesDatabase _spritesDatabase;
    
    [SerializeField] private OfferType _offerType;
    [SerializeField] private TextMeshProUGUI[] _packageName;
    [SerializeField] private TextMeshProUGUI[] _timer;
    [SerializeField] private Image[] _offerImages;
    [SerializeField] private Image[] _glows;
    [SerializeField] private Image _shadow;
    [SerializeField] private Image _bg;
    [SerializeField] private Button _button;

    private OfferState _offer;
    private OfferDef _offerDef;

    private const string NameFormat = "<b>{0}</b><br><size=25>{1}";

    private int _seconds;
    private System.TimeSpan _timeLeft;

    private void Awake()
    {
        _button.onClick.AddListener(OnClick);

        ContainerHolder.Container.BuildUp(this);
    }

    /// <summary>
    /// Injects dependencies again before reading _defs, so binding does not depend on Awake having
    /// run. The shadow copies the size and position of the first offer image, so _offerImages needs
    /// at least one entry.
    /// </summary>
    public void SetOffer(OfferState offer)
    {
        ContainerHolder.Container.BuildUp(this);
        
        _offer = offer;
        _offerDef = _defs.OfferDefDict[offer.OfferId];

        var sprite = _spritesDatabase.GetSprite(_offerDef.Icon);
        foreach (var image in _offerImages)
        {
            image.sprite = sprite;
        }

        _shadow.sprite = sprite;
        _shadow.rectTransform.sizeDelta = _offerImages[0].rectTransform.sizeDelta;
        _shadow.rectTransform.position = _offerImages[0].rectTransform.position;

        for (int i = 0; i < _packageName.Length; i++)
        {
            _packageName[i].SetText(_loc.Get(_offerDef.BannerName));
        }
    }

    private void OnClick()
    {
        // Opens the screen with the banner's serialized _offerType rather than the specific bound
        // offer. It then reports the click to statistics with the top screen's name and the total
        // session count.
        var offerScreen = _gui.Show<OfferScreen>(GuiScreenType.Dialog, false);
        offerScreen.ShowOffers(_offerType);
        
        GameStatistics.OnShopItemClick(_offerDef.Id, _gui.TopScreen.name, _gameStatisticsModule.GetTotalSessions());
    }

    private void Update()
    {
        // Timer text is refreshed only when the clock's seconds value changes, so about once per
        // second rather than every frame.
        if (_seconds != _sharedTime.Now.Second)
        {
            _timeLeft = _offersModule.RemainTime(_offer, _sharedTime.Now);
            // Only a negative remainder hides the background and timers; a remainder of exactly
            // zero still shows them.
            if (_timeLeft.Ticks < 0)
            {
                _bg.enabled = false;
                for (int i = 0; i < _timer.Length; i++)
                {
                    _timer[i].enabled = false;
                }
            }
            else
            {
                _bg.enabled = true;
                for (int i = 0; i < _timer.Length; i++)
                {
                    _timer[i].enabled = true;
                    StringCache.builder.Length = 0;
                    _timer[i].SetText(StringCache.FormatTime(_timeLeft, _loc));
                }
            }

            _seconds = _sharedTime.Now.Second;
        }

        // PingPong over 2, divided by 2, gives x running from 0 to 1 and back every 4 seconds.
        // Glow alpha is 0.3 × (1 − x²), so it is 0.3 at x = 0, 0.225 at x = 0.5 and 0 at x = 1.
        var lerp = Mathf.PingPong(Time.unscaledTime, 2) / 2;
        lerp = 1 - lerp * lerp;
        for (int i = 0; i < _glows.Length; i++)
        {
            var color = _glows[i].color;
            color.a = 0.3f * lerp;
            _glows[i].color = color;
        }
    }
}
