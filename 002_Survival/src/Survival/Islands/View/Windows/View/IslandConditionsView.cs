/*
 * Popup view listing island requirements as cells. Each cell is instantiated from a prefab under a
 * container and tracked in a list. ClearCells destroys the tracked cells and empties the list, and
 * CreateCell adds one; the manager calls them in that order to rebuild. It also sets the
 * description text in upper case and the island icon.
 */
using System.Collections.Generic;
using DefaultNamespace.Survival.Islands.View.Windows.View;
using ModestTree;
using Survival.Views.UIView;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Islands.View.Windows.View
{
    public class IslandConditionsView : UIPopupWindow1Button
    {
        [SerializeField] private Text _description;
        [SerializeField] private Image _icon;
        [SerializeField] private Transform _placeForCells;
        [SerializeField] private IslandConditionCell _cellPrefab;

        /// <summary>
        /// Only cells made by CreateCell are tracked, so ClearCells never touches other children of
        /// _placeForCells.
        /// </summary>
        private List<IslandConditionCell> _cells = new List<IslandConditionCell>();

        public void SetIcon(string sprite)
        {
            Debug.Log("set sprite " + sprite);
            Other.UISupport.UISupport.SetSprite(_icon, sprite);
        }

        public void SetTextDescription(string text)
        {
            _description.text = text.ToUpper();
        }

        public void ClearCells()
        {
            if (!_cells.IsEmpty())
            {
                foreach (var b in _cells)
                {
                    Destroy(b.gameObject);
                }
                _cells.Clear();  
            }
        }

        /// <summary>
        /// worldPositionStays false keeps the prefab's local layout under the container. The cell
        /// is activated explicitly whatever the prefab's own active state.
        /// </summary>
        public void CreateCell(string sprite, string description, int amount)
        {
            Debug.Log("sprite=" + sprite);
            Debug.Log("descr=" + description);
            Debug.Log("amount=" + amount);
            var cell = Instantiate(_cellPrefab, _placeForCells, false);
            Other.UISupport.UISupport.SetSprite(cell.Image, sprite);
            cell.Description.text = description;
            cell.Amount.text = amount.ToString();
            cell.gameObject.SetActive(true);
            _cells.Add(cell);
        }
    }
}
