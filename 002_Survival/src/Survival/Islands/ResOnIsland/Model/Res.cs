/*
 * A serialized description of one gatherable resource kind: hits per drop, total drops, required
 * tool, regrowth hours and a weighted drop table that GetRandomRes rolls.
 */
using System;
using System.Collections.Generic;
using static DropContainers.Resource.DropContainers;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Survival.Islands.ResOnIsland.Model
{

    [Serializable]
    public class Res
    {
        public ResType Type;
        public int HitsForTake;
        public int SummaryResForTake;
        public string Tools;        
        public List<DropsInRes> Drops;
        public int RespawnHours;

        /// <summary>
        /// Weighted pick: with weights 10 and 30 the roll is 0..40, so values 0..10 give the first
        /// drop and 11..40 the second. Quantity is Min..Max inclusive. An empty Drops list reaches
        /// Drops[0] and throws.
        /// </summary>
        public ItemWithQuantity GetRandomRes()
        {
            //считаем сумму вероятностей
            var sumProb = 0;
            foreach (var drop in Drops)
            {
                sumProb += drop.Probality;
            }

            //рандомим значение с учетом общей вероятности
            var probValue = Random.Range(0, sumProb + 1); 
            
            //проверяем по какому ресу попали в рандом
            var count = 0;
            for (var i = 0; i < Drops.Count; i++)
            {
                count += Drops[i].Probality;
                if (count >= probValue)
                {
                    return new ItemWithQuantity(Drops[i].Item,Random.Range(Drops[i].Min, Drops[i].Max + 1));
                }
            }

            return new ItemWithQuantity(Drops[0].Item, Random.Range(Drops[0].Min, Drops[0].Max + 1));
        }
    }
}
