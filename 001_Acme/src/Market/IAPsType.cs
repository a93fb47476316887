namespace Acme.Market
{
	/// <summary>
	/// The kind of an in-app purchase entry.
	/// </summary>
	public enum IAPsType
	{
		Goods,
		Subscription
	}
}
