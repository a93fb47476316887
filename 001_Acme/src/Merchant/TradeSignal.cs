/*
 * Class with only an empty constructor and no state.
 */
using UnityEngine;

namespace Acme.Merchant
{
	public class TradeSignal
	{
		public TradeSignal()
		{
		}
	}
}
