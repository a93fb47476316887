/*
 * Drag cell whose pointer-down and begin-drag overrides are empty and do not call the base class,
 * so the base reactions to those two events never run.
 */
using Survival.Widgets.UI.Cells_Controllers;
using UnityEngine.EventSystems;

namespace DefaultNamespace.Survival.Player3d
{
	public class UIDragPlayerCell : UIDragItemCell
	{
		public override void OnPointerDown(PointerEventData eventData)
		{
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
		}
	}
}
