using Acme.Gui;
using DefaultNamespace.ModernShop;
using Dublons;
using Dublons.Signals;
using ItemsPurchase;
using Survival.Activities;
using Survival.Controllers;
using Survival.Drawers;
using Survival.Helpers;
using Survival.Models;
using Survival.PhotoMode.Camera;
using Survival.Player3d;
using Survival.Scales;
using Survival.Scales.DataBase;
using Survival.Scales.Statuses;
using Survival.Scales.UI;
using Survival.Signals;
using Survival.SpecialOfferModul;
using Survival.UIController;
using Survival.Views;
using Survival.Views.HintStatus;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Survival.Weapon.Models;
using Survival.Widgets;
using Survival.Windows;
using Survival.Windows.Panels;
using System.Linq;
using UnityEngine;

namespace Installers
{
    /// <summary>
    /// The core of the raft scene: stations and their panels, the player's characteristics and
    /// effects, the HUD and its status bar, the backpack and crafting windows, the popups, dublons,
    /// purchases of missing items, and the offers and ads around them.
    /// </summary>
    public partial class GameInstaller
    {
        [Header("Core")]
        [SerializeField] private Stations _stations;
        [SerializeField] private ArmsData _armsData;
        [SerializeField] private StatusesSettings _statusesSettings;
        [SerializeField] private HealthRegenerationSettings _healthRegeneration;
        [SerializeField] private CharacteristicsData _characteristicsData;
        [SerializeField] private EffectsData _effectsData;
        [SerializeField] private ItemGenerator _itemGenerator;
        [SerializeField] private ItemPrefabs _itemPrefabs;
        [SerializeField] private Survival.Models.Pickables _pickables;
        [SerializeField] private StartIngridients _startIngridients;
        [SerializeField] private WeaponModels _weaponModels;
        [SerializeField] private MovementController.Settings _movement = new MovementController.Settings();
        [SerializeField] private FloatingItemsSpawner.Settings _floatingItems = new FloatingItemsSpawner.Settings();
        [SerializeField] private Things.Models.Recipes _recipes;
        [SerializeField] private HudManager.Settings _hud = new HudManager.Settings();
        [Header("Core windows")]
        [SerializeField] private UIStationBonfirePanel _bonfirePanel;
        [SerializeField] private UIStatusStoragePanel _statusStoragePanel;
        [SerializeField] private UIUpgradeStationPanel _upgradeStationPanel;
        [SerializeField] private UIHudStatusBar _statusBar;
        [SerializeField] private UIHudDamagePanel _damagePanel;
        [SerializeField] private UIHudControlsPanel _controlsPanel;
        [SerializeField] private UIHudBeltPanel _beltPanel;
        [SerializeField] private UiEffectPanel _effectPanel;
        [SerializeField] private SpecialOfferIconPanel _specialOfferIcon;
        [SerializeField] private HintStatusView _hintStatus;
        [SerializeField] private UIBackpackView _backpackView;
        [SerializeField] private UICraftingView _craftingView;
        [SerializeField] private UICraftUpgradableView _craftUpgradableView;
        [SerializeField] private UIAlertPopup _alertPopup;
        [SerializeField] private UIAlertAttentionPopup _alertAttentionPopup;
        [SerializeField] private YesNoPopup _yesNoPopup;
        [SerializeField] private UIItemsPurchasePopup _itemsPurchasePopup;
        [SerializeField] private UIItemPurchseWithVideoPopup _itemPurchaseWithVideoPopup;
        [SerializeField] private VideoOrDublonsPopup _videoOrDublonsPopup;
        [SerializeField] private UIInfoWindowNoAdv _noAdvWindow;
        [SerializeField] private UIUpdatesAnnounceView _updatesAnnounceView;
        [SerializeField] private PauseWindowView _pauseWindow;
        [SerializeField] private UIMainBoxOpenView _mainBoxOpenView;
        [SerializeField] private UIArmyBoxOpenView _armyBoxOpenView;
        [SerializeField] private UIDublonChestOpenView _dublonChestOpenView;
        [SerializeField] private UIMainBoxPrizeOpen _mainBoxPrizeOpen;
        [SerializeField] private UIBankView _bankView;
        [SerializeField] private UIHpAlertView _hpAlertView;
        [SerializeField] private PurchaseDonePopup _purchaseDonePopup;
        [SerializeField] private SpeedUpPopup _speedUpPopup;
        [SerializeField] private UIGoToStatusStoragePopup _goToStatusStoragePopup;
        [SerializeField] private UIItemFindOnMapPopup _itemFindOnMapPopup;
        [SerializeField] private ModernShopBigCellView _modernShopCell;
        [SerializeField] private UIInventoryPanel _inventoryPanel;
        [SerializeField] private UIInventoryInfoPanelNEW _inventoryInfoPanel;
        [SerializeField] private UIInventoryPanelExtendable _dragInventoryPanel;
        [SerializeField] private UIChestPanelExtendable _chestPanel;
        [SerializeField] private UIDropContainerPanel _dropContainerPanel;
        [SerializeField] private UIDropContainerClosedPanel _dropContainerClosedPanel;
        [SerializeField] private ChangeNamePopup _changeNamePopup;
        [SerializeField] private UIBackpackInfoPanel _backpackInfoPanel;
        [SerializeField] private UICraftRecipesStudiedPanel _craftRecipesStudiedPanel;
        [SerializeField] private UICraftStudiedInfoPanel _craftStudiedInfoPanel;
        [SerializeField] private UIManufacturePanel _manufacturePanel;
        [SerializeField] private UIRecipesUpgradablePanel _recipesUpgradablePanel;
        [SerializeField] private UIStationUpgradablePanel _stationUpgradablePanel;
        [SerializeField] private UIFabricPanel _fabricPanel;
        [SerializeField] private UILotteryBoxWindow _lotteryBoxWindow;
        [SerializeField] private UICollectorPanel _collectorPanel;
        [SerializeField] private UIChristmasPanel _christmasPanel;

