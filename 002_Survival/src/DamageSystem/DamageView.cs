/*
 * Unity component for a damageable object's visuals. It supplies the anchor transform used for
 * health bars and markers, manages a pickup marker, and can sink the object into water and bob it.
 * CreateMarkerForPickUp registers a marker through the ListenMarker signal, and the marker's
 * action fires the pickup signal with this object's DropContainerComponent. OnPickup unregisters
 * the marker, and each LateUpdate rescales and repositions it from the player's distance.
 */
using DamageSystem.Interfaces;
using DG.Tweening;
using DropContainers;
using Installers;
using Markers.Models;
using Markers.Signals;
using System;
using Survival.Ai.Enemy.Models;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace DamageSystem
{
	public class DamageView : MonoBehaviour, IDamageView
	{
		[SerializeField]
		protected DamageView.MarkerSettings _marker;

		[SerializeField]
		private AudioClip _getDamageSound;

		[Inject]
		protected ListenMarker _listenMarker;

		[Inject]
		protected UnlistenMarker _unlistenMarker;

		[Inject]
		protected Movement _player;

		[Inject]
		protected OnPickupDropContainer _onPickupDropContainer;

		protected Marker _markerForPickUp;

		protected EnemyModel _model;

		private AudioSource _audio;

		public virtual void OnDamage()
		{
        }

		/// <summary>
		/// Uses the configured view transform when one is set, and falls back to the object's own
		/// transform, also when the settings object is missing.
		/// </summary>
		public Transform ViewDamage
		{
			get
			{
				try
				{
					return this._marker.view != null ? this._marker.view : base.transform;
				}
				catch (NullReferenceException ex)
				{
					Debug.LogError("[DamageView] can't find Marker.View in prefab\ndo _marker.view = transform");
					Debug.LogError(ex.Message);
					Debug.LogError(ex.StackTrace);
					return base.transform;
				}
			}
		}

        /// <summary>
        /// Looks up the AudioSource once and caches it; if there is none, the clip is not played.
        /// </summary>
        private void PlaySound(AudioClip clip)
        {
            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();
            }

            if (_audio != null)
            {
                _audio.PlayOneShot(clip);
            }
        }
		protected void PickUp()
		{
			// Unity's overloaded null test is true for a destroyed component, so a marker action
			// that arrives after destruction returns here.
			if (this == null || base.gameObject == null)
			{
				return;
			}
			DropContainerComponent component = base.gameObject.GetComponent<DropContainerComponent>();
			if (component == null)
			{
				Debug.LogErrorFormat("[{0}] can't find DropContainerComponent in {1}", new object[]
				{
					base.GetType(),
					base.name
				});
				return;
			}
			if (this._onPickupDropContainer == null)
			{
				Debug.LogErrorFormat("[{0}] _onPickupDropContainer == null in {1}", new object[]
				{
					base.GetType(),
					base.name
				});
				return;
			}
			this._onPickupDropContainer.Fire(component);
		}

		public void SetModel(EnemyModel model)
		{
			this._model = model;
		}

		/// <summary>
		/// Creates at most one marker. Its id is the model uid, or the text "null" when there is no
		/// model, followed by the instance id, so two objects of the same kind get different ids.
		/// </summary>
		public virtual void CreateMarkerForPickUp()
		{
			string text;

			if (this._model == null)
			{
				Debug.Log("Set null model for pickup Marker");
				text = "null";
			}
			else
				text = this._model.Uid;

			if (_markerForPickUp == null)
			{
				_markerForPickUp = new Marker(text + base.gameObject.GetInstanceID(), "icon_box", 
                                              transform.position, 7f, new Color(0.15294118f, 0.654902f, 0.019607844f), 
                                              new Color(0.15294118f, 0.654902f, 0.019607844f), true, true, 
                                              true, new Action(this.PickUp), false);
				
				_listenMarker.Fire(_markerForPickUp);
			}
		}

		/// <summary>
		/// Clearing the field lets a later CreateMarkerForPickUp register a new marker.
		/// </summary>
		public virtual void OnPickup()
		{
			if (_markerForPickUp != null)
			{
				_unlistenMarker.Fire(_markerForPickUp);
				_markerForPickUp = null;
			}
		}

		/// <summary>
		/// The object sinks only when no collider on the Foundation, Station or Default layers lies
		/// within 0.3 units. It then moves to world height -0.4 over 2.5 seconds and starts
		/// bobbing.
		/// </summary>
		public void DrownShallowly()
		{
			if (Physics.OverlapSphere(base.transform.position, 0.3f, LayerMask.GetMask(new string[]
			{
				"Foundation",
				"Station",
				"Default"
			})).Length == 0)
			{
				transform.DOMoveY(-0.4f, 2.5f, false).OnComplete(delegate
				{
                    Float(0.03f, 1.5f);
                });
			}
		}

        /// <summary>
        /// Each tween schedules the next one with the opposite offset, so the object moves up and
        /// down by delta every time seconds without end.
        /// </summary>
        private void Float(float delta, float time)
        {
            transform.DOMove(transform.position + (Vector3.up * delta), time, false).OnComplete(delegate
            {
                this.Float(-delta, time);
            });
        }

		protected virtual void LateUpdate()
		{
            ScaleMarker(_markerForPickUp, new Vector3(0f, _marker.pickupMarkerRiseUnderCorpse, 0f));
		}

		/// <summary>
		/// Interpolates linearly between the near and far settings. At or below minDistance the
		/// result is maxScale and minDelta, and at or beyond maxDistance it is minScale and
		/// maxDelta. With the defaults, a distance of 7.5 gives scale 0.75 and an offset of 0.5
		/// times the up vector. Equal distances are caught by the first two branches, so the
		/// division is never by zero.
		/// </summary>
		protected void ScaleMarker(Marker marker, Vector3 up)
		{
			if (marker != null)
			{
                float num = Vector3.Distance(this._player.Position, base.transform.position);
                float a;
                float delta;

                if (num <= this._marker.minDistance) // игрок близко
                {
                    a = this._marker.maxScale;
                    delta = this._marker.minDelta;
                } // игрок далеко
                else if (num >= this._marker.maxDistance)
                {
                    a = this._marker.minScale;
                    delta = this._marker.maxDelta;
                }
                else
                {
                    a = (-(this._marker.minScale - this._marker.maxScale) * num - 
                         (this._marker.maxDistance * this._marker.maxScale - this._marker.minDistance * this._marker.minScale)) /
                        (this._marker.minDistance - this._marker.maxDistance);
                    
                    delta = (-(this._marker.maxDelta - this._marker.minDelta) * num - 
                             (this._marker.maxDistance * this._marker.minDelta - this._marker.minDistance * this._marker.maxDelta)) /
                            (this._marker.minDistance - this._marker.maxDistance);
                }

                marker.Scale = a;
				marker.Position = this.ViewDamage.position + up * delta;
			}
		}

		/// <summary>
		/// Distances are measured from the player, and each min/max scale and delta pair gives the
		/// values at the near and far ends.
		/// </summary>
		[Serializable]
		public class MarkerSettings
		{
			public Transform view;
			public float minDelta;
			public float maxDistance = 10f;
			public float maxScale = 1f;
			public float maxDelta = 1f;
			public float minDistance = 5f;
			public float minScale = 0.5f;
			public float pickupMarkerRiseUnderCorpse = 1f;
		}
	}
}
