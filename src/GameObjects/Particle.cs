/*
 * Game particle. Load reads the model plus per-node scale, mass and key flags, and adds a fixed
 * pair of textures. Each update spins the particle and blends its restitution and friction between
 * cold and hot values by its energy. On terrain it settles through normal, spring and friction
 * forces. Draw_Billboards orbits a ring of up to ten billboards around the particle and reuses the
 * same objects once the list is full. Collisions with other objects just apply the resultant
 * force.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BravoRa.Engine.GameObjects;
using BravoRa.Engine.Physics;
using BravoRa.Engine.Init;
using BravoRa.Engine.Globals;
using BravoRa.Engine.ObjectLib;
using BravoRa.Stream;
using BravoRa.Stream.ShaderParameters;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BravoRa.Game.GameObjects
{
	/// <summary>
	/// Elemental particle that spins in place and trails billboards.
	/// </summary>
	public class Particle : GameObject
	{
		#region Members

		public Enums_Engine.ParticleType particleType;
		private double angle = 0;
		public int hasCollided = -1;
		public Stopwatch hasCollidedTimer = new Stopwatch();
		public int ownerID = -1;
		public bool hurtOwner = false;
		private Stopwatch hurtOwnerTimer = new Stopwatch();
		private float waveRadius = 0;
		private List<Billboard> billboards = new List<Billboard>();
		private int smokeCounter = 0;

		#endregion

		#region Constructors

		public Particle(Load gameObjectLoader)
			: base(gameObjectLoader)
		{
			mass.objectType = Enums_Engine.ObjectType.Particle;
			mass.gameObjectPointer = this;
			mass.boundingVolume = new BoundingVolume(new BoundingSphere(mass.currentPosition, 2));
			mass.objectHeight = mass.boundingVolume.radius;
			// These water values are only defaults: Load replaces the mass, and every Update
			// overwrites COR and friction.
			mass.mass = Statics_Engine.ParticleSettings.Water.WATER_MASS;
			mass.COR = Statics_Engine.ParticleSettings.Water.WATER_COLD_COR;
			mass.dynamicFrictionCoefficient = Statics_Engine.ParticleSettings.Water.WATER_COLD_FRICTION;
			mass.energy = 1;
			mass.isMoving = true;
			waveRadius = 1;
			hasCollided = -1;
			hurtOwner = false;
			// StartNew replaces the stopwatch created by the field initializer with one that is
			// already running.
			hurtOwnerTimer = Stopwatch.StartNew();
			collisionWithPlayerResponse = Enums_Engine.CollisionResponses.HealthLoss;
		}

		#endregion

		#region Methods

		public override bool Load(ObjectLibrary objectLibrary)
		{
			// Calls LoadModel directly rather than base.Load; a false result stops loading before
			// any attribute is read.
			if (!LoadModel(load.node))
				return false;

			draw.drawMethod = Enums_Stream.DrawMethod.SinglePass;
			draw.technique = "BasicLightingShaderMain";
			drawBoundingVolume.technique = "ShieldShaderMain";
			objectModelName = load.node.Attributes["name"].Value;
			draw.textureList.Add(Statics_Engine.SystemSettings.content.Load<Texture2D>("Content/_textures/Fire"));
			draw.textureList.Add(Statics_Engine.SystemSettings.content.Load<Texture2D>("Content/_textures/Wind"));
			drawBoundingVolume.textureList.Add(Statics_Engine.SystemSettings.content.Load<Texture2D>("Content/_textures/whitesquare"));
			drawBoundingVolume.textureList.Add(Statics_Engine.SystemSettings.content.Load<Texture2D>("Content/_textures/Wind"));

			// Scale is uniform: the single maxScale value fills all three axes.
			mass.scale = new Vector3(float.Parse(load.node.Attributes["maxScale"].Value));
			mass.mass = float.Parse(load.node.Attributes["mass"].Value);
			mass.isMoving = false;
			isCollectable = bool.Parse(load.node.Attributes["isCollectable"].Value);
			isKey = bool.Parse(load.node.Attributes["isKey"].Value);

			// Key particles do no harm to players on contact; all others keep the HealthLoss
			// response set in the constructor.
			if (isKey)
				collisionWithPlayerResponse = Enums_Engine.CollisionResponses.None;

			return true;
		}

		public override void Update(ref ObjectLibrary objectLibrary)
		{
			mass.Update();
			mass.boundingVolume.UpdateSphere(mass.currentPosition);

			// Blend the physical properties between cold and hot according to the energy
			float energyFactor = mass.energy / 2 + 0.5f;
			// energyFactor maps energy -1..1 onto 0..1; e.g. energy 1 gives factor 1 and the pure
			// hot values, while energy 0 gives 0.5 and values halfway between the cold and hot
			// constants.
			mass.COR = Statics_Engine.ParticleSettings.Wind.WIND_COLD_COR - energyFactor * (Statics_Engine.ParticleSettings.Wind.WIND_COLD_COR - Statics_Engine.ParticleSettings.Wind.WIND_HOT_COR);
			mass.dynamicFrictionCoefficient = Statics_Engine.ParticleSettings.Wind.WIND_COLD_FRICTION - energyFactor * (Statics_Engine.ParticleSettings.Wind.WIND_COLD_FRICTION - Statics_Engine.ParticleSettings.Wind.WIND_HOT_FRICTION);

			// Rotate runs on every update, so the spin rate follows the update rate.
			mass.Rotate(0, 0.2f);
		}

		public override bool ObjectCollisionResponse(GameObject collidedObject, Vector3 resultantForce, ObjectLibrary objectLibrary)
		{
			mass.AddForce(resultantForce);
			// The force is applied for every collider, but the result is true only when the other
			// object is a pathfinding object.
			return collidedObject.mass.objectType == Enums_Engine.ObjectType.Pathfinding;
		}

		public override void TerrainCollisionResponse(Terrain terrain)
		{
			GetObjectHeight(terrain);

			// Not touching terrain
			if (heightDifference < 0)
			{
				mass.AddForce(mass.mass * Statics_Engine.GameSettings.accelDueToGravity);
			}
			else if (heightDifference > 0)
			{
				base.TerrainCollisionResponse(terrain);

				// A negative Y normal force is cancelled outright; otherwise the normal part of
				// the velocity is countered instead.
				if (combinedNormalForce.Y < 0)
					mass.AddForce(-combinedNormalForce);
				else
					mass.AddForce(-velocityNormalComponent);

				// Depth below the surface, times surface tension and COR, pushes along the surface
				// normal, so bouncier particles are lifted harder.
				mass.AddForce(heightDifference * surfaceNormal * terrain.particleSurfaceTension * mass.COR);

				// A tangential force of 0.5 or more lets the particle slide against friction from
				// both its own and the terrain's coefficients; anything smaller holds it in place.
				if (combinedTangentialForce.Length() >= 0.5f)
				{
					mass.AddForce(mass.mass * -gravityTangentialComponent);
					mass.AddFriction(mass.dynamicFrictionCoefficient + terrain.mass.dynamicFrictionCoefficient,
						Vector3.Distance(mass.mass * gravityNormalComponent, totalForceNormalComponent), combinedTangentialForce);
				}
				else
				{
					// Cancels the tangential velocity within one dt and removes the tangential
					// force, so a small sideways push leaves the particle at rest.
					mass.AddForce(mass.mass * -velocityTangentialComponent / Statics_Engine.SystemSettings.dt);
					mass.AddForce(-totalForceTangentialComponent);
				}
			}
		}

		public override Draw Draw()
		{
			draw.matrix = draw.initialTransform *
				Matrix.CreateScale(mass.scale) * Matrix.CreateFromQuaternion(mass.currentRotation) * Matrix.CreateTranslation(mass.currentPosition);
			return draw;
		}

		public void DrawBoundingSphere()
		{
			// The sphere mesh is scaled by the bounding radius, so it shows the actual collision
			// size.
			drawBoundingVolume.matrix = drawBoundingVolume.initialTransform *
				Matrix.CreateScale(mass.boundingVolume.radius) * Matrix.CreateFromQuaternion(mass.currentRotation) * Matrix.CreateTranslation(mass.currentPosition);
			float[] diffuse = new float[] { 1, 1, 1, 1 };
			// Diffuse is set to opaque white before the sphere is drawn.
			DrawFX.materialDiffuse.SetValue(diffuse);
			drawBoundingVolume.DoDraw();
		}

		public override void Draw_Billboards(ObjectLibrary objectLibrary, BillboardList gameObjectBillboards)
		{
			float radius = 10;
			angle += 0.1;
			// The angle advances 0.1 radians per call and wraps after passing 2π, which is about
			// 63 calls per turn.
			if (angle > Math.PI * 2)
				angle = 0;

			// Cosine for X and sine for Z, so the offset circles the particle.
			Vector3 offset = new Vector3((float)(radius * Math.Cos(angle)), 0, (float)(radius * Math.Sin(angle)));
			Billboard billboard;
			// Until ten billboards exist, each call makes a new 15 by 15 billboard with the first
			// texture.
			if (billboards.Count < 10)
			{
				billboard = new Billboard(null);
				billboard.Load(mass.currentPosition + offset, Vector3.Zero, 15, 15, draw.textureList[0]);
				billboards.Add(billboard);
			}
			else
			{
				// Recycle the oldest billboards
				billboard = billboards[smokeCounter];
				// smokeCounter cycles 0 to 4, so reuse only takes from the first five slots; the
				// taken billboard moves to the end at the current orbit point, so the list always
				// holds ten.
				billboards.RemoveAt(smokeCounter);
				smokeCounter++;
				if (smokeCounter == 5)
					smokeCounter = 0;
				billboard.Position = mass.currentPosition + offset;
				billboard.Load(mass.currentPosition + offset, Vector3.Zero, 15, 15, draw.textureList[0]);
				billboards.Add(billboard);
			}

			// All billboards, at most ten, are handed to the shared list on every call.
			for (int i = 0; i < billboards.Count; i++)
				gameObjectBillboards.Add(billboards[i]);
		}

		#endregion
	}
}
