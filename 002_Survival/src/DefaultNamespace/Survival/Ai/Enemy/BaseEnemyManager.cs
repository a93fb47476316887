/*
 * Keeps the shared state of one enemy and steps it through a table of actions. Initialiaze takes
 * the move, attack, damage and drop components from the GameObject, uses a clone of the model,
 * creates a health bar, fills HP and subscribes to the action-done and vehicle signals. StartEnemy
 * needs those components, so it must come after Initialiaze; it resets the marker and calls the
 * subclass's ActionStart. Each action-done signal for this enemy's uid moves _markerForSequence
 * along the Step table and calls ActionStart again. DoDamage lowers or restores HP, updates the
 * bar and calls OnDie when HP reaches zero.
 */
using System.Collections.Generic;
using Acme.Analytics;
using DamageSystem.HealthBar;
using DamageSystem.HelthBar;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using DropContainers;
using Survival.Ai;
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    public abstract class BaseEnemyManager : IEnemyManager, IDestroy
    {
        /// <summary>
        /// Transition table that subclasses fill; OnActionDone reads its Count, so it must be set
        /// before the first action-done signal for this uid.
        /// </summary>
        protected List<Step> _sequence;
        /// <summary>
        /// Holds a Step Id, not an index into _sequence.
        /// </summary>
        protected int _markerForSequence;
        protected EnemyModel _model;
        protected GameObject _obj;
        protected IEnemyMove _move;
        protected global::Survival.Ai.Enemy.Interfaces.IEnemyAttack _attack;
        protected DropContainerComponent _dropContainer;
        protected BaseDamageableView _damageable;
        protected float _currentHp;
        protected UIHealthBarPanel _healthBar;
        /// <summary>
        /// Set on the first hit and not reset in StartEnemy, so "fight.counterattack" is sent at
        /// most once per manager.
        /// </summary>
        private bool _isAlreadyPlayerKickUs;
        protected bool _isDead;
        [Inject] 
        protected EnemyActionDone _actionDone;

        [Inject] 
        protected EnemyCreate _enemyCreate;

        [Inject] 
        protected EnemyDestroy _enemyDestroy;

        [Inject] 
        protected EnemyFabric _enemyFabric;

        [Inject] 
        protected VehicleArrivedToPoint _vehicleArrivedToPoint;
        
        [Inject] 
        protected AnalyticsManager _analytics;

        [Inject] 
        private HealthBarManager _barManager;

        [Inject]
        protected readonly AddExpirience _addExpirience; 
        
        public abstract void ActionStart();
        
        public EnemyModel GetModel => _model;

        /// <summary>
        /// The model uid joined with the GameObject's instance id, so two enemies built from one
        /// model still get different uids; signals are matched against it.
        /// </summary>
        public string GetUid => $"{_model.Uid}{_obj.GetInstanceID()}"; 
        
        /// <summary>
        /// The model uid alone; it is what the "Shark" and "ZombieCommando" checks compare.
        /// </summary>
        public string GetTruncateUid => _model.Uid; 

        public GameObject GetObject => _obj;

        public void Initialiaze(GameObject obj, EnemyModel model)
        {
            _obj = obj;
            _move = _obj.GetComponent<IEnemyMove>();
            _attack = obj.GetComponent<global::Survival.Ai.Enemy.Interfaces.IEnemyAttack>();
            _damageable = obj.GetComponent<BaseDamageableView>();
            _dropContainer = obj.GetComponent<DropContainerComponent>();
            _model = model.Clone();
            _healthBar = _barManager.Create(obj);
            _currentHp = _model.MaxHP;
            // Needs _attack from the lines above, since Listen forwards to it.
            Listen();
        }

        public virtual void StartEnemy()
        {
            if (GetTruncateUid != "Shark")
                _analytics.Event("fight.start");
                
            // Every start begins again at the Step whose Id is 0.
            _markerForSequence = 0;
            _isDead = false;
            _move.SetUid(GetUid);
            _attack.SetUid(GetUid);
            _damageable.SetModel(_model);
            _enemyCreate.Fire(this);
            ActionStart();
        }

        private void Listen()
        {
            if(_attack != null)
                _attack.Listen();
            
            _actionDone.Listen(OnActionDone);
            _vehicleArrivedToPoint.Listen(OnVehicleMoved);
        }

        protected virtual void OnVehicleMoved(string name, int point)
        {
        }
        
        /// <summary>
        /// The +1 lets MaxDamage itself be drawn once the result is cast to int.
        /// </summary>
        protected int ScoreDamage()
        {
            return (int)Random.Range(_model.MinDamage, _model.MaxDamage + 1);
        }

        private void OnActionDone(string uid, TypeEndAction type)
        {
            // Every enemy hears the same signal; only the one whose uid matches goes on.
            if (uid != GetUid)
                return;

            // Stays -100 when no Step has the current Id, and the bounds check then ignores the
            // signal. If several Steps share an Id, the last one wins.
            int markerToSwitch = -100;
            for (int i = 0; i < _sequence.Count; i++)
            {
                if (_sequence[i].Id == _markerForSequence)
                    markerToSwitch = i;
            }

            if (markerToSwitch < 0 || markerToSwitch >= _sequence.Count)
                return;

            // An end type not listed keeps the marker, so ActionStart runs the same step again.
            switch (type)
            {
                case TypeEndAction.Fail:
                    _markerForSequence = _sequence[markerToSwitch].TranstionWhenFail;
                    break;
                case TypeEndAction.Done:
                    _markerForSequence = _sequence[markerToSwitch].TranstionWhenDone;
                    break;
                case TypeEndAction.AddAction:
                    _markerForSequence = _sequence[markerToSwitch].TranstionWhenAddAction;
                    break;
            }
            ActionStart();
            
        }

        protected virtual void OnDie()
        {
            _isDead = true;
            // Turns the body into a drop container by enabling the container and setting the layer
            // and tag, before the destroy signal and experience are fired.
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            _obj.tag = "DropContainer";
            _enemyDestroy.Fire(this);
            _damageable.OnDie();
            _addExpirience.Fire(GetModel.Exp);
            _enemyFabric.Destroy(_obj, true);
            _attack.Unlisten();
        }

        /// <summary>
        /// Called through IDestroy; it only passes the pickup on to the damageable view.
        /// </summary>
        public void Destroy()
        {
            _damageable.OnPickup();
        }

        public virtual void DoDamage(float damage)
        {
            if (GetTruncateUid != "Shark" && !_isAlreadyPlayerKickUs)
            {
                _isAlreadyPlayerKickUs = true;
                _analytics.Event("fight.counterattack");
            }

            // A negative damage heals; the shark's regeneration uses this.
            _currentHp -= damage;

            if (_currentHp <= 0)
            {
                // ZombieCommando can die again even after _isDead is set.
                if ((!_isDead) || (GetTruncateUid.Contains("ZombieCommando")))
                {
                    D.Plain("[BaseEnemyManager] Enemy DIE!!!").Green.Log();
                    OnDie();
                    return;
                }
            }

            // Within 1% of full (e.g. 99.5 of 100), HP snaps to the maximum and the bar is hidden
            // 3 seconds later; the lines below set AvailableToShow to true first, so the hide
            // takes effect only when the delayed call runs.
            if (_currentHp >= _model.MaxHP * 0.99f)
            {
                _currentHp = _model.MaxHP;
                DOVirtual.DelayedCall(3, () =>
                {
                    _healthBar.AvailableToShow = false;
                    _healthBar.Show(false);
                });
            }

            // Bar fill as a fraction of max, e.g. 30 HP of 120 gives 0.25.
            float value = _currentHp / (_model.MaxHP);
            _healthBar.SetNormalizedValue(value);
            _healthBar.AvailableToShow = true;

            // Heals (damage of 0 or less) update the bar without the hit reaction.
            if (damage > 0)
            {
                _damageable.OnDamage();
            }
        }

        /// <summary>
        /// Each component is checked for null before it is paused.
        /// </summary>
        public virtual void Pause()
        {
            if (_move != null)
            {
                _move.Pause();
            }

            if (_attack != null)
            {
                _attack.Pause();
            }
        }

        public virtual void Resume()
        {
            if (_move != null)
            {
                _move.Resume();
            }

            if (_attack != null)
            {
                _attack.Resume();
            }
        }

        /// <summary>
        /// Like the switch in OnDie, but it also disables the "MoveCollider" capsule and the
        /// CharacterController when present, and it fires only the destroy signal, with no
        /// experience and no fabric destroy.
        /// </summary>
        protected void MakeDropContainer()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            var moveCollider = _obj.transform.Find("MoveCollider");
            if (moveCollider != null)
                moveCollider.GetComponent<CapsuleCollider>().enabled = false;
            var controller = _obj.GetComponent<CharacterController>();
            if (controller != null)
                controller.enabled = false;
            _enemyDestroy.Fire(this);
        }
    }
}
