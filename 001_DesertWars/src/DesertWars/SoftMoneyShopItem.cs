/*
 * Shop entry for a soft-currency pack, built on MoneyShopItem. Awake sets the soft cooldown type,
 * and a paid item shows its price with a soft or hard currency sprite and wires up the buy button.
 * Buying opens a confirmation dialog that sends the buy-pack command when accepted.
 */
using DesertWars;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using UnityDI;

namespace DesertWars
{
    public class SoftMoneyShopItem : MoneyShopItem
    {
        [Dependency]
        private DialogUtils _dialogUtils;

        void Awake()
        {
            // The base Awake runs first, and _moneyType is set after it.
            base.Awake();
            _moneyType = FreeStuffModule.CooldownTypes.Soft;
        }

        protected override bool IsItemFree()
        {
            return (_def as SoftMoneyShopItemDef).IsFree;
        }

        protected override void SetupPaidItem()
        {
            // Any PriceType other than Soft shows the hard-currency sprite.
            string priceIcon=(_def as SoftMoneyShopItemDef).PriceType==MoneyType.Soft?"money_soft":"money_hard";
            StringCache.builder.Length = 0;
            StringCache.builder.ConcatFormat("{0} <sprite name={1}>", (_def as SoftMoneyShopItemDef).PriceCost,priceIcon);
            Price.text=StringCache.builder.ToString();
            _blocker.SetActiveFast(false);
            _btn.onClick.AddListener(OnClickBuy);
        }

        public override void OnClickBuy()
        {
            // The dialog helper is resolved from the container again on every click.
            _dialogUtils = UnityDI.ContainerHolder.Container.Resolve<DialogUtils>();
            StringCache.builder.Length = 0;
            // Example: Amount 1000 and FreeAmount 200 give the sprite with 1000, then +200 in
            // yellow, then (1200) in white; the +part is added only when FreeAmount is above 0.
            StringCache.builder.ConcatFormat("<sprite name=money_soft>{0}",_def.Amount);
            if (_def.FreeAmount > 0) {
                StringCache.builder.ConcatFormat("<color=#FCCA4AFF><b>+{0}</color>", _def.FreeAmount);
            }
            StringCache.builder.ConcatFormat("<color=#ffffff><b>({0})</b></color>", _def.Amount+_def.FreeAmount);
            _dialogUtils.ConfirmIngamePurchase(StringCache.builder.ToString(), Price.text, ()=>
            {
                SharedLogicCommand.MoneyModule.BuySoftPack(_def.Id);
            });
        }
    }
}
