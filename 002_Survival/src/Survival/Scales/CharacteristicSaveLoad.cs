/*
 * Persists characteristics through IDataService under one key derived from this class's name. Save
 * flattens the manager's dictionary into a Data array wrapped in a Saver object. Load hands that
 * array back, or an empty one when nothing is stored, and CharacteristicsManager reads an empty
 * result as "no save".
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Survival.Helpers;
using Survival.Models;
using Survival.Scales.Interfaces;
using Range = Survival.Helpers.Range;

namespace Survival.Scales
{
    public class CharacteristicSaveLoad
    {
        private readonly IDataService _dataService;
        private readonly string _saveKey;

        public CharacteristicSaveLoad(IDataService dataService)
        {
            _dataService = dataService;
            var name = GetType().Name;
            // The key is built from the type name, so every instance reads and writes the same
            // slot.
            _saveKey = SettingsPrefs.GetKey(name);
        }

        public void Save(Dictionary<string, ICharacteristic> _data)
        {
            var saver = new Saver(DicToList(_data));
            _dataService.SetObject(_saveKey, saver);
        }
        
        public Data[] Load()
        {
            if (_dataService.Has(_saveKey))
            {
                return _dataService.GetObject<Saver>(_saveKey).Datas;
            }

            // An empty array rather than null lets callers test Length without a null check.
            return new Data[0];
        }
        
        private Data[] DicToList(Dictionary<string, ICharacteristic> datas)
        {
            var length = datas.Count;
            var list = new Data[length];
            var i = 0;
            foreach (var pair in datas)
            {
                var characteristic = pair.Value;
               
                // Uid is taken from the characteristic's Name, not the dictionary key, and the
                // range is rebuilt from its current Min and Max.
                var data = new Data() { Uid = characteristic.Name, Value = characteristic.Value, Range = new Range(characteristic.Min, characteristic.Max) };
                list[i] = data;
                i++;
            }

            return list;
        }
        
        [Serializable]
        private class Saver
        {
            public Data[] Datas;

            public Saver(Data[] datas)
            {
                Datas = datas;
            }
        }
        
        /// <summary>
        /// One saved entry; on load the manager overwrites Range with the database range, so only
        /// Uid and Value really carry over.
        /// </summary>
        [Serializable]
        public class Data
        {
            public string Uid;
            public int Value;
            public Range Range;
        }
    }
}
