/*
 * Class with only an empty constructor; it holds no state.
 */
using UnityEngine.Events;

namespace Acme.Merchant
{
	public class StoreProvider
	{
		public StoreProvider()
		{
		}
	}
}
