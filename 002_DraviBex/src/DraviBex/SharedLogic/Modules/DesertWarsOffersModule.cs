using System;
using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The offers the player has: each lasts its def's Duration from when it is offered, and once
	/// claimed or expired it is closed and not offered again. Offers of an item come when the item
	/// is unlocked, the others from the def's player level on.
	/// </summary>
	public class DesertWarsOffersModule : SharedLogicModule<OffersModuleState>
	{
#pragma warning disable 649
		[GooglePageRef("Offers")]
		[Dependency]
		private List<OfferDef> _offerDefs;

		[Dependency]
		private Dictionary<string, OfferDef> _offerDefsDict;

		[Dependency]
		private Dictionary<string, ChestsRewardDef> _chestsRewardDefsDict;

		[Dependency]
		private ChestModule _chestModule;

		[Dependency]
		private ExperienceModule _experienceModule;
#pragma warning restore 649

		public ScheduledAction OfferListChanged;

		public DesertWarsOffersModule()
		{
			OfferListChanged = new ScheduledAction(ScheduledActionCaller);
		}

		/// <summary>
		/// Whether some offer is due that the player does not have yet.
		/// </summary>
		public bool HasNewOffers()
		{
			return NewOffers().Any();
		}

		/// <summary>
		/// Closes the offers that have expired and gives the player the offers that are due.
		/// </summary>
		[SharedCommand]
		internal void UpdateOffers()
		{
			var changed = false;
			foreach (var offer in State.Offers.Where(o => o.EndTimestamp <= CommandTimestamp.Ticks).ToList())
			{
				CloseOffer(offer.OfferId);
				changed = true;
			}

			foreach (var offerDef in NewOffers().ToList())
			{
				OpenOffer(offerDef);
				changed = true;
			}

			if (changed)
			{
				OfferListChanged.Schedule();
			}
		}

		[SharedCommand]
		internal void ClaimFreeOffer(string offerId)
		{
			var offer = GetOfferById(offerId);
			if (offer == null || offer.EndTimestamp <= CommandTimestamp.Ticks)
			{
				return;
			}

			var offerDef = _offerDefsDict[offerId];
			if (!offerDef.IsFree)
			{
				return;
			}

			GiveRewards(offerDef);
			CloseOffer(offerId);
			OfferListChanged.Schedule();
		}

		[SharedCommand]
		internal void CloseExpiredOffer(string offerId)
		{
			var offer = GetOfferById(offerId);
			if (offer == null || offer.EndTimestamp > CommandTimestamp.Ticks)
			{
				return;
			}

			CloseOffer(offerId);
			OfferListChanged.Schedule();
		}

		[SharedCommand]
		internal void DebugSetOfferExpiredIn5sec(string offerId)
		{
			if (!SharedLogicSettings.IsDebug)
			{
				return;
			}

			var offer = GetOfferById(offerId);
			if (offer != null)
			{
				offer.EndTimestamp = CommandTimestamp.AddSeconds(5).Ticks;
			}
		}

		/// <summary>
		/// Whether an offer of this item is still to come or running.
		/// </summary>
		public bool HasOfferForItem(string itemId)
		{
			return _offerDefs.Any(d => d.ItemId == itemId && !State.ClosedOffers.Contains(d.Id));
		}

		/// <summary>
		/// Gives the player the offers of this item that they have not had yet.
		/// </summary>
		public void AddOfferForItem(string itemId)
		{
			var offerDefs = _offerDefs.Where(d => d.ItemId == itemId && GetOfferById(d.Id) == null && !State.ClosedOffers.Contains(d.Id)).ToList();
			foreach (var offerDef in offerDefs)
			{
				OpenOffer(offerDef);
			}

			if (offerDefs.Count > 0)
			{
				OfferListChanged.Schedule();
			}
		}

		/// <summary>
		/// Gives the rewards of an offer bought with the store product bankId: the running offer
		/// of that product, or else the first offer of it.
		/// </summary>
		public void ClaimOfferBuyBankId(string bankId)
		{
			var offer = State.Offers.FirstOrDefault(o => _offerDefsDict[o.OfferId].BankId == bankId);
			var offerDef = offer != null ? _offerDefsDict[offer.OfferId] : _offerDefs.First(d => d.BankId == bankId);
			ClaimOffer(offerDef);
		}

		/// <summary>
		/// Gives the rewards of an offer bought.
		/// </summary>
		public void ClaimOfferById(string offerId)
		{
			ClaimOffer(_offerDefsDict[offerId]);
		}

		public bool TryGetOfferOfType(OfferType offerType, out OfferState offer)
		{
			offer = State.Offers.FirstOrDefault(o => _offerDefsDict[o.OfferId].OfferType == offerType);
			return offer != null;
		}

		/// <summary>
		/// Fills the list with the rewards of the offer.
		/// </summary>
		public void GetRewards(OfferDef offerDef, List<ChestsRewardDef> rewards)
		{
			rewards.Clear();
			foreach (var rewardId in RewardIds(offerDef))
			{
				rewards.Add(_chestsRewardDefsDict[rewardId]);
			}
		}

		/// <summary>
		/// The time left until the offer ends; none for an offer the player does not have.
		/// </summary>
		public TimeSpan RemainTime(OfferState offer, DateTime now)
		{
			if (offer == null)
			{
				return TimeSpan.Zero;
			}

			return new TimeSpan(offer.EndTimestamp - now.Ticks);
		}

		/// <summary>
		/// The defs of the offers of this type the player has, in the order they were offered.
		/// </summary>
		public List<OfferDef> GetCurrentOffersList(OfferType offerType)
		{
			return State.Offers.Select(o => _offerDefsDict[o.OfferId]).Where(d => d.OfferType == offerType).ToList();
		}

		public OfferState GetOfferById(string offerId)
		{
			return State.Offers.FirstOrDefault(o => o.OfferId == offerId);
		}

		public bool IsOfferAvailable(string offerId)
		{
			return GetOfferById(offerId) != null;
		}

		private IEnumerable<OfferDef> NewOffers()
		{
			return _offerDefs.Where(d => string.IsNullOrEmpty(d.ItemId)
				&& _experienceModule.Level >= d.Level
				&& GetOfferById(d.Id) == null
				&& !State.ClosedOffers.Contains(d.Id));
		}

		private void OpenOffer(OfferDef offerDef)
		{
			State.Offers.Add(new OfferState
			{
				OfferId = offerDef.Id,
				EndTimestamp = CommandTimestamp.AddSeconds(offerDef.Duration).Ticks
			});
		}

		private void CloseOffer(string offerId)
		{
			State.Offers.RemoveAll(o => o.OfferId == offerId);
			if (!State.ClosedOffers.Contains(offerId))
			{
				State.ClosedOffers.Add(offerId);
			}
		}

		private void ClaimOffer(OfferDef offerDef)
		{
			GiveRewards(offerDef);
			CloseOffer(offerDef.Id);
			OfferListChanged.Schedule();
		}

		private void GiveRewards(OfferDef offerDef)
		{
			foreach (var rewardId in RewardIds(offerDef))
			{
				_chestModule.GiveRewardToPlayer(_chestsRewardDefsDict[rewardId]);
			}
		}

		private static IEnumerable<string> RewardIds(OfferDef offerDef)
		{
			return new[] { offerDef.RewardId, offerDef.RewardId2, offerDef.RewardId3, offerDef.RewardId4, offerDef.RewardId5 }
				.Where(id => !string.IsNullOrEmpty(id));
		}
	}
}
