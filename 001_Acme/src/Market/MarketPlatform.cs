namespace Acme.Market
{
	/// <summary>
	/// The store a platform id belongs to.
	/// </summary>
	public enum MarketPlatform
	{
		None,
		Android
	}
}
