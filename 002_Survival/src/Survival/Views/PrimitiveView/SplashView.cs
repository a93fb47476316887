/*
 * Shows an item-received splash by filling the icon, title and sub-message rows from an ItemAdd,
 * then firing the animator "Show" trigger after a delay. IsAnimate reports whether the layer-0
 * clip currently playing is "SplashReward".
 */
namespace Survival.Views.PrimitiveView
{
	using Acme.Helpers;
	using DG.Tweening;
	using global::Other;
	using global::Other.UISupport;
	using UnityEngine;
	using UnityEngine.UI;
	using Models;

	public class SplashView : MonoBehaviour
	{
		[Header("----- Item Grand -----")]

		[SerializeField]
		private Animator _animItem;

		[SerializeField]
		private Image    _itemImage;

		[SerializeField]
		private Text     _itemTitle;

		[SerializeField]
		private Text     _itemDescription;

		[SerializeField]
		private SubMessage[] _messages;

		public bool IsAnimate()
		{
			bool r;
			try
			{
				// Any exception while reading the clip info is logged and counted as not
				// animating.
				var info = _animItem.GetCurrentAnimatorClipInfo(0);
				r = info.Length > 0 && info[0].clip.name == "SplashReward";
			}
			catch (System.Exception e)
			{
				Debug.LogError("Странно, но не найдено анимации в splash view " + e.Message);
				r = false;
			}

			return r;
		}
		

		public void ShowItemGet(ItemAdd item)
		{
			// A null icon or empty name keeps whatever the previous splash showed.
			if (item.Icon != null)
			{
				_itemImage.sprite = item.Icon;
			}

			if (!string.IsNullOrEmpty(item.Name))
			{
				_itemTitle.text = item.Name;
			}
			
			
			if (item.Subs == null || item.Subs.Length == 0)
			{
				DisableAllSubs();
			}
			else
			{
				var i = 0;
				// Rows map to Subs by index; with three rows and two subs, rows 0 and 1 are filled
				// and row 2 is deactivated, while subs beyond the row count are ignored.
				foreach (var message in _messages)
				{
					if (i + 1 > item.Subs.Length)
					{
						if (message != null)
						{
							message.Deactivate();
						}
					}
					else
					{
						if (message != null)
						{
							message.Activate();
							message.Set(item.Subs[i].Icon, item.Subs[i].Text, item.Subs[i].Background);
						}
					}

					i++;
				}
			}

			// Waits 6 seconds while an active LevelUp is animating, otherwise 0.5 seconds, so the
			// splash starts after the level-up animation.
			var levelUp = FindObjectOfType<LevelUp>();
			var delay = levelUp != null
				    && levelUp.gameObject.activeInHierarchy
				    && levelUp.gameObject.activeSelf
				    && levelUp.IsAnimate()
				? 6f
				: 0.5f;
			
			DOVirtual.DelayedCall(delay, () =>
			{
				_animItem.SetTrigger("Show");
			});
		}

		private void DisableAllSubs()
		{
			foreach (var message in _messages)
			{
				message.Deactivate();
			}
		}
	}
}
