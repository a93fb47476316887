/*
 * Editor asset that binds the free-coins panel prefab as a window through BindInterfaceWindow; it
 * appears under the "Survival/ShowFreeCoins" create menu.
 */
using Installers;
using UnityEngine;

namespace Survival.ShowFreeCoins
{
    [CreateAssetMenu(menuName = "Survival/" + nameof(ShowFreeCoins), fileName = "ShowFreeCoinsPrefabsInstaller")]
    public class ShowFreeCoinsPrefabInstaller : BaseViewInstaller
    {
        [SerializeField] private ShowFreeCoinsPanel _freeCoinsPanel;

        public override void InstallBindings()
        {
            BindInterfaceWindow<ShowFreeCoinsPanel>(_freeCoinsPanel);
        }
    }
}
