using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Acme.AbTest;
using Acme.Cloud.DataService.Interfaces;
using Quests;
using Quests.UI;
using Save.Models;
using Statistics.Signals;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Xunit;
using Zenject;

namespace Survival.Tests.Survival
{
    public class QuestTests
    {
        /// <summary>
        /// A new player of the A/B test's Test group (the tutorial's quest list) on the raft; or one
        /// whose save awaits the start of this tutorial quest.
        /// </summary>
        private static GameRun NewPlayer(int tutorial = -1)
        {
            var run = new GameRun("Map");
            var data = run.Resolve<IDataService>();
            data.SetInt("acme.AbTest.Group", (int) AbTestGroups.Test);
            if (tutorial >= 0)
            {
                data.SetObject("save.tutorial", new TutorialJson {Index = tutorial});
                data.SetInt("save.tutorial.await.index", tutorial);
            }
            data.Save();
            run.Start("Game");
            GameRun.Frames(5);
            return run;
        }

        private static T Scene<T>()
        {
            return Object.FindObjectOfType<SceneContext>().Container.Resolve<T>();
        }

        private static bool WaitStarted(string uid)
        {
            return StandIn.RunUntil(() => Field<List<QuestEntry>>(Scene<QuestManager>(), "_entries").Any(x => x.Uid == uid), 600);
        }

        private static T Field<T>(object target, string name)
        {
            return (T) target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        /// <summary>
        /// The HUD quest button opens the quest list; the quest's take button is tapped.
        /// </summary>
        private static void Take(string uid)
        {
            Object.FindObjectOfType<UINewHudQuestPanel>().GetComponentInChildren<UISimpleButton>().OnPointerClick(null);
            GameRun.Frames(5);
            var panel = Object.FindObjectsOfType<UIQuestSubPanel>().First(x => Field<UnityEngine.UI.Text>(x, "_description").text == Scene<global::Acme.Localization.Controllers.LocalizationManager>().Get("Quest.Description", uid));
            Field<UISimpleButton>(panel, "_take").OnPointerClick(null);
            GameRun.Frames(5);
            Scene<global::Acme.Gui.Signals.OnBack>().Fire();
            GameRun.Frames(5);
        }

        [Fact]
        public void TheTutorialStartsItsFirstQuestAndMovesOnAtEachDoneQuestAcrossARestart()
        {
            using (var run = NewPlayer())
            {
                Assert.True(WaitStarted("Tutorial01"));
                var statistics = Scene<StatisticsAdd>();
                statistics.Fire("craft.item.Plank", 2);
                statistics.Fire("craft.item.Rope", 1);
                Take("Tutorial01");
                Assert.True(WaitStarted("Tutorial39"));
                Assert.Equal(1, Scene<TutorialManager>().CurrentTutorial());

                run.Start("Game");
                GameRun.Frames(5);
                Assert.Equal("Tutorial39", Scene<TutorialManager>().CurrentTutorialName());
                Scene<StatisticsAdd>().Fire("Take.Wood", 3);
                Take("Tutorial39");
                Assert.True(WaitStarted("Tutorial40"));
                Assert.Equal(2, Scene<TutorialManager>().CurrentTutorial());
                Assert.Equal(2, Scene<TutorialManager>().GetJson().Index);
                Assert.Empty(StandIn.Errors);
            }
        }
    
        [Fact]
        public void TheSwimChainStartsAtTutorialStep14AndEachDoneQuestStartsTheNextAlsoAfterARestart()
        {
            using (var run = NewPlayer(14))
            {
                Assert.True(WaitStarted("Quest_Swim_3"));
                Scene<StatisticsAdd>().Fire("island.arrived", 1);
                Take("Quest_Swim_3");

                run.Start("Game");
                Assert.True(WaitStarted("Quest_Swim_4"));
                Assert.Empty(StandIn.Errors);
            }
        }
    
        [Fact]
        public void TheSceneStepsMeetTheTutorialQuestsAndTutorial13EndsTheTutorial()
        {
            using (NewPlayer())
            {
                Assert.True(WaitStarted("Tutorial01"));
                Assert.NotNull(GameObject.Find("TutorialBox(Clone)"));
            }

            using (NewPlayer(16))
            {
                Assert.True(WaitStarted("Tutorial13"));
                Assert.NotNull(GameObject.Find("TutorialThatchGroup(Clone)"));
                Assert.False(EventQuestStarter.TutorialDone);
                Scene<StatisticsInc>().Fire("player.kill.Shark");
                Take("Tutorial13");
                Assert.True(EventQuestStarter.TutorialDone);
                Assert.Equal(17, Scene<TutorialManager>().CurrentTutorial());
                Assert.Empty(StandIn.Errors);
            }
        }
    }
}
