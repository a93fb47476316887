using Acme.Gui;
using Construct.Model;
using DamageSystem.HealthBar;
using DropContainers;
using Installers;
using Markers;
using Setting.ScriptableObject;
using Survival;
using Survival.Components;
using Survival.Controllers;
using Survival.Views.PrimitiveView;
using Survival.Views.UIView;
using Survival.Widgets;
using Survival.Ux;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class GameScene
    {
        /// <summary>
        /// The construction part: the wood chips effect, the markers layer of the scene and the
        /// build ghost with its right and wrong materials, the constructions with a blank prefab
        /// each, crates, resources, the health bar prefab, the item log and the construction
        /// upgrade popup.
        /// </summary>
        static partial void Construct(GameInstaller installer)
        {
            var chop = new GameObject("WoodChop").AddComponent<WoodChop>();
            Assets.Set(chop, "_chops", ConstructChild<ParticleSystem>(chop.transform, "Chops"));
            Assets.Set(chop, "_chops2", ConstructChild<ParticleSystem>(chop.transform, "Chops2"));
            ConstructChild<UIHudMarkerView>(Object.FindObjectOfType<UIHudInterface>().transform, "UIHudMarkerView");
            var preview = new GameObject("BuilderPreview").AddComponent<BuilderPreview>();
            Assets.Set(preview, "_right", new Material((Shader) null) {name = "Right"});
            Assets.Set(preview, "_wrong", new Material((Shader) null) {name = "Wrong"});

            var constructions = Assets.Survival<Constructions>("Constructions");
            foreach (var construction in constructions.List)
            {
                Assets.Set(construction, "_prefabs", new[] {ConstructionPrefab(construction.Uid)});
            }

            Assets.Set(installer, "_constructions", constructions);
            Assets.Set(installer, "_graphics", Assets.Survival<GraphicsSetting>("GraphicsSetting"));
            Assets.Set(installer, "_dropContainers", Assets.Survival<DropContainers.Resource.DropContainers>("DropContainers"));
            Assets.Set(installer, "_resources", Assets.Survival<ResourcesDataBase>("Resources"));
            var healthBars = Assets.Prefab<UIHealthBarView>();
            Assets.Set(healthBars, "_healthBarPrefab", Assets.Prefab<UIHealthBarPanel>());
            Assets.Set(installer, "_healthBarView", healthBars);
            Assets.Set(installer, "_console", ConsolePrefab());
            Assets.Set(installer, "_constructionUpgradePopup", Assets.Prefab<UIConstructionUpgradePopup>());
        }

        /// <summary>
        /// The item log: three points, three lines (each a hidden message with icon, label and
        /// background) and the point they start from.
        /// </summary>
        private static UIConsoleView ConsolePrefab()
        {
            var console = StandIn.CreatePrefab("UIConsoleView", typeof(RectTransform), typeof(UIConsoleView)).GetComponent<UIConsoleView>();
            var points = new Transform[3];
            var elements = new System.Collections.Generic.List<UIConsoleElementComponent>();
            for (var i = 0; i < points.Length; i++)
            {
                points[i] = ConsoleChild<RectTransform>(console.transform, "Point" + i);
                var element = ConsoleChild<UIConsoleElementComponent>(console.transform, "Element" + i);
                var message = element.gameObject.AddComponent<SubMessage>();
                Assets.Set(message, "_icon", ConsoleChild<Image>(element.transform, "Icon"));
                Assets.Set(message, "_lable", ConsoleChild<Text>(element.transform, "Lable"));
                Assets.Set(message, "_background", ConsoleChild<Image>(element.transform, "Background"));
                Assets.Set(element, "_message", message);
                element.gameObject.SetActive(false);
                elements.Add(element);
            }

            Assets.Set(console, "_points", points);
            Assets.Set(console, "_elements", elements);
            Assets.Set(console, "_startPoint", ConsoleChild<RectTransform>(console.transform, "StartPoint"));
            return console;
        }

        private static T ConsoleChild<T>(Transform parent, string name) where T : Component
        {
            var child = StandIn.CreatePrefab(name, typeof(RectTransform), typeof(T));
            child.transform.SetParent(parent, false);
            return child.GetComponent<T>();
        }

        /// <summary>
        /// A blank piece with its collider; the crate carries a closed crate's component, the
        /// stations (the bonfire, the chest, the storages, ...) their station's.
        /// </summary>
        private static GameObject ConstructionPrefab(string uid)
        {
            var prefab = StandIn.CreatePrefab(uid, typeof(BoxCollider));
            if (uid.EndsWith("Foundation"))
            {
                // The floor the player stands on, with a ladder at its back edge reaching from the
                // water to just below the feet of one standing on it: a swimmer climbs back by it.
                // The ladder's trigger and controller are on the root, where a preview turns it off.
                prefab.layer = LayerMask.NameToLayer("Foundation");
                var ladder = prefab.AddComponent<BoxCollider>();
                ladder.center = new Vector3(0, -0.35f, -0.55f);
                ladder.size = new Vector3(1, 1.4f, 0.1f);
                ladder.isTrigger = true;
                prefab.AddComponent<LadderController>();
            }
            var station = Assets.Survival<Survival.Models.Stations>("Stations").Find(uid);
            if (station != null)
            {
                prefab.AddComponent<UIStationComponent>().Station = uid;
            }

            if (station != null && station.Kind == "Collector")
            {
                // A collector catches what floats into it.
                prefab.GetComponent<BoxCollider>().isTrigger = true;
                prefab.AddComponent<CollectorController>();
            }

            if (uid == "Crate")
            {
                var crate = prefab.AddComponent<DropContainerComponent>();
                crate.Uid = uid;
                crate.TypeDropContainers = TypeDropContainers.Close;
            }

            return prefab;
        }

        private static T ConstructChild<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }
    }
}
