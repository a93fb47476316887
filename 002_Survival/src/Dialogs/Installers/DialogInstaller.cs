/*
 * Registers the dialog feature with the container: the start signal, the dialog window view, both
 * managers, the signal holder and the Dialogs asset set in the inspector.
 */
using Acme.Analytics;
using Acme.Localization.Controllers;
using Dialogs.Managers;
using Dialogs.Signals;
using Dialogs.Views;
using Zenject;

namespace Dialogs.Installers
{
    public class DialogInstaller : global::Installers.BaseMonoInstaller
    {
        [UnityEngine.SerializeField]
        private Dialogs _dialogs;
        
        [UnityEngine.SerializeField]
        private DialogWindowView _dialogView;
        
        protected override void InstallSignals()
        {
            Container.DeclareSignal<DialogSignals.StartDialog>();
        }

        protected override void InstallWindows()
        {
            BindInterfaceWindow(_dialogView);
        }

        protected override void InstallManagers()
        {
            // NonLazy builds the manager when the container is set up, so its constructor
            // subscribes to dialog, statistics, screen and pause events even though nothing asks
            // for it.
            Container.BindInterfacesAndSelfTo<StartDialogManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StartDialogManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<DialogWindowManager>().AsSingle();
        }

        protected override void InstallOthers()
        {
            Container.BindInterfacesAndSelfTo<DialogSignals>().AsSingle();
            // Binds this asset instance, which both managers receive as their Dialogs.
            Container.BindInstance(_dialogs);
        }
    }
}
