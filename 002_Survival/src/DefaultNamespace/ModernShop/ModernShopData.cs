/*
 * Shop configuration asset holding the rubrics, with their cells and banners, and a colour for
 * each ribbon type. Its methods expose rubric names, icons, types and positions, line counts and
 * the cells of a line, and they address rubrics by list index.
 */
using System.Collections.Generic;
using DefaultNamespace.ModernShop.Banners;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace DefaultNamespace.ModernShop {
    /// <summary>
    /// Скриптаблельный объект для <c>ModernShop</c>
    /// </summary>
    [CreateAssetMenu(menuName = "IAPs/ModernShop", fileName = "ModernShop")]
    public class ModernShopData : DownloadableScriptableObject {
        [SerializeField]
        private List<RibbonColors> _ribbonColorses;
        [FormerlySerializedAs("_modernShop")]
        [SerializeField]
        private List<ModernShopRubric> _modernShop;
        
        public List<string> GetRubricNames() {
            var list = new List<string>();

            foreach (var rubric in _modernShop) {
                list.Add(rubric.Uid);
            }

            return list;
        }

        public List<string> GetRubricIcons() {
            var list = new List<string>();

            foreach (var rubric in _modernShop) {
                list.Add(rubric.Icon);
            }

            return list;
        }

        public List<TypeModernShopRubric> GetRubricTypes() {
            var list = new List<TypeModernShopRubric>();

            foreach (var rubric in _modernShop) {
                list.Add(rubric.Type);
            }

            return list;
        }

        /// <summary>
        /// FindIndex returns -1 when no rubric matches, and the index-based methods here throw if
        /// given -1.
        /// </summary>
        public int GetRubricPosition(string uid) {
            return _modernShop.FindIndex(x => x.Uid == uid);
        }
        public int GetRubricPosition(TypeModernShopRubric type) {
            return _modernShop.FindIndex(x => x.Type == type);
        }
        public List<ModernShopBannerType> GetBanners(int index)
        {
            return _modernShop[index].Banners;
        }

        public int GetAmountLinesInRubric(int index) {
            ModernShopRubric rubric = _modernShop[index];
            int amountRows = 0;
            for (int i = 0; i < rubric.Cells.Count; i++) {
                if (rubric.Cells[i].Line > amountRows) {
                    amountRows = rubric.Cells[i].Line;
                }
            }

            return amountRows + 1;
        }

        /// <summary>
        /// Returns a new list of the cells whose Line equals the argument, or an empty list when
        /// none match.
        /// </summary>
        public List<ModernShopCell> GetCells(int indexRubric, int line) {
            return _modernShop[indexRubric].Cells.FindAll(x => x.Line == line);
        }

        public List<ModernShopCell> GetCellsInRubric(TypeModernShopRubric rubricType) {
            // If no rubric has this type, Find yields null and reading Cells throws.
            return _modernShop.Find(x => x.Type == rubricType).Cells;
        }

        public Color GetRibbonColor(TypeRibbon type) {
            RibbonColors ribbonColor = _ribbonColorses.Find(x => x.Type == type);

            // A ribbon type with no colour entry falls back to black.
            if (ribbonColor == null) {
                return Color.black;
            }
            
            return ribbonColor.Color;
        }
        
        /// <summary>
        /// Данный класс отвечает за цвет каждой ленты.
        /// </summary>
        [System.Serializable]
        public class RibbonColors {
            public TypeRibbon Type;
            public Color Color;
        }
    }
}
