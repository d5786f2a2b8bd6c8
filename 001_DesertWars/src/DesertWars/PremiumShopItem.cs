/*
 * Renders one premium subscription card in the shop and sends its buy button to the purchaser.
 * Assigning Def on PremiumShopItem stores the pack and then refreshes price and view. UpdatePrice
 * splits the purchaser's price string on spaces and tints the first part. UpdateView builds the
 * duration label and highlights the border when the active subscription is this pack.
 * PremiumShopItemBase holds the injected services and serialized widgets that shop cards share; it
 * wires price and locale events in Awake, removes them in OnDestroy, and toggles the best-offer,
 * popular and particle decorations.
 */
using DraviBex.ServerShared;
using Stats;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using UnityDI;
using UnityEngine.Purchasing;

namespace DesertWars
{
    using DraviBex.SharedLogic.Modules;

    /// <summary>
    /// Card for one PremiumPackDef; the price and view methods return early until Def has been
    /// assigned.
    /// </summary>
    public class PremiumShopItem : PremiumShopItemBase
    {
        [Dependency] private DraviBex.UI.Gui _gui;

        /// <summary>
        /// Shows the "+3" free-days line built in UpdateView.
        /// </summary>
        [SerializeField] private TextMeshProUGUI _freeLabel;
        /// <summary>
        /// Tinted with rarity 0's colour normally and with rarity 3's colour when this pack is the
        /// active subscription.
        /// </summary>
        [SerializeField] private Image _border;
        
        /// <summary>
        /// Null until the Def setter runs; UpdateView and UpdatePrice test for this before touching
        /// it.
        /// </summary>
        private PremiumPackDef _def;

        public PremiumShopItem()
        {
        }

        private void Awake()
        {
            // Fills the [Dependency] fields from the shared container, so they are null until this
            // runs; the screen activates each clone before it assigns Def.
            ContainerHolder.Container.BuildUp(this);
        }

        public PremiumPackDef Def
        {
            set
            {
                // Stores the pack first, because both calls below read _def; price is refreshed
                // before the view.
                _def = value;
                UpdatePrice();
                UpdateView();
            }
        }

        protected override void UpdateView()
        {
            if (_def == null)
            {
                return;
            }

            // StringCache.builder is shared, so its length is reset before each reuse.
            StringCache.builder.Length = 0;
            StringCache.builder.Append("+3 ");
            // Appends the localized n_free text, formatted with the genitive day word, after the
            // "+3 " prefix.
            StringCache.builder.ConcatFormat(_localizationData.Get("n_free"), _localizationData.Get("day_genetiv"));
            _freeLabel.SetText(StringCache.builder);
            // A Duration of 1 takes the nominative day word; any other value, 0 included, takes
            // the plural word.
            string day = _def.Duration == 1 ? _localizationData.Get("day_nominativ") : _localizationData.Get("day_plural");
            // With Duration 7 the name reads "7", the plural day word, a line break, and then a
            // smaller gold PREMIUM tag in TextMeshPro rich text.
            Name.text = string.Format("{0} {1} <br><size=28><color=#FCCA4AFF>PREMIUM</color></size>", _def.Duration, day);
            Icon.sprite = _spritesDatabase.GetSprite(_def.Icon);
            // Reset to the base colour first so that a card whose subscription ended loses its
            // highlight on the next refresh.
            _border.color = _rarity.GetRarity(0).Color;
            var si = _purchaser.GetActiveSubscriptionInfo();
            if (si != null && si.getProductId() == _def.Id)
            {
                _border.color = _rarity.GetRarity(3).Color;
            }
        }

        protected override void UpdatePrice()
        {
            if (_def == null || Price == null) return;
            // Splits on single spaces, so a price such as "4.99 USD" gives the amount, which is
            // tinted, and the currency, which stays plain; any parts after the second are dropped.
            var priceParts = _purchaser.GetPriceString(_def.Id, 1).Split(" ".ToCharArray());
            StringCache.builder.Length = 0;
            // A price string with no space yields one part and shows N/A instead.
            if (priceParts.Length < 2)
            {
                Price.SetText(StringCache.builder.Append("N/A"));
                return;
            }
            Price.SetText(StringCache.builder.ConcatFormat("<color=#74E3E8FF>{0}</color> {1}", priceParts[0], priceParts[1]));
        }

