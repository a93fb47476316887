namespace DefaultNamespace.ModernShop
{
    /// <summary>
    /// Kind of cell view a shop cell is shown with.
    /// </summary>
    public enum TypeModernShopCell
    {
        Small,
        Big
    }
}
