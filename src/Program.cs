/*
 * Entry point that creates the game, runs it and disposes it on exit.
 */
namespace SilverlightIceBreakers
{
    public static class Program
    {
        static void Main()
        {
            using (var game = new Game1())
                game.Run();
        }
    }
}
