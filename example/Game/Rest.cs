/*
 * Wires the raft scene's pointer view and the tutorial's interactable ids, then the quest,
 * description, marker and push assets, then extra installers. It reads panels out of installer
 * fields such as _controlsPanel; Build runs Core before Rest. DialogInstaller and
 * DescriptionInstaller join the SceneContext's MonoInstallers, and a DescriptionPrefabInstaller
 * joins its ScriptableObjectInstallers. In both cases the new installers are placed after the ones
 * already listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs.Installers;
using Dialogs.Views;
using EnemyNotificationSystem.Static;
using InteractableDescription.Installer;
using InteractableDescription.Test;
using InteractableDescription.Views;
using InteractableInterface.StandartView;
using InteractableInterface.View;
using Installers;
using LocalPushNotification.StationPush;
using Push.Local;
using Quests;
using Quests.UI;
using Survival.Views;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace Example
{
    public static partial class GameScene
    {
        /// <summary>
        /// The rest of the raft scene: the pointer view and the flying frame, the dialog and
        /// description installers, and the assets and prefabs of the quests, enemy marker and push.
        /// </summary>
        static partial void Rest(GameInstaller installer)
        {
            var view = new GameObject("InteractableView", typeof(RectTransform)).AddComponent<InteractableView>();
            Assets.Set(view, "_selecterPref", Assets.Prefab<InteractableSelecter>());
            // The frame's Finger is its own child Image, and the whole frame is left inactive in
            // the scene.
            var frame = new GameObject("InteractableSelecterInventory", typeof(RectTransform)).AddComponent<InteractableSelecterInventory>();
            frame.Finger = new GameObject("Finger", typeof(RectTransform)).AddComponent<Image>();
            frame.Finger.transform.SetParent(frame.transform, false);
            frame.gameObject.SetActive(false);

            // The elements the tutorial quests' steps name.
            var crafting = CoreField<UISimpleButton>(CoreField<UIHudControlsPanel>(installer, "_controlsPanel"), "_craftingButton");
            // The crafting button and the crafting window both use the uid Crafting.
            Assets.Set(crafting.gameObject.AddComponent<InteractableComponent>(), "_uid", "Crafting");
            Assets.Set(CoreField<UICraftingView>(installer, "_craftingView").gameObject.AddComponent<InteractableWindow>(), "_uid", "Crafting");
            // The other full windows over the HUD: closing one checks the pointer again.
            Assets.Set(CoreField<UIBackpackView>(installer, "_backpackView").gameObject.AddComponent<InteractableWindow>(), "_uid", "Backpack");
            Assets.Set(CoreField<UICraftUpgradableView>(installer, "_craftUpgradableView").gameObject.AddComponent<InteractableWindow>(), "_uid", "CraftUpgradable");

            Assets.Set(installer, "_ensPanel", Assets.Prefab<UIStaticENSPanel>());
            Assets.Set(installer, "_descriptionBase", Assets.Survival<DescriptionBase>("DescriptionBase"));
            Assets.Set(installer, "_quests", Assets.Survival<QuestsDatabase>("QuestsDatabase"));
            Assets.Set(installer, "_questsPanel", Assets.Prefab<UINewQuestsPanel>());
            Assets.Set(installer, "_hudQuestPanel", Assets.Prefab<UINewHudQuestPanel>());
            Assets.Set(installer, "_tutorialStartQuest", "Tutorial01");
            Assets.Set(installer, "_questConditions", new Quests.Conditions.AbstractCondition[] {Assets.Survival<Quests.Conditions.Consume>("Consume")});
            Assets.Set(installer, "_pushSettings", new LocalPushManager.Settings {MinHour = 10, MaxHour = 21, PushCount = 3, JourneyPushIndex = 0});

            // The SceneContext sits on the installer's own GameObject, and the two new
            // MonoInstallers are added to that same object.
            var context = installer.GetComponent<SceneContext>();
            var dialogs = installer.gameObject.AddComponent<DialogInstaller>();
            Assets.Set(dialogs, "_dialogs", Assets.Survival<Dialogs.Dialogs>("Dialogs"));
            Assets.Set(dialogs, "_dialogView", Assets.Prefab<DialogWindowView>());
            var descriptions = installer.gameObject.AddComponent<DescriptionInstaller>();
            // Concat builds a new sequence that is assigned back, so the existing installers stay
            // in the list, ahead of the two new ones.
            context.Installers = context.Installers.Concat(new MonoInstaller[] {dialogs, descriptions});

            var prefabs = ScriptableObject.CreateInstance<DescriptionPrefabInstaller>();
            var quest = Assets.Prefab<QuestDescription>();
            for (var i = 0; i < 3; i++)
            {
                // Three steps, Step0 to Step2, are each made as a child of the quest prefab,
                // passed through Assets.Fill and added to Steps in index order.
                var step = Assets.Part("Step" + i, quest.transform, typeof(RectTransform), typeof(QuestDescriptionStep)).GetComponent<QuestDescriptionStep>();
                quest.Steps.Add(Assets.Fill(step, step.transform, 1));
            }
            Assets.Set(prefabs, "_linkDescription", Assets.Prefab<LinkObjectDescription>());
            Assets.Set(prefabs, "_descriptions", new List<BaseDescription> {Assets.Prefab<SimpleDescription>(), quest, Assets.Prefab<LinkDescription>()});
            Assets.Set(prefabs, "_stationPush", Assets.Prefab<StationPushListener>());
            // Append also returns a new sequence, which replaces the property's value.
            context.ScriptableObjectInstallers = context.ScriptableObjectInstallers.Append(prefabs);
        }
    }
}
