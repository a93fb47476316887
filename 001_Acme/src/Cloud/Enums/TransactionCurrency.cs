namespace Acme.Cloud.Enums
{
    /// <summary>
    /// What a transaction was paid with: the game's coins or real money.
    /// </summary>
    public enum TransactionCurrency
    {
        Coins,
        RealMoney
    }
}
