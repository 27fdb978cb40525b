/*
 * Collectible coin object. Load reads the model, texture and height from the level node and starts
 * two shader blend offsets at zero. Update keeps the bounding sphere and idle animation current,
 * and Draw advances the blend offsets on a stopwatch before building the world matrix. Touching a
 * Player raises the shared coins-collected count, copies it into the event conditions and plays a
 * 3D cue for each living player. Terrain handling pulls the coin down when above the ground and
 * pushes it up when below. A static counter numbers coins in the order they are built.
 */
using System.Linq;
using BravoRa.Engine;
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

namespace BravoRa.Game.GameObjects
{
	public class Coins : GameObject
	{
		#region Properties
		#endregion

		#region Private Members
		
		const int TIMER = 1; // Amount of time it takes to change from one texture to another (in millisec)

		/// <summary>
		/// Shared by all coins and never reset here, so the first coin built gets 1, the next 2,
		/// and so on.
		/// </summary>
		static public int counter = 1;
		
		private int				coinage;

		private Vector2			blendTexturePos1 = new Vector2(0);
		private Vector2			blendTexturePos2 = new Vector2(0);

		private Stopwatch		stopWatch = new Stopwatch();

		#endregion

		#region Constructors

		public Coins(Load gameObjectLoader)
			: base(gameObjectLoader)
		{
			mass.objectType = Enums_Engine.ObjectType.Coins;
			mass.dynamicFrictionCoefficient = 0;
			mass.isMoving = true;
			coinage = counter;
			counter++;
		}
		#endregion

		#region Methods



		#region Model Loading
		public override bool Load(ObjectLibrary objectLibrary)
		{
			// Stops early when base loading fails, so no model or attribute is read.
			if (!base.Load(objectLibrary))
				return false;

			float terrainHeight;
			Vector3 pos1, pos2;
			#region Model

			// What type of model will we be using
			modelAnimated = bool.Parse(load.node.Attributes["animated"].Value);
			// If its animated, preprocess the model
			if (modelAnimated == true)
				draw = new Draw(Enums_Stream.DrawMethod.SkinnedModel, "SkinnedPlayerShaderMain");
			else
				draw = new Draw(Enums_Stream.DrawMethod.SinglePass, "ToonShaderMain");

			draw.model = Statics_Engine.SystemSettings.content.Load<Model>(load.node.Attributes["model"].Value);
			// Every mesh part gets the shared DrawFX effect, replacing the effect it was loaded
			// with, so all parts draw through the same shader.
			foreach (ModelMesh mesh in draw.model.Meshes)
			{
				for (int i = 0; i < mesh.MeshParts.Count; ++i)
				{
					ModelMeshPart mmp = mesh.MeshParts[i];
					mmp.Effect = DrawFX.effect;
				}
			}
			draw.initialTransform = Matrix.Identity;
			draw.textureList.Clear();
			draw.textureList.Add(Statics_Engine.SystemSettings.content.Load<Texture2D>(load.node.Attributes["texture"].Value));
			draw.textureList.Add(Statics_Engine.SystemSettings.content.Load<Texture2D>(load.node.Attributes["texture"].Value));
			
			if (modelAnimated == true)
			{
				// Create animator
				animator = new Xclna.Xna.Animation.ModelAnimator(draw.model);

				// Setup animation controllers (animations, idle, walk, die)
				idle = new AnimationController(animator.Animations["idle"]);
				walk = new AnimationController(animator.Animations["idle"]);
				die = new AnimationController(animator.Animations["idle"]);

				// Run controller, or in this case idle, to start playback
				RunController(idle);
			}

			// Set the game object to the terrains height
			terrainHeight = float.Parse(load.node.Attributes["y"].Value) * Statics_Engine.TerrainSettings.terrainScaleFactor;
			// Height is the node's y value times the terrain scale, e.g. y 2 with scale 10 puts
			// the coin at 20; X and Z come from the start position.
			pos1 = new Vector3(load.startPosition.X, terrainHeight, load.startPosition.Z);
			// The second point sits one unit back on Z, so SetPosition receives two distinct
			// points at the same height.
			pos2 = new Vector3(load.startPosition.X, terrainHeight, load.startPosition.Z - 1);
			mass.SetPosition(pos1, pos2);

			// This radius of 100 lasts only until the first Update, which sets it to 200.
			mass.boundingVolume = new BoundingVolume(
										new BoundingSphere(mass.currentPosition, 100));

			#endregion
			// The stopwatch starts here, so Draw's first offset step can happen once more than one
			// millisecond has passed since loading.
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
			// Update lengths

			mass.boundingVolume.radius = 200.0f;
			// The radius is set to 200 and the sphere recentred every frame, so the sphere follows
			// the coin as it moves.
			mass.boundingVolume.UpdateSphere(mass.currentPosition);

			if (modelAnimated == true)
			{
				if (currentAnimation != null)
					currentAnimation.Update(Statics_Engine.SystemSettings.elementalGameTime);
				animator.Update();
				// Any other controller is switched back to idle, so the coin keeps looping its
				// idle animation.
				if (currentAnimation != idle)
					RunController(idle);
			}
        }

