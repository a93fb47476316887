/*
 * Base for station windows that show item containers as grids of drag cells, keyed by a container
 * id taken from the storage uid. Awake registers the "Input" container, and subclasses may
 * register more. ContainerListen creates or reuses cell widgets and attaches interactable and
 * description components, Refresh copies storage cells into those widgets, and OpenCraftWindow
 * labels the input cells with a recipe's ingredients. The panel also drives a collect button, a
 * speed-up button or no-internet notice, and a remaining-time label.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Containers;
using Containers.Models;
using InteractableDescription.Views;
using InteractableInterface.Interfaces;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Survival.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.Panels
{
	public abstract class UIStationAbstractPanel : AbstractPanel
	{
		[SerializeField] protected UIDragItemCell         _cellInputPrefab;
		[SerializeField] protected UIDragContainerDisplay _gridInput;

		[Header("----- Other Setting ------")] [SerializeField]
		private Text _headerLabel;

		[SerializeField] protected Text                  _timeLable;
		[SerializeField] protected UISimpleInteractableButton _advertise;

		[Inject] private   DiContainer          _di;
		[Inject] protected UpdateInterfaceTree _interfaceTree;

		[Header("Video Boost Button")] [SerializeField]
		private GameObject   _noInternet;
		[SerializeField] private UISimpleButton _speedUp;

		private UIDragItem _dragItem;

		/// <summary>
		/// Filled by ContainerListen with one entry per cell; OpenCraftWindow reads it, so
		/// ContainerListen on the input storage must run first.
		/// </summary>
		protected Dictionary<UIDragItemCell, ItemObjectFindDescription> _descriptions =
			new Dictionary<UIDragItemCell, ItemObjectFindDescription>();

		protected Dictionary<string, Container> _containers = new Dictionary<string, Container>();

		private void Awake()
		{
			ContainerRegister();
		}

		public virtual void ContainerRegister()
		{
			// This runs from Awake, so an override that adds containers must call the base method,
			// or "Input" is never registered.
			_containers.Add("Input", new Container(_cellInputPrefab, _gridInput));
		}

		protected void Listen(string headerLabel, Action onCollect, UIDragItem dragItem, Action onSpeedUp)
		{
			_speedUp.Listen(onSpeedUp);
			_dragItem           = dragItem;
			_headerLabel.text   = headerLabel.ToUpper();
			_advertise.Listen(onCollect);
		}

		public void SetActiveCollect(bool active)
		{
			if (active)
			{
				_advertise.SetSpriteActive();
			}
			else
			{
				_advertise.SetSpriteDeactive();
			}
		}

		public virtual void OpenCraftWindow(StationRecipe reciept)
		{
			var input = GetConteiner("Input");

			for (int i = 0, length = input.Cells.Length; i < length; i++)
			{
				var item       = input.Cells[i];
				var interClone = input.Interactable[i];

				// Cells beyond the recipe's ingredient count are hidden: a two-ingredient recipe
				// on four cells hides the last two, and a null recipe hides them all.
				if (reciept != null && i < reciept.Consume.Length)
				{
					_descriptions[input.Cells[i]].SetItem(reciept.Consume[i].Item);
					Ingredient material =  reciept.Consume[i];
					if (!item.gameObject.activeSelf) item.gameObject.SetActive(true);
					Debug.Log("[Station] Set background");
					item.SetBackground(material.Item.Icon, material.Amount.ToString());
					// Replaces the index uid set by ContainerListen with "Input" plus the
					// ingredient's thing uid.
					interClone.SetComponentUid("Input" + material.Thing.Uid);
				}
				else
				{
					item.gameObject.SetActive(false);
				}
			}

			_interfaceTree.Fire();
		}

		public override void Unlisten()
		{
			_speedUp.Unlisten();
			_advertise.Unlisten();
		}


		public virtual void ShowButtonSpeedUp(bool show, bool noInternet)
		{
			// No internet takes priority: the notice shows and the button hides whatever show is.
			if (noInternet)
			{
				_noInternet.SetActive(true);
				_speedUp.gameObject.SetActive(false);
			}
			else
			{	
				_noInternet.SetActive(false);
				_speedUp.gameObject.SetActive(show);
			}
		}

		public virtual void Refresh(IStorage storage)
		{
			if (storage == null)
				return;

			// The container id is the part before the first dot, so "Input.0" selects "Input"; an
			// unknown id does nothing.
			var containerId = storage.Uid.Split(new[] {'.'}, StringSplitOptions.RemoveEmptyEntries)[0];
			var container   = GetConteiner(containerId);
			if (container == null || container.Cells == null)
				return;
			// Only as many cells as both sides hold are copied, so 6 storage cells into 4 widgets
			// updates 4.
			for (var i = 0; i < storage.Cells.Length && i < container.Cells.Length; i++)
				Refresh(storage.Cells[i], container.Cells[i]);
		}


		private static void Refresh(Cell cell, UIDragItemCell widget)
		{
			if (!widget)
				Debug.LogError("[UIStationAbstractPanel] can't refresh cause widget == null");
			if (cell == null)
				Debug.LogError("[UIStationAbstractPanel] can't refresh cause cell == null");
			// An empty cell clears both its item and its background; otherwise the item,
			// background and selection highlight follow the model cell.
			if (cell.Thing == null)
			{
				widget.Clear();
				widget.ClearBackground();
				return;
			}

			widget.Set(cell);
			widget.SetBackground(cell.Thing.BackgroundIcon);
			if (cell.Selected)
				widget.Select();
			else
				widget.Deselect();
		}

		public virtual void Set(long time)
		{
			_timeLable.text = Format(time);
		}

		protected virtual string Format(long time)
		{
			// Times under a minute print as bare seconds, and longer ones as m:ss: 42 gives "42",
			// 125 gives "2:05" and 600 gives "10:00".
			var minutes = time / 60;
			var seconds = time % 60;
			if (minutes == 0)
				return seconds.ToString();
			return $"{minutes}:{(seconds >= 10 ? seconds.ToString() : "0" + seconds)}";
		}

		public virtual void ContainerListen(Action<int, IStorage> onClick, Action<int, IStorage> onDrag, IStorage storage)
		{
			var containerId = storage.Uid.Split('.')[0];
			var container   = GetConteiner(containerId);

			if (container == null)
			{
				Debug.LogErrorFormat("[{0} container == null in ContainerListen] ", this.GetType());
				return;
			}
			var count = storage.Cells.Length;
			// The cell array is reallocated only when its length differs from the storage's cell
			// count.
			if (container.Cells == null || container.Cells.Length != count)
				container.Cells = new UIDragItemCell[count];
			// The interactable array is always rebuilt, since each cell's interactable component
			// is looked up again on every call.
			container.Interactable = new IInteractableComponent[count];
			for (var i = 0; i < count; i++)
			{
				var n = i;
				UIDragItemCell cell = null;
				if (container.Cells[i] == null)
				{
					if (container.CellPrefab == null)
					{
						// With no prefab, the error message gets a dotted path of names from this
						// object up to just below the root, and no cell is created for that slot.
						var obj  = gameObject;
						var path = string.Empty;
						do
						{
							path = obj.name + "." + path;
							obj = obj.transform.parent.gameObject;
						} while (obj.transform.parent != null);
						Debug.LogErrorFormat("[{0}] on {1} UIDragItemCell prefab is null", this.GetType(), path);
					}
					else
					{
						cell = Instantiate(container.CellPrefab, container.CellsGrid.transform);
						container.Cells[i] = cell;
					}
				}
				else
				{
					cell = container.Cells[i];
				}
				IInteractableComponent interableCell;
				// The "Output" container gets station-output interactables and every other id gets
				// station-input ones, each added only if absent.
				if (containerId == "Output")
				{
					var output = cell.gameObject.GetComponent<InteractableComponentStationOutput>();
					interableCell = output != null ? output : cell.gameObject.AddComponent<InteractableComponentStationOutput>();
				}
				else
				{
					var input = cell.gameObject.GetComponent<InteractableComponentStationInput>();
					interableCell = input != null ? input : cell.gameObject.AddComponent<InteractableComponentStationInput>();
				}
				var findDescription = cell.gameObject.GetComponent<ItemObjectFindDescription>();
				if (findDescription == null)
					findDescription = cell.gameObject.AddComponent<ItemObjectFindDescription>();
				// Both components are injected on every call, even when they already existed on
				// the cell.
				_di.Inject(findDescription);
				_di.Inject(interableCell);
				interableCell.SetComponentUid(i.ToString());
				cell.Listen(n, onClick, onDrag, _dragItem, storage);

				_descriptions[container.Cells[i]] = findDescription;
				container.Interactable[i] = interableCell;
			}
			_interfaceTree.Fire();
		}

		public virtual void ContainerUnlisten(IStorage storage)
		{
			var containerId = storage.Uid.Split(new[] {'.'}, StringSplitOptions.RemoveEmptyEntries)[0];
			var container   = GetConteiner(containerId);
			foreach (var cell in container.Cells)
				cell.Unlisten();
		}

		protected Container GetConteiner(string uid)
		{
			if (!_containers.ContainsKey(uid))
				return null;
			return _containers[uid];
		}

		protected class Container
		{
			public UIDragItemCell                                    CellPrefab;
			public UIDragItemCell[]                                  Cells;
			public IInteractableComponent[]                          Interactable;
			public UIDragContainerDisplay                            CellsGrid;
			
			/// <summary>
			/// With this constructor private, the prefab-and-grid constructor is how a Container is
			/// made, and ContainerListen fills Cells and Interactable later.
			/// </summary>
			private Container()
			{
			}

			public Container(UIDragItemCell cellPrefab, UIDragContainerDisplay cellsGrid)
			{
				CellPrefab = cellPrefab;
				CellsGrid = cellsGrid;

			}
		}

		private void Update()
		{
			// Listen upper-cases the header, so a header of RainCatcher reads RAINCATCHER here and
			// is replaced each frame with a fixed string.
			if(_headerLabel.text == "RAINCATCHER")
				_headerLabel.text = "雨水";
		}
	}
}
