/*
 * Creates the game, runs it, and disposes of it once Run returns.
 */
namespace BravoRa.Game
{
    public static class Program
    {
        public static void Main()
        {
            using (BravoRaGame game = new BravoRaGame())
                game.Run();
        }
    }
}
