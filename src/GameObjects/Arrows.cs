/*
 * Defines a checkpoint marker that is read from a level node, placed at a scaled height and drawn
 * as a billboard that faces the first camera. Load sets its id, position, scale and collision
 * sphere from the node, and must run before collisions or drawing use them. When the player
 * touches a marker in level 0, the collision response records the spawn point and the checkpoint
 * id in the shared game conditions. In other levels, the AI's touch records only the id. The
 * terrain response keeps the marker resting on the ground.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using BravoRa.Stream;
using static BravoRa.Stream.Enums_Stream;

using BravoRa.Engine.ObjectLib;
using BravoRa.Engine.GameObjects;
using static BravoRa.Engine.Globals.Enums_Engine;
using BravoRa.Engine.EventControl;
using BravoRa.Engine.Globals;

using System.Diagnostics;
using BravoRa.Engine.Physics;


namespace BravoRa.Game.GameObjects
{
    public class Arrows : GameObject
    {
        public Arrows(BravoRa.Engine.Init.Load gameObjectLoader)
            : base(gameObjectLoader)
        {
            // The mass is static but flagged as moving, with no dynamic friction, so the physics
            // still runs the terrain response that places it on the ground.
            this.mass.objectType = ObjectType.STATIC;
            this.mass.dynamicFrictionCoefficient = 0;
            this.mass.isMoving = true;
        }

        const int TIMER = 1;
        public int arrowID;
        Stopwatch stopWatch = new Stopwatch();

        public override bool Load(ObjectLibrary objectLibrary)
        {
            if (!base.Load(objectLibrary)) { return false; }

            // The object name must be an integer string; int.Parse throws otherwise, and that id
            // is what gets stored as the last node visited.
            arrowID = int.Parse(this.name);

            this.toDraw = Boolean.Parse(base.load.node.Attributes["toDraw"].Value);

            // The node's y value is in terrain units, so it is multiplied by the terrain scale
            // factor; with factor 4, y = 10 gives posY 40.
            float posY = float.Parse(base.load.node.Attributes["y"].Value) * Statics_Engine.TerrainSettings.terrainScaleFactor;
            Vector3 initPos = new Vector3(base.load.startPosition.X, posY, base.load.startPosition.Z);
            // The second point sits one unit behind the start along -Z at the same height.
            Vector3 pos2 = new Vector3(base.load.startPosition.X, posY, (base.load.startPosition.Z) - 1);

            this.mass.SetPosition(initPos, pos2);

            this.draw.drawMethod = DrawMethod.BILLBOARD;
            this.draw.technique = "BasicLightingShaderMain";
            
            this.mass.scale = new Vector3(mass.scale.X, 20f, mass.scale.Z);
            // The collision sphere has radius 180 and is centred on the position set above, so it
            // must be built after SetPosition.
            this.mass.boundingVolume = new BoundingVolume(new BoundingSphere(mass.currentPosition, 180));

            stopWatch.Start();

            return true;
        }

        public override void Update(ref ObjectLibrary objectLibrary)
        {
        }

        public override bool ObjectCollisionResponse(GameObject collidedObject, Vector3 resultantForce, ObjectLibrary objectLibrary)
        {
            if (collidedObject is Human && Statics_Engine.levelIndex == 0)
            {
                // Only the player in the first level moves the respawn point; the checkpoint id is
                // then updated only if it differs.
                Statics_Engine.PlayerSettings.lastSpawnPoint = this.mass.currentPosition;
                // Only overwrites when this is another checkpoint than the last one visited.
                if (GameEventHandler.CurrentGameConditions.lastNodeVisited != this.arrowID) { GameEventHandler.CurrentGameConditions.lastNodeVisited = this.arrowID; }
            }
            // In any other level, the AI touching the marker updates the visited id but leaves the
            // spawn point alone.
            if (collidedObject is ThoughtsAI && Statics_Engine.levelIndex != 0)
            {
                if (GameEventHandler.CurrentGameConditions.lastNodeVisited != this.arrowID) { GameEventHandler.CurrentGameConditions.lastNodeVisited = this.arrowID; }
            }
            return false;
        }

        public override void TerrainCollisionResponse(BravoRa.Engine.GameObjects.Terrain terrain)
        {
            base.GetObjectHeight(terrain);

            // A negative height difference adds gravity (mass times gravitational acceleration),
            // and a positive one pushes the marker back up.
            if (this.heightDifference < 0)
            {
                base.mass.AddForce(base.mass.mass * Statics_Engine.GameSettings.accelDueToGravity);
            }
            else if (this.heightDifference > 0)
            {
                base.TerrainCollisionResponse(terrain);
                //Towards gravity - cancel any accumulated force
                if (this.mass.totalForce.Y > 0) { this.mass.totalForce.Y = 0; } //Making sure total force is pointing away from gravity
                if (this.mass.velocity.Y > 0) { this.mass.velocity.Y = 0; } //Making sure velocity is pointing away from gravity

                if (this.heightDifference < 0)
                {
                    base.mass.AddForce(base.mass.mass * Statics_Engine.GameSettings.accelDueToGravity);
                }
                else if (this.heightDifference > 0)
                {
                    //Add gentle pull onto the object
                    //Towards gravity - cancel any accumulated force
                    if (this.mass.totalForce.Y > 0) { this.mass.totalForce.Y = 0; } //Making sure total force is pointing away from gravity
                    if (this.mass.velocity.Y > 0) { this.mass.velocity.Y = 0; } //Making sure velocity is pointing away from gravity
                    // The upward pull is heightDifference times surface tension, minus the
                    // remaining vertical force and the force that would cancel vertical velocity
                    // in one step; for example, difference 2 and tension 5 give 10, and with force
                    // Y −3, velocity Y −1, mass 2 and dt 0.5 the added force is 10 − (−3 − 4) =
                    // 17.
                    base.mass.AddForce(new Vector3(0f, this.heightDifference * terrain.propSurfaceTension, 0f) - (new Vector3(0, this.mass.totalForce.Y, 0) + new Vector3(0, this.mass.velocity.Y * this.mass.mass / Statics_Engine.SystemSettings.dt, 0)));
                }
            }
        }

        public override Draw Draw()
        {
            if (this.toDraw)
            {
                // Scale and a 180° turn about Y are applied before the billboard matrix, which
                // puts the quad at the marker's position facing camera 0.
                base.draw.matrix = base.draw.initialTransform * Matrix.CreateScale(this.mass.scale) * Matrix.CreateRotationY(MathHelper.ToRadians(180)) * Matrix.CreateBillboard(this.mass.currentPosition, Statics_Stream.RenderSettings.cameraList[0].cameraPosition, Statics_Stream.RenderSettings.cameraList[0].upVec, Statics_Stream.RenderSettings.cameraList[0].lookAtPosition);
                return base.draw;
            }
            else
            {
                base.draw.matrix *= 0.0f;
                return base.draw;
            }
        }

        public override void Draw_Billboards(ObjectLibrary objectLibrary, BillboardList gameObjectBillboards)
        {
        }
    }
}
