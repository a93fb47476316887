/*
 * Runs a commando enemy's step sequence. ActionStart builds the Step table on first use, forces
 * the Die marker once hit points are gone, and then tells CommandoMove which animation and
 * movement suit the current marker. Idle reports done at once, Die and Climb report through
 * OnEndAnimation, and the swim and walk phases report from the move component. Damage plays a hit
 * reaction while the enemy lives, and OnDie reroutes into the Die marker, whose Step entry lists
 * DieInWater, where the body becomes a pickable drop.
 */
using System.Collections.Generic;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieCommando
{
    public class ManagerCommando : BaseEnemyManager
    {
        public override void ActionStart()
        {
            if (_sequence == null)
            {
                GenerateLogic();
            }


            // Any marker other than the two death markers is overridden by Die once hit points
            // reach 0 or below, so a dead enemy never swims or walks.
            if (_markerForSequence != CommandoMoveData.Die && _markerForSequence != CommandoMoveData.DieInWater)
            {
                if (_currentHp <= 0)
                {
                    _markerForSequence = CommandoMoveData.Die; //die
                }
            }

            switch (_markerForSequence)
            {
                case CommandoMoveData.Idle :
                    _damageable.CreateEnemyMarker();
                    _actionDone.Fire(GetUid, TypeEndAction.Done);
                    // Hands CommandoMove its walking speed and reach, both as strings, in the
                    // order Idle reads them.
                    _move.Idle(_model.MovementSpeed.ToString(), _model.AttackRange.ToString());
                    break;
                case CommandoMoveData.Swim :
                    _move.StartAnimation("Swim", null);
                    // Swims with acceleration 4, while walking in Move uses 1.
                    _move.MoveToNearObject(4, null);
                    break;
                case CommandoMoveData.Die:
                    _damageable.DestroyEnemyMarker();
                    _move.Stop();
                    _attack.Stop();
                    var coll = _obj.GetComponent<CapsuleCollider>();
                    if (coll != null)
                    {
                        coll.enabled = false;
                    }
                    // Action −1 first clears any integer-driven animation so that the Die trigger
                    // can play.
                    _move.StartAnimation(-1, null);
                    _move.StartAnimation("Die", OnEndAnimation);
                    break;
                case CommandoMoveData.DieInWater :
                    // Unlike the Die case, no animation callback is set here, so completion is not
                    // reported from this branch.
                    _damageable.DrownShallowly();
                    MakePickable();
                    _damageable.CreateMarkerForPickUp();
                    _move.Stop();
                    break;
                case CommandoMoveData.Climb :
                    _move.StartAnimation("Climb", OnEndAnimation);
                    break;
                case CommandoMoveData.Move :
                    _move.StartAnimation("Move", null);
                    _move.MoveTo(1);
                    break;
                
                case CommandoMoveData.Explosion: 
                    _move.StartAnimation(3, OnEndAnimation);
                    _attack.MeleeAttack(_model.AttackRange.ToString(), ScoreDamage().ToString(), _model.AttackSpeed.ToString(), "end");
                    break;
            }
        }

        /// <summary>
        /// The capsule collider is not touched here, because the Die case has already disabled it.
        /// </summary>
        private void MakePickable()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            
            _enemyDestroy.Fire(this);
        }

        /// <summary>
        /// Does not fire the done report itself. It comes from the Die animation's end through
        /// OnEndAnimation.
        /// </summary>
        protected override void OnDie()
        {
            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();
            _enemyFabric.Destroy(_obj, true);
            _addExpirience.Fire(GetModel.Exp);
            _attack.Unlisten();
            _markerForSequence = CommandoMoveData.Die;
            ActionStart();
        }

        /// <summary>
        /// The hit reaction plays only if the enemy survives the damage.
        /// </summary>
        public override void DoDamage(float damage)
        {
            base.DoDamage(damage);
            Debug.Log("dodamage");
            if (_currentHp > 0)
            {
                _move.StartAnimation("GetDamage", null);
            }
        }

        private void OnEndAnimation()
        {
            _actionDone.Fire(GetUid, TypeEndAction.Done);
        }
        
        /// <summary>
        /// The first marker of each Step is the one it belongs to. ActionStart has no case for
        /// Attack, so that marker triggers nothing there.
        /// </summary>
        private void GenerateLogic()
        {
            _sequence = new List<Step>
            {
                new Step(CommandoMoveData.Idle, CommandoMoveData.Swim, CommandoMoveData.Swim, CommandoMoveData.Die),
                new Step(CommandoMoveData.Swim, CommandoMoveData.Climb,CommandoMoveData.Idle, CommandoMoveData.Swim),
                new Step(CommandoMoveData.Attack, CommandoMoveData.Attack,CommandoMoveData.Die, CommandoMoveData.Climb),
                new Step(CommandoMoveData.Die, CommandoMoveData.DieInWater, CommandoMoveData.Idle),
                new Step(CommandoMoveData.Climb, CommandoMoveData.Move, CommandoMoveData.Swim, CommandoMoveData.Swim),
                new Step(CommandoMoveData.Move, CommandoMoveData.Explosion, CommandoMoveData.Swim, CommandoMoveData.Swim),
                new Step(CommandoMoveData.Explosion, CommandoMoveData.Move, CommandoMoveData.Swim, CommandoMoveData.Swim),
            };
        }
    }
    
    public static class CommandoMoveData
    {
        public const int Die = 4;
        public const int Attack = 3;
        public const int Idle = 0;
        public const int Move = 7;
        public const int Climb = 6;
        public const int Swim = 1;
        public const int Explosion = 8;
        public const int DieInWater = 5;
    }
}
