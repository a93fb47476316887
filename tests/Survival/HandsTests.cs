using System.Linq;
using Containers;
using Containers.Controllers;
using Survival.Drawers;
using Survival.Views.Panels;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Survival.Tests.Survival
{
    public class HandsTests
    {
        private static T Scene<T>()
        {
            return Object.FindObjectOfType<SceneContext>().Container.Resolve<T>();
        }

        /// <summary>Puts items into the belt cells from the first, as the player's saved belt would hold them.</summary>
        private static IStorage Belt(params string[] items)
        {
            var factory = Scene<ContainersFactory>();
            var belt = factory.Storages["Belt"];
            var cells = factory.Cell(belt);
            for (var i = 0; i < items.Length; i++)
            {
                cells.Put(i, new ThingType(items[i]));
            }

            return belt;
        }

        private static string ActionIcon()
        {
            var icon = Object.FindObjectOfType<UIControlButton>().transform.Find("_icon").GetComponent<Image>().sprite;
            return icon == null ? null : icon.name;
        }

        [Fact]
        public void ATapOnABeltCellSelectsItDrawsItsItemAndShowsItOnTheActionButton()
        {
            using (new GameRun("Game"))
            {
                GameRun.Frames(5);
                var belt = Belt("Axe", "Hook");
                var panel = Object.FindObjectOfType<UIHudBeltPanel>();

                panel.PressCellButton("Hook");
                GameRun.Frames(2);
                Assert.True(belt.Cells[1].Selected);
                Assert.Equal("Hook", Object.FindObjectOfType<ArmsDrawer>().Current.name.Replace("(Clone)", ""));
                Assert.Equal("Hook", ActionIcon());

                panel.PressCellButton(0);
                GameRun.Frames(2);
                Assert.True(belt.Cells[0].Selected);
                Assert.False(belt.Cells[1].Selected);
                Assert.Equal("Axe", Object.FindObjectOfType<ArmsDrawer>().Current.name.Replace("(Clone)", ""));

                panel.PressCellButton(3);
                GameRun.Frames(2);
                Assert.Null(belt.Selected);
                Assert.Null(Object.FindObjectOfType<ArmsDrawer>().Current);
                Assert.Null(ActionIcon());
                Assert.Empty(StandIn.Errors);
            }
        }
    }
}
