/*
 * Runs the game on level 0 for thirty frames and checks that it reaches the stage with its object
 * types loaded, then holds Escape for two frames and checks that the engine exits.
 */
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
            // The level index and coin count are static and outlive earlier tests, so they are
            // reset before the game is built.
            Statics_Engine.levelIndex = 0;
            Statics_Engine.PlayerSettings.coinsCollected = 0;
            using TestGame game = new TestGame();
            TestGame.SetKey(Keys.Escape, false);
            game.Frames(30);

            Assert.False(game.IsMouseVisible);
            Assert.Equal(Enums_Engine.EngineState.Stage, Statics_Engine.SystemSettings.gameState);
            var types = BravoRaEngine.objectLibrary.gameObjectList.Select(o => o.GetType()).ToList();
            foreach (var type in new[] { typeof(Human), typeof(ThoughtsAI), typeof(Particle), typeof(WaterPlane), typeof(Arrows), typeof(TriggerPlane), typeof(SkySphere), typeof(GpuObject), typeof(Prop) })
                Assert.Contains(type, types);
            Assert.Equal(1, Statics_Engine.PlayerSettings.coinsCollected);

            // Escape is held across two frames, then released so that the shared key list does not
            // carry into later tests.
            TestGame.SetKey(Keys.Escape, true);
            game.Frames(2);
            TestGame.SetKey(Keys.Escape, false);
            Assert.Equal(Enums_Engine.EngineState.Exit, Statics_Engine.SystemSettings.gameState);
            Assert.True(game.ExitRequested);
        }
    }
}
