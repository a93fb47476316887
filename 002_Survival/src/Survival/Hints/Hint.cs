/*
 * Serializable entry for one hint: its id, its sort order and whether it is shown.
 */
using System;

namespace Survival.Hints {
    [Serializable]
    public class Hint {
        public string Uid;
        public int Order;
        public bool Visible;
    }
}
