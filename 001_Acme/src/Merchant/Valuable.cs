/*
 * Pairs a product with an integer amount, used for prices and rewards.
 */
using System;
using JetBrains.Annotations;

namespace Acme.Merchant
{
	[Serializable, PublicAPI]
	public class Valuable
	{
		public Product Product;
		public int Amount;
	}
}
