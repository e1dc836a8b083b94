/*
 * After a full start, a game string still resolves and each skin name token resolves to its
 * display name, so the added strings do not replace the game's own.
 */
using Example;
using RoR2;
using Xunit;

namespace GildedSkins.Tests
{
    public class SkinNameTests
    {
        [Fact]
        public void LoadingTheLanguageKeepsTheGameStringsAndAddsTheSkinNames()
        {
            if (OwnGame.Ran()) return;
            Game.Start(Game.bodies);

            Assert.Equal("Default", Language.GetString("SKIN_DEFAULT"));
            Assert.Equal("Gilded Artificer", Language.GetString("DALLEFEN_SKIN_GILDEDARTIFICERSKIN_NAME"));
            Assert.Equal("Gilded MUL-T", Language.GetString("DALLEFEN_SKIN_GILDEDTOOLBOT_NAME"));
            Assert.Equal("Gilded Samurai", Language.GetString("DALLEFEN_SKIN_GILDEDMERCENARY_NAME"));
            Assert.Equal("Gilded Bandit", Language.GetString("DALLEFEN_SKIN_GILDEDBANDIT_NAME"));
        }
    }
}
