/*
 * Serializable price made of a list of currency amounts, each pairing a product with a count.
 */
using System;
using JetBrains.Annotations;

namespace Acme.Merchant
{
	[Serializable, PublicAPI]
	public class Price
	{
		public Valuable[] Currency;
	}
}
