using System;

namespace Acme.Market
{
	/// <summary>
	/// The store SDK's own calls, as UnityIapProvider offers them.
	/// </summary>
	public interface IMarketProvider
	{
		void Initialize();
		void Buy(MarketUid uid, Action onReturn, Action onFail = null);
		void Subscribe(MarketUid uid);
		void Restore();
		string Price(MarketUid uid);
		decimal PriceDecimal(MarketUid uid);
		string CurencyCode(MarketUid uid);
		void Listen(Action<MarketUid> onGoods, Action<MarketUid> onSubscribtion);
		void Unlisten();
	}
}
