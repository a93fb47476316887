/*
 * A serializable integer range with an inclusive random pick and a copy method.
 */
using System;
using UnityEngine;

namespace Survival.Helpers {
    [Serializable]
    public class Range {
        public int Min;
        public int Max;

        public Range(int min, int max) {
            Min = min;
            Max = max;
        }

        public int Random() {
            // Unity's integer Random.Range excludes its upper bound, so Max + 1 makes Max
            // reachable: Range(2, 4) gives 2, 3 or 4.
            return UnityEngine.Random.Range(Min, Max + 1);
        }

        public Range Clone() {
            return new Range(Min, Max);
        }
    }
}
