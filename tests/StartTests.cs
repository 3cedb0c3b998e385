/*
 * Checks that the game starts with an 800×600 back buffer, every public static resource field of
 * ContentLoader set, and both UpdateManager handlers assigned.
 */
using System.Reflection;
using SilverlightIceBreakers;
using Xunit;

namespace PegGame.Tests
{
    [Collection("game")]
    public class StartTests
    {
        private readonly GameFixture game;

        public StartTests(GameFixture fixture)
        {
            game = fixture;
        }

        [Fact]
        public void GameStartsInAnEightHundredBySixHundredWindowWithEveryResourceLoaded()
        {
            game.Run(() =>
            {
                Assert.Equal(800, game.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(600, game.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                // Array fields must have no null element; literal fields are constants and have no
                // loaded value, so they are skipped.
                foreach (FieldInfo field in typeof(ContentLoader).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.FieldType.IsArray)
                        Assert.All((object[])field.GetValue(null), Assert.NotNull);
                    else if (!field.IsLiteral)
                        Assert.True(field.GetValue(null) != null, field.Name);
                }
                // The first board map is as wide as the window.
                Assert.Equal(800, ContentLoader.board_maps[0].Width);
                Assert.NotNull(UpdateManager.Instance().Update);
                Assert.NotNull(UpdateManager.Instance().Draw);
            });
        }
    }
}