        public override void OnClickBuy()
        {
            if (!_clickable || Price == null)
                return;
            var si = _purchaser.GetActiveSubscriptionInfo();
            // Any active subscription blocks a new purchase: the same pack shows a duplicate
            // warning, a different pack shows a change error, and both paths return before
            // BuyProductID.
            if (si != null)
            {
                if (si.getProductId() == _def.Id)
                {
                    var dialogDef = new DraviBex.UI.GenericMessageBoxDef
                    {
                        Description = _localizationData.Get("subscription_dublicate_warning"),
                        ButtonALabel = "OK"
                    };
                    DraviBex.UI.GenericMessageBoxScreen.Show(dialogDef);
                }
                else
                {
                    var dialogDef = new DraviBex.UI.GenericMessageBoxDef
                    {
                        Description = _localizationData.Get("subscription_change_error"),
                        ButtonALabel = "OK"
                    };
                    DraviBex.UI.GenericMessageBoxScreen.Show(dialogDef);
                }
                return;
            }
            // Reached only when no subscription is active.
            _purchaser.BuyProductID(_def.Id);
        }
    }

    /// <summary>
    /// Shared base for shop cards; derived cards override the empty virtual hooks to do their work.
    /// </summary>
    public class PremiumShopItemBase : MonoBehaviour
    {
        [Dependency] protected DesertWarsPurchaser _purchaser;
        [Dependency] protected DraviBex.UI.SpritesDatabase _spritesDatabase;
        [Dependency] protected DraviBex.Localization.LocalizationData _localizationData;
        [Dependency] protected Rarity _rarity;

        /// <summary>
        /// When false, the derived OnClickBuy returns without acting.
        /// </summary>
        [SerializeField] protected  bool _clickable = true;
        [SerializeField] protected TextMeshProUGUI Name;
        [SerializeField] protected TextMeshProUGUI Price;
        [SerializeField] protected Image Icon;
        [SerializeField] protected GameObject _bestOffer;
        [SerializeField] protected GameObject _popular;
        [SerializeField] private ParticleSystem[] _particles;
        [SerializeField] protected GameObject _freeStuffFrame;

        /// <summary>
        /// Read by the shop screen to decide which cards play the free-item particles.
        /// </summary>
        public bool IsFree = false;

        protected virtual void Awake()
        {
            // Injection has to come first, because the two subscriptions below use injected
            // services.
            ContainerHolder.Container.BuildUp(this);

            // Reprices the card once the purchaser's products load; the matching removals are in
            // OnDestroy.
            _purchaser.OnProductsLoaded += UpdatePrice;
            _localizationData.OnChangeLocale += UpdateFreeLabels;

            // The best-offer badge starts hidden until SetAsBestOffer; unlike _popular it has no
            // null check, so the prefab must assign it.
            _bestOffer.SetActive(false);

            // Add click sound to buttons
            foreach (var button in GetComponentsInChildren<Button>(true))
            {
                // The true argument includes inactive children, so buttons hidden at this point
                // still get the click sound.
                button.onClick.AddListener(() => DarkTonic.MasterAudio.MasterAudio.PlaySound("UiClick"));
            }
        }

        protected virtual void OnDestroy()
        {
            _purchaser.OnProductsLoaded -= UpdatePrice;
            _localizationData.OnChangeLocale -= UpdateFreeLabels;
        }

        protected virtual void UpdatePrice()
        {
        }

        protected virtual void UpdateView()
        {

        }

        public virtual void OnClickBuy()
        {
        }
        
        protected virtual void UpdateFreeLabels()
        {
        }
        
        public void SetAsBestOffer()
        {
            _bestOffer.SetActiveFast(true);
        }

        public void SetAsPopular()
        {
            // _popular is optional on a prefab; cards without one ignore the call.
            if (_popular == null) return;
            _popular.SetActiveFast(true);
        }

        public void ShowParticles()
        {
            if(_freeStuffFrame != null) _freeStuffFrame.SetActiveFast(true);
            // Each particle object is activated before Play, and HideParticles stops each one
            // before deactivating it.
            foreach(var particle  in _particles)
            {
                particle.gameObject.SetActiveFast(true);
                particle.Play();
            }
        }

        public void HideParticles()
        {
            if(_freeStuffFrame != null)_freeStuffFrame.SetActiveFast(false);
            foreach(var particle  in _particles)
            {
                particle.Stop();
                particle.gameObject.SetActiveFast(false);
            }
        }
    }
}
