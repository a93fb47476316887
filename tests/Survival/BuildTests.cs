using System.Linq;
using Construct.Controllers;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Survival.Signals;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using Xunit;
using Zenject;
using static Survival.Windows.Panels.HudControlsManager;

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

        private static void Press()
        {
            Scene<PressButton>().Fire(TypeButtons.Action);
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
    }
}