        private void CoreManagers()
        {
            Container.BindInterfacesAndSelfTo<StationManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<StationManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<Caster>().AsSingle();
            Container.BindInterfacesAndSelfTo<ProcessesManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SelectionManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<DragInventoryManagerExtendable>().AsSingle();
            Container.BindInterfacesAndSelfTo<PickablesManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<FloatingItemsSpawner>().AsSingle();
            Container.BindInterfacesAndSelfTo<MovementController>().AsSingle();
            Container.BindInterfacesAndSelfTo<ActivityController>().AsSingle();
            Container.BindInterfacesAndSelfTo<StationBonfireManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<StationBonfireManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<StatusStorageManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<StatusStorageManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<UpgradeStationManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<UpgradeStationManager.Transitions>().AsSingle();

            Container.BindInterfacesAndSelfTo<CharacteristicsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<CharacteristicFabric>().AsSingle();
            Container.BindInterfacesAndSelfTo<CharacteristicSaveLoad>().AsSingle();
            Container.BindInterfacesAndSelfTo<PlayerLifeController>().AsSingle();
            Container.Bind<PlayerStatus>().FromMethod(x => new PlayerStatus(_statusesSettings.Settings.Select(s => new Status(s)).ToList())).AsSingle();
            Container.BindInterfacesAndSelfTo<EffectsManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<EffectFabric>().AsSingle();
            Container.BindInterfacesAndSelfTo<EffectViewManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<EffectPanelManager>().AsSingle();

            Container.BindInterfacesAndSelfTo<HudManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<HudManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<StatusManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<HealthManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<HudDamageManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<HudControlsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<HudControlsManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<HudBeltManager>().AsSingle();
            Container.Bind<CodePoint<HudControlsManager>>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<HintStatusManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<Player3dManager>().AsSingle();

            Container.BindInterfacesAndSelfTo<BackpackManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<InventoryManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<InventoryInfoManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<InventoryInfoManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<ChangeNamePopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<BackpackInfoManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ChestManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<DropContainerPanelManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<DropContainerClosedManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<DropContainerClosedManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<CraftingStudiedManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<CraftUpgradableManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ManufactureManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<CraftRecipesStudiedManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<CraftStudiedInfoManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<CraftStudiedInfoManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<RecipesUpgradableManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RecipesUpgradableManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<StationUpgradableManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<StationUpgradableManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<FabricManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<LotteryBoxManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<CollectorManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ChristmasManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AlertPopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AlertAttentionPopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<YesNoPopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<NotEnoughSpacePopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ItemsPurchasePopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ItemPurchaseWithVideoPopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ItemPurchaseWithVideoPopupManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<VideoForDublonsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<VideoUnavailablePopup>().AsSingle();
            Container.BindInterfacesAndSelfTo<NoAdvManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<UpdatesAnnounceManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<PauseManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SpecialOfferManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MainBoxOpenManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ArmyBoxOpenManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<DublonChestOpenManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MainBoxPrizeOpenManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SuperboxManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RegularIAPsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<BankManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<HpAlertManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<HpAlertManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<ModernShopPanelManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ModernShopPanelManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<PurchaseDonePopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SpeedUpPopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<GoToStatusStoragePopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<GoToStatusStoragePopupManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<ItemFindOnMapPopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SubscriptionManager>().AsSingle();

            Container.BindInterfacesAndSelfTo<DublonsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ItemsPurchaseManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ItemsPurchaseManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<SpecialOfferStarter>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SpecialOfferStarter.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<SpecialOfferIconManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<InterstitialController>().AsSingle();
            Container.BindInterfacesAndSelfTo<Leaderboard>().AsSingle();
            Container.BindInterfacesAndSelfTo<Nicknames>().AsSingle();
            Container.BindInterfacesAndSelfTo<RedMarkManager>().AsSingle();
        }

