/*
 * Level water surface. Load swaps in water textures, places the plane at the node's scaled height,
 * builds a bounding box from the plane's X and Z scale that reaches far below it, and appends
 * three fire textures. Update resets the plane's orientation every frame and refreshes the box. A
 * human touching the plane is sent back to the last spawn point and a log line is added. Draw
 * steps two shader blend offsets very slowly on a stopwatch before building the world matrix.
 */
using System;
using System.Linq;
using BravoRa.Engine.GameObjects;
using BravoRa.Engine.Physics;
using BravoRa.Engine.Init;
using BravoRa.Stream;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xclna.Xna.Animation;
using BravoRa.Engine.Globals;
using BravoRa.Engine.ObjectLib;
using BravoRa.Engine.Controllers;
using BravoRa.Engine.Audio;
using BravoRa.Engine.Utilities;
using System.Diagnostics;
using BravoRa.Stream.ShaderParameters;
using BravoRa.Engine.Utilities.Logging;

namespace BravoRa.Game.GameObjects
{
	/// <summary>
	/// The WaterPlane class contains methods that handle all of the XNA
	/// standard Update and Draw tasks.
	/// </summary>
	public class WaterPlane : GameObject
	{
		#region Properties
		#endregion

		#region Private Members
		const int TIMER = 100000; // Amount of time it takes to change from one texture to another (in millisec)
		private Vector2 blendTexturePos1 = new Vector2(0);
		private Vector2 blendTexturePos2 = new Vector2(0);
		private Stopwatch stopWatch = new Stopwatch();
		#endregion

		#region Constructors

		public WaterPlane(Load gameObjectLoader)
			: base(gameObjectLoader)
		{
			mass.objectType = Enums_Engine.ObjectType.Coins;
			mass.dynamicFrictionCoefficient = 0;
			mass.isMoving = true;
		}
		#endregion

		#region Methods



		#region Model Loading
		public override bool Load(ObjectLibrary objectLibrary)
		{
			// Base loading must leave at least two textures in the list, because indices 0 and 1
			// are overwritten rather than added.
			if (!base.Load(objectLibrary))
				return false;
				
			#region Model
			// Since it is one plane load a specific texture
			draw.textureList[0] = Statics_Engine.SystemSettings.content.Load<Texture2D>(@"Content/_textures/water1");
			draw.textureList[1] = Statics_Engine.SystemSettings.content.Load<Texture2D>(@"Content/_textures/water2");

			// Set the game object to the terrains height
			float terrainHeight = float.Parse(load.node.Attributes["y"].Value) * Statics_Engine.TerrainSettings.terrainScaleFactor;
			// Height is the node's y value times the terrain scale; the second point is one unit
			// back on Z, so SetPosition gets two distinct points.
			Vector3 pos1 = new Vector3(load.startPosition.X, terrainHeight, load.startPosition.Z);
			Vector3 pos2 = new Vector3(load.startPosition.X, terrainHeight, load.startPosition.Z - 1);
            mass.SetPosition(pos1, pos2);

			draw.drawMethod = Enums_Stream.DrawMethod.SinglePass;
            draw.technique = "FlickerFlame";

			// The box spans the plane's X and Z scale and 100 units of height, centred on its
			// position; e.g. position (0,50,0) with scale X 200 and Z 400 gives min (-100,0,-200)
			// and max (100,100,200).
			Vector3 oobLength = new Vector3(mass.scale.X, 100, mass.scale.Z);
			Vector3 minVertex = mass.currentPosition - (oobLength / 2);
			Vector3 maxVertex = minVertex + oobLength;
			// The floor is then lowered to -1000, so objects well below the surface still fall
			// inside the box.
			minVertex.Y = -1000;
			mass.boundingVolume = new BoundingVolume(
										new BoundingBox(minVertex, maxVertex));

            // These three textures are appended after the two water textures, at indices 2 to 4.
            draw.textureList.Add(Statics_Engine.SystemSettings.content.Load<Texture2D>(@"Content/_textures/FireRed"));
            draw.textureList.Add(Statics_Engine.SystemSettings.content.Load<Texture2D>(@"Content/_textures/FireBlue"));
            draw.textureList.Add(Statics_Engine.SystemSettings.content.Load<Texture2D>(@"Content/_textures/FireAir"));


			#endregion
			stopWatch.Start();
			blendTexturePos1 = Vector2.Zero;
			blendTexturePos2 = Vector2.Zero;
			DrawFX.blendTexturePosition1.SetValue(blendTexturePos1);
			DrawFX.blendTexturePosition2.SetValue(blendTexturePos2);
			return true;
		}
		#endregion
        
		#region Update/Draw Methods

