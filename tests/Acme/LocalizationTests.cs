using Acme.Localization.Components;
using Acme.Localization.Controllers;
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Survival.Tests.Acme
{
    public class LocalizationTests
    {
        [Fact]
        public void LabelShowsTheKeysTextAndFollowsTheLanguage()
        {
            using (var game = new GameRun())
            {
                var label = game.Spawn(typeof(Text), typeof(TextLocalization), typeof(UiTextLocalization));
                label.GetComponent<TextLocalization>().Set("menu", "play");
                GameRun.Frames();
                Assert.Equal("Play", label.GetComponent<Text>().text);

                game.Resolve<ILocalizationLanguage>().NextLanguage();
                Assert.Equal("Играть", label.GetComponent<Text>().text);
                Assert.Equal("Уровень 5", game.Resolve<LocalizationManager>().GetText("hud.level", 5));
            }
        }
    }
}
