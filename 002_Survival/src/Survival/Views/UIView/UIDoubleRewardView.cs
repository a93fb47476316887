/*
 * Window showing a reward storage in one or more container displays, with a video button and close
 * buttons. SetInventory binds every display to the storage and gives each cell a find-description
 * component injected through Zenject. FillContainers, ClearContainers and Refresh then act on all
 * displays.
 */
using System;
using Acme.Gui.Abstractions;
using Containers;
using Containers.Models;
using InteractableDescription.Views;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;
using Other.UISupport;

namespace Survival.Views.UIView
{
	public class UIDoubleRewardView : AbstractWindowPrefab
	{
		[SerializeField] private UIDragContainerDisplay[] _containers;
		[SerializeField] private UISimpleButton[] _closeButtons;
		[SerializeField] private UISimpleButton _videoButton;
		/// <summary>
		/// Zenject container used to inject dependencies into components added at runtime.
		/// </summary>
		[Inject] private DiContainer _di;

		public void Listen(Action onVideo, Action onClose)
		{
			_videoButton.Listen(onVideo);
			foreach (var button in _closeButtons)
			{
				button.Listen(onClose);
			}
		}

		public void ShowVideoButton(bool show)
		{
			_videoButton.gameObject.SetActive(show);
		}

		public override void Unlisten()
		{
			_videoButton.Unlisten();
			foreach (var button in _closeButtons)
			{
				button.Unlisten();
			}
		}

		public void SetInventory(IStorage storage)
		{
			foreach (var container in _containers)
			{
				// Every display is bound to the same storage.
				container.Initialize(storage);
                // Each display needs at least as many cells as the storage has.
                for (int i = 0; i < storage.Cells.Length; i++)
                {
                    var cell = container.Cells[i];
                    // The default description is turned off and replaced by an
                    // ItemObjectFindDescription for the thing in the matching storage cell.
                    cell.gameObject.GetComponent<ItemObjectDescription>().enabled = false;
                    var desc = cell.gameObject.AddComponent<ItemObjectFindDescription>();
                    desc.SetItem(storage.Cells[i].Thing);
                    // The component was added with AddComponent, so Zenject has not injected it
                    // yet; this call fills its injected members.
                    _di.Inject(desc);
                }
			}
		}

		public void FillContainers(Storage storage)
		{
			Cell[] items = storage.Cells;
			foreach (var container in _containers)
			{
				for (int i = 0; i < items.Length; i++)
				{
					// Copies the storage cells by index into every display.
					container.Cells[i].Set(items[i]);
				}
			}
		}

		public void ClearContainers()
		{
			foreach (var container in _containers)
			{
				foreach (var cell in container.Cells)
				{
					cell.Clear();
				}
			}
		}

		public void Refresh()
		{
			foreach (var container in _containers)
			{
				container.Refresh();
			}
		}
	}
}
