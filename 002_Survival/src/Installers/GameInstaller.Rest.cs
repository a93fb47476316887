/*
 * Registers the notification panel, interactables, quests, tutorial and local push services with
 * the scene container, along with their views and data. The quest services can receive the
 * QuestsDatabase, the condition array and QuestSignals, which RestOthers binds. RestManagers,
 * RestWindows and RestOthers run after the enemy part and before the world map in GameInstaller's
 * Install steps.
 */
using EnemyNotificationSystem.Static;
using InteractableDescription.Test;
using InteractableInterface;
using InteractableInterface.StandartView;
using InteractableInterface.View;
using Push.Local;
using Quests;
using Quests.Signals;
using Quests.UI;
using Survival.Views.UIView;
using Survival.Windows.Panels;
using UnityEngine;

namespace Installers
{
    /// <summary>
    /// The rest of the raft scene: the enemy marker, descriptions, the tutorial pointer, quests and
    /// push (ads are in the project context). Dialogs and the description pop-ups have installers
    /// of their own on the scene's context.
    /// </summary>
    public partial class GameInstaller
    {
        /// <summary>
        /// These are inspector-set references and settings for this part. The start-quest string
        /// and the push settings are bound as values, not as scene objects.
        /// </summary>
        [Header("Rest")]
        [SerializeField] private UIStaticENSPanel _ensPanel;
        [SerializeField] private DescriptionBase _descriptionBase;
        [SerializeField] private QuestsDatabase _quests;
        [SerializeField] private UINewQuestsPanel _questsPanel;
        [SerializeField] private UINewHudQuestPanel _hudQuestPanel;
        [SerializeField] private string _tutorialStartQuest;
        /// <summary>
        /// The array starts as an empty array rather than null, so the bound value is an array even
        /// when no condition is listed.
        /// </summary>
        [SerializeField] private Quests.Conditions.AbstractCondition[] _questConditions = new Quests.Conditions.AbstractCondition[0];
        [SerializeField] private LocalPushManager.Settings _pushSettings = new LocalPushManager.Settings();

        private void RestManagers()
        {
            Container.BindInterfacesAndSelfTo<StaticENSManager>().AsSingle();
            // NonLazy builds InteractableManager when the container starts instead of waiting for
            // a class to request it. TutorialManager and RegionQuestLineManager below are built
            // the same way.
            Container.BindInterfacesAndSelfTo<InteractableManager>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<QuestManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<QuestStarter>().AsSingle();
            Container.BindInterfacesAndSelfTo<QuestTextMessage>().AsSingle();
            Container.BindInterfacesAndSelfTo<EventQuestStarter>().AsSingle();
            Container.BindInterfacesAndSelfTo<QuestsNewManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<NewHudQuestManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<TutorialManager>().AsSingle().NonLazy();
            // TutorialManager's settings are built here from the _tutorialStartQuest string and
            // bound as an instance, so TutorialManager can receive them by type.
            Container.BindInstance(new TutorialManager.Settings(_tutorialStartQuest));
            Container.BindInterfacesAndSelfTo<RegionQuestLineManager>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<LocalPushManager>().AsSingle();
            Container.BindInstance(_pushSettings);
        }

        private void RestWindows()
        {
            BindInterfaceWindow(_ensPanel);
            BindInterfaceWindow(_questsPanel);
            BindInterfaceWindow(_hudQuestPanel);
        }

        private void RestOthers()
        {
            Container.BindInstance(_descriptionBase);
            Container.BindInstance(_quests);
            Container.BindInstance(_questConditions);
            Container.BindInterfacesAndSelfTo<QuestSignals>().AsSingle();
            // InteractableView and InteractableSelecterInventory are taken from components already
            // in the scene, with one shared instance each.
            Container.Bind<InteractableView>().FromComponentInHierarchy().AsSingle();
            Container.Bind<InteractableSelecterInventory>().FromComponentInHierarchy().AsSingle();
        }
    }
}
