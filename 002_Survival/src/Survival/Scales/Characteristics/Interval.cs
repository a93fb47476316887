/*
 * A named inclusive integer range; the bounds have protected setters so that CharacteristicScale
 * can shift its own limits.
 */
using Survival.Scales.Interfaces;
using UnityEngine;

namespace Survival.Scales.Characteristics
{
    public class Interval : IMinMax
    {
        public string Name { get; private set; }
        public int Max { get; protected set; }
        public int Min { get; protected set; }

        public Interval(string name, int min, int max)
        {
            Min = min;
            Max = max;
            Name = name;
        }
    }
}
