/*
 * Keeps a list of offer buttons in step with a list of active TimeOffers. It copies each offer's
 * icon from the graphics asset into the offer, asks the panel to create or destroy the button, and
 * on Refresh shows the remaining time or hides buttons whose time is up. Buttons are matched to
 * offers by comparing the button Uid with the offer's shop uid.
 */
using System;
using System.Collections.Generic;
using Acme.Gui;
using Acme.Gui.Interfaces;
using Survival;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace DefaultNamespace.TimeOffers
{
	public class TimeOfferIconPanelManager : IHud, IPanel
	{
		private readonly TimeOfferIconPanel _panel;
		private readonly TimeOffersGraphics _graphics;

		private Action _onClick;
		/// <summary>
		/// Created lazily by DestroyButtons or AddButton, so CreateButtons or AddButton must run
		/// before RemoveButton or Refresh use it.
		/// </summary>
		private List<TimeOfferButton> _buttons;

		public TimeOfferIconPanelManager(TimeOfferIconPanel panel, TimeOffersGraphics graphics)
		{
			_panel = panel;
			_graphics = graphics;
		}

		public string Uid => "TimeOfferIconPanel";

		public void Attach(Transform parent)
		{
			_panel.Attach(parent);
			// Moving the panel to the last sibling draws it above the other children of the new
			// parent.
			_panel.transform.SetAsLastSibling();
		}

		public void Detach()
		{
			_panel.Detach();
		}

		public void Listen()
		{
		}

		public void Unlisten()
		{
			_panel.Unlisten();
		}

		public void CreateButtons(List<TimeOffer> activeOffers, Action<string> onClick)
		{
			// Clearing first means a repeated call replaces the buttons instead of adding
			// duplicates.
			DestroyButtons();
			_panel.Listen(onClick);
			for (int i = 0; i < activeOffers.Count; i++)
			{
				// The icon is written into the offer object itself because the panel's AddButton
				// reads it from there.
				activeOffers[i].Icon = _graphics.Get(activeOffers[i].ShopUid).Icon;
				TimeOfferButton button = _panel.AddButton(activeOffers[i]);
				_buttons.Add(button);
			}

			// Refreshing once here shows correct timers and hides expired buttons right away.
			Refresh(activeOffers);
		}

		public void AddButton(TimeOffer offer,Action<string> onClick)
		{
			_panel.Listen(onClick);
			if (_buttons == null)
			{
				_buttons = new List<TimeOfferButton>();
			}
			offer.Icon = _graphics.Get(offer.ShopUid).Icon;
			var button = _panel.AddButton(offer);
			_buttons.Add(button);
		}

		public void RemoveButton(TimeOffer offer)
		{
			// Only the first button whose Uid equals the offer's shop uid is removed.
			int p = _buttons.FindIndex(x=>x.Uid == offer.ShopUid);
			if (p == -1)
			{
				Debug.LogError("чей то нету кнопки для удаления "+offer.ShopUid);
				return;
			}
			_panel.RemoveButton(_buttons[p]);
			_buttons.RemoveAt(p);
		}

		private void DestroyButtons()
		{
			if (_buttons == null)
			{
				_buttons = new List<TimeOfferButton>();
				return;
			}
			
			for (int i = 0; i < _buttons.Count; i++)
			{
				_panel.RemoveButton(_buttons[i]);
			}
			_buttons.Clear();
		}

		public void Refresh(List<TimeOffer> activeOffers)
		{
			for (int i = 0; i < activeOffers.Count; i++)
			{
				// Offers without a button are skipped; an expired offer keeps its button but
				// deactivates it, so a remaining time of 0 hides it while 1 tick left still shows
				// it.
				var button = _buttons.Find(x => x.Uid == activeOffers[i].ShopUid);
				if(button == null) continue;
				var time = activeOffers[i].GetRemainingTime();
				if (time > 0)
				{
					button.SetTime(time);
				}
				else
				{
					button.gameObject.SetActive(false);
				}
			}
		}
	}
}
