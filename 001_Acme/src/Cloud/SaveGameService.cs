/*
 * Gathers the current wallet, the settings and the recorded transactions into a GameData snapshot
 * stamped with the format version. Transaction adds entries to an in-memory list, each timestamped
 * from the injected ITimestamp. BuildSnapshot copies the lists into arrays on each call.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.Enums;
using Acme.Cloud.Interfaces;
using Acme.Cloud.Models;
using Acme.Interfaces;
using Zenject;

namespace Acme.Cloud
{
    public class SaveGameService
    {
        /// <summary>
        /// Written into the Version field of every snapshot.
        /// </summary>
        public const int Version = 1;

        private readonly List<Transaction> _transactions = new List<Transaction>();

        private readonly IPocket _pocket;
        private readonly ITimestamp _timestamp;
        private readonly IGameSettings _settings;

        private List<SaveGame> _saves = new List<SaveGame>();
        
        [Inject]
        public SaveGameService(IPocket pocket, ITimestamp timestamp, IGameSettings settings)
        {
            _pocket = pocket;
            
            _timestamp = timestamp;
            _settings = settings;
        }

        /// <summary>
        /// Appends without deduplication, so identical purchases produce separate entries.
        /// </summary>
        public void Transaction(TransactionCurrency currency, string item, int price, int amount)
        {
            var transaction = new Transaction
            {
                Timestamp = _timestamp.Timestamp,
                Currency = currency,
                Item = item,
                Price = price,
                Amount = amount
            };

            _transactions.Add(transaction);
        }

        /// <summary>
        /// ToArray gives each snapshot its own arrays, so later transactions do not appear in it,
        /// though the Transaction objects themselves are shared.
        /// </summary>
        public GameData BuildSnapshot()
        {
            var snapshot = new GameData
            {
                Version = Version,
                Coins = _pocket.Currency,
                HasVip = _pocket.HasNoAds,
                MusicVolume = _settings.Music,
                SoundVolume = _settings.Sound,
                Language = _settings.CurrentLanguage,
                Transactions = _transactions.ToArray(),
                Saves = _saves.ToArray()
            };

            return snapshot;
        }
    }
}
