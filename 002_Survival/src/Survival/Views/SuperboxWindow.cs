/*
 * A pop-up for a superbox. Listen binds every close button and the open, go, free and coin buttons
 * to the caller's actions. ShowOpenButton chooses which of those buttons is visible for the box
 * type. Refresh fills the prize slots from shop items, SetWindowByType picks the header text and
 * icon, and Unlisten releases every binding made in Listen.
 */
using System;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Other.UISupport;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views
{
	public class SuperboxWindow : SlidingWindowPrefab, IPopUp
	{
		[SerializeField] private UIUpgradableResultSlot[] _slots; 
		[SerializeField] private UISimpleButton[] _closeButton;
		[SerializeField] private UISimpleButton _openButton;
		[SerializeField] private UISimpleButton _timerButton;
		[SerializeField] private UISimpleButton _goButton;
		[SerializeField] private UISimpleButton _freeButton;
		[SerializeField] private UISimpleButton _dublonButton;
		
		[SerializeField] private Text _headerText;
		
		[SerializeField] private Image _icon;
		
		/// <summary>
		/// Looked up on the timer button the first time a countdown is shown, then reused.
		/// </summary>
		private Text _timerText;
		
		[Inject] private LocalizationManager _localization;
		
		public void Listen(Action onClose, Action onOpen, Action onGo, Action onFree, Action onDublon)
		{
			for (var i = 0; i < _closeButton.Length; i++)
			{
				_closeButton[i].Listen(onClose);	
			}
			ListenClose(onClose);
			
			_openButton.Listen(onOpen);
			_goButton.Listen(onGo);
			_freeButton.Listen(onFree);
			_dublonButton.Listen(onDublon);
		}

		public void ShowOpenButton(SuperboxManager.TypeSuperbox type, bool show, string timer)
		{
			// At least two close buttons are assumed; the first is shown and the second hidden
			// unless a case below changes this.
			_closeButton[0].gameObject.SetActive(true);
			_closeButton[1].gameObject.SetActive(false);
			
			switch (type)
			{
				case SuperboxManager.TypeSuperbox.Free:
					_openButton.gameObject.SetActive(false);
					_timerButton.gameObject.SetActive(false);
					_goButton.gameObject.SetActive(false);
					_freeButton.gameObject.SetActive(true);
					_dublonButton.gameObject.SetActive(false);
					
					// The free variant shows no close button at all, leaving the free button as
					// the only visible button.
					_closeButton[0].gameObject.SetActive(false);
					
					return;
				case SuperboxManager.TypeSuperbox.Go:
					
					_openButton.gameObject.SetActive(false);
					_timerButton.gameObject.SetActive(false);
					_goButton.gameObject.SetActive(true);
					_freeButton.gameObject.SetActive(false);
					_dublonButton.gameObject.SetActive(false);
					
					return;
				
				case SuperboxManager.TypeSuperbox.Chest:
					_goButton.gameObject.SetActive(false);
					_freeButton.gameObject.SetActive(false);
					_openButton.gameObject.SetActive(true);
					_timerButton.gameObject.SetActive(false);
					_dublonButton.gameObject.SetActive(false);
					return;
				
				// Any other type shows the coin button plus either the open button, when show is
				// true, or the timer button with the given text, when it is false.
				default:
					_goButton.gameObject.SetActive(false);
					_freeButton.gameObject.SetActive(false);
					_dublonButton.gameObject.SetActive(true);
					_openButton.gameObject.SetActive(show);
					_timerButton.gameObject.SetActive(!show);

					if (show == false)
					{
						if (_timerText == null)
						{
							_timerText = _timerButton.GetComponentInChildren<Text>();
						}
						_timerText.text = timer;
					}
					return;
			}
		}

		public override void Unlisten()
		{
			for (var i = 0; i < _closeButton.Length; i++)
			{
				_closeButton[i].Unlisten();
			}
			_openButton.Unlisten();
			_goButton.Unlisten();
			_freeButton.Unlisten();
			_dublonButton.Unlisten();
		}

		public void Refresh(DefaultNamespace.ModernShop.ModernShopView.Thing[] items)
		{
			// Fills as many slots as both arrays allow; extra items are ignored, and extra slots
			// keep their previous content.
			for (var i = 0; i < items.Length && i < _slots.Length; i++)
			{
				_slots[i].Set(items[i].Item, 0, false);
			}
		}

		public void SetWindowByType(SuperboxManager.TypeSuperbox type)
		{
			// Free and Go share one header and icon; every other type uses the standard superbox
			// ones.
			if (type == SuperboxManager.TypeSuperbox.Free || type == SuperboxManager.TypeSuperbox.Go)
			{
				_headerText.text = _localization.Get("SuperboxFree", "Name").ToUpper();
				_icon.SetSprite("gatchbox_03");
			}
			else
			{
				_headerText.text = _localization.Get("Superbox", "Name").ToUpper();
				_icon.SetSprite("gatchbox");
			}
		}
	}
}
