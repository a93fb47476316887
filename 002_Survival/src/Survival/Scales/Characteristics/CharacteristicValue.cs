/*
 * A plain counter characteristic with no range or intervals: Min and Max both report the current
 * value, and Change adds the change's Value whatever its type or goal.
 */
using System;
using Survival.Scales.Interfaces;
using UnityEngine;

namespace Survival.Scales.Characteristics
{
    [Serializable]
    public class CharacteristicValue : ICharacteristic
    {
        public string Name { get; private set; }
        public int Max => Value;
        public int Min => Value;
        public int Value { get; private set; }
        public Interval CurrentState => null;

        public CharacteristicValue(string name, int value)
        {
            Name = name;
            Value = value;
        }
        
        private void IncValue(int increment)
        {
            Value += increment;
        }

        public void Change(ChangesData data)
        {
            IncValue(data.Value);
        }
    }
}
