/*
 * A premium pack tile that shows a localized name key, an icon and the store price, and starts a
 * store purchase when clicked. The price is refreshed when the purchaser reports that products
 * have loaded; it subscribes in Awake and unsubscribes in OnDestroy.
 */
using MessageBox;
using DraviBex.Localization;
using DraviBex.PremiumShop;
using DraviBex.PremiumShop.Defs;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using UnityDI;
using Props;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DesertWars {
    public class PremiumScreenItem : MonoBehaviour, IPointerClickHandler {
        [Dependency] Purchaser _purchaser;
        [Dependency] private PremiumModule _premiumModule;
        [Dependency] SpritesDatabase _spritesDatabase;

        [SerializeField] LocalizeText Name;
        [SerializeField] Text Price;
        [SerializeField] Image Icon;
        [SerializeField] bool _clickable = true;
        PremiumPackDef _def;



        public void Awake() {
            UnityDI.ContainerHolder.Container.BuildUp(this);
            _purchaser.OnProductsLoaded += UpdatePrice;
        }

        public void OnDestroy() {
            _purchaser.OnProductsLoaded -= UpdatePrice;
        }

        /// <summary>
        /// Also called from the Def setter, so the price shows at once if products are already
        /// loaded. Otherwise the load event fills it in.
        /// </summary>
        private void UpdatePrice() {
            if (_def == null || Price == null)
                return;
            Price.text = _purchaser.GetPriceString(_def.Id, 1);
        }

        public PremiumPackDef Def {
            set {
                _def = value;
                // Sets the localization key, not the text, and leaves the lookup to LocalizeText.
                Name.Key = _def.Name;
                Icon.sprite = _spritesDatabase.GetSprite(_def.Icon);
                UpdatePrice();
            }
        }

        public void OnClickBuy() {
            if (!_clickable || Price == null)
                return;
            _purchaser.BuyProductID(_def.Id);
        }

        /// <summary>
        /// A pointer click on the tile runs the same guarded purchase as the button handler.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) {
            if (!_clickable || Price == null)
                return;
            OnClickBuy();
        }
    }
}
