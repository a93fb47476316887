/*
 * Hides one configured child object when Act is called.
 */
using UnityEngine;

namespace Survival.Islands.ResOnIsland
{
    public class ResChangerView : MonoBehaviour
    {
        [SerializeField] private GameObject _disableElement;

        public void Act()
        {
            _disableElement.SetActive(false);
        }
    }
}
