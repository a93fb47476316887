/*
 * Serializable record of a full save; on construction the volumes start at 1 and the language at
 * "en".
 */
using System;

namespace Acme.Cloud.Models
{
    [Serializable]
    public class GameData
    {
        public int Version;
        public int Coins;
        public bool HasVip;
        public Transaction[] Transactions;
        public SaveGame[] Saves;
        public float MusicVolume = 1f;
        public float SoundVolume = 1f;
        public string Language = "en";
    }
}
