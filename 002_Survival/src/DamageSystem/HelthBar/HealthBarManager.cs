/*
 * Keeps one health bar per damageable object, keyed by the anchor transform from its IDamageView,
 * and on each late step places the visible bars over their targets in screen space. Create and
 * Remove resolve the key in the same way, falling back to the object's transform, so Remove finds
 * the bar that Create made. The manager reports itself paused while the view panel is inactive.
 */
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using DamageSystem.HealthBar;
using DamageSystem.Interfaces;
using UnityEngine;
using Spreadsheets.Stepables;
using Survival;
using Survival.Views;

namespace DamageSystem.HelthBar
{
	public class HealthBarManager : IHud, IPanel, ILateStepable
	{
		private readonly UIHealthBarView _view;
		private readonly Camera _camera;
		private readonly Movement _player;
		private Dictionary<Transform, UIHealthBarPanel> _healthBars;
		private float _delta;

		public HealthBarManager(UIHealthBarView view, Movement player, Camera camera)
		{
			_view = view;
			_player = player;
			_camera = camera;
			this._healthBars = new Dictionary<Transform, UIHealthBarPanel>();
		}

		public string Uid => "HealthBars";
		public bool IsPaused => !_view.IsActive;

		public void LateStep()
		{
			UpdatePositons();
		}

		public void Attach(Transform parent)
		{
			_view.Attach(parent);
		}

		public void Detach()
		{

		}

		public void Listen()
		{
			
		}

		public void Unlisten()
		{

		}

		/// <summary>
		/// Dictionary.Add throws if the same anchor is registered twice. New bars start full and
		/// not available to show, so UpdatePositons ignores them until AvailableToShow is set.
		/// </summary>
		public UIHealthBarPanel Create(GameObject gameObject)
		{
			var healthBarPanel = _view.Create();
			var transform = gameObject.GetComponent<IDamageView>().ViewDamage;
			if (transform == null)
			{
				UnityEngine.Debug.LogError("[HealthBarManager] can't find ViewDamage in IDamageView component of " + gameObject.name + 
				                           "\nattach the health bar directly");
				transform = gameObject.transform;
			}

			_healthBars.Add(transform, healthBarPanel);
			_delta = 0.2f;

			healthBarPanel.SetNormalizedValue(1);
			healthBarPanel.AvailableToShow = false;

			return healthBarPanel;
		}

		public void Remove(GameObject gameObject)
		{
			if (gameObject == null || gameObject.GetComponent<IDamageView>() == null)
			{
				return;
			}
			var transform = gameObject.GetComponent<IDamageView>().ViewDamage;
			if (transform == null)
			{
				transform = gameObject.transform;
			}
			if (this._healthBars.ContainsKey(transform))
			{
				this._healthBars[transform].Destroy();
				this._healthBars.Remove(transform);
			}
		}

		/// <summary>
		/// A bar is shown when its target lies in front of the player's facing (positive dot
		/// product) and within 20 units of the camera, and it is placed at the target's screen
		/// point raised by _delta. Bars that are not available to show keep whatever visibility
		/// they had.
		/// </summary>
		private void UpdatePositons()
		{
			foreach (var healthBar in this._healthBars)
			{
				if (healthBar.Value.AvailableToShow)
				{
					var vector = (healthBar.Key.position - this._player.transform.position);
					var num = Vector3.Dot(this._player.transform.forward, vector.normalized);
					var num2 = Vector3.Distance(this._camera.transform.position, healthBar.Key.position);
					if (num > 0f && num2 <= 20f)
					{
						this._healthBars[healthBar.Key].Show(true);
						var screenPosition = this._camera.WorldToScreenPoint(healthBar.Key.position + Vector3.up * this._delta);
						this._healthBars[healthBar.Key].SetPosition(screenPosition);
					}
					else
					{
						this._healthBars[healthBar.Key].Show(false);
					}
				}
			}
		}
	}
}
