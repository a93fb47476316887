/*
 * Builds the runtime object for one characteristic record, choosing the class by the record's
 * NotRange flag.
 */
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;
using System;
using Survival.Scales.Characteristics;


namespace Survival.Scales
{
    public class CharacteristicFabric
    {
        public ICharacteristic Create(CharacteristicData data, Action<string> OnChanged)
        {
            ICharacteristic characteristic;
            // Only the scale variant gets the OnChanged callback, so plain values never raise
            // change notifications through it.
            if (data.NotRange)
            {
                characteristic = new CharacteristicValue(data.Uid, data.Value);
            }
            else
            {
                characteristic = new CharacteristicScale(data, OnChanged);
            }

            return characteristic;
        }
    }
}