        private void CoreWindows()
        {
            BindInterfaceWindow(_bonfirePanel);
            BindInterfaceWindow(_statusStoragePanel);
            BindInterfaceWindow(_upgradeStationPanel);
            BindInterfaceWindow(_statusBar);
            BindInterfaceWindow(_damagePanel);
            BindInterfaceWindow(_controlsPanel);
            BindInterfaceWindow(_beltPanel);
            BindInterfaceWindow(_effectPanel);
            BindInterfaceWindow(_specialOfferIcon);
            BindInterfaceWindow(_hintStatus);
            BindInterfaceWindow(_backpackView);
            BindInterfaceWindow(_craftingView);
            BindInterfaceWindow(_craftUpgradableView);
            BindInterfaceWindow(_alertPopup);
            BindInterfaceWindow(_alertAttentionPopup);
            BindInterfaceWindow(_yesNoPopup);
            BindInterfaceWindow(_itemsPurchasePopup);
            BindInterfaceWindow(_itemPurchaseWithVideoPopup);
            BindInterfaceWindow(_videoOrDublonsPopup);
            BindInterfaceWindow(_noAdvWindow);
            BindInterfaceWindow(_updatesAnnounceView);
            BindInterfaceWindow(_pauseWindow);
            BindInterfaceWindow(_mainBoxOpenView);
            BindInterfaceWindow(_armyBoxOpenView);
            BindInterfaceWindow(_dublonChestOpenView);
            BindInterfaceWindow(_mainBoxPrizeOpen);
            BindInterfaceWindow(_bankView);
            BindInterfaceWindow(_hpAlertView);
            BindInterfaceWindow(_purchaseDonePopup);
            BindInterfaceWindow(_speedUpPopup);
            BindInterfaceWindow(_goToStatusStoragePopup);
            BindInterfaceWindow(_itemFindOnMapPopup);
            BindInterfaceWindow(_inventoryPanel);
            BindInterfaceWindow(_inventoryInfoPanel);
            BindInterfaceWindow(_dragInventoryPanel);
            BindInterfaceWindow(_chestPanel);
            BindInterfaceWindow(_dropContainerPanel);
            BindInterfaceWindow(_dropContainerClosedPanel);
            BindInterfaceWindow(_changeNamePopup);
            BindInterfaceWindow(_backpackInfoPanel);
            BindInterfaceWindow(_craftRecipesStudiedPanel);
            BindInterfaceWindow(_craftStudiedInfoPanel);
            BindInterfaceWindow(_manufacturePanel);
            BindInterfaceWindow(_recipesUpgradablePanel);
            BindInterfaceWindow(_stationUpgradablePanel);
            BindInterfaceWindow(_fabricPanel);
            BindInterfaceWindow(_lotteryBoxWindow);
            BindInterfaceWindow(_collectorPanel);
            BindInterfaceWindow(_christmasPanel);
        }

        private void CoreOthers()
        {
            Container.BindInterfacesAndSelfTo<StatusSignals>().AsSingle();
            Container.BindInterfacesAndSelfTo<TextMessageSignals>().AsSingle();
            Container.BindInterfacesAndSelfTo<DublonSignals>().AsSingle();
            Container.BindInstance(_stations);
            Container.BindInstance(_armsData);
            Container.BindInstance(_statusesSettings);
            Container.BindInstance(_healthRegeneration);
            Container.BindInstance(_characteristicsData);
            Container.BindInstance(_effectsData);
            _itemGenerator.Initialize();
            Container.BindInstance(_itemGenerator);
            Container.BindInterfacesAndSelfTo<ItemPrefabs>().FromInstance(_itemPrefabs);
            Container.BindInstance(_pickables);
            Container.BindInstance(_startIngridients);
            Container.BindInstance(_weaponModels);
            Container.BindInstance(_movement);
            Container.BindInstance(_floatingItems);
            Container.BindInstance(_modernShopCell).WhenInjectedInto<ModernShopPanelManager>();
            // The ingredients take their items from the catalogue the first time the asset is asked for.
            Container.Bind<Things.Models.Recipes>().FromMethod(ctx =>
            {
                _recipes.Initialize(ctx.Container.Resolve<Things.Models.Items>());
                return _recipes;
            }).AsSingle();
            Container.BindInstance(_hud);
            Container.Bind<HudPanelView>().FromComponentInHierarchy().AsSingle();
            Container.Bind<Movement>().FromComponentInHierarchy().AsSingle();
            Container.Bind<ArmsDrawer>().FromComponentInHierarchy().AsSingle();
            Container.Bind<HookDrawer>().FromComponentInHierarchy().AsSingle();
            Container.Bind<FishingDrawer>().FromComponentInHierarchy().AsSingle();
            Container.Bind<Player3dView>().FromComponentInHierarchy().AsSingle();
            Container.Bind<UIDragItem>().FromComponentInHierarchy().AsSingle();
        }
    }
}
