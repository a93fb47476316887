/*
 * Sliding window for one time-limited offer: it shows reward slots, the price on the buy button
 * and a countdown. When the offer's remaining time is no longer positive it invokes the close
 * callback given to Listen. Each frame it also moves itself, and then any hint view, to the end of
 * its sibling list.
 */
using System;
using Acme.Utils;
using Survival.Views.HintStatus;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.TimeOffers
{
	public class TimeOfferWindow : SlidingWindowPrefab
	{
		[SerializeField] private global::Survival.Widgets.UI.Button.UISimpleButton _closeButton;
		[SerializeField] private global::Survival.Widgets.UI.Button.UISimpleButton _buyButton;
		[SerializeField] private Text _buyButtonText;
		[SerializeField] private Text _timerText;
		[SerializeField] private UIUpgradableResultSlot[] _slots;

		private TimeOffer _offer;
		private Action _onClose;
		private HintStatusView _hintStatusView;

		public TimeOffer Offer => _offer;
		
		/// <summary>
		/// The close action is also kept in a field because Update needs it when the timer runs
		/// out.
		/// </summary>
		public void Listen(Action onClose,Action onBuy)
		{
			_onClose = onClose;
			_closeButton.Listen(onClose);
			_buyButton.Listen(onBuy);
		}

		public override void Unlisten()
		{
			_closeButton.Unlisten();
			_buyButton.Unlisten();
		}

		/// <summary>
		/// Must be called before the first Update, which reads the offer every frame.
		/// </summary>
		public void SetOffer(TimeOffer offer)
		{
			_offer = offer;
		}

		public void SetItems(System.Collections.Generic.List<DefaultNamespace.ModernShop.ModernShopView.Thing> items)
		{
			if(_slots == null) return;
			if(items == null) return;
			for (int i = 0; i < _slots.Length; i++)
			{
				// Slots beyond the item count are hidden; with 4 slots and 2 items only slots 0
				// and 1 stay active.
				_slots[i].gameObject.SetActive(i < items.Count);
				if(i >= items.Count) continue;
				_slots[i].Set(items[i].Item, items[i].Quantity==1?0:items[i].Quantity);
				var hintComponent = _slots[i].GetComponent<HintStatusComponent>();
				if (hintComponent != null)
				{
					// Points the slot's hint at the shown item's uid.
					hintComponent.SetUid(items[i].Item.Uid.Uid);
				}
			}
		}

		public void SetCostOnButton(string cost)
		{
			_buyButtonText.text = cost;
		}

		void SetTime(long time)
		{
			_timerText.text = TimeUtil.GetHMSFromSecons(time);
		}
		
		void Update()
		{
			if (_offer.GetRemainingTime() > 0)
			{
				SetTime(_offer.GetRemainingTime());
			}
			else
			{
				// While no time remains the timer text is no longer updated and the callback runs
				// on every Update; the manager's callback destroys the window, which ends this.
				_onClose?.Invoke();
			}
			// Putting the window last and then the hint view after it keeps the hint drawn above
			// the window.
			transform.SetAsLastSibling();
			
			if (_hintStatusView == null)
			{
				// The scene search repeats each frame until a hint view is found.
				_hintStatusView = FindObjectOfType<HintStatusView>();
			}
			if (_hintStatusView != null)
			{
				_hintStatusView.transform.SetAsLastSibling();
			}
		}
	}
}
