using System;
using System.Collections.Generic;
using DefaultNamespace.ModernShop.Banners;

namespace DefaultNamespace.ModernShop
{
    /// <summary>
    /// One tab of the shop: its banners and its cells by line.
    /// </summary>
    [Serializable]
    public class ModernShopRubric
    {
        public string Uid;
        public string Icon;
        public TypeModernShopRubric Type;
        public List<ModernShopBannerType> Banners = new List<ModernShopBannerType>();
        public List<ModernShopCell> Cells = new List<ModernShopCell>();
    }
}
