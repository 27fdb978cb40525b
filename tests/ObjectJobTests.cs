/*
 * Loads small TestGame levels holding one or a few game objects and checks each object's loading,
 * collisions, movement, drawing values and the engine state it changes. Some tests pass a loaded
 * callback to adjust objects or settings right after loading and before any frame runs. Others
 * capture console output to check cues and messages. DrawFX parameters, HUD displays and
 * Statics_Engine settings are read back as shared static state.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using BravoRa.Engine;
using BravoRa.Engine.EventControl;
using BravoRa.Engine.GameObjects;
using BravoRa.Engine.Globals;
using BravoRa.Engine.Utilities;
using BravoRa.Game.GameObjects;
using BravoRa.Stream.ShaderParameters;
using Xunit;

namespace BravoRa.Tests
{
    public class ObjectJobTests
    {
        /// <summary>
        /// Shared by the particle tests, which expect a scale of (3, 3, 3) and a mass of 2 from
        /// these values.
        /// </summary>
        const string ParticleAttributes = "maxScale=\"3\" mass=\"2\" isCollectable=\"false\" isKey=\"false\"";

        /// <summary>
        /// Runs an action with standard output redirected into a string. The finally restores the
        /// previous writer even when the action throws, so later output is not swallowed.
        /// </summary>
        private static string CaptureOutput(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void ThoughtsWalksToItsEventDestinationAndStopsThere()
        {
            using TestGame game = TestGame.Start(TestGame.Hud + TestGame.Object("Human", "p", 1000, 1000)
                + TestGame.Object("Coins", "coin", 1000, 1000, "animated=\"false\"") + TestGame.Object("ThoughtsAI", "t", 1000, 1300)
                + "<event condition=\"triggerCoins\" value=\"1\" object=\"t\" x=\"1150\" y=\"0\" z=\"1300\"/>");
            ThoughtsAI thoughts = TestGame.Find<ThoughtsAI>("t");

            // The coin sits on the human, so it is collected as the level loads and meets the
            // triggerCoins event; up to 600 frames are allowed for the walk.
            for (int i = 0; i < 600 && !thoughts.destinationReached; i++)
                game.Frames(1);
            Assert.True(thoughts.destinationReached);
            Vector3 stop = thoughts.mass.currentPosition;
            Assert.True(Vector3.Distance(stop, new Vector3(1150, 0, 1300)) < 50);
            // A billboard is expected exactly at the stopping point.
            Assert.Contains(game.Billboards, billboard => billboard.Position == stop);

            // Five more frames must not move a walker that has arrived.
            game.Frames(5);
            Assert.Equal(stop, thoughts.mass.currentPosition);

            // A dead walker does not walk.
            thoughts.health = 0;
            // A fresh destination with health 0 still leaves it at the stop.
            thoughts.destination = new Vector3(1400, 0, 1300);
            thoughts.destinationReached = false;
            game.Frames(5);
            Assert.Equal(stop, thoughts.mass.currentPosition);
        }

        [Fact]
        public void HumanFindsItsHudByNameAndRespawnsWhereItIsSent()
        {
            using TestGame game = TestGame.Start("<hud><image name=\"boop\"/><image name=\"success\"/></hud>" + TestGame.Object("Human", "p", 1000, 1000));
            Human human = TestGame.Find<Human>("p");

            // Only the image named success is expected to start, whatever its index in the HUD.
            Assert.False(BravoRaEngine.HUD.imageDisplays[0].stopWatch.IsRunning);
            Assert.True(BravoRaEngine.HUD.imageDisplays[1].stopWatch.IsRunning);

            ((IHuman)human).SetSpawnPoint(new Vector3(1200, 0, 900));
            Assert.Equal(new Vector3(1200, 0, 900), human.mass.currentPosition);
            Assert.Equal(new Vector3(1200, 0, 900), human.spawnPosition);

            // Level 91 is written without TestGame.Hud, and loading the human there is expected to
            // throw ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => TestGame.Start(TestGame.Object("Human", "p", 1000, 1000), 91));
        }

        [Fact]
        public void CoinTouchedByPlayersIsCollectedOnceWithACueForEachLivingHuman()
        {
            // Declared outside so the lambda can assign it while output is captured and it can
            // still be disposed afterwards.
            TestGame game = null;
            string output = CaptureOutput(() => game = TestGame.Start(TestGame.Hud + TestGame.Object("Human", "p", 1000, 1000)
                + TestGame.Object("Human", "dead", 1000, 1000) + TestGame.Object("ThoughtsAI", "t", 1050, 1000)
                + TestGame.Object("Coins", "coin", 1100, 1000, "animated=\"false\""), loaded: () => TestGame.Find<Human>("dead").health = 0));
            using (game)
            {
                // The coin counts once even though two humans and a walker are near it; a single
                // KeyFound line means the dead human gets no cue.
                Assert.Equal(1, Statics_Engine.PlayerSettings.coinsCollected);
                Assert.Equal(1, GameEventHandler.CurrentGameConditions.triggerCoins);
                Assert.Null(TestGame.Find<Coins>("coin"));
                Assert.Single(output.Split('\n'), line => line.Contains("KeyFound"));
            }
        }

        [Fact]
        public void CoinIsPlacedAtItsScaledHeightThenFallsAndSettles()
        {
            Vector3 loaded = Vector3.Zero;
            using TestGame game = TestGame.Start(TestGame.Object("Coins", "coin", 1000, 1000, "animated=\"false\"", y: 5),
                loaded: () => loaded = TestGame.Find<Coins>("coin").mass.currentPosition);
            Coins coin = TestGame.Find<Coins>("coin");
            // Level y=5 is expected at 20, four times the level value, when read in the loaded
            // callback.
            Assert.Equal(20, loaded.Y);

            // 240 frames let it fall and settle within one unit of height zero and of rest.
            game.Frames(240);
            Assert.InRange(coin.mass.currentPosition.Y, -1, 1);
            Assert.InRange(coin.mass.velocity.Y, -1, 1);
        }

        [Fact]
        public void CoinBlendOffsetsAdvanceInDrawAndWrapPastOne()
        {
            using TestGame game = TestGame.Start(TestGame.Object("Coins", "coin", 1000, 1000, "animated=\"false\""));
            Coins coin = TestGame.Find<Coins>("coin");

            float last = 0;
            bool wrapped = false;
            for (int i = 0; i < 1200 && !wrapped; i++)
            {
                // Sleeping 2 ms lets time pass between draws so the offset can advance; the cap of
                // 1200 draws bounds the loop.
                Thread.Sleep(2);
                coin.Draw();
                float offset = ((Vector2)DrawFX.blendTexturePosition1.value).X;
                // Every step must increase until the single drop that marks the wrap, after which
                // the offset starts again near zero.
                wrapped = offset < last;
                Assert.True(wrapped || offset > last);
                last = offset;
            }
            Assert.True(wrapped);
            Assert.True(last <= 0.001f);
        }

        [Fact]
        public void ParticleLoadsItsAttributesAndHurtsPlayersUnlessItIsAKey()
        {
            using TestGame game = TestGame.Start(TestGame.Hud + TestGame.Object("Human", "hurt", 1000, 1000) + TestGame.Object("Particle", "fire", 1000, 1000, ParticleAttributes)
                + TestGame.Object("Human", "safe", 1500, 1000) + TestGame.Object("Particle", "key", 1500, 1000, "maxScale=\"1\" mass=\"1\" isCollectable=\"false\" isKey=\"true\"")
                + TestGame.Object("Human", "finder", 2000, 1000) + TestGame.Object("Particle", "gem", 2000, 1000, "maxScale=\"1\" mass=\"1\" isCollectable=\"true\" isKey=\"false\""));
            Particle fire = TestGame.Find<Particle>("fire");

            // maxScale 3 becomes a uniform scale, and mass 2 becomes the physics mass.
            Assert.Equal(new Vector3(3), fire.mass.scale);
            Assert.Equal(2, fire.mass.mass);
            Assert.Equal("BasicLightingShaderMain", fire.draw.technique);
            Assert.Equal(4, fire.draw.textureList.Count);
            Assert.Equal("ShieldShaderMain", fire.drawBoundingVolume.technique);

            // The fire hurts the human on it, the key particle leaves its human at 100 and stays,
            // and the collectable gem is removed.
            game.Frames(2);
            Assert.True(TestGame.Find<Human>("hurt").health < 100);
            Assert.Equal(100, TestGame.Find<Human>("safe").health);
            Assert.NotNull(TestGame.Find<Particle>("key"));
            Assert.Null(TestGame.Find<Particle>("gem"));
        }

        [Fact]
        public void ParticleSpinsFollowsItsEnergyAndTrailsTenBillboardsAroundIt()
        {
            using TestGame game = TestGame.Start(TestGame.Object("Particle", "fire", 1000, 1000, ParticleAttributes));
            Particle fire = TestGame.Find<Particle>("fire");

            Quaternion rotation = fire.mass.currentRotation;
            // Positive energy selects the hot wind COR and friction, and negative energy the cold
            // COR; comparisons use four decimals.
            fire.mass.energy = 1;
            game.Frames(1);
            Assert.NotEqual(rotation, fire.mass.currentRotation);
            Assert.Equal(Statics_Engine.ParticleSettings.Wind.WIND_HOT_COR, fire.mass.COR, 4);
            Assert.Equal(Statics_Engine.ParticleSettings.Wind.WIND_HOT_FRICTION, fire.mass.dynamicFrictionCoefficient, 4);
            fire.mass.energy = -1;
            game.Frames(1);
            Assert.Equal(Statics_Engine.ParticleSettings.Wind.WIND_COLD_COR, fire.mass.COR, 4);

            // After 12 more frames the trail holds ten billboards, each 10 units from the
            // particle's start (1000, 1000) in the X–Z plane.
            game.Frames(12);
            Assert.Equal(10, game.Billboards.Count);
            foreach (var billboard in game.Billboards)
                Assert.Equal(10, new Vector2(billboard.Position.X - 1000, billboard.Position.Z - 1000).Length(), 2);
        }

        [Fact]
        public void ParticleRollsOnTheTerrainAndComesToRest()
        {
            using TestGame game = TestGame.Start(TestGame.Object("Particle", "fire", 1000, 1000, ParticleAttributes, y: 5),
                loaded: () => TestGame.Find<Particle>("fire").mass.velocity = new Vector3(1, 0, 0));
            Particle fire = TestGame.Find<Particle>("fire");

            // Starting 5 up with velocity 1 along X, it is expected to pass 1000.5, rest with Y
            // between 1.9 and 2.1, and end with X velocity near zero after 350 frames.
            game.Frames(350);
            Assert.True(fire.mass.currentPosition.X > 1000.5f);
            Assert.InRange(fire.mass.currentPosition.Y, 1.9f, 2.1f);
            Assert.InRange(fire.mass.velocity.X, -0.01f, 0.01f);
        }

        [Fact]
        public void WaterSendsAHumanBackToTheLastSpawnPointButNotAWalker()
        {
            TestGame game = null;
            string output = CaptureOutput(() =>
            {
                // The last spawn point is set in the loaded callback, before the two frames in
                // which the human enters the water.
                game = TestGame.Start(TestGame.Hud + TestGame.Object("Human", "p", 600, 600) + TestGame.Object("ThoughtsAI", "t", 650, 600)
                    + TestGame.Object("WaterPlane", "lake", 600, 600, "scale=\"200,1,200\""),
                    loaded: () => Statics_Engine.PlayerSettings.lastSpawnPoint = new Vector3(1000, 0, 1000));
                game.Frames(2);
            });
            using (game)
            {
                // Only X and Z are compared. The walker, also in the water, keeps X at 650.
                Vector3 human = TestGame.Find<Human>("p").mass.currentPosition;
                Assert.Equal(new Vector2(1000, 1000), new Vector2(human.X, human.Z));
                Assert.Contains("Player either drowned or was eaten by sharks", output);
                Assert.Equal(650, TestGame.Find<ThoughtsAI>("t").mass.currentPosition.X);
            }
        }

        [Fact]
        public void CheckpointRecordsTheHumanInLevelZeroAndTheWalkerLater()
        {
            using TestGame game = TestGame.Start(TestGame.Hud + TestGame.Object("Human", "p", 1000, 1000) + TestGame.Object("Arrows", "4", 1000, 1050, "toDraw=\"true\"")
                + TestGame.Object("ThoughtsAI", "t", 2000, 2000) + TestGame.Object("Arrows", "7", 2000, 2000, "toDraw=\"false\""),
                loaded: () => Statics_Engine.levelIndex = 0);
            Arrows four = TestGame.Find<Arrows>("4");

            // Arrow 4 is near the human in level 0, so loading records its position as the spawn
            // point and its name, read as a number, as the last node.
            Assert.Equal(four.mass.currentPosition, Statics_Engine.PlayerSettings.lastSpawnPoint);
            Assert.Equal(4, GameEventHandler.CurrentGameConditions.lastNodeVisited);

            // In a later level, the walker reaching arrow 7 sets node 7 but leaves the spawn point
            // alone; with toDraw false, that arrow's matrix stays the default.
            Statics_Engine.levelIndex = 5;
            game.Frames(1);
            Assert.Equal(7, GameEventHandler.CurrentGameConditions.lastNodeVisited);
            Assert.Equal(four.mass.currentPosition, Statics_Engine.PlayerSettings.lastSpawnPoint);
            Assert.Equal(new Matrix(), TestGame.Find<Arrows>("7").draw.matrix);

            // An arrow name that is not a number is expected to fail with FormatException.
            Assert.Throws<FormatException>(() => TestGame.Start(TestGame.Object("Arrows", "north", 1000, 1000, "toDraw=\"true\""), 91));
        }

        [Fact]
        public void TriggerPlaneMovesToTheNextChallengeOnce()
        {
            // Captured in the loaded callback, before the collision removes the gate from the
            // object list.
            TriggerPlane gate = null;
            using TestGame game = TestGame.Start("<terrain size=\"2500\" scale=\"4\" height=\"0\" propSurfaceTension=\"50\" particleSurfaceTension=\"50\">"
                + "<mod x=\"1500\" z=\"1000\" radius=\"40\" height=\"6\"/></terrain>" + TestGame.Hud
                + TestGame.Object("Human", "p", 1000, 1000) + TestGame.Object("TriggerPlane", "gate", 1000, 1000, "scale=\"300,1,300\""),
                loaded: () =>
                {
                    gate = TestGame.Find<TriggerPlane>("gate");
                    Statics_Engine.GameSettings.isProblemFinished = true;
                });

            Assert.DoesNotContain(gate, BravoRaEngine.objectLibrary.gameObjectList);
            Assert.Equal("", BravoRaEngine.HUD.textDisplays[0].text);
            // The mod raised cell (375, 250), from 1500 / 4 and 1000 / 4, by 6. It reads 3 after
            // the gate, and ReverseTerrainMod(5) lowers it by only the remaining 3, to 0.
            Assert.Equal(3, BravoRaEngine.objectLibrary.terrain.GetTerrainHeight(375, 250));
            MajikWand.ReverseTerrainMod(5);
            Assert.Equal(0, BravoRaEngine.objectLibrary.terrain.GetTerrainHeight(375, 250));
            // The challenge advances to 2, and the finished flag is reset.
            Assert.Equal(2, Statics_Engine.GameSettings.currentChallengeNumber);
            Assert.False(Statics_Engine.GameSettings.isProblemFinished);

            // A second collision does not advance the challenge again.
            gate.ObjectCollisionResponse(TestGame.Find<Human>("p"), Vector3.Zero, BravoRaEngine.objectLibrary);
            Assert.Equal(2, Statics_Engine.GameSettings.currentChallengeNumber);
        }

        [Fact]
        public void TriggerPlaneAtTheLastChallengeLoadsTheNextLevelOrExits()
        {
            string human = TestGame.Hud + TestGame.Object("Human", "p", 1000, 1000);
            // Level 93 places the gate away from the human, and level 94 is removed so that
            // finishing level 93 has no next level.
            TestGame.WriteLevel(93, human + TestGame.Object("TriggerPlane", "gate", 1500, 1500, "scale=\"300,1,300\""));
            File.Delete(Path.Combine(AppContext.BaseDirectory, "Content", "_levels", "level94.xml"));
            using TestGame game = TestGame.Start(human + TestGame.Object("TriggerPlane", "gate", 1000, 1000, "scale=\"300,1,300\""), 92,
                () => Statics_Engine.GameSettings.currentChallengeNumber = 3);

            // Challenge 3 is the last, so the gate on the human in level 92 loads level 93 in the
            // Stage state.
            game.Frames(2);
            Assert.Equal(93, Statics_Engine.levelIndex);
            Assert.Equal(Enums_Engine.EngineState.Stage, Statics_Engine.SystemSettings.gameState);

            // Moving the gate onto the human finishes level 93; with no level 94 the engine is
            // expected to exit.
            TestGame.Find<TriggerPlane>("gate").mass.currentPosition = new Vector3(1000, 0, 1000);
            game.Frames(3);
            Assert.Equal(Enums_Engine.EngineState.Exit, Statics_Engine.SystemSettings.gameState);
            Assert.True(game.ExitRequested);
        }

        [Fact]
        public void SkySphereLoadsBothTexturesFollowsThePlayerGrowsAndTurns()
        {
            using TestGame game = TestGame.Start(TestGame.Hud + TestGame.Object("Human", "p", 1000, 1000) + TestGame.Object("SkySphere", "sky", 1250, 1250)
                + "<object type=\"SkySphere\" name=\"bare\" x=\"0\" y=\"0\" z=\"0\" texture=\"Content/_textures/sky\"/>");
            SkySphere sky = TestGame.Find<SkySphere>("sky");
            Quaternion rotation = sky.mass.currentRotation;
            game.Frames(2);

            // The bare sky, with only a texture attribute, is expected to be dropped. The full one
            // takes two textures, centres on the player, scales to 2000 and rotates.
            Assert.Null(TestGame.Find<SkySphere>("bare"));
            Assert.Equal(2, sky.draw.textureList.Count);
            Assert.Equal(TestGame.Find<Human>("p").mass.currentPosition, sky.mass.currentPosition);
            Assert.Equal(new Vector3(2000), sky.mass.scale);
            Assert.NotEqual(rotation, sky.mass.currentRotation);
        }

        [Fact]
        public void GpuObjectDrawsShinyWithScaleRotationAndTranslation()
        {
            using TestGame game = TestGame.Start(TestGame.Object("GpuObject", "statue", 700, 1300, "scale=\"2,3,4\""));
            GpuObject statue = TestGame.Find<GpuObject>("statue");

            Assert.Equal(7000f, DrawFX.shininess.value);
            // The matrix is scale, then rotation, then translation in XNA's row-vector order, so
            // scaling happens about the object's own origin.
            Assert.Equal(Matrix.CreateScale(2, 3, 4) * Matrix.CreateFromQuaternion(statue.mass.currentRotation) * Matrix.CreateTranslation(statue.mass.currentPosition), statue.draw.matrix);
        }

        [Fact]
        public void PropSphereSitsHalfItsHeightAboveIt()
        {
            BoundingSphere sphere = new BoundingSphere();
            using TestGame game = TestGame.Start(TestGame.Object("Prop", "crate", 1300, 700, "scale=\"4,6,4\""),
                loaded: () => sphere = TestGame.Find<Prop>("crate").mass.boundingVolume.sphere.Value);

            // With y at 0 and a height of 6, the sphere centre is expected 3 up and the radius 6.
            Assert.Equal(new Vector3(1300, 3, 700), sphere.Center);
            Assert.Equal(6, sphere.Radius);
        }
    }
}
