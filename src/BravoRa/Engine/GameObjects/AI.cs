using System;
using System.Linq;
using Microsoft.Xna.Framework;
using BravoRa.Engine.GameObjects;
using BravoRa.Engine.Globals;
using BravoRa.Engine.Init;
using BravoRa.Engine.ObjectLib;
using static BravoRa.Engine.Globals.Enums_Engine;

namespace BravoRa.Engine.GameObjects
{
    public class AI : Player
    {
        #region class variables
        private TurnDirection turnDirection = TurnDirection.Off;

        private Vector3 Destination = new Vector3(0, 0, 0);

        private enum State
        {
            Goto,
            Stop,
            Exit
        }

        private State aiState = State.Goto;

        #endregion

        #region AI() Represents An Intelligent Object That Can Navigate
        public AI(Load gameObjectLoader)
            : base(gameObjectLoader)
        {
            //Object Setup
            mass.objectType = ObjectType.AI;
            mass.gameObjectPointer = this;
        }
        #endregion

        public override bool Load(ObjectLibrary objectLibrary)
        {
            if (!base.Load(objectLibrary)) return false;

            //AI Controlled Attributes

            health = Statics_Engine.AISettings.AI_MAX_HEALTH;
            manna = 100;

            aiState = State.Goto;

            return true;
        }

        public override void Update(ref ObjectLibrary objectLibrary)
        {
            base.Update(ref objectLibrary);
        }

        /// <summary>
        /// The terrain height is sampled at X and Z divided by terrainScaleFactor. For example, X
        /// 1000 with factor 4 samples column 250. Health is reset only after the spawn is placed.
        /// </summary>
        public void SpawnPlayer(ObjectLibrary objectLibrary)
        {
            /*
             * Spawns Player When Y Position Is:
             * AI - Bottom Of Bounding Volume
             * Human - Top Of Bounding Volume
             */

            //Calculate Terrain Height At x,z of playerSpawnPosition
            _spawnPosition.Y = objectLibrary.terrain.GetTerrainHeight((spawnPosition.X / Statics_Engine.TerrainSettings.terrainScaleFactor), spawnPosition.Z / Statics_Engine.TerrainSettings.terrainScaleFactor);
            //Set Player Position At x,y(from Above),z 
            SpawnPlayer();
            //Reset Player As Though It Hadn't Taken Any Damage
            health = Statics_Engine.AISettings.AI_MAX_HEALTH;
        }

        public void gotoLogic()
        {
            goToDestination(Destination);

            // Within the 20-unit band the walker snaps exactly onto Destination, including its Y.
            // Destination then becomes zero and the state becomes Stop.
            if (FuzzyDestination(mass.currentPosition, Destination))
            {
                mass.currentPosition = Destination;
                Destination = Vector3.Zero;
                aiState = State.Stop;
            }
        }

        public Vector3 goToDestination(Vector3 destination)
        {
            //Calculate Distance Vector Between currentPos And Destination
            Vector3 Distance = destination - mass.currentPosition;
            // When already at the destination this normalizes a zero vector and gives NaN
            // components. The NaN angle then makes both the turn and the move below do nothing.
            Distance.Normalize();
            //Move Toward Direction
            MoveTowardDirection(Distance);
            // The walker only steps forward when it faces within PI/12 (15 degrees) of the target.
            // The step size is |X|+|Z| of the unit direction: (0.6,0,0.8) gives 1.4, and
            // (0.7,0,-0.7) gives 1.4 too. The returned offset is measured after the move.
            if (DirectionToAngle(Distance) < Math.PI / 12)
            {
                mass.MoveObject(Math.Abs(Distance.X) + Math.Abs(Distance.Z), 0);
            }
            return destination - mass.currentPosition;
        }

        /// <summary>
        /// The bounds are strict and Y is ignored. A 19.9 offset on X counts as arrived, while
        /// exactly 20 does not.
        /// </summary>
        private bool FuzzyDestination(Vector3 Position, Vector3 TargetPosition)
        {
            //Simulate Reaching Destination With Position Tolerances
            if ((Position.X - TargetPosition.X < 20 && TargetPosition.X - Position.X < 20)
                && (Position.Z - TargetPosition.Z < 20 && TargetPosition.Z - Position.Z < 20)
                )
                return true;
            return false;
        }

        public virtual void MoveTowardDirection(Vector3 direction)
        {
            float theta = DirectionToAngle(direction);
            // Below 0.1 rad no turn is made. Because forward motion is allowed up to 15 degrees,
            // the walker turns and moves in the same band.
            if (float.IsNaN(theta) || theta < 0.1) return;

            Vector3 TargetNormal = new Vector3(direction.X, 0, direction.Z);
            TargetNormal.Normalize();

            Vector3 CurrentNormal = new Vector3(mass.normalVector.X, 0, mass.normalVector.Z);
            CurrentNormal.Normalize();

            // The sign of the cross product's Y picks the turn side. Exactly opposite vectors give
            // near 0 and so turn by -0.05. Force is cleared while turning, so the walker rotates
            // in place.
            if (Vector3.Cross(TargetNormal, CurrentNormal).Y < 0.01)
            {
                this.Rotate(new Vector2(-0.05f, 0));
                mass.totalForce = Vector3.Zero;
            }
            else
            {
                this.Rotate(new Vector2(0.05f, 0));
                mass.totalForce = Vector3.Zero;
            }
        }

        private float DirectionToAngle(Vector3 direction)
        {
            Vector2 v1 = new Vector2(direction.X, direction.Z);
            v1.Normalize();

            Vector2 v2 = new Vector2(mass.normalVector.X, mass.normalVector.Z);
            v2.Normalize();

            // Acos returns 0 to PI with no sign, so the turn side must be chosen separately. The dot
            // product is clamped, as rounding can take it just past 1.
            return (float)Math.Acos(MathHelper.Clamp(Vector2.Dot(v1, v2), -1, 1));
        }
    }
}
