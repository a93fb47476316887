/*
 * Runs a swimming zombie through numbered stages. Each ActionStart call performs the stage held in
 * _markerForSequence: approach a raft object, attack it, die, or turn into a pickable drop. The
 * work goes to the shared move, attack and damageable components. When an animation finishes,
 * OnEndAnimation fires the action-done signal with this enemy's uid.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerAI
{
    public class ManagerSwimmer : BaseEnemyManager
    {
        public override void ActionStart()
        {
            // The step list is built on the first call only and reused after that.
            if (_sequence == null) GenerateLogic();
            
            switch (_markerForSequence)
            {
                case 0:
                    _damageable.CreateEnemyMarker();
                    _move.StartAnimation(2, OnEndAnimation);
                    _move.MoveToNearObject(4f);
                    break;
                case 1:
                    _move.StartAnimation(6, OnEndAnimation);
                    _move.MoveToNearObject(4f);
                    break;
                case 2:

                    break;
                case 3:
                    Debug.Log("Attack is beginning");
                    // Arms the raft-destruction timer before the attack starts. SwimmerAttack
                    // reads the first three strings as attack range, damage and attacks per
                    // second.
                    _attack.StartTimerForNextAttack();
                    _move.StartAnimation("Attack", OnEndAnimation);
                    _attack.MeleeAttack($"{_model.AttackRange}", $"{ScoreDamage()}", $"{_model.AttackSpeed}",_model.MarkerIcon);
                    break;

                case 4:
                    _damageable.DestroyEnemyMarker();
                    _attack.Stop();
                    // The capsule collider is switched off as the death animation begins, so the
                    // corpse stops colliding while it plays.
                    CapsuleCollider col = _obj.GetComponent<CapsuleCollider>();
                    if (col != null) col.enabled = false;
                    _move.StartAnimation("Die", OnEndAnimation);
                    break;
                case 5:
                    MakePickable();
                    _damageable.CreateMarkerForPickUp();
                    _move.Stop();
                    break;
            }
        }

        private void MakePickable()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            _enemyDestroy.Fire(this);
        }
        protected override void OnDie()
        {
            _isDead = true;
            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();
            _enemyFabric.Destroy(_obj, true);
            _addExpirience.Fire(GetModel.Exp);
            _attack.Unlisten();
            // Death does not wait for the sequence: it jumps straight to stage 4 and runs it at
            // once.
            _markerForSequence = 4;
            ActionStart();
        }

        private void OnEndAnimation()
        {
            _actionDone.Fire(GetUid, TypeEndAction.Done);
        }
        
        private void GenerateLogic()
        {
            _sequence = new List<Step>()
            {
                new Step(0,3, 0,4),
                new Step(1,3, 0),
                new Step(3, 3, 4,1),
                new Step(4, 5, 0),
            };
        }
    }
}
