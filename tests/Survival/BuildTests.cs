using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Construct.Controllers;
using Construct.Model;
using Construct.Replace.Signals;
using Containers;
using Installers;
using Containers.Controllers;
using Containers.Models;
using Survival.Components;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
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

        [Fact]
        public void AHammerOnAPieceOpensItsUpgradeWhichRefusesWithoutTheIngredientsAndTakesThemToRebuildOneLevelUp()
        {
            using (new GameRun("Game"))
            {
                GameRun.Frames(5);
                var factory = Scene<ContainersFactory>();
                factory.Cell(factory.Storages["Belt"]).Put(0, new ThingType("Hammer"));
                var inventory = Scene<StackContainer>();
                var rope = new ThingType("Rope");
                inventory.Remove(rope, inventory.Count(rope));
                inventory.Put(new ThingType("Plank"), 2);
                var planks = inventory.Count("Plank");
                var foundation = Scene<Builder>().GetConstructions().Single();
                Object.FindObjectOfType<UIHudBeltPanel>().PressCellButton("Hammer");
                Scene<PlayerLookAt>().Fire(new Vector3(0, 0, 0.2f), 0.2f);
                GameRun.Frames(60);

                Press();
                GameRun.Frames(5);
                var popup = Object.FindObjectOfType<UIConstructionUpgradePopup>();
                Assert.Equal("WOODEN FOUNDATION", popup.transform.Find("_header").GetComponent<Text>().text);
                popup.transform.Find("_upgrade").GetComponent<UISimpleButton>().OnPointerClick(null);
                GameRun.Frames(5);
                Assert.Equal(0, Scene<Builder>().Find(foundation.Uid).Section.Level);
                Assert.Equal(planks, inventory.Count("Plank"));

                inventory.Put(rope, 1);
                popup.transform.Find("_upgrade").GetComponent<UISimpleButton>().OnPointerClick(null);
                GameRun.Frames(5);
                Assert.Equal(1, Scene<Builder>().Find(foundation.Uid).Section.Level);
                Assert.Equal(planks - 2, inventory.Count("Plank"));
                Assert.Equal(0, inventory.Count(rope));
                Assert.False(popup != null && popup.gameObject.activeInHierarchy);
                Assert.Empty(StandIn.Errors);
            }
        }

        [Fact]
        public void ADemolishedFoundationTakesTheChestOnItAndLeavesTheWallItSharesButNeverTheLastFoundation()
        {
            using (new GameRun("Game"))
            {
                GameRun.Frames(5);
                var builder = Scene<Builder>();
                var constructions = Scene<Constructions>();
                var first = builder.GetConstructions().Single();
                var second = builder.Create(constructions.Find("WoodenFoundation"), Air.Ground, Vector3.right, Quaternion.identity);
                var wall = builder.Create(constructions.Find("WoodenWall"), constructions.Find("WoodenWall").Placement, Vector3.right * 0.5f, Quaternion.identity);
                var chest = builder.Create(constructions.Find("ChestNormal"), Air.Center, Vector3.right, Quaternion.identity);
                var destroy = Scene<ConstructionDestroy>();

                destroy.Fire(second);
                GameRun.Frames(1);
                Assert.Equal(new[] {first.Uid, wall.Uid}, builder.GetConstructions().Select(piece => piece.Uid));
                Assert.True(chest == null);
                var saved = Scene<IDataService>().GetObject<BuilderJson>(SettingsPrefs.GetKey("Builder"));
                Assert.Equal(new[] {first.Uid, wall.Uid}, saved.Sections.Select(section => section.Uid));

                destroy.Fire(first);
                Assert.Same(first, builder.Find(first.Uid));
                Assert.Empty(StandIn.Errors);
            }
        }

        [Fact]
        public void ChoosingAChestTurnsThePlayerTowardTheFoundationThatCanHoldItWhereItBecomesAChestStation()
        {
            using (new GameRun("Game"))
            {
                GameRun.Frames(5);
                var builder = Scene<Builder>();
                builder.Create(Scene<Constructions>().Find("WoodenFoundation"), Air.Ground, Vector3.left, Quaternion.identity);

                Scene<CraftBuilding>().Fire(Give("ChestNormal", 1), null, null, null);
                GameRun.Frames(60);
                Assert.Equal(Vector3.left, Object.FindObjectOfType<BuilderPreview>(true).transform.position);
                Press();

                var chest = builder.GetConstructions().Single(piece => piece.Element == "ChestNormal");
                Assert.Equal(Vector3.left, chest.transform.position);
                var station = Scene<StationManager>().FindInstance(chest.GetComponent<UIStationComponent>().Uid);
                Assert.Equal("Chest", station.Kind);
                Assert.NotNull(station.StorageInput);
                Assert.Empty(StandIn.Errors);
            }
        }
    }
}
