/*
 * Purchase lookup that tries the Purchases asset first and then the public runtime Dynamic list,
 * which callers fill directly.
 */
using System.Collections.Generic;

namespace Acme.Merchant
{
	public class DynamicPurchases : IGet<Purchase>
	{
		public readonly List<Purchase> Dynamic = new List<Purchase>();
		private readonly Purchases _purchases;
			
		public DynamicPurchases(Purchases purchases)
		{
			_purchases = purchases;
		}

		public Purchase Get(string uid)
		{
			return _purchases.Get(uid) ?? Dynamic.Find(x => x.Uid == uid);
		}
	}
}
