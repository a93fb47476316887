using UnityEngine;

namespace Survival.Components
{
    /// <summary>
    /// Marks a built station: Station is its kind in the Stations asset, Uid the instance
    /// ("&lt;station&gt;.&lt;section&gt;" once the Builder placed it; the kind until then).
    /// </summary>
    public class UIStationComponent : MonoBehaviour
    {
        public string Station;

        [SerializeField] private string _uid;

        public string Uid
        {
            get => string.IsNullOrEmpty(_uid) ? Station : _uid;
            set => _uid = value;
        }
    }
}
