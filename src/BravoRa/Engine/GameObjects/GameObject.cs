/*
 * Base class for every object a level holds. The constructor reads the name, start position and
 * optional scale, and sizes a bounding sphere to the largest scale axis. Load fills the draw data
 * through LoadModel. Each frame the engine calls Update, then TerrainCollisionResponse, then
 * ObjectCollisionResponse for each overlapping pair, and then Draw. The surface fields hold the
 * results of the terrain split, so subclasses can use them after the base response runs.
 */
using System;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xclna.Xna.Animation;
using BravoRa.Engine.Globals;
using BravoRa.Engine.Init;
using BravoRa.Engine.ObjectLib;
using BravoRa.Engine.Physics;
using BravoRa.Stream;

namespace BravoRa.Engine.GameObjects
{
    /// <summary>
    /// Anything a level holds: its mass, how it draws, and how it answers the terrain and other
    /// objects.
    /// </summary>
    public class GameObject
    {
        public string name;
        public Load load;
        /// <summary>
        /// The position, velocity, forces and bounding volume that the engine moves and tests for
        /// collisions.
        /// </summary>
        public Physics.Physics mass = new Physics.Physics();
        public Draw draw = new Draw(Enums_Stream.DrawMethod.SinglePass, "BasicLightingShaderMain");
        /// <summary>
        /// Separate draw data that uses its own shader for showing the bounding volume.
        /// </summary>
        public Draw drawBoundingVolume = new Draw(Enums_Stream.DrawMethod.SinglePass, "ShieldShaderMain");
        public string objectModelName;
        public bool toDraw = true;
        public bool isCollectable;
        public bool isKey;
        /// <summary>
        /// HealthLoss makes a touching player lose 1 health each frame they overlap.
        /// </summary>
        public Enums_Engine.CollisionResponses collisionWithPlayerResponse = Enums_Engine.CollisionResponses.None;

        public bool modelAnimated;
        public ModelAnimator animator;
        public AnimationController idle, walk, die, currentAnimation;

        /// <summary>Terrain height less the object's base: positive when under the ground.</summary>
        public float heightDifference;
        /// <summary>
        /// Unit normal of the terrain under the object, set by TerrainCollisionResponse.
        /// </summary>
        public Vector3 surfaceNormal;
        public Vector3 gravityNormalComponent, gravityTangentialComponent;
        public Vector3 totalForceNormalComponent, totalForceTangentialComponent;
        public Vector3 velocityNormalComponent, velocityTangentialComponent;
        public Vector3 combinedNormalForce, combinedTangentialForce;

        public GameObject()
        {
        }

        public GameObject(Load gameObjectLoader)
        {
            load = gameObjectLoader;
            // The name attribute is required; a node without one fails here.
            name = load.node.Attributes["name"].Value;
            mass.currentPosition = load.startPosition;
            XmlAttribute scale = load.node.Attributes["scale"];
            if (scale != null)
            {
                // scale is written as "x,y,z", for example "2,1,3". Without it the scale stays at
                // Vector3.One.
                string[] axes = scale.Value.Split(',');
                mass.scale = new Vector3(float.Parse(axes[0]), float.Parse(axes[1]), float.Parse(axes[2]));
            }
            // The radius is the largest scale axis, so "2,1,3" gives 3. It is set only here, while
            // Update moves the centre.
            mass.boundingVolume = new BoundingVolume(new BoundingSphere(mass.currentPosition, Math.Max(mass.scale.X, Math.Max(mass.scale.Y, mass.scale.Z))));
        }

        public virtual bool Load(ObjectLibrary objectLibrary)
        {
            return LoadModel(load.node);
        }

        /// <summary>
        /// Loads the node's model, texture and bumpTexture; false when one is not named.
        /// </summary>
        public bool LoadModel(XmlNode node)
        {
            // All three attributes are required; otherwise this returns false and LoadLevel drops
            // the object.
            if (node.Attributes["model"] == null || node.Attributes["texture"] == null || node.Attributes["bumpTexture"] == null)
                return false;
            draw.model = Statics_Engine.SystemSettings.content.Load<Model>(node.Attributes["model"].Value);
            // Texture order matters: index 0 is the colour texture and index 1 is the bump
            // texture.
            draw.textureList.Add(Statics_Engine.SystemSettings.content.Load<Texture2D>(node.Attributes["texture"].Value));
            draw.textureList.Add(Statics_Engine.SystemSettings.content.Load<Texture2D>(node.Attributes["bumpTexture"].Value));
            return true;
        }

