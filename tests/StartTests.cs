using System.Linq;
using Microsoft.Xna.Framework.Input;
using BravoRa.Engine;
using BravoRa.Engine.Globals;
using BravoRa.Game.GameObjects;
using Xunit;

namespace BravoRa.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsLevel0AndEscapeEndsTheGame()
        {
            Statics_Engine.levelIndex = 0;
            using TestGame game = new TestGame();
            TestGame.SetKey(Keys.Escape, false);
            game.everyFrame = g => TestGame.SetKey(Keys.Escape, g.frames >= 30);

            game.Run();

            TestGame.SetKey(Keys.Escape, false);
            Assert.InRange(game.frames, 31, 40);
            Assert.False(game.IsMouseVisible);
            Assert.Equal(Enums_Engine.EngineState.Exit, Statics_Engine.SystemSettings.gameState);
            var types = BravoRaEngine.objectLibrary.gameObjectList.Select(o => o.GetType()).ToList();
            foreach (var type in new[] { typeof(Human), typeof(ThoughtsAI), typeof(Particle), typeof(WaterPlane), typeof(Arrows), typeof(TriggerPlane), typeof(SkySphere), typeof(GpuObject), typeof(Prop) })
                Assert.Contains(type, types);
        }
    }
}
