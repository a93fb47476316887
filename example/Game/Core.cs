using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Acme.Gui;
using Installers;
using Other;
using Survival.Components.Tags;
using Survival.Drawers;
using Survival.Models;
using Survival.PhotoMode;
using Survival.PhotoMode.Camera;
using Survival.PhotoMode.Helper;
using Survival.PhotoMode.Installers;
using Survival.PhotoMode.View;
using Survival.Player3d;
using Survival.Scales.DataBase;
using Survival.Scales.UI;
using Survival.ShowFreeCoins;
using Survival.SpecialOfferModul;
using Survival.Views;
using Survival.Views.EventsMessage;
using Survival.Views.HintStatus;
using Survival.Views.Panels;
using Survival.Views.TextMessage;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Survival.Weapon.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using Survival.Windows;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Example
{
    public static partial class GameScene
    {
        /// <summary>
        /// The core part: the player (Movement with its camera pivot, the main camera and the arms,
        /// hook and fishing rod drawers), the water, the photo camera and its file helper, the 3D
        /// player preview, the HUD's panel area, drag icon, event banner and text message; the photo
        /// mode and free coins installers; the core assets and prefabs.
        /// </summary>
        static partial void Core(GameInstaller installer)
        {
            var player = new GameObject("Player", typeof(CharacterController), typeof(AudioSource)).AddComponent<Movement>();
            Assets.Set(player, "_audio", player.GetComponent<AudioSource>());
            Assets.Set(player, "_getDamageAudioClip", AudioClip.Create("GetDamage", 1f));
            var pivot = new GameObject("CameraPivot");
            pivot.transform.SetParent(player.transform, false);
            var camera = pivot.AddComponent<Camera>();
            camera.tag = "MainCamera";
            new GameObject("Water").AddComponent<WaterMove>();
            foreach (var drawer in new System.Type[] {typeof(ArmsDrawer), typeof(HookDrawer), typeof(FishingDrawer), typeof(HandTag), typeof(FishingRodTag)})
            {
                CoreFill(CoreObject(drawer.Name, pivot.transform, drawer).GetComponent(drawer), pivot.transform, 1);
            }

            var photoCamera = new GameObject("PhotoCamera", typeof(Camera)).AddComponent<CameraView>();
            Assets.Set(photoCamera, "_center", new GameObject("PhotoCenter").transform);
            photoCamera.gameObject.AddComponent<CameraManager>();
            new GameObject("FileTexture").AddComponent<FileTexture>();
            var preview = new GameObject("Player3dView", typeof(Camera)).AddComponent<Player3dView>();
            CoreFill(preview, preview.transform, 1);

            var hudInterface = Object.FindObjectOfType<UIHudInterface>().transform;
            foreach (var view in new Component[] {CoreObject("EventsMessageView", hudInterface, typeof(RectTransform), typeof(Animator), typeof(Image), typeof(EventsMessageView)).GetComponent<EventsMessageView>(),
                CoreObject("UITextMessage", hudInterface, typeof(RectTransform), typeof(UITextMessage)).GetComponent<UITextMessage>()})
            {
                CoreFill(view, view.transform, 3);
            }

            CoreObject("HudPanelView", Object.FindObjectOfType<UIHudController>().transform, typeof(RectTransform), typeof(HudPanelView));
            Assets.Prefab<UIDragItem>().transform.SetParent(hudInterface, false);

            var context = installer.GetComponent<SceneContext>();
            var photo = installer.gameObject.AddComponent<PhotoModeInstaller>();
            var mode = CoreView<UIPhotoModeView>();
            CoreField<GameObject>(mode, "_move").AddComponent<UIStick>();
            CoreField<GameObject>(mode, "_look").AddComponent<UITouchpad>();
            Assets.Set(photo, "_modeView", mode);
            Assets.Set(photo, "_twoButtonView", CoreView<TwoButtonView>());
            var coins = ScriptableObject.CreateInstance<ShowFreeCoinsPrefabInstaller>();
            Assets.Set(coins, "_freeCoinsPanel", CoreView<ShowFreeCoinsPanel>());
            context.Installers = context.Installers.Append(photo).Append(installer.gameObject.AddComponent<ShowFreeCoinsInstaller>());
            context.ScriptableObjectInstallers = context.ScriptableObjectInstallers.Append(coins);

            Assets.Set(installer, "_stations", Assets.Survival<Stations>("Stations"));
            var arms = Assets.Survival<ArmsData>("ArmsData");
            foreach (var tool in arms.List)
            {
                tool.MeshObject = StandIn.CreatePrefab(tool.Name);
            }

            Assets.Set(installer, "_armsData", arms);
            Assets.Set(installer, "_statusesSettings", Assets.Survival<StatusesSettings>("StatusesSettings"));
            Assets.Set(installer, "_healthRegeneration", Assets.Survival<HealthRegenerationSettings>("HealthRegenerationSettings"));
            Assets.Set(installer, "_characteristicsData", Assets.Survival<CharacteristicsData>("CharacteristicsData"));
            Assets.Set(installer, "_effectsData", Assets.Survival<EffectsData>("EffectsData"));
            Assets.Set(installer, "_itemGenerator", Assets.Survival<ItemGenerator>("ItemGenerator"));
            Assets.Set(installer, "_itemPrefabs", Assets.Survival<ItemPrefabs>("ItemPrefabs"));
            Assets.Set(installer, "_pickables", Assets.Survival<Pickables>("Pickables"));
            Assets.Set(installer, "_startIngridients", Assets.Survival<StartIngridients>("StartIngridients"));
            Assets.Set(installer, "_weaponModels", Assets.Survival<WeaponModels>("WeaponModels"));

            var bonfire = CoreView<UIStationBonfirePanel>();
            var progress = CoreField<UIBonfireProgressContainerDisplay>(bonfire, "_progressDisplay");
            Assets.Set(progress, "_slots", Enumerable.Range(0, 4).Select(i => CoreFill(new UIBonfireProgressContainerDisplay.Slot(), progress.transform, 2)).ToArray());
            Assets.Set(installer, "_bonfirePanel", bonfire);
            Assets.Set(installer, "_statusStoragePanel", CoreView<UIStatusStoragePanel>());
            Assets.Set(installer, "_upgradeStationPanel", CoreView<UIUpgradeStationPanel>());
            Assets.Set(installer, "_statusBar", CoreView<UIHudStatusBar>());
            var controls = CoreView<UIHudControlsPanel>();
            CoreField<GameObject>(controls, "_joystickMove").AddComponent<UIStick>();
            CoreField<GameObject>(controls, "_joystickLook").AddComponent<UITouchpad>();
            Assets.Set(installer, "_controlsPanel", controls);
            var effects = CoreView<UiEffectPanel>();
            CoreField<UiEffect>(effects, "_effectPrefab").gameObject.AddComponent<HintStatusComponent>();
            Assets.Set(installer, "_effectPanel", effects);
            Assets.Set(installer, "_specialOfferIcon", CoreView<SpecialOfferIconPanel>());
            Assets.Set(installer, "_hintStatus", CoreView<HintStatusView>());
            Assets.Set(installer, "_backpackView", CoreTop(CoreView<UIBackpackView>()));
            Assets.Set(installer, "_craftingView", CoreTop(CoreView<UICraftingView>()));
            Assets.Set(installer, "_craftUpgradableView", CoreTop(CoreView<UICraftUpgradableView>()));
            Assets.Set(installer, "_alertPopup", CoreView<UIAlertPopup>());
            Assets.Set(installer, "_alertAttentionPopup", CoreView<UIAlertAttentionPopup>());
            Assets.Set(installer, "_yesNoPopup", CoreView<YesNoPopup>());
            Assets.Set(installer, "_itemsPurchasePopup", CoreView<UIItemsPurchasePopup>());
            Assets.Set(installer, "_videoOrDublonsPopup", CoreView<VideoOrDublonsPopup>());
            Assets.Set(installer, "_noAdvWindow", CoreView<UIInfoWindowNoAdv>());
            Assets.Set(installer, "_updatesAnnounceView", CoreView<UIUpdatesAnnounceView>());
            Assets.Set(installer, "_pauseWindow", CoreView<PauseWindowView>());
            Assets.Set(installer, "_mainBoxOpenView", CoreView<UIMainBoxOpenView>());
            Assets.Set(installer, "_armyBoxOpenView", CoreView<UIArmyBoxOpenView>());
            Assets.Set(installer, "_dublonChestOpenView", CoreView<UIDublonChestOpenView>());
            Assets.Set(installer, "_mainBoxPrizeOpen", CoreView<UIMainBoxPrizeOpen>());
        }

        /// <summary>
        /// A blank UI prefab of the view T, as Assets.Prefab makes one but with rect transforms and
        /// nested: each serialized field of a component type (its base classes' too) gets a child
        /// with that component (a TMP_Text a TextMeshProUGUI), filled the same way when it is one of
        /// the game's, each GameObject field a blank child, a nested serializable class a filled
        /// instance, an array of components four filled children, another list or array an empty one;
        /// a button gets its label.
        /// </summary>
        private static T CoreView<T>() where T : Component
        {
            var view = StandIn.CreatePrefab(typeof(T).Name, typeof(RectTransform), typeof(T)).GetComponent<T>();
            return CoreFill(view, view.transform, 3);
        }

        private static T CoreFill<T>(T target, Transform parent, int depth)
        {
            for (var type = target.GetType(); type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    var kind = field.FieldType == typeof(TMP_Text) ? typeof(TextMeshProUGUI) : field.FieldType;
                    var current = field.GetValue(target);
                    if (!(field.IsPublic || field.IsDefined(typeof(SerializeField), false)) || field.IsNotSerialized || current as Object != null
                        || current != null && !(current is Object))
                    {
                        continue;
                    }

                    if (kind.IsArray && typeof(Component).IsAssignableFrom(kind.GetElementType()) && depth > 0)
                    {
                        var items = System.Array.CreateInstance(kind.GetElementType(), 4);
                        for (var i = 0; i < items.Length; i++)
                        {
                            var item = CoreObject(field.Name + i, parent, typeof(RectTransform), kind.GetElementType());
                            items.SetValue(CoreFill(item.GetComponent(kind.GetElementType()), item.transform, depth - 1), i);
                        }

                        field.SetValue(target, items);
                        continue;
                    }

                    if (kind.IsArray || kind.IsGenericType && kind.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        field.SetValue(target, kind.IsArray ? System.Array.CreateInstance(kind.GetElementType(), 0) : System.Activator.CreateInstance(kind));
                        continue;
                    }

                    if (kind != typeof(GameObject) && !typeof(Component).IsAssignableFrom(kind))
                    {
                        if (kind.IsClass && kind.IsSerializable && kind != typeof(string) && depth > 0 && kind.GetConstructor(System.Type.EmptyTypes) != null)
                        {
                            field.SetValue(target, CoreFill(System.Activator.CreateInstance(kind), parent, depth - 1));
                        }

                        continue;
                    }

                    var child = CoreObject(field.Name, parent, typeof(RectTransform));
                    var value = kind == typeof(GameObject) ? child : typeof(Transform).IsAssignableFrom(kind) ? child.transform : (object) child.AddComponent(kind);
                    field.SetValue(target, value);
                    if (value is MonoBehaviour game && depth > 0 && kind.Namespace?.StartsWith("UnityEngine") != true && kind.Namespace != "TMPro")
                    {
                        CoreFill(game, child.transform, depth - 1);
                    }

                    if (typeof(UISimpleButton).IsAssignableFrom(kind))
                    {
                        CoreObject("Text", child.transform, typeof(RectTransform), typeof(Text));
                    }
                }
            }

            return target;
        }

        /// <summary>
        /// A new object under the parent: a prefab's part when the parent is in a prefab, else a
        /// scene object.
        /// </summary>
        private static GameObject CoreObject(string name, Transform parent, params System.Type[] components)
        {
            var child = StandIn.IsPrefabAsset(parent.gameObject) ? StandIn.CreatePrefab(name, components) : new GameObject(name, components);
            child.transform.SetParent(parent, false);
            return child;
        }

        /// <summary>
        /// A window whose top slot (the status bar's place) shows a background.
        /// </summary>
        private static T CoreTop<T>(T window) where T : Component
        {
            CoreField<Transform>(window, "_top").gameObject.AddComponent<Image>();
            return window;
        }

        /// <summary>
        /// The value of a [SerializeField] field of a prefab, to dress it further.
        /// </summary>
        private static TField CoreField<TField>(object target, string name)
        {
            return (TField) target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }
    }
}