        public void RunController(AnimationController controller)
        {
            currentAnimation = controller;
        }

        public virtual void Update(ref ObjectLibrary objectLibrary)
        {
            // Only re-centres the sphere, so the engine's pair test uses the current position.
            mass.boundingVolume.UpdateSphere(mass.currentPosition);
        }

        /// <summary>
        /// True when this object is done with and leaves the level.
        /// </summary>
        public virtual bool ObjectCollisionResponse(GameObject collidedObject, Vector3 resultantForce, ObjectLibrary objectLibrary)
        {
            // The base object never leaves the level.
            return false;
        }

        /// <summary>
        /// Splits gravity, the total force and the velocity into their parts along and across the
        /// surface normal under the object. The combined forces add the three, the velocity as
        /// the force that would stop it within one dt.
        /// </summary>
        public virtual void TerrainCollisionResponse(Terrain terrain)
        {
            GetObjectHeight(terrain);
            float scale = Statics_Engine.TerrainSettings.terrainScaleFactor;
            float x = mass.currentPosition.X / scale, z = mass.currentPosition.Z / scale;
            // Central differences across two cells, whose world span is 2*scale. Flat ground gives
            // (0,2*scale,0), which normalises to (0,1,0).
            surfaceNormal = Vector3.Normalize(new Vector3(terrain.GetTerrainHeight(x - 1, z) - terrain.GetTerrainHeight(x + 1, z), 2 * scale,
                terrain.GetTerrainHeight(x, z - 1) - terrain.GetTerrainHeight(x, z + 1)));

            // On flat ground the whole of gravity is normal and the tangential part is zero.
            gravityNormalComponent = NormalPart(Statics_Engine.GameSettings.accelDueToGravity);
            gravityTangentialComponent = Statics_Engine.GameSettings.accelDueToGravity - gravityNormalComponent;
            totalForceNormalComponent = NormalPart(mass.totalForce);
            totalForceTangentialComponent = mass.totalForce - totalForceNormalComponent;
            velocityNormalComponent = NormalPart(mass.velocity);
            velocityTangentialComponent = mass.velocity - velocityNormalComponent;

            float dt = Statics_Engine.SystemSettings.dt;
            // The velocity counts as the force that would cancel it in one dt. Mass 2, normal
            // velocity (0,-3,0) and dt 0.5 give (0,-12,0).
            combinedNormalForce = mass.mass * gravityNormalComponent + totalForceNormalComponent + mass.mass * velocityNormalComponent / dt;
            combinedTangentialForce = mass.mass * gravityTangentialComponent + totalForceTangentialComponent + mass.mass * velocityTangentialComponent / dt;
        }

        private Vector3 NormalPart(Vector3 vector)
        {
            // Projection onto surfaceNormal; this is correct only while the normal has unit
            // length.
            return Vector3.Dot(vector, surfaceNormal) * surfaceNormal;
        }

        public void GetObjectHeight(Terrain terrain)
        {
            float scale = Statics_Engine.TerrainSettings.terrainScaleFactor;
            // The object's base is Y minus objectHeight. Terrain height 10, Y 12 and objectHeight
            // 5 give a base of 7 and a difference of 3.
            heightDifference = terrain.GetTerrainHeight(mass.currentPosition.X / scale, mass.currentPosition.Z / scale) - (mass.currentPosition.Y - mass.objectHeight);
        }

        public virtual Draw Draw()
        {
            // Applied in order: initial transform, then scale, then rotation, then translation.
            draw.matrix = draw.initialTransform * Matrix.CreateScale(mass.scale) * Matrix.CreateFromQuaternion(mass.currentRotation) * Matrix.CreateTranslation(mass.currentPosition);
            return draw;
        }

        /// <summary>
        /// The base object adds no billboards.
        /// </summary>
        public virtual void Draw_Billboards(ObjectLibrary objectLibrary, BillboardList gameObjectBillboards)
        {
        }
    }
}
