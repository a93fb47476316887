/*
 * Instantiates one offer button per TimeOffer under a container, wiring each to a shared click
 * callback keyed by the offer's shop uid, and destroys a button when it is removed.
 */
using System;
using Acme.Gui;
using DefaultNamespace.TimeOffers;
using Survival.Widgets.UI.Button;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.TimeOffers
{
	public class TimeOfferIconPanel : Acme.Gui.Abstractions.AbstractPanel
	{
		[SerializeField] private Transform _placeForButtons;
		[SerializeField] private TimeOfferButton _buttonPrefab;

		private Action<string> _action;

		public void Listen(Action<string> onClick)
		{
			// AddButton hands each new button the value held at that moment, so Listen must run
			// before AddButton for the callback to reach the button.
			_action = onClick;
		}

		public void Unlisten()
		{
			_action = null;
		}

		public TimeOfferButton AddButton(TimeOffer offer)
		{
			var button = Instantiate(_buttonPrefab, _placeForButtons, false);
			button.Listen(_action,offer.ShopUid);
			button.SetIcon(offer.Icon);
			return button;
		}

		public void RemoveButton(TimeOfferButton button)
		{
			button.Unlisten();
			Destroy(button.gameObject);
		}
	}
}
