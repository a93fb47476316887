using UnityEngine;

namespace Construct.Model
{
    /// <summary>
    /// The Christmas tree station's decorations; a toy shows once its input slot is filled.
    /// </summary>
    public class ChristmasTreeView : MonoBehaviour
    {
        /// <summary>One toy per input slot, in the order of the recipe's ingredients.</summary>
        [SerializeField] private GameObject[] _toys = new GameObject[0];

        public void Show(int index)
        {
            if (index >= 0 && index < _toys.Length && _toys[index] != null)
            {
                _toys[index].SetActive(true);
            }
        }
    }
}
