namespace Acme.Merchant
{
	/// <summary>
	/// Finds an entry by its uid.
	/// </summary>
	public interface IGet<T>
	{
		T Get(string uid);
	}
}
