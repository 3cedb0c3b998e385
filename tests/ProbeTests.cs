using SilverlightIceBreakers;
using Xunit;
namespace PegGame.Tests
{
    [Collection("game")]
    public class ProbeTests
    {
        readonly GameFixture game;
        public ProbeTests(GameFixture fixture) { game = fixture; }
        [Fact]
        public void MouseProbe()
        {
            game.Run(() =>
            {
                game.Mouse(300, 200, true); var a = SilverArcade.SilverSprite.Input.Mouse.GetState(); game.Mouse(300, 200, false); var b = SilverArcade.SilverSprite.Input.Mouse.GetState(); game.Mouse(300, 200, true); System.Console.WriteLine("probe " + a + b);
                var s = SilverArcade.SilverSprite.Input.Mouse.GetState();
                System.Console.WriteLine("probe " + s + " " + game.Game.Window.ClientBounds); var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("xdotool", "getmouselocation") { RedirectStandardOutput = true }); System.Console.WriteLine("probe " + p.StandardOutput.ReadToEnd());
                Assert.Equal(300, s.X);
                Assert.Equal(SilverArcade.SilverSprite.Input.ButtonState.Pressed, s.LeftButton);
            });
        }
    }
}
