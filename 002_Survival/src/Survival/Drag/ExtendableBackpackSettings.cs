/*
 * Holds upgrade tables for extendable storage and answers lookups on them. Given a storage uid and
 * its current cell count, the methods scan that storage's Levels for the first level whose Size
 * exceeds the count. From that level they report the next size and cost, the current level index,
 * or the next size alone. Every lookup goes through GetModel, which searches only _models. Because
 * the scan takes the first larger Size, it yields the next step up only when Levels are in
 * ascending Size order.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Survival.Drag
{
    [CreateAssetMenu(menuName = "Backpack/BackpackSettings", fileName = "BackpackSettings")]
    public class ExtendableBackpackSettings : ScriptableObject
    {
        [SerializeField] private StorageModel[] _models;
        [SerializeField] private StorageModel[] _paidModels;
        [SerializeField] private StorageModel[] _iosModels;

        /// <summary>
        /// Example: with levels sized 10, 20 and 30, size 15 selects index 1, giving nextSize 20
        /// and that level's Cost. A size of 30 or more matches nothing and throws.
        /// </summary>
        public void Next(string uid, int size,  out int nextSize, out int nextCost)
        {
            StorageModel model = GetModel(uid);
            int index = -1;
            for (int i = 0; i < model.Levels.Length; i++)
            {
                if (model.Levels[i].Size > size)
                {
                    index = i;
                    break;
                }
            }

            if (index == -1) throw new Exception("Не найдена стоимость по текущему количеству ячеек");
            nextSize = model.Levels[index].Size;
            nextCost = model.Levels[index].Cost;
        }

        public int MaxSize(string uid)
        {
            // Reads the Size of the last level; Last throws if the model has no levels.
            return GetModel(uid).Levels.Last().Size;
        }

        public int Maxlevel(string uid)
        {
            return GetModel(uid).Levels.Length;
        }

        /// <summary>
        /// Returns the index of the first level larger than size, so 10 cells with levels 10, 20,
        /// 30 gives 1. Once size reaches the last level's Size, it throws.
        /// </summary>
        public int CurrentLevel(string uid, int size)
        {
            StorageModel model = GetModel(uid);
            int index = -1;
            for (int i = 0; i < model.Levels.Length; i++)
            {
                if (model.Levels[i].Size > size)
                {
                    index = i;
                    break;
                }
            }

            if (index == -1) throw new Exception("Не найден уровень по текущему количеству ячеек");
            return index;
        }

        public int NextSize(string uid, int size)
        {
            StorageModel model = GetModel(uid);
            int index = -1;
            for (int i = 0; i < model.Levels.Length; i++)
            {
                if (model.Levels[i].Size > size)
                {
                    index = i;
                    break;
                }
            }

            // Unlike Next and CurrentLevel, a size at or past the top level yields 0 rather than
            // an exception.
            if (index == -1) return 0;
            return model.Levels[index].Size;
        }

        private StorageModel GetModel(string uid)
        {
            // First throws InvalidOperationException when no model in _models has this uid.
            return _models.First(sm => sm.Uid == uid);
        }
    }

    [Serializable]
    public class StorageModel
    {
        [SerializeField] private string _uid;
        [SerializeField] private Level[] _levels;

        public Level[] Levels => _levels;
        public string Uid => _uid;

        [Serializable]
        public class Level
        {
            /// <summary>
            /// Cell count this level brings the storage to; Cost is what Next reports for moving up
            /// to it.
            /// </summary>
            public int Size;
            public int Cost;
        }
    }
}
