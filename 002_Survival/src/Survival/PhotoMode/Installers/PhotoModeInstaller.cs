/*
 * Zenject bindings for photo mode. The managers are bound as singletons under their interfaces and
 * their own types, CameraManager and FileTexture are taken from the scene hierarchy, and the two
 * window views are built through factories.
 */
using Acme.Gui;
using Survival.PhotoMode.Camera;
using Survival.PhotoMode.Helper;
using Zenject;
using UnityEngine;
using Survival.PhotoMode.View;

namespace Survival.PhotoMode.Installers
{
	public class PhotoModeInstaller : MonoInstaller
	{
		[SerializeField] private UIPhotoModeView _modeView;
		[SerializeField] private TwoButtonView _twoButtonView;

		public override void InstallBindings()
		{
			Container.BindInterfacesAndSelfTo<PhotoModeManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<PhotoModeManager.Transitions>().AsSingle();
			Container.BindInterfacesAndSelfTo<TwoButtonManager>().AsSingle();
			Container.Bind<CameraManager>().FromComponentInHierarchy().AsSingle();
			Container.Bind<FileTexture>().FromComponentInHierarchy().AsSingle();

			BindInterfaceWindow(_modeView);
			BindInterfaceWindow(_twoButtonView);
		}

		/// <summary>
		/// The prefab is deactivated and injected only into UiInterfaceFactory&lt;T&gt;. Every
		/// other consumer of T gets the single instance that factory builds.
		/// </summary>
		private void BindInterfaceWindow<T>(T prefab) where T : Object
		{
			if (prefab is MonoBehaviour)
			{
				(prefab as MonoBehaviour).gameObject.SetActive(false);
			}
			Container.Bind<T>().FromMethod(x => prefab).WhenInjectedInto<UiInterfaceFactory<T>>();
			Container.Bind<T>()
				.FromFactory<UiInterfaceFactory<T>>()
				.AsSingle();
		}
		
		/// <summary>
		/// Same pattern as above, with UiControllerFactory&lt;T&gt; building the instance.
		/// </summary>
		private void BindControllWindow<T>(T prefab) where T : Object
		{
			if (prefab is MonoBehaviour)
			{
				(prefab as MonoBehaviour).gameObject.SetActive(false);
			}
			Container.Bind<T>().FromMethod(x => prefab).WhenInjectedInto<UiControllerFactory<T>>();
			Container.Bind<T>()
				.FromFactory<UiControllerFactory<T>>()
				.AsSingle();
		}
	}
}