		/// <param name="collidedObject"></param>
		/// <param name="resultantForce"></param>
		/// <param name="objectLibrary"></param>
		public override bool ObjectCollisionResponse(GameObject collidedObject, Vector3 resultantForce, ObjectLibrary objectLibrary)
		{
            // Only a Player counts: the result is true for a Player and false for anything else.
            if (collidedObject is Player)
			{
				Statics_Engine.PlayerSettings.coinsCollected++;
				// The event conditions receive the new running total, not a per-coin increment.
				BravoRa.Engine.EventControl.GameEventHandler.CurrentGameConditions.triggerCoins = Statics_Engine.PlayerSettings.coinsCollected;
				foreach (Player player in BravoRaEngine.objectLibrary.humans)
				{
					if (player.IsAlive())
					{
						// One cue per living player, placed from both the coin's and that player's
						// positions, so with two live players the sound starts twice.
						BravoRa.Engine.Audio.Audio.Play3D_LoopTrack(new Cue3D("KeyFound"), mass.currentPosition, player.mass.currentPosition);
					}
				}
				return true;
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
                // Above the ground the coin gets only its weight as a force; a height difference
                // of exactly zero matches neither branch and adds nothing.
                mass.AddForce(mass.mass * Statics_Engine.GameSettings.accelDueToGravity);
			}
            //this is too hard to control, just put it on the surface
            else if (heightDifference > 0.0f)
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
                else if (heightDifference > 0.0f)
                {
                    if (mass.totalForce.Y > 0)
                    {
                        mass.totalForce.Y = 0;
                    }
                    if (mass.velocity.Y > 0)
                    {
                        mass.velocity.Y = 0;
                    }

                    // The added vertical force is a spring term minus the upward force already
                    // present and the force that would stop the vertical speed in one step; e.g.
                    // mass 1, dt 0.02 and velocity.Y -2 give a velocity term of -100, so +100 is
                    // added and the fall stops in one tick.
                    mass.AddForce(new Vector3(0, heightDifference * terrain.propSurfaceTension, 0) - (
                        new Vector3(0, mass.totalForce.Y, 0) + new Vector3(0, mass.velocity.Y * mass.mass / Statics_Engine.SystemSettings.dt, 0)));
                }
            }            
		}

        public override Draw Draw()
		{
			// Offsets wrap to zero once either passes 1.0, which at 0.001 per step takes 1001
			// steps.
			if (blendTexturePos1.X > 1.0f || blendTexturePos1.Y > 1.0f)
			{
				blendTexturePos1 = Vector2.Zero;
				blendTexturePos2 = Vector2.Zero;
			}
			// ElapsedMilliseconds must exceed TIMER, so each step needs at least 2 ms and at most
			// one step happens per Draw call; at 60 draws a second a full cycle takes about 17
			// seconds.
			if (stopWatch.ElapsedMilliseconds > TIMER)
			{
				blendTexturePos1.X+=.001f;
				blendTexturePos1.Y+=.001f;
				blendTexturePos2.X+=.001f;
				blendTexturePos2.Y+=.001f;
				stopWatch.Reset();
				stopWatch.Start();
			}
			DrawFX.blendTexturePosition1.SetValue(blendTexturePos1);
			DrawFX.blendTexturePosition2.SetValue(blendTexturePos2);
			// Scale, then rotation, then translation: the model is sized and turned about its own
			// origin before being moved to the coin's position.
			draw.matrix = draw.initialTransform *
				Matrix.CreateScale(mass.scale) * Matrix.CreateFromQuaternion(mass.currentRotation) * Matrix.CreateTranslation(mass.currentPosition);

            if (modelAnimated == true)
			{
				// Only animated models hand their animator to the renderer; static ones leave
				// draw.animator as it was.
				draw.animator = animator;
			}
			return draw;
		}

		public override void Draw_Billboards(ObjectLibrary objectLibrary, BillboardList gameObjectBillboards)
		{
		}

		#endregion
		#endregion
    }
}
