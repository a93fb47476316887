/*
 * Base for popups that move themselves under a HUD object found in the scene on every Show. Before
 * the base show runs, they also set their corners relative to their anchors and come to the front.
 */
using System;
using Acme.Gui;
using Acme.Gui.Abstractions;
using Survival.GlobalMap.MapView.MapComplex;
using Other.UISupport;
using UnityEngine;

namespace Survival.Views.UIView
{
	public class SlidingWindowPrefab : AbstractWindowPrefab
	{
        public override void Unlisten()
        {
            // Subclasses must override Unlisten, because the base version throws.
            throw new Exception("Method Unlisten is not overriden!");
        }

        public override void Show(Action listen)
		{
            SetCurrentCanvas();
            base.Show(listen);
        }

		private void SetCurrentCanvas()
		{
			if (gameObject == null)
			{
			}
			else
			{
				UIHudInterface uIHudInterface = UnityEngine.Object.FindObjectOfType(typeof(UIHudInterface)) as UIHudInterface;
				UIHudController uIHudController = UnityEngine.Object.FindObjectOfType(typeof(UIHudController)) as UIHudController;
				HudPanelView hudPanelView = UnityEngine.Object.FindObjectOfType<HudPanelView>();
				MapComplexView mapComplexView = UnityEngine.Object.FindObjectOfType<MapComplexView>();
				// Reads as (controller and HUD panel view) or map view. With a MapComplexView but
				// no UIHudController, nothing is reparented. The UIHudInterface fallback is tried
				// only when neither case holds.
				if (uIHudController && hudPanelView || mapComplexView)
				{
					if (uIHudController)
					{
						transform.SetParent(uIHudController.transform);
					}
				}
				else if (uIHudInterface)
				{
					transform.SetParent(uIHudInterface.transform);
				}
				RectTransform component = GetComponent<RectTransform>();
				// Pushes the corners 100 units out horizontally and 50 units vertically past the
				// anchors.
				component.offsetMax = new Vector2(100, 50);
				component.offsetMin = new Vector2(-100, -50);
				// Drawn last among its siblings, so it covers earlier windows.
				transform.SetAsLastSibling();
			}
		}
    }
}
