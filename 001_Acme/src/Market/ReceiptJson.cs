namespace Acme.Market
{
	// ReSharper disable once InconsistentNaming
	public class ReceiptJson
	{
		public string Store;
		public string TransactionID;
		public string Payload;
	}
}
