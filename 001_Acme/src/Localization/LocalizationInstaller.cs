/*
 * Binds the localization services into the Zenject container. It declares the language-changed
 * signal and binds the data asset that the A/B test manager picks from the configured list,
 * together with that asset's languages. It also binds the language groups and registers the plain
 * provider, language detector and manager as singletons under their interfaces and their own
 * types.
 */
using Zenject;
using Acme.Analytics;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using Acme.AbTest;
using UnityEngine;

namespace Acme.Localization
{
    public class LocalizationInstaller : MonoInstaller
    {
        [Inject]
        private AbTestManager _abTest;
        
        [Header("Settings")]
        [SerializeField]
        private PlainLocalizationData[] _data;

        [SerializeField] private LanguageGroups _groups;

        public override void InstallBindings()
        {
            InstallSignals();
            // Both bindings call GetGroupData, so the languages bound on the next line come from
            // whichever asset it returns there.
            Container.BindInstance(_abTest.GetGroupData(_data));
            Container.BindInstance(_abTest.GetGroupData(_data).Languages);
            Container.BindInstance(_groups);
            Container.BindInterfacesAndSelfTo<PlainLocalizationProvider>().AsSingle();
            Container.BindInterfacesAndSelfTo<LanguageDetector>().AsSingle();
            Container.BindInterfacesAndSelfTo<LocalizationManager>().AsSingle();
        }
        
        private void InstallSignals()
        {
            // The detector, the providers and TextLocalization all share this one signal instance.
            Container.DeclareSignal<LocalizationSignal.OnLanguageChanged>();
        }
    }
}
