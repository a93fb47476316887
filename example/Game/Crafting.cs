using Installers;
using InteractableInterface.StandartView;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Widgets;
using UnityEngine;

namespace Example
{
    public static partial class GameScene
    {
        /// <summary>
        /// The crafting part: the recipes of the raft, the studied recipes' list (its slot prefab
        /// with the interactable the list names), the recipe's info panel and the stations' panels.
        /// </summary>
        static partial void Crafting(GameInstaller installer)
        {
            Assets.Set(installer, "_recipes", Assets.Survival<Things.Models.Recipes>("Recipes"));
            var slot = Assets.Prefab<UICraftRecipeStudiedSlot>();
            slot.gameObject.AddComponent<InteractableComponent>();
            var recipes = StandIn.CreatePrefab("UICraftRecipesStudiedPanel", typeof(RectTransform), typeof(UICraftRecipesStudiedPanel)).GetComponent<UICraftRecipesStudiedPanel>();
            Assets.Set(recipes, "_recipePrefab", slot);
            Assets.Set(installer, "_craftRecipesStudiedPanel", Assets.Fill(recipes, recipes.transform, 3));
            Assets.Set(installer, "_craftStudiedInfoPanel", CraftingPrefab<UICraftStudiedInfoPanel>());
            var recipe = Assets.Prefab<UIRecipieCell>();
            recipe.gameObject.AddComponent<InteractableComponent>();
            var manufacture = Assets.Prefab<UIManufacturePanel>();
            Assets.Set(manufacture, "_recieptIcon", recipe.gameObject);
            Assets.Set(installer, "_manufacturePanel", manufacture);
        }

        /// <summary>
        /// A blank prefab filled deep enough for the sub-panels' slots and buttons.
        /// </summary>
        private static T CraftingPrefab<T>() where T : Component
        {
            var view = StandIn.CreatePrefab(typeof(T).Name, typeof(RectTransform), typeof(T)).GetComponent<T>();
            return Assets.Fill(view, view.transform, 6);
        }
    }
}
