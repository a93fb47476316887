using UnityEngine;

namespace Survival.Ux
{
    /// <summary>
    /// A resource object in the scene (tree, rock): hidden while harvested, shown again when it
    /// grows back.
    /// </summary>
    public class ResourcesId : MonoBehaviour
    {
        /// <summary>Uid of this object.</summary>
        public string Uid;
        /// <summary>Uid of its Resource.</summary>
        public string Resource;
        [SerializeField] private GameObject _view;

        public void Empty()
        {
            View.SetActive(false);
        }

        public void Full()
        {
            View.SetActive(true);
        }

        private GameObject View => _view != null ? _view : gameObject;
    }
}
