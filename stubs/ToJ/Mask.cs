// Stand-in for the Mask component of ToJ's Alpha Mask package: it only keeps whether masking is on; nothing is drawn.
using UnityEngine;

namespace ToJ
{
    public class Mask : MonoBehaviour
    {
        [SerializeField]
        private bool _isMaskingEnabled = true;

        public bool IsMaskingEnabled
        {
            get => _isMaskingEnabled;
            set => _isMaskingEnabled = value;
        }
    }
}
