/*
 * `Bonus` is an immutable pair of a name and a percentage. BonusesPanel writes bonuses into a
 * fixed set of Text slots. Every slot is cleared first, so slots past the end of the given array
 * stay empty. Reset leaves only the first slot filled, using `Bonus.Clear`, which renders as an
 * empty name followed by "+ 0%".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Windows.Panels.NewStations
{
    public class Bonus
    {
        public static Bonus Clear => new Bonus(string.Empty,0);
        
        public readonly string Name;

        public readonly int Count;

        public Bonus(string name = "", int count = 0)
        {
            Name = name;
            Count = count;
        }
    }
    
    public class BonusesPanel : MonoBehaviour
    {
        [SerializeField] private Text[] _bonuses;

        public void Reset()
        {
            Clear();
            SetBonus(0,Bonus.Clear);
        }
        
        public void SetBonuses(Bonus[] bonuses)
        {
            Clear();
            
            // Passing more bonuses than there are Text slots raises an IndexOutOfRangeException.
            for (int i = 0; i < bonuses.Length; i++)
            {
                SetBonus(i,bonuses[i]);
            }
        }

        private void SetBonus(int index, Bonus bonus)
        {
            // For example, a bonus with name "Speed" and count 15 renders as "Speed + 15%", with
            // the "+ 15%" part coloured green through rich text.
            _bonuses[index].text = $"{bonus.Name} <color=#71D316FF>+ {bonus.Count}%</color>";
        }

        private void Clear()
        {
            for (int i = 0; i < _bonuses.Length; i++)
            {
                _bonuses[i].text = string.Empty;
            }
        }
    }
}
