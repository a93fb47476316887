using UnityEngine;
using UnityEngine.UI;

namespace InteractableInterface.StandartView
{
    /// <summary>
    /// The frame that flies from an inventory cell to its target; Finger is the hand drawn on it.
    /// </summary>
    public class InteractableSelecterInventory : MonoBehaviour
    {
        public Image Finger;
    }
}
