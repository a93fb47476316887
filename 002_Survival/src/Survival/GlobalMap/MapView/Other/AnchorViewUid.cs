/*
 * A component that stores a single public anchor number on its object.
 */
namespace Survival.GlobalMap.MapView.Other {
    public class AnchorViewUid : UnityEngine.MonoBehaviour {
        public int Anchor;
    }
}
