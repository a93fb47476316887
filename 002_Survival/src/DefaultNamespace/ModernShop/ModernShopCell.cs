using System;

namespace DefaultNamespace.ModernShop {
    /// <summary>
    /// Ячейка
    /// </summary>
    [Serializable]
    public class ModernShopCell {
        /// <summary>
        /// Тип ячейки
        /// </summary>
        public TypeModernShopCell Type;
        /// <summary>
        /// Уникальный идентификатор
        /// </summary>
        public string Uid;
        /// <summary>
        /// Линия на которой будет расположена ячейка
        /// </summary>
        public int Line;
        /// <summary>
        /// Лента, указывающая на вин рейт предметов
        /// </summary>
        public TypeRibbon Ribbon;
    }
}
