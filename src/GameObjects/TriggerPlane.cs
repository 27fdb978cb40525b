using System;
using System.Collections.Generic;
using System.Linq;
using BravoRa.Engine;
using BravoRa.Engine.Globals;
using BravoRa.Engine.ObjectLib;
using BravoRa.Engine.Utilities;
using BravoRa.Engine.GameObjects;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using BravoRa.Stream;
using static BravoRa.Stream.Enums_Stream;
using static BravoRa.Engine.Globals.Enums_Engine;

namespace BravoRa.Game.GameObjects
{
    /// <summary>
    /// A plane that acts once, on the first contact with a Human, either by ending play or by
    /// moving on to the next challenge.
    /// </summary>
    public class TriggerPlane : GameObject
    {
        /// <summary>
        /// Nothing shown resets this flag, so each plane fires at most once.
        /// </summary>
        bool triggered = false;
        int bridgeDropHeight = 3;

        #region Constructor
        public TriggerPlane(BravoRa.Engine.Init.Load gameObjectLoader)
            : base(gameObjectLoader)
        {
            //GameObject Setup
            mass.objectType = ObjectType.TriggerPlane;
            mass.dynamicFrictionCoefficient = 0;
            mass.isMoving = true;
        }
        #endregion

        #region Interface
        public override bool Load(ObjectLibrary objectLibrary)
        {
            if (!base.Load(objectLibrary))
                return false;

            //Enable Rendering
            draw.drawMethod = DrawMethod.Mesh;
            // The three textures below are appended after any textures the base load already
            // added, in red, blue, air order.
            draw.technique = "ToonShaderMain";

            //Adjust Bounding Volume To Suit Size Of Object
            mass.boundingVolume = new Engine.Physics.BoundingVolume(new BoundingSphere(mass.currentPosition, 100));

            //Load Up Textures For Visual Feedback
            draw.textureList.Add(Statics_Engine.SystemSettings.content.Load<Texture2D>("Content/_textures/FireRed"));
            draw.textureList.Add(Statics_Engine.SystemSettings.content.Load<Texture2D>("Content/_textures/FireBlue"));
            draw.textureList.Add(Statics_Engine.SystemSettings.content.Load<Texture2D>("Content/_textures/FireAir"));

            return true;
        }

        public override void Update(ref BravoRa.Engine.ObjectLib.ObjectLibrary objectLibrary)
        {
            //Update Bounding Sphere To Match Scale
            mass.boundingVolume.radius = (mass.scale.X - 100);
            mass.boundingVolume.UpdateSphere(mass.currentPosition);
        }

        public override bool ObjectCollisionResponse(GameObject collidedObject, Vector3 resultantForce, ObjectLibrary objectLibrary)
        {
            //Process Collision Logic
            if (collidedObject is Human && triggered==false)
            {
                triggered = true;

                if (Statics_Engine.GameSettings.currentChallengeNumber == 3)
                {
                    Statics_Engine.SystemSettings.gameState = EngineState.GameNext;
                }

                else
                {
                    //remove oneself from the gameObject list
                    objectLibrary.gameObjectList.Remove(this);

                    //doReset set to true
                    Statics_Engine.PlayerSettings.doResetText = true;

                    //reversing terrain mod for Plane bounce
                    MajikWand.ReverseTerrainMod(bridgeDropHeight);

                    //Move to next challenge
                    Statics_Engine.GameSettings.currentChallengeNumber++;

                    //Set isProblemFinished back to false so that the player using the same gameObject can move onto the next problem
                    Statics_Engine.GameSettings.isProblemFinished = false;
                }
            }
            // Every path returns false.
            return false;
        }

        public override void TerrainCollisionResponse(Terrain terrain)
        {
            //Get Object Height Above The Terrain At Each X,Z In The Mesh's Coordinates
            GetObjectHeight(terrain);

            //Determine Whether Object Is Higher Or Lower Than Terrain
            //Under The Terrain
            if (heightDifference < 0)
            {
                //Add The Force Of Gravity To The Object
                mass.AddForce(mass.mass * Statics_Engine.GameSettings.accelDueToGravity);
                //Exit
            }

            //Over The Terrain
            else if (heightDifference > 0)
            {
                //Add Support Force
                base.TerrainCollisionResponse(terrain);

                //Force Terrain_Clamped To GroundPlane
                if (mass.totalForce.Y > 0)
                    mass.totalForce.Y = 0;

                // Upward force and velocity are capped at zero, so the plane cannot rise off the
                // ground.
                if (mass.velocity.Y > 0)
                    mass.velocity.Y = 0;

                if (heightDifference < 0)
                {
                    //Add The Force Of Gravity To The Object
                    mass.AddForce(mass.mass * Statics_Engine.GameSettings.accelDueToGravity);
                    //Exit
                }

                // The net push is the height spring, minus the current Y force, minus the force
                // that cancels Y velocity in one dt. For example, mass 2, velocity.Y -3 and dt
                // 0.02 add +300 upward.
                if (heightDifference > 0)
                {
                    if (mass.totalForce.Y > 0)
                        mass.totalForce.Y = 0;

                    if (mass.velocity.Y > 0)
                        mass.velocity.Y = 0;

                    //Calculate Normal Reaction Force With Cosine Law
                    mass.AddForce(
                        new Vector3(0, heightDifference * terrain.propSurfaceTension, 0) -
                        new Vector3(0, mass.totalForce.Y, 0) -
                        new Vector3(0, mass.velocity.Y * mass.mass / Statics_Engine.SystemSettings.dt, 0)
                        );
                }
            }
        }
        public override BravoRa.Stream.Draw Draw()
        {
            // Same order as GpuObject: initial transform, then scale, rotation and translation.
            draw.matrix = draw.initialTransform * Matrix.CreateScale(mass.scale) * Matrix.CreateFromQuaternion(mass.currentRotation) * Matrix.CreateTranslation(mass.currentPosition);
            return draw;
        }

        /// <summary>
        /// Left empty so the plane draws no billboards.
        /// </summary>
        public override void Draw_Billboards(BravoRa.Engine.ObjectLib.ObjectLibrary objectLibrary, BravoRa.Engine.ObjectLib.BillboardList gameObjectBillboards)
        {
        }
        #endregion
    }
}
