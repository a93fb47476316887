/*
 * Holds the hint list as a downloadable asset and serves the ids of the visible hints, sorted by
 * Order.
 */
using System.Linq;
using Survival.Models;
using UnityEngine;

namespace Survival.Hints {
    [CreateAssetMenu(menuName = "Survival/Hints", fileName = "Hints")]
    public class Hints : DownloadableScriptableObject {
        [SerializeField]
        private Hint[] _hints;

        private string[] _orderedHints;

        public void Initialize() {
            // Initialize must run before Get or GetRandom; until then _orderedHints is null.
            _orderedHints = _hints.Where(x => x.Visible).OrderBy(x => x.Order).Select(x => x.Uid).ToArray();
        }

        public string Get(int index) {
            // The index wraps by the count of visible hints; with none visible, the modulo divides
            // by zero.
            var idx = index % _orderedHints.Length;
            return _orderedHints[idx];
        }

        public string GetRandom() {
            // The range covers all hints, including hidden ones, and Get wraps the result. For
            // example, with 5 hints and 3 visible, 4 becomes 1.
            var index = Random.Range(0, _hints.Length);
            return Get(index);
        }
    }
}
