using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Construct.Controllers;
using Construct.Model;
using Construct.Replace.Signals;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Survival.Components;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using Xunit;
using Zenject;

namespace Survival.Tests.Survival
{
    public class BuildTests
    {
        private static T Scene<T>()
        {
            return Object.FindObjectOfType<SceneContext>().Container.Resolve<T>();
        }

        /// <summary>The inventory cell holding a construction, given to build mode as a craft or a choice would.</summary>
        private static Cell Give(string uid, int amount)
        {
            Scene<StackContainer>().Put(new ThingType(uid), amount);
            return Scene<IStorage>().Cells.First(cell => cell.Contains(uid));
        }

        /// <summary>A tap on the HUD's button named by its field, e.g. "_actionButtons0", "_replaceButton".</summary>
        private static void Tap(string button)
        {
            Object.FindObjectOfType<UIHudControlsPanel>().transform.Find(button).GetComponent<UISimpleButton>().OnPointerClick(null);
        }

        private static void Press()
        {
            Tap("_actionButtons0");
        }

        [Fact]
        public void BuildModeTurnsToAFreeCellBuildsThereAndPaysRefusesItTakenThenAWallGoesBetweenTwoFoundations()
        {
            using (new GameRun("Game"))
            {
                GameRun.Frames(5);
                var builder = Scene<Builder>();
                var foundations = Give("WoodenFoundation", 2);

                Scene<CraftBuilding>().Fire(foundations, null, null, null);
                GameRun.Frames(60);
                var preview = Object.FindObjectOfType<BuilderPreview>(true);
                Assert.True(preview.gameObject.activeSelf);
                Press();

                Assert.Equal(2, builder.GetConstructions().Count(piece => piece.Element == "WoodenFoundation"));
                var built = builder.GetConstructions().Last();
                Assert.Equal(preview.transform.position, built.transform.position);
                Assert.Equal(1, foundations.Quantity);
                Press();
                Assert.Equal(2, builder.GetConstructions().Count);
                Assert.Equal(1, foundations.Quantity);

                Scene<CraftBuilding>().Fire(Give("WoodenWall", 1), null, null, null);
                Scene<PlayerLookAt>().Fire((built.transform.position + Vector3.zero) * 0.5f, 0.2f);
                GameRun.Frames(60);
                Press();
                var wall = builder.GetConstructions().Single(piece => piece.Element == "WoodenWall");
                Assert.True(builder.HasSupport(wall.Section));
                Assert.Equal(0, Scene<StackContainer>().Count("WoodenWall"));
                Assert.False(preview.gameObject.activeSelf);
                Assert.Empty(StandIn.Errors);
            }
        }

        [Fact]
        public void TheReplaceButtonTurnsThePieceBeingPlaced()
        {
            using (new GameRun("Game"))
            {
                GameRun.Frames(5);
                Scene<CraftBuilding>().Fire(Give("WoodenFoundation", 1), null, null, null);
                GameRun.Frames(60);
                var preview = Object.FindObjectOfType<BuilderPreview>(true);
                Assert.Equal(0, Mathf.RoundToInt(preview.transform.eulerAngles.y));

                Tap("_replaceButton");
                GameRun.Frames(1);
                Assert.Equal(90, Mathf.RoundToInt(preview.transform.eulerAngles.y));
                Press();
                Assert.Equal(90, Scene<Builder>().GetConstructions().Last().Section.Angle);
                Assert.Empty(StandIn.Errors);
            }
        }

        [Fact]
        public void TheReplaceButtonMovesAChestWithItsStationLettingThePlayerThroughAndResetPutsAChosenPieceBack()
        {
            using (new GameRun("Game"))
            {
                GameRun.Frames(5);
                var builder = Scene<Builder>();
                var constructions = Scene<Constructions>();
                builder.Create(constructions.Find("WoodenFoundation"), Air.Ground, Vector3.right, Quaternion.identity);
                var chest = builder.Create(constructions.Find("ChestNormal"), Air.Center, Vector3.right, Quaternion.identity);
                var station = Scene<StationManager>().FindInstance(chest.GetComponent<UIStationComponent>().Uid);
                var signals = Scene<ReplaceSignals>();

                Tap("_replaceButton");
                Scene<PlayerLookAt>().Fire(Vector3.right, 0.2f);
                GameRun.Frames(60);
                Press();
                Assert.False(chest.gameObject.activeSelf);
                Scene<PlayerLookAt>().Fire(new Vector3(0, 0, 0.2f), 0.2f);
                GameRun.Frames(60);
                Press();

                Assert.True(chest.gameObject.activeSelf);
                Assert.Equal(Vector3.zero, chest.transform.position);
                Assert.False(chest.GetComponent<Collider>().enabled);
                GameRun.Frames(1);
                Assert.True(chest.GetComponent<Collider>().enabled);
                Assert.Same(station, Scene<StationManager>().FindInstance(chest.GetComponent<UIStationComponent>().Uid));
                var saved = Scene<IDataService>().GetObject<BuilderJson>(SettingsPrefs.GetKey("Builder"));
                Assert.Equal(15, saved.Sections.Single(section => section.Element == "ChestNormal").X);

                Tap("_replaceButton");
                Press();
                Assert.False(chest.gameObject.activeSelf);
                signals.ResetReplace.Fire();
                Assert.True(chest.gameObject.activeSelf);
                Assert.False(Scene<Building>().IsEmpty(Vector3.zero, Air.Center));
                Assert.Empty(StandIn.Errors);
            }
        }
    }
}
