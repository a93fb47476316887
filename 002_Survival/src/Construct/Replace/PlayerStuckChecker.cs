/*
 * Tracks whether the player is standing inside a construction chosen for replacement, and turns
 * that construction's collider off while they are. ChooseReplace stores the chosen instance's
 * collider. ResetReplace casts a ray down through the collider's bounds; if it hits a
 * Player-tagged object, the player is marked stuck and the collider is disabled. Step turns the
 * collider back on once the player is high enough. IsPaused is true unless the player is stuck.
 */
using Construct.Model;
using Construct.Replace.Signals;
using Survival.Views;
using Spreadsheets.Stepables;
using Zenject;
using UnityEngine;

namespace Construct.Replace {
    public class PlayerStuckChecker : IInitializable, ILateDisposable,  IStepable {
        private readonly ReplaceSignals _replaceSignals;
        private readonly Movement _player;

        //Pause
        public bool IsPaused => !_isPlayerStuck;
        
        private readonly string _playerTag = "Player";
        private readonly float _firstFloor = 0.7f;

        private Collider _collider;

        private bool _isPlayerStuck;

        public PlayerStuckChecker(ReplaceSignals replaceSignals, Movement player) {
            _replaceSignals = replaceSignals;
            _player = player;
        }
        
        public void Initialize() {
            _replaceSignals.ChooseReplace.Listen(OnChoose);
            _replaceSignals.ResetReplace.Listen(OnReset);
        }

        public void LateDispose() {
            _replaceSignals.ChooseReplace.Unlisten(OnChoose);
            _replaceSignals.ResetReplace.Unlisten(OnReset);
        }

        private void OnChoose(ConstructionInstance instance) {
            if (instance == null) {
                return;
            }

            _collider = instance.GetComponent<Collider>();
        }

        private void OnReset() {
            if (_collider == null) {
                return;
            }
            
            // The ray starts 2 units above the bounds centre and is 5 units long, so it reaches 3
            // units below the centre.
            var playerRaycastOrigin = _collider.bounds.center + Vector3.up * 2f;
            var raycastHits = Physics.RaycastAll(new Ray(playerRaycastOrigin, Vector3.down), 5f);
            foreach (var raycastHit in raycastHits) {
                if (!raycastHit.transform.CompareTag(_playerTag)) continue;
                _isPlayerStuck = true;
                _collider.enabled = false;
            }
        }

        public void Step() {
            // Returns while the player's y is below 0.7. At exactly 0.7 the collider is re-enabled
            // and IsPaused becomes true again.
            if (_firstFloor > _player.transform.position.y) return;
            if (_collider == null) {
                return;
            }
            
            _collider.enabled = true;
            _isPlayerStuck = false;
        }
    }
}
