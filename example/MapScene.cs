/*
 * Builds the Map scene: a camera with a PlayableDirector, an event system, three clickable
 * locations, the map panels under the HUD already in the scene, a video player, a timeline
 * installer and the installer's map assets. Location and MapChild make the locations and their
 * buttons, and Field reads back a button that Location stored so its label can be localized. The
 * three timelines share the three locations' names.
 */
using System.Linq;
using Acme.Gui;
using Acme.Localization.Components;
using Acme.NativeAdvertising;
using Installers;
using Other;
using Survival.Map;
using Survival.Views;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Zenject;

namespace Example
{
    /// <summary>
    /// The Map scene as its scene file would make it: the main camera and the event system, the three locations on
    /// layer "Marker", the panels of the map (markers, side panel with its native ad, the camera panel with its touchpad, the click catcher), the video
    /// played before the game loads, the timelines of the camera flights and their director on the camera and the map's assets.
    /// </summary>
    public static class MapScene
    {
        public static void Build()
        {
            var installer = Scenes.NewScene<MapInstaller>();
            var camera = new GameObject("Main Camera", typeof(Camera)) {tag = "MainCamera"};
            // From (0, 60, -60), a 45 degree downward pitch looks at the origin, where the Raft
            // location sits.
            camera.transform.position = new Vector3(0, 60, -60);
            camera.transform.rotation = Quaternion.Euler(45, 0, 0);
            camera.AddComponent<PlayableDirector>();
            new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));

            var raft = Location<RaftLocationView, UIWorldButton>("Raft", new Vector3(0, 0, 0));
            // Field reads back the button that Location stored in _button, so this line must
            // follow the Location call. The Label child's GameObject then gets both localization
            // components.
            MapChild<Text>(Field<UIWorldButton>(raft, "_button").transform, "Label").gameObject.AddComponent<TextLocalization>().gameObject.AddComponent<UiTextLocalization>();
            Location<BoatLocationView, UISimpleButton>("BoatIsland", new Vector3(40, 0, 20));
            Location<TempleLocationView, UISimpleButton>("Temple", new Vector3(-40, 0, 30));

            // FindObjectOfType needs a UIHudInterface already in the scene; with none it returns
            // null and .transform throws.
            var hud = Object.FindObjectOfType<UIHudInterface>().transform;
            MapChild<LocationsView>(hud, "LocationsView");
            MapChild<UIWorldRaycasterView>(hud, "UIWorldRaycasterView");
            var side = MapChild<SidePanel>(hud, "SidePanel");
            Assets.Set(side, "_prefab", Assets.Prefab<SocialButton>());
            // The social buttons' container is a child of the side panel, and the native banner
            // part is added beside it.
            Assets.Set(side, "_container", MapChild<RectTransform>(side.transform, "Socials"));
            Assets.Part("NativeBanner", side.transform, typeof(RectTransform), typeof(UINativeBannerInject));
            var cameraPanel = MapChild<CameraPanel>(hud, "CameraPanel");
            // The touchpad shares the camera panel's GameObject, and the zoom out and home buttons
            // become its children.
            cameraPanel.gameObject.AddComponent<UITouchpad>();
            Assets.Set(cameraPanel, "_zoomOutButton", MapChild<UISimpleButton>(cameraPanel.transform, "ZoomOut"));
            Assets.Set(cameraPanel, "_homeButton", MapChild<UISimpleButton>(cameraPanel.transform, "Home"));

            var video = new GameObject("MyVideoPlayer").AddComponent<MyVideoPlayer>();
            Assets.Set(video, "_screen", MapChild<RawImage>(video.transform, "Screen").gameObject);
            Assets.Set(video, "_duration", 1f);

            var timelines = ScriptableObject.CreateInstance<TimelinesInstaller>();
            // Timeline is passed as a method group, making one 1.5 second timeline per location
            // name, in the order Raft, BoatIsland, Temple.
            Assets.Set(timelines, "_timelines", new[] {"Raft", "BoatIsland", "Temple"}.Select(Timeline).ToArray());
            var context = installer.GetComponent<SceneContext>();
            context.ScriptableObjectInstallers = context.ScriptableObjectInstallers.Append(timelines);

            var marker = Assets.Prefab<MarkerView>();
            // The marker prefab gets its own Canvas, then it is set on the LocationsDb asset,
            // which in turn goes to the installer.
            marker.gameObject.AddComponent<Canvas>();
            var locations = Assets.Survival<LocationsDb>("LocationsDb");
            Assets.Set(locations, "_markerPrefab", marker);
            Assets.Set(installer, "_locations", locations);
            Assets.Set(installer, "_socialButtons", Assets.Survival<SocialButtonSettings>("SocialButtonSettings"));
            Assets.Set(installer, "_mapView", Assets.Prefab<MapView>());
            Assets.Set(installer, "_announceView", AnnounceView());
            Assets.Set(installer, "_exitFromGameView", Assets.Prefab<UIExitFromGameView>());
            Assets.Set(installer, "_mapEventView", Assets.Prefab<UIMapEventView>());
            Assets.Set(installer, "_sandboxWindow", Assets.Prefab<SandboxWindow>());
        }

        /// <summary>
        /// A location of the map on layer "Marker", with its button as a child.
        /// </summary>
        private static TView Location<TView, TButton>(string name, Vector3 position) where TView : LocationView where TButton : Component
        {
            // The BoxCollider is added along with the view. The Marker layer must exist in the
            // project, since NameToLayer returns -1 otherwise.
            var view = new GameObject(name, typeof(BoxCollider)).AddComponent<TView>();
            view.gameObject.layer = LayerMask.NameToLayer("Marker");
            view.transform.position = position;
            Assets.Set(view, "_button", MapChild<TButton>(view.transform, "Button"));
            return view;
        }

        /// <summary>
        /// The updates announcement prefab (its text is a TextMeshPro label).
        /// </summary>
        private static UIUpdatesAnnounceView AnnounceView()
        {
            var view = StandIn.CreatePrefab("UIUpdatesAnnounceView").AddComponent<UIUpdatesAnnounceView>();
            Assets.Set(view, "_version", PrefabChild<Text>(view, "Version"));
            Assets.Set(view, "_header", PrefabChild<Text>(view, "Header"));
            Assets.Set(view, "_text", PrefabChild<TextMeshProUGUI>(view, "Text"));
            Assets.Set(view, "_close", PrefabChild<UISimpleButton>(view, "Close"));
            Assets.Set(view, "_more", PrefabChild<UISimpleButton>(view, "More"));
            return view;
        }

        private static T PrefabChild<T>(Component parent, string name) where T : Component
        {
            var child = StandIn.CreatePrefab(name, typeof(T));
            child.transform.SetParent(parent.transform, false);
            return child.GetComponent<T>();
        }

        private static TimelineAsset Timeline(string name)
        {
            var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            timeline.name = name;
            timeline.SetDuration(1.5);
            return timeline;
        }

        /// <summary>
        /// Reflection with Instance | NonPublic finds non-public fields declared on the runtime
        /// type, but not private fields of its base classes. A missing name makes GetField return
        /// null, and the call then throws.
        /// </summary>
        private static T Field<T>(object target, string field) where T : class
        {
            return (T) target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
        }

        private static T MapChild<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            // A component of type T already on the new object is reused rather than added again.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }
    }
}