		/// <param name="objectLibrary"></param>
		public override void Update(ref ObjectLibrary objectLibrary)
		{
            // Update WaterPlane size
            float height = 100;
            // Pitch of -π/2 about X, then 4.712389 radians (3π/2) about Y; the same rotation is
            // rebuilt every frame, so changes made to currentRotation elsewhere last only until
            // the next update.
            Matrix pitch = Matrix.CreateRotationX(-MathHelper.PiOver2);
            Matrix roll = Matrix.CreateRotationY(4.712389f);
            mass.currentRotation = Quaternion.CreateFromRotationMatrix(pitch * roll);
			// The box is recentred on the plane's position each frame.
			mass.boundingVolume.UpdateBox(mass.currentPosition, mass.currentRotation, new Vector3(mass.scale.X, height, mass.scale.Z));
		}

		/// <param name="collidedObject"></param>
		/// <param name="resultantForce"></param>
		/// <param name="objectLibrary"></param>
		public override bool ObjectCollisionResponse(GameObject collidedObject, Vector3 resultantForce, ObjectLibrary objectLibrary)
		{
            // A human contact resets that player to the last stored spawn point and logs a
            // timestamped drowning message; the result is false for every collider.
            if (collidedObject is Human)
            {
                Player human = collidedObject as Player;
                human.SetSpawnPoint(Statics_Engine.PlayerSettings.lastSpawnPoint);
                Logging.G2LLogList.Add(DateTime.Now.ToString() + " - [Game Message] Player either drowned or was eaten by sharks [End Game Message]");
            }
			return false;
		}

		/// <param name="terrain"></param>
		public override void TerrainCollisionResponse(Terrain terrain)
		{
			GetObjectHeight(terrain);

			// Not touching terrain
			if (heightDifference < 0)
			{
                // Above the ground the plane gets its weight as a force; a height difference of
                // exactly zero matches neither branch and adds nothing.
                mass.AddForce(mass.mass * Statics_Engine.GameSettings.accelDueToGravity);
			}
            //this is too hard to control, just put it on the surface
			else if(heightDifference > 0.0f)
			{
                base.TerrainCollisionResponse(terrain);

                if (mass.totalForce.Y > 0)
                {
                    mass.totalForce.Y = 0;
                }
                if (mass.velocity.Y > 0)
                {
                    mass.velocity.Y = 0;
                }

				// Not touching terrain
				if (heightDifference < 0)
				{
                    mass.AddForce(mass.mass * Statics_Engine.GameSettings.accelDueToGravity);
				}
				else if(heightDifference > 0.0f)
				{
                    if (mass.totalForce.Y > 0)
                    {
                        mass.totalForce.Y = 0;
                    }
                    if (mass.velocity.Y > 0)
                    {
                        mass.velocity.Y = 0;
                    }

					// The vertical push is a spring term minus the current upward force and the
					// force needed to stop the vertical speed within one dt step.
					mass.AddForce(new Vector3(0, heightDifference * terrain.propSurfaceTension, 0) - (
						new Vector3(0, mass.totalForce.Y, 0) + new Vector3(0, mass.velocity.Y * mass.mass / Statics_Engine.SystemSettings.dt, 0)));
				}
			}
		}

        public override Draw Draw()
		{            
			// Offsets wrap to zero once either one exceeds 1.0.
			if (blendTexturePos1.X > 1.0f || blendTexturePos1.Y > 1.0f)
			{
				blendTexturePos1 = Vector2.Zero;
				blendTexturePos2 = Vector2.Zero;
			}
			// TIMER is 100000 ms, so a step needs more than 100 seconds since the last one, and
			// the blend offsets move very slowly.
			if (stopWatch.ElapsedMilliseconds > TIMER)
			{
				blendTexturePos1.X+=.0000001f;
				blendTexturePos1.Y+=.0000001f;
				blendTexturePos2.X+=.0000001f;
				blendTexturePos2.Y+=.0000001f;
				stopWatch.Reset();
				stopWatch.Start();
			}
			
			DrawFX.blendTexturePosition1.SetValue(blendTexturePos1);
			DrawFX.blendTexturePosition2.SetValue(blendTexturePos2);
			// Scale, then rotation, then translation: the plane is sized and oriented about its
			// origin before being moved into place.
			draw.matrix = draw.initialTransform *
				Matrix.CreateScale(mass.scale) * Matrix.CreateFromQuaternion(mass.currentRotation) * Matrix.CreateTranslation(mass.currentPosition);
			return draw;
		}

		public override void Draw_Billboards(ObjectLibrary objectLibrary, BillboardList gameObjectBillboards)
		{
		}

		#endregion
		#endregion
    }
}
