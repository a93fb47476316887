using System.Linq;
using Installers;
using Survival.Hints;
using Survival.Views;
using Survival.Views.UIView;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Example
{
    /// <summary>
    /// The Splash scene as its scene file would make it: the splash screen (version label and
    /// loader, it loads Map), the hint line, and SubscriptionInstaller beside the scene's installer.
    /// </summary>
    public static class SplashScene
    {
        public static void Build()
        {
            var installer = Scenes.NewScene<SplashInstaller>();
            AddInstaller<SubscriptionInstaller>(installer);
            Assets.Set(installer, "_hints", Assets.Survival<Hints>("Hints"));
            var alert = Assets.Prefab<UIAlertPopup>();
            StandIn.CreatePrefab("Label", typeof(Text)).transform.SetParent(alert.transform.Find("_okButton"), false);
            Assets.Set(installer, "_alertPopup", alert);

            Object.Instantiate(Assets.Prefab<SplashScreenView>()).name = "SplashScreenView";
            Object.Instantiate(Assets.Prefab<HintView>()).name = "HintView";
        }

        /// <summary>
        /// One more installer on the scene's context, after the scene's own.
        /// </summary>
        private static T AddInstaller<T>(MonoInstaller installer) where T : MonoInstaller
        {
            var context = installer.GetComponent<SceneContext>();
            var added = context.gameObject.AddComponent<T>();
            context.Installers = context.Installers.Append(added).ToArray();
            return added;
        }
    }
}
