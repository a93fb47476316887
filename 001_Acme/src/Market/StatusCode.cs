namespace Acme.Market
{
	/// <summary>
	/// The validation server's status, read from the "status" field of its answer.
	/// </summary>
	public enum StatusCode
	{
		Success,
		GlobalError
	}
}
