/*
 * Builds small TestGame levels from XML strings and checks event conditions, the following camera,
 * walker spawning and steering, skipping of bad objects, and the physics mass. The tests set
 * static engine state directly, such as GameEventHandler conditions and Statics_Engine settings,
 * then step frames and read objects back through TestGame.Find.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using BravoRa.Engine;
using BravoRa.Engine.EventControl;
using BravoRa.Engine.GameObjects;
using BravoRa.Engine.Globals;
using BravoRa.Game.GameObjects;
using BravoRa.Stream;
using Xunit;

namespace BravoRa.Tests
{
    public class EngineJobTests
    {
        [Fact]
        public void EventsSendTheWalkerOnceTheirConditionIsReached()
        {
            using TestGame game = TestGame.Start(TestGame.Object("ThoughtsAI", "w", 1000, 1000)
                + "<event condition=\"triggerCoins\" value=\"2\" object=\"w\" x=\"1200\" y=\"0\" z=\"1000\"/>"
                + "<event condition=\"lastNodeVisited\" value=\"3\" object=\"w\" x=\"800\" y=\"0\" z=\"1000\"/>");
            ThoughtsAI walker = TestGame.Find<ThoughtsAI>("w");

            // One coin is below the event's value of 2, so the walker's destination stays at its
            // zero default.
            GameEventHandler.CurrentGameConditions.triggerCoins = 1;
            game.Frames(1);
            Assert.Equal(Vector3.Zero, walker.destination);

            GameEventHandler.CurrentGameConditions.triggerCoins = 2;
            game.Frames(1);
            Assert.Equal(new Vector3(1200, 0, 1000), walker.destination);

            // With the destination cleared and marked reached, a frame shows that the coin event
            // does not fire a second time.
            walker.destination = Vector3.Zero;
            walker.destinationReached = true;
            game.Frames(1);
            Assert.Equal(Vector3.Zero, walker.destination);

            // The second event fires on its own condition and also clears destinationReached, so
            // the walker sets off.
            GameEventHandler.CurrentGameConditions.lastNodeVisited = 3;
            game.Frames(1);
            Assert.Equal(new Vector3(800, 0, 1000), walker.destination);
            Assert.False(walker.destinationReached);
        }

        [Fact]
        public void DrawingHandsBillboardsToTheRendererAndTheCameraFollowsTheHuman()
        {
            using TestGame game = TestGame.Start(TestGame.Hud + TestGame.Object("Human", "p", 1000, 1000)
                + TestGame.Object("Particle", "fire", 1300, 1000, "maxScale=\"2\" mass=\"1\" isCollectable=\"false\" isKey=\"false\""));
            Human human = TestGame.Find<Human>("p");
            Camera camera = Statics_Stream.RenderSettings.cameraList[0];

            // A sprite batch left open makes the next frame's Begin throw.
            game.Frames(3);
            // The particle's billboards reach the renderer, and the third-person camera looks at
            // the human from above.
            Assert.NotEmpty(game.Billboards);
            Assert.Equal(human.mass.currentPosition, camera.lookAtPosition);
            Assert.True(camera.cameraPosition.Y > human.mass.currentPosition.Y);

            // Holding F switches to first person with the camera 20 units above the human; two
            // held frames leave it on, so a held key toggles only once.
            TestGame.SetKey(Keys.F, true);
            game.Frames(2);
            Assert.True(human.fpvEnabled);
            Assert.Equal(human.mass.currentPosition + new Vector3(0, 20, 0), camera.cameraPosition);

            // Releasing F and pressing it again toggles back to the follow camera.
            TestGame.SetKey(Keys.F, false);
            game.Frames(1);
            TestGame.SetKey(Keys.F, true);
            game.Frames(1);
            TestGame.SetKey(Keys.F, false);
            Assert.False(human.fpvEnabled);
            Assert.Equal(human.mass.currentPosition, camera.lookAtPosition);
        }

        [Fact]
        public void WalkerSpawnsOnTheTerrainTurnsTowardItsDestinationAndSnapsOntoIt()
        {
            using TestGame game = TestGame.Start("<terrain size=\"2500\" scale=\"4\" height=\"0\" propSurfaceTension=\"50\" particleSurfaceTension=\"50\">"
                + "<mod x=\"1000\" z=\"1000\" radius=\"40\" height=\"6\"/></terrain>" + TestGame.Object("AI", "w", 1000, 1000));
            AI walker = TestGame.Find<AI>("w");

            // Spawning is expected to restore full health and place the walker at (1000, 1000) on
            // the raised ground, where the mod lifts cell (250, 250) by 6.
            walker.health = 1;
            walker.mass.currentPosition = new Vector3(0, 50, 0);
            walker.SpawnPlayer(BravoRaEngine.objectLibrary);
            Assert.Equal(new Vector3(1000, 6, 1000), walker.mass.currentPosition);
            Assert.Equal(Statics_Engine.AISettings.AI_MAX_HEALTH, walker.health);

            // Facing -Z, it turns in place toward a destination on either side.
            Vector3 start = walker.mass.currentPosition;
            walker.goToDestination(start + new Vector3(100, 0, 0));
            Assert.True(walker.mass.normalVector.X > 0);
            Assert.Equal(start, walker.mass.currentPosition);
            walker.mass.SetPosition(start, start + Vector3.Forward);
            walker.goToDestination(start + new Vector3(-100, 0, 0));
            Assert.True(walker.mass.normalVector.X < 0);

            // Along X = -Z it still walks once it faces the destination.
            Vector3 destination = start + new Vector3(100, 0, -100);
            // The start is about 141 units from the destination; after 200 steps it must be within
            // 100.
            for (int i = 0; i < 200; i++)
                walker.goToDestination(destination);
            Assert.True(Vector3.Distance(walker.mass.currentPosition, destination) < 100);

            // (25, 0, 0) is 25 units from the origin and is not snapped; (10, 5, -12) is about
            // 16.4 away and is expected to snap to zero.
            walker.mass.currentPosition = new Vector3(25, 0, 0);
            walker.gotoLogic();
            Assert.True(walker.mass.currentPosition.X > 20);
            walker.mass.currentPosition = new Vector3(10, 5, -12);
            walker.gotoLogic();
            Assert.Equal(Vector3.Zero, walker.mass.currentPosition);
        }

        /// <summary>
        /// Dragon is a type UserDefinedTypes does not know, and the bare Prop has only type, name
        /// and position; both are expected to be dropped, leaving crate alone.
        /// </summary>
        [Fact]
        public void LevelSkipsObjectsOfUnknownTypeOrThatFailToLoad()
        {
            using TestGame game = TestGame.Start(TestGame.Object("Dragon", "d", 1000, 1000)
                + "<object type=\"Prop\" name=\"bare\" x=\"1000\" y=\"0\" z=\"1000\"/>" + TestGame.Object("Prop", "crate", 1000, 1000));

            Assert.Equal("crate", Assert.Single(BravoRaEngine.objectLibrary.gameObjectList).name);
        }

        [Fact]
        public void MassTurnsClockwiseMovesAlongItsFacingAndIntegratesItsForce()
        {
            BravoRa.Engine.Physics.Physics mass = new BravoRa.Engine.Physics.Physics();
            // A quarter turn from -Z leaves the normal along +X, and moving by (2, 1) then lands
            // at (2, 0, 1).
            mass.Rotate(0, MathHelper.PiOver2);
            Assert.Equal(1, mass.normalVector.X, 3);
            mass.MoveObject(2, 1);
            Assert.Equal(new Vector3(2, 0, 1), mass.currentPosition, new VectorComparer());

            // The look target (0, 5, 10) is flattened onto the ground, so the normal is (0, 0, 1)
            // rather than a tilted unit vector.
            mass.SetPosition(Vector3.Zero, new Vector3(0, 5, 10));
            Assert.Equal(Vector3.Backward, mass.normalVector);

            // Friction is 0.5 × 10 = 5 against the velocity's direction, whatever the speed of 3.
            mass.AddFriction(0.5f, 10, new Vector3(3, 0, 0));
            Assert.Equal(new Vector3(-5, 0, 0), mass.totalForce);
            Statics_Engine.SystemSettings.dt = 0.5f;
            mass.mass = 2;
            // With dt 0.5 and mass 2, acceleration is −2.5 and velocity −2.5 × 0.5 = −1.25.
            // Position then moves −1.25 × 0.5 = −0.625 using the new velocity, and the force is
            // cleared afterwards.
            mass.Update();
            Assert.Equal(new Vector3(-1.25f, 0, 0), mass.velocity);
            Assert.Equal(new Vector3(-0.625f, 0, 0), mass.currentPosition);
            Assert.Equal(Vector3.Zero, mass.totalForce);
        }

        /// <summary>
        /// Compares vectors to within 1e-4. The constant hash sends every pair to Equals, so
        /// near-equal vectors still match.
        /// </summary>
        private class VectorComparer : System.Collections.Generic.IEqualityComparer<Vector3>
        {
            public bool Equals(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 1e-4f; }
            public int GetHashCode(Vector3 v) { return 0; }
        }
    }
}
