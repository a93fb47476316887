/*
 * Holds Inspector references to one condition row's icon, description text and amount text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.Survival.Islands.View.Windows.View
{
	public class IslandConditionCell : MonoBehaviour
	{
		public Image Image;
		public Text Description;
		public Text Amount;
	}
}
