/*
 * Serializable record of one purchase: timestamp, currency, item, price and amount.
 */
using System;
using Acme.Cloud.Enums;

namespace Acme.Cloud.Models
{
    [Serializable]
    public class Transaction
    {
        public long Timestamp;
        public TransactionCurrency Currency;
        public string Item;
        public int Price;
        public int Amount;
    }
}
