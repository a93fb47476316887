/*
 * Builds the raft scene's crafting UI and hands each piece to the installer: the recipes asset,
 * two recipe list panels, and the info, manufacture, station, fabric, lottery, collector and
 * Christmas panels. Both list panels follow the same sequence: make the slot, set it as the
 * panel's _recipePrefab, then fill the panel and store it. The collector and Christmas panels
 * reuse the button arrays already on their prefabs, cut down to two entries.
 */
using Installers;
using InteractableInterface.StandartView;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Survival.Widgets;
using System.Linq;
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
            // The slot gets its InteractableComponent before it becomes the panel's _recipePrefab,
            // so the prefab the list receives already carries it.
            var slot = Assets.Prefab<UICraftRecipeStudiedSlot>();
            slot.gameObject.AddComponent<InteractableComponent>();
            var recipes = StandIn.CreatePrefab("UICraftRecipesStudiedPanel", typeof(RectTransform), typeof(UICraftRecipesStudiedPanel)).GetComponent<UICraftRecipesStudiedPanel>();
            Assets.Set(recipes, "_recipePrefab", slot);
            Assets.Set(installer, "_craftRecipesStudiedPanel", Assets.Fill(recipes, recipes.transform, 3));
            Assets.Set(installer, "_craftStudiedInfoPanel", CraftingPrefab<UICraftStudiedInfoPanel>());
            var recipe = Assets.Prefab<UIRecipieCell>();
            recipe.gameObject.AddComponent<InteractableComponent>();
            var manufacture = Assets.Prefab<UIManufacturePanel>();
            // The manufacture panel takes the recipe cell's GameObject, not the UIRecipieCell
            // component, as its _recieptIcon.
            Assets.Set(manufacture, "_recieptIcon", recipe.gameObject);
            Assets.Set(installer, "_manufacturePanel", manufacture);
            var upgradableSlot = Assets.Prefab<UIRecipeUpgradableSlot>();
            upgradableSlot.gameObject.AddComponent<InteractableComponent>();
            var upgradableRecipes = StandIn.CreatePrefab("UIRecipesUpgradablePanel", typeof(RectTransform), typeof(UIRecipesUpgradablePanel)).GetComponent<UIRecipesUpgradablePanel>();
            Assets.Set(upgradableRecipes, "_recipePrefab", upgradableSlot);
            Assets.Set(installer, "_recipesUpgradablePanel", Assets.Fill(upgradableRecipes, upgradableRecipes.transform, 3));
            var station = Assets.Prefab<UIStationUpgradablePanel>();
            // CoreField reads the station prefab's own _progressDisplay, and its slots are then
            // set on that display.
            var progress = CoreField<UIBonfireProgressContainerDisplay>(station, "_progressDisplay");
            // Range(0, 4) only counts. Each of the four Slot objects is made with new and filled
            // under the display's transform, so the array holds four separate slots.
            Assets.Set(progress, "_slots", System.Linq.Enumerable.Range(0, 4).Select(i => Assets.Fill(new UIBonfireProgressContainerDisplay.Slot(), progress.transform, 2)).ToArray());
            Assets.Set(installer, "_stationUpgradablePanel", station);
            Assets.Set(installer, "_fabricPanel", Assets.Prefab<UIFabricPanel>());
            Assets.Set(installer, "_lotteryBoxWindow", Assets.Prefab<UILotteryBoxWindow>());
            // The collector has two video cells: a button, a no-internet and a no-video mark each.
            var collector = Assets.Prefab<UICollectorPanel>();
            // Take(2) keeps at most the first two buttons of the prefab's array. A shorter array
            // stays as it is, and the arrays below follow its length.
            var videos = CoreField<Survival.Widgets.UI.Button.UISimpleButton[]>(collector, "_videos").Take(2).ToArray();
            foreach (var video in videos)
            {
                video.gameObject.AddComponent<CanvasGroup>();
            }

            Assets.Set(collector, "_videos", videos);
            // One NoInternet part is made per kept button; the lambda ignores the button itself.
            // All of them are parented to the collector, so _videos, _noInternetMedium and
            // _noVideo have equal lengths and match by index.
            Assets.Set(collector, "_noInternetMedium", videos.Select(v => Assets.Part("NoInternet", collector.transform, typeof(RectTransform))).ToArray());
            Assets.Set(collector, "_noVideo", videos.Select(v => Assets.Part("NoVideo", collector.transform, typeof(RectTransform))).ToArray());

            Assets.Set(installer, "_collectorPanel", collector);
            // The tree's second gift opens for a video or for dublons.
            var christmas = Assets.Prefab<UIChristmasPanel>();
            // As with the collector, only the first two video buttons are kept, and each gets a
            // CanvasGroup before the cut array is written back.
            var gifts = CoreField<Survival.Widgets.UI.Button.UISimpleButton[]>(christmas, "_videoButtons").Take(2).ToArray();
            foreach (var gift in gifts)
            {
                gift.gameObject.AddComponent<CanvasGroup>();
            }

            Assets.Set(christmas, "_videoButtons", gifts);
            Assets.Set(installer, "_christmasPanel", christmas);
        }

        /// <summary>
        /// A blank prefab filled deep enough for the sub-panels' slots and buttons.
        /// </summary>
        private static T CraftingPrefab<T>() where T : Component
        {
            // The prefab is named after the type (for example UICraftStudiedInfoPanel) and carries
            // a RectTransform beside the view.
            var view = StandIn.CreatePrefab(typeof(T).Name, typeof(RectTransform), typeof(T)).GetComponent<T>();
            return Assets.Fill(view, view.transform, 6);
        }
    }
}
