/*
 * A MonoBehaviour with no members of its own.
 */
namespace Survival.GlobalMap.MapView.Other {
	public class PathMarker : UnityEngine.MonoBehaviour {
	}
}
