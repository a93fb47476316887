namespace Acme.Market
{
	/// <summary>
	/// How a purchase ended.
	/// </summary>
	public enum Response
	{
		Ok,
		Failed,
		Deferred,
		InternalError,
		SelfValidaitionError
	}
}
