/*
 * Asset installer that supplies its timeline array to injection.
 */
using UnityEngine;
using UnityEngine.Timeline;
using Zenject;

namespace Survival.Map {
    [CreateAssetMenu(menuName = "Timeline/Installer", fileName = "TimelinesInstaller")]
    public class TimelinesInstaller : ScriptableObjectInstaller {
        [SerializeField]
        private TimelineAsset[] _timelines;

        public override void InstallBindings() {
            // Only MapCameraManager can receive this array; other injection targets do not get it.
            Container.BindInterfacesAndSelfTo<TimelineAsset[]>().FromInstance(_timelines).WhenInjectedInto<MapCameraManager>();
        }
    }
}
