/*
 * Runs a collector station panel whose Output cells are emptied and shown on open, and whose video
 * buttons each report their own index when pressed. ShowButtonsOpenCells uses the Available flags
 * to pick, per slot, between a video button, a no-video marker and a no-internet marker.
 */
using System;
using Acme.Helpers;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using Survival.Models;
using Survival.Widgets.UI.Button;

namespace Survival.Views.Panels
{
	public class UICollectorPanel : UIStationAbstractPanel
    {
		[SerializeField]
		private UISimpleButton[] _videos;
		[SerializeField]
		private GameObject[] _noInternetMedium;
        [SerializeField]
		private GameObject[] _noVideo;

		/// <summary>
		/// One flag per video slot, exposed by reference through Available so callers can mark
		/// slots as already open. ShowButtonsOpenCells reads one flag per button, so _videos may
		/// hold at most two buttons.
		/// </summary>
		private readonly bool[] _available = new bool[2];

		public bool[] Available => _available;
		
        public override void ContainerRegister()
        {
            // The base registration is not called; Output is built from the input cell prefab and
            // grid.
            _containers.Add("Output", new Container(_cellInputPrefab, _gridInput));
        }

        public void Listen(string headerLable, Action onCollect, Action onVideo, Action<int> onOpenCell, Survival.Widgets.UIDragItem dragItem)
		{
			Listen(headerLable, onCollect, dragItem, onVideo);
			var i = 0;
			foreach (var button in _videos)
			{
				// A local copy keeps each closure bound to its own slot index instead of the
				// shared counter.
				var index = i;
				button.GetComponent<CanvasGroup>().alpha = 1;
				button.transform.localScale = new Vector3(1, 1, 1);
				button.Listen(() => onOpenCell(index));
				button.Activate();
				i++;
			}
		}

        void OnEnable()
        {
	        Debug.Log("[UICollectorPanel] <color=red>Active</color>");
        }

        public override void Unlisten()
        {
	        Debug.Log("[UICollectorPanel] <color=red>Unlisten</color>");
	        base.Unlisten();
			foreach (var button in _videos)
			{
				button.Unlisten();
			}
		}

		public void ShowButtonsOpenCells(bool show, bool noInternet)
		{
			for (var i = 0; i < _videos.Length; i++)
			{
				// Every marker is hidden first, so only the branch below decides what is visible.
				// _noInternetMedium and _noVideo need at least as many entries as _videos.
				_videos[i].gameObject.SetActive(false);
				_noInternetMedium[i].gameObject.SetActive(false);
				_noVideo[i].gameObject.SetActive(false);
			}
			if (noInternet == false)
			{
				for (var i = 0; i < _videos.Length; i++)
				{
					if (show == true)
					{
						// With show true, online, and _available set to [true, false], slot 0
						// shows nothing and slot 1 shows its video button.
						_videos[i].gameObject.SetActive(!_available[i]);
					}
					else
					{
						_noVideo[i].gameObject.SetActive(!_available[i]);
					}
				}
			}
			else
			{
				for (var i = 0; i < _videos.Length; i++)
				{
					_noInternetMedium[i].gameObject.SetActive(!_available[i]);
				}
			}
		}

		public override void OpenCraftWindow(StationRecipe reciept)
		{
			// The recipe is ignored and the base is not called; every Output cell is cleared and
			// made visible.
			var output = GetConteiner("Output");
			foreach (var cell in output.Cells)
			{
				cell.Clear();
				cell.gameObject.SetActive(true);
			}
		}
	}
}
