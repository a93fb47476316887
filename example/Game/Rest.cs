using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
using Survival.Views.UIView;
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
            Assets.Set(view, "_selecterPref", Filled<InteractableSelecter>());
            var frame = new GameObject("InteractableSelecterInventory", typeof(RectTransform)).AddComponent<InteractableSelecterInventory>();
            frame.Finger = new GameObject("Finger", typeof(RectTransform)).AddComponent<Image>();
            frame.Finger.transform.SetParent(frame.transform, false);
            frame.gameObject.SetActive(false);

            Assets.Set(installer, "_ensPanel", Filled<UIStaticENSPanel>());
            Assets.Set(installer, "_descriptionBase", Assets.Survival<DescriptionBase>("DescriptionBase"));
            Assets.Set(installer, "_quests", Assets.Survival<QuestsDatabase>("QuestsDatabase"));
            Assets.Set(installer, "_questsPanel", Filled<UINewQuestsPanel>());
            Assets.Set(installer, "_hudQuestPanel", Filled<UINewHudQuestPanel>());
            Assets.Set(installer, "_tutorialStartQuest", "Tutorial01");
            Assets.Set(installer, "_pushSettings", new LocalPushManager.Settings {MinHour = 10, MaxHour = 21, PushCount = 3, JourneyPushIndex = 0});

            var context = installer.GetComponent<SceneContext>();
            var dialogs = installer.gameObject.AddComponent<DialogInstaller>();
            Assets.Set(dialogs, "_dialogs", Assets.Survival<Dialogs.Dialogs>("Dialogs"));
            Assets.Set(dialogs, "_dialogView", Filled<DialogWindowView>());
            var descriptions = installer.gameObject.AddComponent<DescriptionInstaller>();
            context.Installers = context.Installers.Concat(new MonoInstaller[] {dialogs, descriptions});

            var prefabs = ScriptableObject.CreateInstance<DescriptionPrefabInstaller>();
            var quest = Filled<QuestDescription>();
            for (var i = 0; i < 3; i++)
            {
                quest.Steps.Add(Child<QuestDescriptionStep>(quest.transform, "Step" + i, 2));
            }
            Assets.Set(prefabs, "_linkDescription", Filled<LinkObjectDescription>());
            Assets.Set(prefabs, "_descriptions", new List<BaseDescription> {Filled<SimpleDescription>(), quest, Filled<LinkDescription>()});
            Assets.Set(prefabs, "_stationPush", Filled<StationPushListener>());
            context.ScriptableObjectInstallers = context.ScriptableObjectInstallers.Append(prefabs);
        }

        /// <summary>
        /// A blank UI prefab (with a RectTransform) whose serialized component and GameObject
        /// fields, down its children too, get blank children (three for an array).
        /// </summary>
        private static T Filled<T>() where T : Component
        {
            var root = StandIn.CreatePrefab(typeof(T).Name, typeof(RectTransform), typeof(T)).GetComponent<T>();
            Fill(root, 4);
            return root;
        }

        private static T Child<T>(Transform parent, string name, int depth) where T : Component
        {
            var go = StandIn.CreatePrefab(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var component = go.GetComponent<T>() ?? go.AddComponent<T>();
            Fill(component, depth - 1);
            return component;
        }

        private static void Fill(Component component, int depth)
        {
            if (depth <= 0 || !(component is MonoBehaviour))
            {
                return;
            }

            for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                {
                    var value = field.GetValue(component);
                    var kind = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
                    if (kind != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(kind) || kind.IsAbstract))
                    {
                        continue;
                    }

                    if (field.FieldType.IsArray)
                    {
                        if (value == null || ((Array) value).Length == 0)
                        {
                            var array = Array.CreateInstance(kind, 3);
                            for (var i = 0; i < 3; i++)
                            {
                                array.SetValue(Make(kind, component.transform, field.Name + i, depth), i);
                            }
                            field.SetValue(component, array);
                        }
                    }
                    else if (value as Object == null)
                    {
                        field.SetValue(component, Make(kind, component.transform, field.Name, depth));
                    }
                    else if (value is Component child && child.transform.parent == component.transform)
                    {
                        Fill(child, depth - 1);
                    }
                }
            }
        }

        private static object Make(Type kind, Transform parent, string name, int depth)
        {
            var go = StandIn.CreatePrefab(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            if (kind == typeof(GameObject))
            {
                return go;
            }

            var component = go.GetComponent(kind) ?? go.AddComponent(kind);
            Fill(component, depth - 1);
            return component;
        }
    }
}
