namespace Acme.Merchant
{
	/// <summary>
	/// An entry found by its uid.
	/// </summary>
	public interface IUnique
	{
		string Uid { get; }
	}
}
