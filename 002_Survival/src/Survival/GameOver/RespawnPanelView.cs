/*
 * Copies respawn figures into five UI text fields: food and water arrive as integers and are
 * formatted here, while hp, inventory and chest arrive as ready-made strings.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.GameOver
{
    public class RespawnPanelView : MonoBehaviour
    {
        [SerializeField] private Text _food;
        [SerializeField] private Text _water;
        [SerializeField] private Text _clearThingInInventory;
        [SerializeField] private Text _clearThingInChest;
        [SerializeField] private Text _hp;

        public void Set(int food, int water, string hp, string inventory, string chest)
        {
            _food.text = food.ToString();
            _water.text = water.ToString();
            // The inventory and chest labels may be left unassigned in the inspector, and then
            // their text is skipped; food, water and hp labels must be assigned.
            if(_clearThingInInventory != null) _clearThingInInventory.text = inventory;
            if(_clearThingInChest != null) _clearThingInChest.text = chest;
            _hp.text = hp;
        }
    }
}
