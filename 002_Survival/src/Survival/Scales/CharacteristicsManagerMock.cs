/*
 * Implements ICharacteristicManager with every member throwing NotImplementedException, so it fits
 * wherever the interface is required but any call to it fails at runtime with that exception,
 * including parameterless ones such as Save, Load and New.
 */
using System;
using Survival.Scales.Interfaces;


namespace Survival.Scales
{
    public class CharacteristicsManagerMock : ICharacteristicManager
    {
        public string GetAllInfo()
        {
            throw new NotImplementedException();
        }

        public ICharacteristic GetCharacteristic(string uid)
        {
            throw new NotImplementedException();
        }

        public void Change(string uid, ChangesData data)
        {
            throw new NotImplementedException();
        }

        public void AddCharacteristic(string uid, int value)
        {
            throw new NotImplementedException();
        }

        public void Save()
        {
            throw new NotImplementedException();
        }

        public void Load()
        {
            throw new NotImplementedException();
        }

        public void New()
        {
            throw new NotImplementedException();
        }
    }
}
