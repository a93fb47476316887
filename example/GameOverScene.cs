/*
 * Builds the GameOver scene's installer: statuses settings, an audio mixer, the statistics window,
 * the respawn window and an alert popup. The respawn window's button and panel arrays are sized
 * from the settings' RespawnsSettings, so their lengths follow that asset.
 */
using System.Linq;
using Installers;
using Survival.GameOver;
using Survival.Models;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.Audio;

namespace Example
{
    /// <summary>
    /// The GameOver scene as its scene file would make it: the statistics window and the respawn
    /// window (one button and one panel for each respawn kind of StatusesSettings).
    /// </summary>
    public static class GameOverScene
    {
        public static void Build()
        {
            var installer = Scenes.NewScene<GameOverInstaller>();
            var settings = Assets.Survival<StatusesSettings>("StatusesSettings");
            Assets.Set(installer, "_statusesSettings", settings);
            Assets.Set(installer, "_audioMixer", new AudioMixer());
            Assets.Set(installer, "_statisticsWindow", Assets.Prefab<StatisticsWindowView>());

            var respawn = Assets.Prefab<RespawnWindowView>();
            var count = settings.RespawnsSettings.Length;
            // Index i pairs Button i with Panel i. Two respawn settings give Button0, Button1,
            // Panel0 and Panel1; no settings give two empty arrays.
            Assets.Set(respawn, "_respawnButtons", Enumerable.Range(0, count).Select(i => Part<ButtonWithCost>(respawn, "Button" + i)).ToArray());
            Assets.Set(respawn, "_respawnPanels", Enumerable.Range(0, count).Select(i => Part<RespawnPanelView>(respawn, "Panel" + i)).ToArray());
            Assets.Set(installer, "_respawnWindow", respawn);
            Assets.Set(installer, "_alertAttentionPopup", Assets.Prefab<UIAlertAttentionPopup>());
        }

        /// <summary>
        /// Each part is its own prefab, renamed and parented under the window while keeping its
        /// local transform.
        /// </summary>
        private static T Part<T>(Component parent, string name) where T : Component
        {
            var part = Assets.Prefab<T>();
            part.name = name;
            part.transform.SetParent(parent.transform, false);
            return part;
        }
    }
}
