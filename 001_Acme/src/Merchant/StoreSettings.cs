/*
 * Serializable settings whose StartCurrency defaults to 100 unless serialized data overrides it.
 */
using System;
using JetBrains.Annotations;

namespace Acme.Merchant
{
	[Serializable, PublicAPI]
	public class StoreSettings
	{
		public int StartCurrency = 100;

		public StoreSettings()
		{
		}
	}
}
