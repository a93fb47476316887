/*
 * Controls the popup for sailing to a chosen anchor. Open records the anchor and fills the view
 * with the anchor's localized name and description, its food and water cost against the player's
 * hunger and thirst, and the trip time. Confirming checks those values, deducts the cost, starts
 * the move, and closes both this popup and the map panel. From construction on it also listens for
 * quest steps and makes the OK button flash when the current step is an anchor step.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.Models;
using Quests;
using Quests.Signals;
using Survival.Scales;
using Survival.Scales.Interfaces;
using DefaultNamespace.Survival.StopTraining;

namespace Survival.GlobalMap.MapView.PopWindows {
    public class AnchorSwimManager : AbstractWindowManager, IPopUp, IOpen<int> {

        private readonly AnchorSwimWindow _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localizationManager;
        private readonly GlobalMapManager _globalMapManager;
        private readonly MapPanelManager _mapWindowInterfaceManager;
        private readonly QuestSignals _questSignals;
        private readonly QuestsDatabase _quests;
        private readonly StopTrainingManager _stopTrainingManager;
        private readonly AnchorRequired _anchorRequired;
        private readonly PlayerStatus _playerStatus;
        private readonly ICharacteristicManager _characteristicsManager;
        /// <summary>
        /// Set by Open and read by OnClick when the player confirms.
        /// </summary>
        private int _anchor;

        public AnchorSwimManager(AnchorSwimWindow view, OnBack onBack, LocalizationManager localizationManager, 
            GlobalMapManager globalMapManager, MapPanelManager mapWindowInterfaceManager, QuestSignals questSignals, QuestsDatabase quests, 
            StopTrainingManager stopTrainingManager, AnchorRequired anchorRequired, 
            ICharacteristicManager characteristicsManager, PlayerStatus playerStatus) 
            : base(view) {
            _view = view;
            _onBack = onBack;
            _localizationManager = localizationManager;
            _globalMapManager = globalMapManager;
            _mapWindowInterfaceManager = mapWindowInterfaceManager;
            _questSignals = questSignals;
            _quests = quests;
            _stopTrainingManager = stopTrainingManager;
            _anchorRequired = anchorRequired;
            _playerStatus = playerStatus;
            _characteristicsManager = characteristicsManager;
            
            _questSignals.QuestStepStart.Listen(OnQuestStepStart);
        }
        public override void Listen() {
            _view.Listen(OnClose, OnClick);
        }
        private void OnClose() {
            _onBack.Fire();
        }
        public void SetDescription(int anchor) {
            // When the region name lookup returns the text "Exception", falls back to the generic
            // anchor label followed by the number, such as the word for anchor and then 4.
            string name = _localizationManager.Get("Region", $"{anchor}.Name") != "Exception"
                ? _localizationManager.Get("Region", $"{anchor}.Name")
                : $"{_localizationManager.Get("MapWindow", "Anchor")} {anchor}";

            string desc = _localizationManager.Get("Region", $"{anchor}.Description");
            _view.SetDescriptions(name, desc);
        }

        private void OnClick() {
            AnchorRequiredModel.Requirement requirement = _anchorRequired.GetRequirements(_anchor);

            // Refuses only when a need exceeds the player's value, so an exact match passes: Food
            // 3 against hunger 3 is allowed.
            if (requirement.Food > _playerStatus.Hunger.Value || requirement.Water > _playerStatus.Thirst.Value) {
                return;
            }
            
            // The cost is applied as an increment of the negative amount. The same ChangesData is
            // reused for thirst once its Value is replaced.
            ChangesData changesData = new ChangesData(Survival.Scales.DataBase.EffectType.increment, 0, -requirement.Food, string.Empty);
            _characteristicsManager.Change(_playerStatus.Hunger.Uid, changesData);
            changesData.Value = -requirement.Water;
            _characteristicsManager.Change(_playerStatus.Thirst.Uid, changesData);
                
            OnSwim();
        }

        private void OnSwim() {
            UnityEngine.Debug.Log("swim to anchor!!!");
            // Starts the move first, then backs out of the popup and closes the map panel.
            _globalMapManager.MoveToAnchor(_anchor);
            OnClose();
            _mapWindowInterfaceManager.Close();
        }

        public void Open(int anchor) {
            _anchor = anchor;
            SetDescription(anchor);

            AnchorRequiredModel.Requirement requirement = _anchorRequired.GetRequirements(anchor);
            _view.SetCost(requirement.Food, requirement.Water, _playerStatus.Hunger.Value, _playerStatus.Thirst.Value);
            
            _view.SetTime(_globalMapManager.GetAnchorTripTime(anchor));
        }

        private void OnQuestStepStart(string questName, int step) {
            if(_stopTrainingManager.IsStop) {
                _view.SetFlashButton(false);
                return;
            }

            Quest q = _quests.Get(questName);

            // Flashing goes off for an unknown quest, a step index past its list, or a step whose
            // type isn't Anchor. While training is stopped it is always off.
            if (q == null || q.QuestTypes.Count == 0 || step >= q.QuestTypes.Count || 
                q.QuestTypes[step].Type != Quest.Type.Anchor) {
                _view.SetFlashButton(false);

                return;
            }

            _view.SetFlashButton(true);
        }
    }
}
